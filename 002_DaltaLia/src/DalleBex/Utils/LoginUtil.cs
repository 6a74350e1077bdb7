/*
 * Checks a username and password before a sign-in. When either is missing it publishes a failure
 * operation on the Prism event aggregator. Otherwise it clears the query cache and hands the
 * credentials, the same aggregator and a fixed "EXCEL" argument to the asynchronous REST client's
 * DoLogin. login stores the credentials in UserName and Password before checkTextInput reads them,
 * so the check always sees the values just passed in.
 */
using ExcelAddin.Commons;
using ExcelAddin.Rest.Entity;
using log4net;
using Microsoft.Practices.Prism.PubSubEvents;
using DalleBex.Helper;
using DaltaLia.Commons;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using Drarodor.Rest;
using P1Commons;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using DaltaLia.Rest;

namespace DalleBex.Utils
{
    public class LoginUtil
    {
        private readonly IEventAggregator _eventAggregator;

        private Task<Status> loginTask;

        private ILog log;
        private readonly Object syncLock = new Object();

        public LoginUtil(IEventAggregator _eventAggregator)
        {
            this._eventAggregator = _eventAggregator;
        }

        private ILog Log
        {
            get
            {
                if (log == null)
                {
                    // The logger is created on first use and named after the declaring type.
                    log = LogHelper.Create(MethodBase.GetCurrentMethod().DeclaringType.Name);
                }

                return log;
            }
        }


        public P1AddinModule P1Addin
        {
            get
            {
                return P1AddinModule.CurrentInstance;
            }
        }

        public void login(string username, string pasword)
        {
            UserName = username;
            Password = pasword;

            Status connectionStatus = new Status();

           // Empty or whitespace-only input publishes status 401 under the "LOGIN" command and
           // returns without contacting the service.
           if (!checkTextInput())
            {
                connectionStatus.Value = 401;
                connectionStatus.Description = "Enter a username/password before trying to sign in";
                raiseLoginEvent("LOGIN", connectionStatus);
                return;
            }

            // Cached query results are dropped before the new login request is sent.
            P1QueryHelper.CurrentInstance.clearCache();

            // login returns without waiting for a result from this call.
            P1Addin.P1ServiceUtil.RestClientAsynch.DoLogin(username, pasword, _eventAggregator, "EXCEL");

        }

        private bool checkTextInput()
        {
            // Trim makes a value such as "  " count as empty.
            if (UserName == null || UserName.Trim().Length < 1)
            {
                return false;
            }

            if (Password == null || Password.Trim().Length < 1)
            {
                return false;
            }

            return true;
        }

        public virtual string UserName
        {
            set;
            get;
        }

        public virtual string Password
        {
            set;
            get;
        }

        private void raiseLoginEvent(String command, Status status)
        {
            // Subscribers to P1Event receive the command and the status under the dictionary keys
            // "CMD" and "STATUS".
            var operation = new P1Operation();

            operation.Dictionary.Add("CMD", command);
            operation.Dictionary.Add("STATUS", status);

            raiseP1Event(operation);

        }

        private void raiseP1Event(P1Operation data)
        {
            _eventAggregator.GetEvent<P1Event>().Publish(data);
        }
    }
}
