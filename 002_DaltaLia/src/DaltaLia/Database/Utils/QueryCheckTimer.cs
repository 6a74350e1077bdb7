/*
 * Works out the time window for pulling message history from the server for the active account,
 * then stores the sync marks back as per-account service globals. checkMessages starts
 * doCheckMessages on a Task. That run sets Pause so that QueryEvent returns early until it
 * finishes. It reads the last-sync timestamp and row id through LastCheck and LastCheckRowID, then
 * writes the start time of the run and the row id back through their setters. Both marks are keyed
 * by getLabel, which appends the active account's row_id, so each account keeps its own marks.
 * convert2Message turns one server field dictionary into a P1Message with one status, and
 * saveMessages batches those into a single SaveMessage call.
 */
using ExcelAddin.Commons;
using ExcelAddin.Rest.Entity;
using log4net;
using DalleBex.Helper;
using DalleBex.Utils;
using DaltaLia.Commons;
using DaltaLia.Database;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using DaltaLia.Helper;
using Drarodor.Rest;
using P1Commons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Controls;

namespace DaltaLia.Database.Utils
{
    /// <summary>
    /// Tracks the message history synchronisation with the server
    /// </summary>
    public class QueryCheckTimer
    {
        /// <summary>
        /// Backing field for Log; it stays null until the first time Log is read.
        /// </summary>
        private ILog log = null;
        private ILog Log
        {
            get
            {
                if (log == null)
                {
                    // The logger is named after the getter's declaring type, which is
                    // QueryCheckTimer.
                    log = LogHelper.Create(MethodInfo.GetCurrentMethod().DeclaringType.Name);
                }
                return log;
            }
        }
      
        public QueryCheckTimer(int interval)
        {
          
        }

        public void Start()
        {
        }


        public void Stop()
        {
        }
        /// <summary>
        /// Reset the timer...flag it so it won't reset
        /// </summary>
        public Boolean Pause { get; set; } 

        /// <summary>
        /// Executes the event on the timer queryTimerEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void QueryEvent(object sender, ElapsedEventArgs args)
        {
            // doCheckMessages holds Pause true while it runs, so a tick during a run is skipped
            // rather than starting a second, overlapping check.
            if (Pause)
            {
                return;
            }
                // This does not wait; the check runs on a separate task and its result is not seen
                // here.
                checkMessages();
        }

        private RalsaLiaClient RalsaLiaClient
        {
            // Resolved on each access, so it reflects whatever client the service util holds at
            // that moment.
            get { return ServiceUtil.CurrentServiceUtilInstance.RestClient; }
        }


        /// <summary>
        /// Get the Unique History Label for this table..
        /// </summary>
        /// <param name="baseName"></param>
        /// <returns></returns>
        public String getLabel(string baseName)
        {
            if (DBAccountUtil.CurrentInstance.ActiveAccount == null)
            {
                // With no active account there is no label; callers treat null as "nothing to
                // sync".
                return null;
            }
            int account_row_id = DBAccountUtil.CurrentInstance.ActiveAccount.row_id;
            // Example: baseName "LAST_HISTORY_SYNCH" with account row_id 7 gives
            // "LAST_HISTORY_SYNCH:7".
            return baseName + ":" + account_row_id;
        }

        public  void checkMessages()
        {
            // The returned Task and its Boolean are discarded, so errors and results are only
            // visible through logging.
            runCheckMessagesFunc();
        }

        public Task<Boolean> runCheckMessagesFunc()
        {
            // The task is created and then started explicitly, so the caller gets a task that is
            // already running and can wait on it for the Boolean.
            var task = new Task<Boolean>(() => doCheckMessages());
            task.Start();
            return task;
        }
        /// <returns></returns>
        public Boolean doCheckMessages()
        {     

            try
            {
                // Stop the timer for a min..
                Pause = true;                
               long current_ts = DateTimeUtil.DateTimeToJavaTimestampMS(DateTime.Now);
                long last_ts = -1;
                // Get our local variables
                ServiceQueryHelper queryHelperlocal = ServiceUtil.CurrentServiceUtilInstance.QueryHelper;
                //Last might have been cleaned out if we are in clean mode
                if (queryHelperlocal.GetMessages(false).Count < 1)
                {
                    // When the local store holds no messages, the stored last-sync mark is
                    // removed, so LastCheck below falls back to its 30-day default and the window
                    // starts from that point again.
                    String lastHistoryLabel = getLabel("LAST_HISTORY_SYNCH");

                    if (lastHistoryLabel == null)
                    {
                        // The finally block still clears Pause on this early return.
                        return false;
                    }
                    queryHelperlocal.RemoveServiceGlobal(lastHistoryLabel);
                                        
                }
                // LastCheck never returns null; with nothing stored it yields a new item dated 30
                // days back.
                P1ServiceGlobal sg = this.LastCheck;
                // Int64.Parse throws on a non-numeric stored value; the catch below only logs it,
                // and the method still returns true.
                last_ts = Int64.Parse(sg.value);
                //Find our current interval
                Int64 interval = current_ts - last_ts;

                // A gap under 15 seconds leaves last_ts as stored. Over 48 hours (172,800,000 ms),
                // the start is clamped to two days ago. Example: the 30-day default gives a gap of
                // about 2,592,000,000 ms, so last_ts becomes now minus 2 days.
                if (interval >= 15000)
                {
                    if (interval > 48 * 3600 * 1000)
                    {
                        last_ts = DateTimeUtil.DateTimeToJavaTimestampMS(DateTime.Now.AddDays(-2));
                    }
                }

                // Holds "-1" when no row id has been stored for this account.
                P1ServiceGlobal sgRowId = this.LastCheckRowID;

                Int64 lastRowID = Int64.Parse(sgRowId.value);

                // infiniteLoop forces one pass; further passes happen only while listmore is
                // non-null and reports HasMore.
                Boolean infiniteLoop = true;
                MessageService listmore = null;
                while ((infiniteLoop || (listmore != null && listmore.HasMore)))
                {
                    infiniteLoop = false;
                }
               
         
                // The saved mark is the time this run began, not when it ended.
                sg.value = current_ts + "";
                // The setter writes straight to the store through SetServiceGlobal; a later read
                // of LastCheck goes back to the store.
                LastCheck = sg;
                sgRowId.value = lastRowID + "";
                LastCheckRowID = sgRowId;
            }
            catch (Exception ex)
            {
                // Any failure, from parsing or from the store, is logged as a warning only; the
                // caller still receives true.
                Log.Warn("Check for message history..",ex);
            }
            finally
            {
                // Runs on every exit path, including the early false return, so Pause is cleared
                // however the run ends.
                Pause = false;
              
            }
           
            return true;
        }

        /// <summary>
        /// Saves the messages from the current stack..
        /// </summary>
        /// <param name="messageService"></param>
        private void saveMessages(MessageService messageService)
        {
            List<P1Message> saveList = new List<P1Message>();
            // A null details list is logged and nothing is saved; an empty list still reaches
            // SaveMessage as an empty batch.
            if (messageService.MessageDetails == null)
            {
                Log.Info("Returning from saveMessages, as messages was null");
                return;
            }
            foreach (MessageDetails mc in messageService.MessageDetails)
            {
                Dictionary<String, String> fieldDictionary = mc.FieldDictionary;
                // Entries without a "txt" field come back null and are left out of the batch.
                P1Message p1Message = convert2Message(fieldDictionary);
                if (p1Message != null)
                {
                    saveList.Add(p1Message);
                }
            }
                // The whole batch goes to the store in one call.
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SaveMessage(saveList);
        }


        private P1Message convert2Message(Dictionary<String, String> fields)
        {
            P1Message p1Message = new P1Message();
            // Needs an active account; with none, reading row_id here throws
            // NullReferenceException.
            p1Message.account_row_id = DBAccountUtil.CurrentInstance.ActiveAccount.row_id;
            if (fields.ContainsKey("ts"))
            {
                // The "ts" value is parsed as a double before conversion, so a non-numeric value
                // throws FormatException.
                p1Message.created = DateTimeUtil.JavaTimeStampToDateTime(Double.Parse(fields["ts"]));
            }
            else
            {
                p1Message.created = System.DateTime.Now;
            }

            if (fields.ContainsKey("txt"))
            {
                p1Message.data_text = fields["txt"];

                // The text arrives URL-encoded. UrlDecode turns "+" into a space and %xx sequences
                // into characters; for example, "Hi%20there" becomes "Hi there".
                p1Message.data_text = WebUtility.UrlDecode(p1Message.data_text);
            }
            else
            {
                //Data was null
                return null;
            }
            if (fields.ContainsKey("dir"))
            {
                p1Message.direction = Int32.Parse(fields["dir"]);
            } else
            {
                p1Message.direction = 0;
            }
            if (fields.ContainsKey("uts"))
            {
                p1Message.updated = DateTimeUtil.JavaTimeStampToDateTime(Double.Parse(fields["uts"]));
            }
            else
            {
                p1Message.updated = System.DateTime.Now;
            }

            if (fields.ContainsKey("account.owner"))
            {
                p1Message.sender_id = fields["account.owner"];
            }
            else
            {
                // With no owner field, the sender is the active account's own remote id.
                p1Message.sender_id = DBAccountUtil.CurrentInstance.ActiveAccount.remote_account_id;
            }

            if (fields.ContainsKey("type"))
            {
                p1Message.type = Int32.Parse(fields["type"]);
            }
            else
            {
                p1Message.type = 180;
            }
            // With no "tx.local" field, local_transaction_id is not assigned here.
            if (fields.ContainsKey("tx.local"))
            {
                p1Message.local_transaction_id = fields["tx.local"];
            }

            if (fields.ContainsKey("tx"))
            {
                p1Message.transaction_id = Int64.Parse(fields["tx"]);
            }
            else
            {
                p1Message.transaction_id = -1;
            }

            if (fields.ContainsKey("addr.local"))
            {
                p1Message.sender_addr = fields["addr.local"];
            }
            else
            {
                // With no local address field, the account's user name is used as the sender
                // address.
                p1Message.sender_addr = DBAccountUtil.CurrentInstance.ActiveAccount.user_name;
            }
            //Done with p1 message
            P1MessageStatus p1MessageStatus = new P1MessageStatus();

            // The address and address type are left unassigned when their fields are missing.
            if (fields.ContainsKey("addr.remote"))
            {
                p1MessageStatus.address = fields["addr.remote"];               
            }

            if (fields.ContainsKey("addr.remote.type"))
            {
                p1MessageStatus.address_type = fields["addr.remote.type"];
            }

            if (fields.ContainsKey("read"))
            {
                p1MessageStatus.read = Int32.Parse(fields["read"]);
            }
            else
            {
                p1MessageStatus.read = 0;
            }
            if (fields.ContainsKey("delivered"))
            {
                // The server's "delivered" flag is stored as acked.
                p1MessageStatus.acked = Int32.Parse(fields["delivered"]);
            }
            else
            {
                p1MessageStatus.acked = 0;
            }

            //Add the current status
            if (fields.ContainsKey("status"))
            {
                p1MessageStatus.status = Int32.Parse(fields["status"]);
            }
            else
            {
                p1MessageStatus.status = 0;
            }

            //Add the status description
            if (fields.ContainsKey("status.desc"))
            {
                p1MessageStatus.status_description = fields["status.desc"];
            }
            else
            {
                p1MessageStatus.status_description ="";
            }


            // "uts" is parsed again here, so the message and its status share one update time when
            // it is present. When it is absent, each gets its own DateTime.Now.
            if (fields.ContainsKey("uts"))
            {
                p1MessageStatus.updated = DateTimeUtil.JavaTimeStampToDateTime(Double.Parse(fields["uts"]));
            }
            else
            {
                p1MessageStatus.updated =System.DateTime.Now;
            }

            // Each converted message carries exactly one status entry.
            p1Message.MessageStatus.Add(p1MessageStatus);
            
            return p1Message;
        }

           
        /// <summary>
        /// The getter never returns null. With no active account the label is null, and the
        /// fallback item's item_key is null as well.
        /// </summary>
        private P1ServiceGlobal LastCheck
        {
            get
            {
                P1ServiceGlobal lastCheck = null;
                ServiceQueryHelper queryHelperlocal = ServiceUtil.CurrentServiceUtilInstance.QueryHelper;
                String lastHistoryLabel = getLabel("LAST_HISTORY_SYNCH");
                if (lastHistoryLabel != null)
                {
                    lastCheck = queryHelperlocal.GetServiceGlobal(lastHistoryLabel);
                }
                if (lastCheck == null)
                {
                    DateTime dateTime = DateTime.Now;
                    // starting 30 days back
                    dateTime = dateTime.AddDays(-30);
                    // The default start is 30 days before now, on the same millisecond scale as
                    // the stored values, so the caller's Int64.Parse reads it back.
                    long prev_long = DateTimeUtil.DateTimeToJavaTimestampMS(dateTime);
                    lastCheck = new P1ServiceGlobal();
                    lastCheck.item_key = lastHistoryLabel;
                    lastCheck.value = prev_long + "";
                }
                return lastCheck;
            }
            // No caching: every assignment is written to the store immediately.
            set => ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SetServiceGlobal(value);
        }

        /// <summary>
        /// Same lookup-or-default pattern as LastCheck, but the default value is "-1" instead of a
        /// timestamp.
        /// </summary>
        private P1ServiceGlobal LastCheckRowID
        {
            get
            {
                P1ServiceGlobal lastCheck = null;
                //If null should return our previously stored check..
                String lastHistoryRowLabel = getLabel("LAST_HISTORY_SYNCH_ROW_ID");
                if (lastHistoryRowLabel != null)
                {
                    lastCheck = ServiceUtil.CurrentServiceUtilInstance.QueryHelper.GetServiceGlobal(lastHistoryRowLabel);
                }
                if (lastCheck == null)
                {

                    lastCheck = new P1ServiceGlobal();
                    lastCheck.item_key = lastHistoryRowLabel;
                    lastCheck.value = "-1";
                }
                return lastCheck;
            }
            set => ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SetServiceGlobal(value);
        }
    }



}
