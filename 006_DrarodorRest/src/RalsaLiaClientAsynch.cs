/*
 * Adds a non-blocking sign-in to the gateway client. DoLogin runs the inherited synchronous
 * sign-in on a thread-pool task and turns the outcome into a Status. No answer and any exception
 * both become 502. The account is stored locally only on 200. The result is then published on the
 * P1Event aggregator under the keys "CMD" and "STATUS".
 */
using System;
using System.Threading.Tasks;
using DaltaLia.Commons;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using Drarodor.Rest.Entity;
using Microsoft.Practices.Prism.PubSubEvents;
using Status = ExcelAddin.Rest.Entity.Status;

namespace Drarodor.Rest
{
    /// <summary>
    /// The gateway calls that the UI starts and must not wait for; each reports its result as a
    /// P1Event.
    /// </summary>
    public class RalsaLiaClientAsynch : RalsaLiaClient
    {
        public RalsaLiaClientAsynch(string username, string password) : base(username, password)
        {
        }

        /// <summary>
        /// Returns at once. In the background it signs in; on success the account is stored and
        /// made active before one "LOGIN" event carries the status.
        /// </summary>
        public void DoLogin(string username, string password, IEventAggregator eventAggregator, string service)
        {
            Task.Run(() =>
            {
                Status status = new Status();
                try
                {
                    // The three-argument overload from the base class makes the actual network
                    // call.
                    RalsaLiaAccount account = DoLogin(username, password, service);
                    // A missing account or status is reported as 502, the same as an exception.
                    if (account == null || account.status == null)
                    {
                        status.Value = 502;
                        status.Description = "The messaging service could not be reached.";
                    }
                    else
                    {
                        status.Value = account.status.Value;
                        status.Description = account.status.Description;
                        // Only exactly 200 stores the account; other 2xx codes do not.
                        if (status.Value == 200)
                        {
                            storeAccount(username, password, account);
                        }
                    }
                }
                catch (Exception e)
                {
                    logException(e, false, "DoLogin");
                    status.Value = 502;
                    status.Description = "The messaging service could not be reached.";
                }

                // This step is reached on every path, including exceptions, so subscribers get
                // exactly one LOGIN event per call.
                P1Operation operation = new P1Operation();
                operation.Dictionary.Add("CMD", "LOGIN");
                operation.Dictionary.Add("STATUS", status);
                eventAggregator.GetEvent<P1Event>().Publish(operation);
            });
        }

        private void storeAccount(string username, string password, RalsaLiaAccount account)
        {
            // Looking the user up first makes a repeat sign-in update the existing row. An unknown
            // user gets a new account with row_id -1.
            P1Account p1Account = P1QueryHelper.CurrentInstance.FindAccountByUserName(username);
            if (p1Account == null)
            {
                p1Account = new P1Account();
                p1Account.row_id = -1;
                p1Account.user_name = username;
            }
            // The password and the remote ids are refreshed on each successful sign-in.
            p1Account.password = password;
            p1Account.remote_account_id = account.accountID;
            p1Account.transaction_id = account.transaction_id;
            P1QueryHelper.CurrentInstance.SetAccount(p1Account);
        }
    }
}
