/*
 * Acts as the shared account and connection service: CurrentServiceUtilInstance creates one
 * ServiceUtil on first use and stores it in the base class's accountUtil slot. The constructor
 * removes SSL3, TLS 1.0 and TLS 1.1 from the allowed protocols, then sets up logging, the local
 * database and the connection URL. The synchronous and asynchronous REST clients are built lazily
 * from the active account and get its credentials again on later reads. Changing the account or
 * the connection URL calls ResetConnectionURL, which resets both clients. The base URL is cached
 * in BaseConnectionUtil.URL with "/rest" appended, while the bare URL is persisted as the
 * ACTIVE_CONNECTION service global.
 */
using ExcelAddin.Commons;
using log4net;
using DalleBex;
using DalleBex.Utils;
using P1Commons;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using DaltaLia.Rest;
using Drarodor.Rest;
using System;
using System.Net;
using System.Reflection;

namespace DalleBex.Utils
{
    public class ServiceUtil : DBAccountUtil
    {
        private ILog log;
        private LogHelper loggerHelper = null;
        public RalsaLiaClient restClient;
        public RalsaLiaClientAsynch restClientAsynch;

        public ServiceUtil()
        {
            SecurityProtocolType securityProtocol = ServicePointManager.SecurityProtocol;

            // If the allowed protocols are Tls | Tls11 | Tls12, clearing the old ones leaves
            // Tls12. If only Tls was set, the result is zero, so Tls12 is added. The setting is
            // written only when an old protocol was present.
            if (securityProtocol.HasFlag(SecurityProtocolType.Ssl3) || securityProtocol.HasFlag(SecurityProtocolType.Tls) || securityProtocol.HasFlag(SecurityProtocolType.Tls11))
            {
                securityProtocol &= ~(SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11);

                if (securityProtocol == 0)
                {
                    securityProtocol |= SecurityProtocolType.Tls12;
                }
                
                ServicePointManager.SecurityProtocol = securityProtocol;
            }

            this.initService();
        }

        /// <summary>
        /// Each call returns a new instance, separate from the shared one held by
        /// CurrentServiceUtilInstance.
        /// </summary>
        public static ServiceUtil initialiseInstance(string username, string password)
        {
            return new ServiceUtil();
        }

        public static ServiceUtil CurrentServiceUtilInstance
        {
            get
            {
                // The shared instance is created on the first read. The cast assumes that whatever
                // is already in accountUtil is a ServiceUtil.
                if (DBAccountUtil.accountUtil == null)
                {
                    DBAccountUtil.accountUtil = new ServiceUtil();
                }


                return (ServiceUtil)DBAccountUtil.accountUtil;
            }
        }

        private void initService()
        {
            
            this.InitializeLogging();
            this.InitializeDatabase();
            this.InitializeConnectionURL();
            P1Account activeAccount = this.ActiveAccount;
        }

        public BaseRestService DBRestService
        {
            get
            {
                P1Account activeAccount = this.ActiveAccount;
                // A new service object is built on every read, but url is static and is shared by
                // all instances. With no active account, reading user_name throws.
                BaseRestService restService = new BaseRestService(activeAccount.user_name, activeAccount.password);
                BaseRestService.url = GetActiveConnection() ;
                return restService;
            }
        }

        public RalsaLiaClient RestClient
        {            

            get {
                // The first read creates the client, with null credentials when there is no
                // account. Later reads push the current ActiveAccount credentials into it, or null
                // ones when there is no account.
                if (restClient == null)
                {
                    P1Account account = ActiveAccount;
                    
                    if (account != null)
                    {
                        restClient = new RalsaLiaClient(account.user_name, account.password);
                    }
                    else
                    {
                        restClient = new RalsaLiaClient(null, null);
                    }
                } else if (restClient != null)
                {
                    restClient.updateCredentials(ActiveAccount?.user_name, ActiveAccount?.password);
                }

                return restClient;
            }
        }

        public RalsaLiaClientAsynch RestClientAsynch
        {

            get
            {
                // The first read creates the client, using null credentials when there is no
                // account.
                if (restClientAsynch == null)
                {
                    P1Account account = ActiveAccount;

                    if (account != null)
                    {
                        restClientAsynch = new RalsaLiaClientAsynch(account.user_name, account.password);
                    }
                    else
                    {
                        restClientAsynch = new RalsaLiaClientAsynch(null, null);
                    }
                }
                else if (restClientAsynch != null)
                {
                    try
                    {
                        // Unlike RestClient, this line reads ActiveAccount without null checks.
                        // With no account it throws, and the catch then rebuilds the client with
                        // null credentials. Any other failure of updateCredentials also replaces
                        // the client with a fresh one.
                        restClientAsynch.updateCredentials(ActiveAccount.user_name, ActiveAccount.password);
                       
                    } catch(Exception ex)
                    {
                        restClientAsynch = null;
                        P1Account account = ActiveAccount;

                        if (account != null)
                        {
                            restClientAsynch = new RalsaLiaClientAsynch(account.user_name, account.password);
                        }
                        else
                        {
                            restClientAsynch = new RalsaLiaClientAsynch(null, null);
                        }
                    }
                }

                return restClientAsynch;
            }
        }
        

        public  ServiceQueryHelper QueryHelper
        {
            get
            {
                // Delegates to ServiceQueryHelper's shared instance.
                return ServiceQueryHelper.CurrentServiceInstance;
            }
        }

        public void SetUserPassword(string username, string password)
        {
            // Only resets both REST clients; the stored account is not changed here.
            ResetConnectionURL();
        }

        protected override void setActiveAccount(P1Account account)
        {
            // After the base class stores the account, both existing clients are reset.
            base.setActiveAccount(account);
            ResetConnectionURL();
        }

        protected override P1Account getActiveAccount()
        {
            // The first non-null account from the base class is cached, handed to P1QueryHelper,
            // and the clients are reset. A null result is not cached, so the next read asks the
            // base class again.
            if (_activeAccountX == null)
            {
                _activeAccountX = base.getActiveAccount();

                if (_activeAccountX != null)
                {

                    P1QueryHelper.CurrentInstance.ActiveAccount = _activeAccountX;
                    ResetConnectionURL();
                }
            }

            return _activeAccountX;
         
        }

        public void SetActiveConnection(string url)
        {

            BaseConnectionUtil.URL = url + "/rest";

            P1ServiceGlobal connectionGlobal = P1QueryHelper.CurrentInstance.GetServiceGlobal("ACTIVE_CONNECTION");

            // The global record is created under the ACTIVE_CONNECTION key if it doesn't exist
            // yet.
            if (connectionGlobal == null)
            {
                connectionGlobal = new P1ServiceGlobal();
                connectionGlobal.item_key = "ACTIVE_CONNECTION";
            }

            connectionGlobal.value = url;

            P1QueryHelper.CurrentInstance.SetServiceGlobal(connectionGlobal);

            ResetConnectionURL();

        }

        public String GetActiveConnection()
        {
            SecurityProtocolType securityProtocol = System.Net.ServicePointManager.SecurityProtocol;
            // This repeats the constructor's protocol change on every call.
            if (securityProtocol.HasFlag(SecurityProtocolType.Ssl3) || securityProtocol.HasFlag(SecurityProtocolType.Tls) || securityProtocol.HasFlag(SecurityProtocolType.Tls11))
            {
                securityProtocol &= ~(SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11);
                if (securityProtocol == 0)
                {
                    securityProtocol |= SecurityProtocolType.Tls12;
                }
                
                ServicePointManager.SecurityProtocol = securityProtocol;
            }

            String URL = BaseConnectionUtil.URL;

            // Only when no URL is cached is the persisted value used, and the fixed default is
            // used if nothing is persisted.
            if (URL == null)
            {
                P1ServiceGlobal connectionGlobal = P1QueryHelper.CurrentInstance.GetServiceGlobal("ACTIVE_CONNECTION");

                if (connectionGlobal != null)
                {
                    URL = connectionGlobal.value;
                } else
                {
                    URL = "https://excel.example";
                }

                // A persisted record with a null value leaves URL null, so nothing is cached and
                // null is returned.
                if (URL != null)
                {
                    URL = URL + "/rest";

                    BaseConnectionUtil.URL = URL;
                    ResetConnectionURL();
                }
            }
            
            return URL;
        }

        private void InitializeDatabase()
        {
            // Creates the database, sets both message-check flags, and clears the static
            // AUTO_LOGIN when auto-login is disabled. It never sets AUTO_LOGIN to true.
            DatabaseUtils.CurrentInstance.createDataBase();
            this.QueryHelper.SendMessageCheck = true;
            this.QueryHelper.MessageCheck = true;
            if (!P1QueryHelper.CurrentInstance.AutoLoginEnabled)
                P1QueryHelper.AUTO_LOGIN = false;
        }

        public void InitializeConnectionURL()
        {
             // The returned URL is discarded; the call fills the URL cache.
             GetActiveConnection();
        }

        public void ResetConnectionURL()
        {

            // Only clients that already exist are reset. A client created later starts from the
            // current state anyway.
            if (restClient != null)
            {
                restClient.ResetClient();
            }

            if (restClientAsynch != null)
            {
                restClientAsynch.ResetClient();
            }
        }

        private void InitializeLogging()
        {
            // The LogHelper instance is made once, but the logger is recreated on each call and
            // named after the declaring type.
            if (this.loggerHelper == null)
            {
                this.loggerHelper = new LogHelper();
            }

            this.log = LogHelper.Create(MethodBase.GetCurrentMethod().DeclaringType.Name);
        }

        public ILog Log
        {
            get
            {
                // The logger is set up on demand if logging hasn't been initialized yet.
                if (this.log == null)
                {
                    this.InitializeLogging();
                }
                return this.log;
            }
        }
    }
}
