/*
 * Reads and writes accounts, messages, per-recipient message statuses and key/value service
 * settings, each method opening its own connection from DatabaseUtils and disposing it. Messages
 * move through status codes: SaveMessage with an address list inserts one -20 pending row per
 * recipient, GetUnsentMessages picks pending rows and -21 retry rows older than two minutes,
 * SetMessageStaus writes the send result, and CancelPendingMessages turns pending rows into 16.
 * Methods that filter by account use DBAccountUtil.CurrentInstance.ActiveAccount, not this class's
 * ActiveAccount. A message list and the AUTO-LOGIN setting are cached in memory. Most failures are
 * logged and turned into false, null, zero or an empty list.
 */
using ExcelAddin.Commons;
using DaltaLia.Commons;
using DaltaLia.Database.Entity;
using SQLite.Net;
using DaltaLia.Database.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace DaltaLia.Database.Utils
{
    public class P1QueryHelper
    {
        /// <summary>
        /// Set on the first read of CurrentInstance and reused after that.
        /// </summary>
        protected static P1QueryHelper qHelper;

        protected readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        protected P1Account _activeAccount = null;
        /// <summary>
        /// Starts true so that the first GetMessages loads from the database. SaveMessage sets it,
        /// and a successful load in GetMessages clears it.
        /// </summary>
        protected bool _MessageCollectionRequiresRefresh = true;
        /// <summary>
        /// GetMessages clears and refills this same instance rather than replacing it, so anything
        /// holding a reference sees the change notifications.
        /// </summary>
        protected ObservableCollection<P1Message> messageCollection = new MTObservableCollection<P1Message>();
        /// <summary>
        /// Backing store for AUTO_LOGIN. Null means the setting must be read from the database
        /// again.
        /// </summary>
        private static bool? aLogin = null;

        protected P1QueryHelper() { }
        /// <summary>
        /// Built lazily with no setup of its own. The schema is created when the first connection
        /// is requested through DatabaseUtils.CurrentInstance.
        /// </summary>
        public static P1QueryHelper CurrentInstance
        {
            get
            {
                if (qHelper == null)
                {
                    qHelper = new P1QueryHelper();
                }
                return qHelper;
            }
        }
        /// <summary>
        /// Empties the cache without setting the refresh flag. GetMessages still reloads
        /// afterwards, because its shortcut requires Count &gt; 0.
        /// </summary>
        public virtual void clearCache()
        {
            try
            {
                if (messageCollection != null)
                {
                    messageCollection.Clear();
                }
            }
            catch (Exception ex)
            {
                log.Error("Clear Cache", ex);

            }


        }
        public P1Account ActiveAccount
        {
            get
            {
                // Loaded from the ACTIVE_ACCOUNT setting only while nothing is cached. If the
                // lookup finds no account, the next read tries again.
                if (_activeAccount == null)
                {
                    P1ServiceGlobal P1ServiceGlobal = GetServiceGlobal("ACTIVE_ACCOUNT");
                    if (P1ServiceGlobal != null)
                    {
                        // Int16.Parse throws on a non-numeric value or one above 32767, and
                        // nothing here catches it. A value of "12" loads the account with row_id
                        // 12.
                        int activeAccountID = Int16.Parse(P1ServiceGlobal.value);
                        _activeAccount = this.FindAccountByID(activeAccountID);
                    }
                }

                return _activeAccount;
            }
            set
            {
                // Only replaces the cached account. Nothing is saved to the ACTIVE_ACCOUNT
                // setting.
                _activeAccount = value;
            }
        }
        /// <summary>
        /// A negative row_id means the account is new and is inserted. Any other value, including
        /// 0, is updated by primary key. Returns false for null or on a logged error.
        /// </summary>
        public bool SaveAccount(P1Account account)
        {
            if (account == null)
            {
                return false;
            }
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    if (account.row_id < 0)
                    {
                        conn.Insert(account);
                    }
                    else
                    {
                        conn.Update(account);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return false;
                }
            }
        }
        public P1Account FindAccountByID(int id)
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    object[] parameters = { id };
                    // The id is bound as a parameter. FirstOrDefault yields null when no row
                    // matches.
                    return conn.Query<P1Account>("Select * From account where row_id = ? limit 1", parameters).FirstOrDefault();

                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return null;
                }
            }
        }
        public P1Account FindAccountByUserName(string username)
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    object[] parameters = { username };
                    // Bound parameter lookup. If several accounts share a user name, the limit
                    // keeps whichever row SQLite returns first.
                    return conn.Query<P1Account>("Select * From account where user_name = ? limit 1", parameters).FirstOrDefault();

                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return null;
                }
            }
        }
        /// <summary>
        /// Same insert-or-update rule as SaveAccount. On success it also makes the account active
        /// in DBAccountUtil. On error it shows a message box as well as logging.
        /// </summary>
        public bool SetAccount(P1Account account)
        {
            if (account == null)
            {
                return false;
            }
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    if (account.row_id < 0)
                    {
                        conn.Insert(account);
                    }
                    else
                    {
                        conn.Update(account);
                    }
                    // Reached only after the write succeeded, so a failed save never changes the
                    // active account.
                    DBAccountUtil.CurrentInstance.ActiveAccount = account;
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Database Error = " + ex.ToString());
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return false;
                }
            }

        }
        /// <summary>
        /// Records one send attempt. The transaction id goes on the message, and the status goes on
        /// every listed recipient row. The message id is taken from the first view only. Returns
        /// false for an empty list, and for an error, which is logged.
        /// </summary>
        public bool SetMessageStaus(List<P1MessageView> list, long transactionID, int statusValue, string statusDescripiton, bool incrementAttempts)
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    // -1 marks "not yet found". In MessageView, row_id comes from Message.*, so
                    // this is the message id, while status_row_id is the recipient row.
                    int messageID = -1;
                    foreach (P1MessageView view in list)
                    {
                        if (messageID == -1)
                        {
                            messageID = view.row_id;
                        }

                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }
                        // Builds a comma list of recipient row ids, for example "7, 9" for two
                        // views, which is placed straight into the IN clause.
                        sb.Append(view.status_row_id);

                    }
                    if (sb.Length < 1)
                    {
                        return false;
                    }
                    StringBuilder sb2 = new StringBuilder();

                    if (messageID > -1)
                    {
                        sb2.Append("Update Message ");
                        sb2.Append("set transaction_id=" + transactionID + ", ");
                        sb2.Append("updated=datetime('now') ");
                        sb2.Append("where row_id = " + messageID + "");
                        conn.Execute(sb2.ToString());
                    }


                    sb2.Clear();
                    sb2.Append("Update MessageStatus ");
                    // SQLite computes every SET expression from the row's old values, so
                    // delivery_attempts here is the count before any increment. A 502 on a row at
                    // 1 attempt is stored as -21 so that GetUnsentMessages retries it after two
                    // minutes. At 2 or more attempts, 502 is stored as given.
                    sb2.Append("set status=(case when (delivery_attempts < 2 AND " + statusValue + " == 502) then -21  else " + statusValue + " end) \n");
                    // Only the description is bound as a parameter. The status, ids and
                    // transaction id are numbers concatenated into the SQL.
                    sb2.Append(", status_description=? ");
                    sb2.Append(", updated=datetime('now') ");
                    if (incrementAttempts)
                    {
                        sb2.Append(", delivery_attempts=(1+delivery_attempts) ");
                    }
                    sb2.Append("where row_id in (" + sb.ToString() + ")");
                    conn.Execute(sb2.ToString(), statusDescripiton);

                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return false;
                }
            }
            // Also reached when the update matched no rows, because the affected count is not
            // checked.
            return true;
        }
        public bool AutoLoginEnabled
        {
            get
            {
                // A cached value is returned without touching the database. SetServiceGlobal
                // clears it when AUTO-LOGIN is written.
                if (P1QueryHelper.AUTO_LOGIN != null)
                {
                    if (AUTO_LOGIN != null)
                    {
                        return (bool)AUTO_LOGIN;
                    }
                }
                string key = "AUTO-LOGIN";
                P1ServiceGlobal P1ServiceGlobal = CurrentInstance.GetServiceGlobal(key);
                // A missing setting returns false without caching, so the next read queries again.
                if (P1ServiceGlobal == null)
                {
                    return false;
                }
                string val = P1ServiceGlobal.value;
                // Only the value 1 enables auto-login, and any other number caches false. A
                // non-numeric value makes Int16.Parse throw out of this getter.
                if (val != null && Int16.Parse(val) == 1)
                {
                    AUTO_LOGIN = true;
                    return true;
                }
                else
                {
                    AUTO_LOGIN = false;
                    return false;
                }
            }
        }
        public List<P1MessageView> GetUnsentMessages(int count)
        {
            // Returns an empty list when there is no active account, so callers never need to
            // check for null.
            if (DBAccountUtil.CurrentInstance.ActiveAccount == null)
            {
                return new List<P1MessageView>();
            }
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    // Selects recipient rows that are pending, or in retry and untouched for two
                    // minutes. They must have fewer than 3 attempts, have been created within two
                    // days and belong to the active account. At most 300 rows come back, one per
                    // recipient.
                    string sql = "Select * from MessageView where (status=-20 or (status=-21 AND updated < datetime('now', '-2 minutes')))" +
                    "AND delivery_attempts < 3 " +
                    "AND created > datetime('now', '-2 day') " +
                    "AND account_row_id=" + DBAccountUtil.CurrentInstance.ActiveAccount.row_id + " limit 300";
                    return conn.Query<P1MessageView>(sql);
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return new List<P1MessageView>();
                }
            }
        }
        /// <summary>
        /// Marks the active account's pending (-20) rows as 16 "Cancelled", leaving retry rows
        /// (-21) as they are. Returns true if any row changed, and false if none did or an error
        /// occurs.
        /// </summary>
        public bool CancelPendingMessages()
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    // With no active account, the property access throws inside the try, and the
                    // method returns false.
                    string sql = "Update MessageStatus set status = 16, status_description = 'Cancelled' where status = -20 AND account_row_id=" + DBAccountUtil.CurrentInstance.ActiveAccount.row_id;
                    if (conn.Execute(sql) > 0)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return false;
                }
            }

        }
        public int MessagesPending
        {

            get
            {
                using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
                {
                    try
                    {
                        // count(*) always yields one row. It is aliased to value so it maps onto
                        // DBInt. A missing active account throws inside the try, and 0 is
                        // returned.
                        string sql = "Select count(*) as value from MessageStatus where status = -20 AND account_row_id=" + DBAccountUtil.CurrentInstance.ActiveAccount.row_id;
                        DBInt c = conn.Query<DBInt>(sql).FirstOrDefault();
                        return c.Value;
                    }
                    catch (Exception ex)
                    {
                        log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);

                        return 0;

                    }
                }

            }
        }
        public ObservableCollection<P1Message> GetMessages()
        {
            return GetMessages(false);
        }
        public ObservableCollection<P1Message> GetMessages(bool forceRefresh)
        {
            // The cache is returned only when no refresh is forced or flagged and it holds at
            // least one message.
            if (forceRefresh == false && _MessageCollectionRequiresRefresh == false && messageCollection != null && messageCollection.Count > 0)
            {

                return messageCollection;
            }
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    // The collection is cleared before the query. If the query throws, the
                    // collection is left empty and the flag stays true, so the next call tries
                    // again.
                    messageCollection.Clear();
                    // After the next line this holds the cutoff, 30 days before now.
                    DateTime thirtyDaysFromNow = DateTime.Now;
                    thirtyDaysFromNow = thirtyDaysFromNow.AddDays(-30);
                    // Loads the newest 100 messages created after the cutoff, excluding row_id -1.
                    // Ties on created are ordered by row_id.
                    string sql = "Select * from Message where row_id !=-1 AND created > '" + DateTimeUtil.DateTimeSQLite(thirtyDaysFromNow) + "' order by created desc, row_id desc limit 100";
                    List<P1Message> list = conn.Query<P1Message>(sql);
                    _MessageCollectionRequiresRefresh = false;
                    if (list == null)
                    {
                        return this.messageCollection;
                    }
                    foreach (P1Message m in list)
                    {
                        messageCollection.Add(m);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);

                }
                return this.messageCollection;
            }
        }
        /// <summary>
        /// Same 30-day window, but inclusive of the cutoff, up to 1000 rows, ordered only by row_id
        /// and never cached. Returns an empty list on error.
        /// </summary>
        public List<P1Message> GetExportMessageData()
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    DateTime thirtyDaysFromNow = DateTime.Now;
                    thirtyDaysFromNow = thirtyDaysFromNow.AddDays(-30);
                    string sql = "Select * from Message where row_id !=-1 AND created >= '" + DateTimeUtil.DateTimeSQLite(thirtyDaysFromNow) + "' order by row_id desc limit 1000";
                    return conn.Query<P1Message>(sql);
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return new List<P1Message>(1);

                }
            }
        }
        public List<P1MessageStatus> GetMessageStatus(int messageID)
        {
            // Negative ids return an empty list without a query. There is no try here, so database
            // errors reach the caller.
            if (messageID < 0)
            {
                return new List<P1MessageStatus>();
            }
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                string sql = "Select * from MessageStatus where message_row_id = " + messageID;
                return conn.Query<P1MessageStatus>(sql);
            }
        }
        public void SaveMessage(List<P1Message> messageList)
        {
            // Flagged before the write, so the cache is treated as stale even if saving fails.
            _MessageCollectionRequiresRefresh = true;
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    // There is no transaction. Messages saved before an exception stay written,
                    // and the rest of the list is skipped.
                    foreach (P1Message msg in messageList)
                    {
                        P1Message currentMesage = null;
                        // Messages with a local_transaction_id are matched to a stored row and
                        // merged into it. Messages without one are always inserted as new.
                        if (msg.local_transaction_id != null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("Select ");
                            sb.Append("*");
                            sb.Append("from ");
                            sb.Append("Message ");
                            sb.Append("where " + "local_transaction_id" + " = ?");
                            currentMesage = conn.Query<P1Message>(sb.ToString(), msg.local_transaction_id).FirstOrDefault();
                        }
                        List<P1MessageStatus> list = new List<P1MessageStatus>(msg.MessageStatus);
                        // Only the first status of each message is stored. An empty MessageStatus
                        // list throws here, and the outer catch aborts the remaining messages.
                        P1MessageStatus statusObject = list[0];
                        if (currentMesage == null)
                        {
                            currentMesage = msg;
                            conn.Insert(currentMesage);
                        }
                        else
                        {
                            currentMesage = this.mergeMessage(currentMesage, msg);
                            conn.Update(currentMesage);
                        }
                        // For a new message this relies on Insert having filled row_id.
                        statusObject.message_row_id = currentMesage.row_id;
                        // Matches on message id alone, so only the first stored status row of a
                        // message is merged.
                        P1MessageStatus currentStatus = conn.Query<P1MessageStatus>("Select * from MessageStatus where message_row_id=" + statusObject.message_row_id).FirstOrDefault();
                        if (currentStatus == null)
                        {
                            currentStatus = statusObject;
                            conn.Insert(statusObject);
                        }
                        else
                        {
                            currentStatus = mergeMessageStatus(currentStatus, statusObject);
                            conn.Update(currentStatus);
                        }
                    }
                    // Old messages and statuses are pruned only when the whole loop succeeded.
                    conn.Execute("Delete from Message where created < datetime('now', '-31 day')");
                    conn.Execute("Delete from MessageStatus where created < datetime('now', '-31 day')");
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                }
            }
            // Reloads the cache whether or not saving succeeded.
            this.GetMessages(true);
        }
        /// <summary>
        /// Status, description, updated and acked are always overwritten, even with null. Address
        /// type and names change only when a value is given. Address, ids and attempts keep their
        /// stored values.
        /// </summary>
        P1MessageStatus mergeMessageStatus(P1MessageStatus currentStatus, P1MessageStatus messageStatus)
        {
            currentStatus.status = messageStatus.status;
            currentStatus.status_description = messageStatus.status_description;
            currentStatus.updated = messageStatus.updated;
            currentStatus.acked = messageStatus.acked;
            if (messageStatus.address_type != null)
            {
                currentStatus.address_type = messageStatus.address_type;
            }
            if (messageStatus.first_name != null)
            {
                currentStatus.first_name = messageStatus.first_name;
            }
            if (messageStatus.second_name != null)
            {
                currentStatus.second_name = messageStatus.second_name;
            }
            if (messageStatus.updated != null)
            {
                currentStatus.updated = messageStatus.updated;
            }
            return currentStatus;
        }
        /// <summary>
        /// The location is copied as a pair whenever latitude is present, so longitude is
        /// overwritten even if it is null. The remote id and updated change only when they are set.
        /// </summary>
        P1Message mergeMessage(P1Message currentMesage, P1Message msg)
        {
            if (msg.latitude != null)
            {
                currentMesage.latitude = msg.latitude;
                currentMesage.longitude = msg.longitude;
            }
            if (msg.remote_message_id != null)
            {
                currentMesage.remote_message_id = msg.remote_message_id;
            }
            if (msg.updated != null)
            {
                currentMesage.updated = msg.updated;
            }
            return currentMesage;
        }
        /// <summary>
        /// Inserts the message and one pending status row per address. Returns false, with the error
        /// logged, when either insert fails.
        /// </summary>
        public virtual bool SaveMessage(P1Message message, List<String> addressList, bool forceRefresh)
        {
            // Marks the cache stale before inserting, whatever the outcome.
            _MessageCollectionRequiresRefresh = true;
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    // ToMessageSatusList reads message.row_id, so this insert must have filled it
                    // first.
                    conn.Insert(message);
                    List<P1MessageStatus> statusList = ToMessageSatusList(message, addressList);
                    // InsertAll with true runs the status inserts in one transaction. If it fails,
                    // the message inserted above remains without recipients. An empty address list
                    // saves a message with no status rows.
                    conn.InsertAll(statusList, true);

                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Builds one pending row (-20, "Send Pending..", unread) per address, duplicates included.
        /// Each row is tied to the active account from DBAccountUtil. A null active account throws,
        /// and the calling SaveMessage catches it.
        /// </summary>
        List<P1MessageStatus> ToMessageSatusList(P1Message message, List<String> addressList)
        {
            List<P1MessageStatus> statusList = new List<P1MessageStatus>();
            foreach (string address in addressList)
            {
                P1MessageStatus status = new P1MessageStatus();
                status.account_row_id = DBAccountUtil.CurrentInstance.ActiveAccount.row_id;
                status.message_row_id = message.row_id;
                status.read = 0;
                status.status = -20;
                status.status_description = "Send Pending..";
                status.address = address;
                status.address_type = AddressValidation.getDeviceIDByAddress(address);
                status.created = DateTime.Now;
                status.updated = DateTime.Now;
                statusList.Add(status);
            }
            return statusList;
        }
        public P1ServiceGlobal GetServiceGlobal(string key)
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Select ");
                    sb.Append("*");
                    sb.Append("from ");
                    sb.Append("ServiceGlobal ");
                    sb.Append("where item_key = ?");
                    System.Console.WriteLine("SQL = " + sb.ToString());
                    // The key is a bound parameter. Returns the first match, or null when the key
                    // is absent or the query fails.
                    return conn.Query<P1ServiceGlobal>(sb.ToString(), key).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                    log.Error(@"GetServiceGlobal failed [" + key + "]", ex);
                    return null;
                }
            }
        }
        public bool SetServiceGlobal(P1ServiceGlobal serviceGlobal)
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    // Clears the auto-login cache before writing, even if the write then fails, so
                    // AutoLoginEnabled reads the value again.
                    if (serviceGlobal.item_key == "AUTO-LOGIN")
                    {
                        P1QueryHelper.AUTO_LOGIN = null;

                    }
                    // Unlike SaveAccount, a row_id of 0 is treated as new here and inserted. The
                    // method returns true even when the write fails and is logged.
                    if (serviceGlobal.row_id > 0)
                    {
                        conn.Update(serviceGlobal);
                    }
                    else
                    {
                        conn.Insert(serviceGlobal);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                }
            }
            return true;
        }
        public void RemoveServiceGlobal(string name)
        {
            using (SQLiteConnection conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    // GetServiceGlobal opens its own second connection while this one is open.
                    // Delete then removes the row by primary key, and a missing key does nothing.
                    P1ServiceGlobal serviceGlobal = GetServiceGlobal(name);
                    if (serviceGlobal != null)
                    {
                        conn.Delete(serviceGlobal);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Exception Failed[" + ex.Message + "] " + ex.StackTrace);
                   
                    return;
                }
            }
        }
        /// <summary>
        /// Static, so the cached value is shared process-wide and survives any new helper instance.
        /// </summary>
        public static bool? AUTO_LOGIN
        {
            get
            {
                return aLogin;
            }
            set
            {
                aLogin = value;
            }
        }
    }
}
