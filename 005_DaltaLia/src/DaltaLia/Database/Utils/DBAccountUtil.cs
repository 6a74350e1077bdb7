/*
 * Holds the active account for the application, persisted through P1QueryHelper as the service
 * global "ACTIVE_ACCOUNT", whose value is the account's row_id as text. Reading loads and caches
 * the account on first use. Writing either stores the id or removes the global, then replaces the
 * cache.
 */
using log4net;
using P1Commons;
using ExcelAddin.Commons;
using DaltaLia.Database.Entity;
using SQLite.Net;
using System;

namespace DaltaLia.Database.Utils 
{
    public class DBAccountUtil
    {

        /// <summary>
        /// Cache; while it stays null, every read queries the service global again.
        /// </summary>
        protected P1Account _activeAccountX;

        private ILog log = LogManager.GetLogger(typeof(DBAccountUtil));
        private LogHelper loggerHelper = new LogHelper();

        protected static DBAccountUtil accountUtil;

        /// <summary>
        /// Created on first access.
        /// </summary>
        public static DBAccountUtil CurrentInstance
        {
            get
            {
                if (accountUtil == null)
                    accountUtil = new DBAccountUtil();
                return accountUtil;
            }
        }

        public DBAccountUtil() { }

        public virtual P1Account ActiveAccount
        {
            get { return getActiveAccount(); }
            set { setActiveAccount(value); }
        }


        protected virtual P1Account getActiveAccount()
        {
            if (_activeAccountX == null)
            {
                P1ServiceGlobal activeAccountGlobal = P1QueryHelper.CurrentInstance.GetServiceGlobal("ACTIVE_ACCOUNT");
                if (activeAccountGlobal != null)
                {
                    // Non-numeric text throws here.
                    int activeAccountId = Int32.Parse(activeAccountGlobal.value);
                    _activeAccountX = P1QueryHelper.CurrentInstance.FindAccountByID(activeAccountId);
                }
            }
            return _activeAccountX;
        }

        protected virtual void setActiveAccount(P1Account account)
        {
            P1ServiceGlobal activeAccountGlobal = P1QueryHelper.CurrentInstance.GetServiceGlobal("ACTIVE_ACCOUNT");
            // Only an account with row_id of -1 or above is persisted; null or a lower id removes
            // the global. Either way the passed value is cached, so this instance keeps returning
            // it while a fresh instance would not.
            if (account != null && account.row_id > -1)
            {
                if (activeAccountGlobal == null)
                {
                    activeAccountGlobal = new P1ServiceGlobal();
                    activeAccountGlobal.item_key = "ACTIVE_ACCOUNT";
                }
                activeAccountGlobal.value = "" + account.row_id;
                P1QueryHelper.CurrentInstance.SetServiceGlobal(activeAccountGlobal);
            }
            else
            {
                if (activeAccountGlobal != null)
                {
                    P1QueryHelper.CurrentInstance.RemoveServiceGlobal(activeAccountGlobal.item_key);
                }
            }
            _activeAccountX = account;
        }

    }
}
