using ExcelAddin.Commons;
using ExcelAddin.Rest.Entity;
using DalleBex.Utils;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using Drarodor.Rest.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;

namespace DaltaLia.Database.Utils
{
    /// <summary>
    /// Wrap up any service calls to help with caching and improving efficiency of caching results in memory using non static members
    /// </summary>
    public class ServiceQueryHelper : P1QueryHelper
    {
        /// <summary>
        /// Both timers are created on first use through their properties. Until then they stay
        /// null, and stopping them is skipped.
        /// </summary>
        private QuerySendTimer querySendMessageTimer = null;
        private QueryCheckTimer queryCheckMessageTimer = null;
        // Defaults
        private bool _SendMessageCheck = false;
        private bool _MessageCheck = false;

        // This is an observable collection its would be better to modify this rather than to replace
        // it does get complicated down the road if it gets refreshed..
        protected ObservableCollection<Template> templateCollection = new MTObservableCollection<Template>();

        protected ObservableCollection<Drarodor.Rest.Entity.Msisdn> msisdnCollection = new MTObservableCollection<Drarodor.Rest.Entity.Msisdn>();

        /// <summary>
        /// Singleton
        /// </summary>
        protected ServiceQueryHelper()
        {
        }

        /// <summary>
        /// Get the current singleton instance
        /// </summary>
        public static new ServiceQueryHelper CurrentServiceInstance
        {
            get
            {
                // qHelper is shared with the base class. If it already holds a P1QueryHelper of
                // another type, the cast below throws InvalidCastException.
                if (qHelper == null)
                {
                    qHelper = new ServiceQueryHelper();
                }
                return (ServiceQueryHelper)qHelper;
            }
        }
        /// <summary>
        /// Flush the cache
        /// </summary>
        public override void clearCache()
        {
            try
            {
                base.clearCache();
                //Only for this..
                if (templateCollection != null)
                {
                    // Cleared in place rather than replaced, so anything bound to these
                    // collections keeps receiving change notices. Errors are only logged.
                    templateCollection.Clear();
                }
                //Only for this...
                if (msisdnCollection != null)
                {
                    msisdnCollection.Clear();
                }
            }
            catch (Exception e)
            {
                log.Error("Clear Cache", e);
            }
        }

        /**
         * GARTARO Templates
         */

        /// <summary>
        /// Collection of GARTARO Templates belonging to the account
        /// </summary>
        public ObservableCollection<Template> TemplateCollection
        {
            get
            {
                // cannot load the templates again if we get a list back but no templates...
                // needs the first parameter
                if (templateCollection == null || templateCollection.Count < 1)
                {
                    // An empty collection is refetched on every read, so an account with no
                    // templates costs a server call on each access.
                    FetchTemplates();
                }
                return templateCollection;
            }
        }

        /// <summary>
        /// GARTARO Templates exits
        /// </summary>
        public bool HasTemplates
        {
            get { 
                // Only inspects the cache and never fetches, so it stays false until
                // TemplateCollection or FetchTemplates has run.
                if (templateCollection == null || templateCollection.Count < 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Fetch the Templates from the DB or the server
        /// </summary>
        public void FetchTemplates()
        {
            if (ServiceUtil.CurrentServiceUtilInstance.ActiveAccount == null)
            {
                return;
            }
            P1Templates results = ServiceUtil.CurrentServiceUtilInstance.RestClient.GetTemplates();
            // The cache is cleared only after the call returns, so it keeps its old contents while
            // the request runs. A null result leaves it empty.
            templateCollection.Clear();
            if (results != null)
            {
                if (results.templates.Count > 0)
                {
                    foreach (Template item in results.templates)
                    {
                        templateCollection.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Collection of GARTARO MSISDNs belonging to the account
        /// </summary>
        public ObservableCollection<Drarodor.Rest.Entity.Msisdn> MsisdnCollection
        {
            get
            {
                if (msisdnCollection == null || msisdnCollection.Count < 1)
                {
                    FetchMsisdns();
                }
                return msisdnCollection;
            }
        }

        /// <summary>
        /// GARTARO MSISDNs exist
        /// </summary>
        public bool HasMsisdns
        {
            get {          
                // Only inspects the cache; it never fetches.
                if (msisdnCollection == null || msisdnCollection.Count < 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Fetch the MSISDNs from the server
        /// </summary>
        public void FetchMsisdns()
        {
            if (ServiceUtil.CurrentServiceUtilInstance.ActiveAccount == null)
            {
                return;
            }
            P1Msisdns results = ServiceUtil.CurrentServiceUtilInstance.RestClient.GetMsisdns();
            // Same ordering as FetchTemplates: clear after the server call, then refill.
            msisdnCollection.Clear();
            if (results != null && results.Msisdn.Count > 0)
            {
                foreach (Drarodor.Rest.Entity.Msisdn item in results.Msisdn)
                {
                    msisdnCollection.Add(item);
                }
            }
            else
            {
                //Add generic p1
                Drarodor.Rest.Entity.Msisdn pOne= new Drarodor.Rest.Entity.Msisdn();
                // With no MSISDNs returned, a single entry with keyword "*" is added instead. The
                // collection is then never left empty, so MsisdnCollection does not refetch on
                // every read.
                pOne.msisdn = "DraroDor";
                pOne.keyword = "*";
                msisdnCollection.Add(pOne);
            }
        }

      
        /// <summary>
        /// Indication that a refresh is needed
        /// </summary>
        public Boolean SendMessageCheck
        {
            get { return _SendMessageCheck; }
            set {
                // Setting true creates the timer if needed and starts it. Setting false stops it
                // only if it was ever created. The flag is stored after the timer call.
                if (value) {
                    //Start
                    this.SendMessageQueryTimer.Start();
                }
                else
                {
                    //Halt
                    if (querySendMessageTimer != null)
                    {
                        querySendMessageTimer.Stop();
                    }                    
                }
                _SendMessageCheck = value;              
            }
        }

        /// <summary>
        /// Fetch the timer object for restarting message poll
        /// </summary>
        public QuerySendTimer SendMessageQueryTimer
        {
            get {
                if (querySendMessageTimer == null)
                {
                    // 1000*30 ms is 30 seconds.
                    querySendMessageTimer = new QuerySendTimer(1000*30);
                }
                return querySendMessageTimer; }
        }

        /// <summary>
        /// Indication that a refresh is needed
        /// </summary>
        public Boolean MessageCheck
        {
            get { return _MessageCheck; }
            set {
                if (value)
                {
                    //Start
                    this.CheckMessageQueryTimer.Start();
                }
                else
                {
                    //Halt
                    if (queryCheckMessageTimer != null)
                    {
                        queryCheckMessageTimer.Stop();
                    }
                }
                _MessageCheck = value;
            }
        }

        /// <summary>
        /// Fetch the timer object for restarting message poll
        /// </summary>
        public QueryCheckTimer CheckMessageQueryTimer
        {
            get
            {
                if (queryCheckMessageTimer == null)
                {
                    // 1000 * 60 * 10 ms is 600,000 ms, or ten minutes.
                    queryCheckMessageTimer = new QueryCheckTimer(1000 * 60 * 10);
                }
                return queryCheckMessageTimer;
            }
        }
        /// <summary>
        /// This is an asynchronous call fetch messages again after completion
        /// </summary>
        /// <param name="forceRefresh"></param>
        public override Boolean SaveMessage(P1Message message, List<string> addressList,Boolean forceRefresh)
        {
            // The base result is returned. With forceRefresh, waiting messages are pushed first and
            // the message list is reloaded after.
            Boolean saved = base.SaveMessage(message, addressList,forceRefresh);
        if (forceRefresh)
            {
                //Restart the pull now for waiting messages..
                SendMessageQueryTimer.processWaitingMessages();
                //We have sent a message reload the thread..
                base.GetMessages(forceRefresh);
            }
            return saved;

        }


    }
}
