/*
 * Polls the database for unsent messages on a timer, groups them into batches that share a
 * transaction id and text, sends each batch through the REST client and writes the outcome back to
 * every message in the batch. QueryEvent and direct calls both go through processWaitingMessages,
 * which uses the Pause flag to allow one run at a time. A second path writes messages to a CSV
 * file, uploads it and reports the result in message boxes; onUploadCompleted turns a finished
 * upload's response into a user-facing message.
 */
using log4net;
using Drarodor.Rest.Entity;
using DalleBex.Utils;
using DaltaLia.Commons;
using DaltaLia.Database.Entity;
using DaltaLia.Rest.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Timers;
using System.Windows;

namespace DaltaLia.Database.Utils
{
    public class QuerySendTimer
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on thread-pool threads, so ticks can overlap with
        /// each other and with direct calls to processWaitingMessages.
        /// </summary>
        private Timer _timer;
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
       
        public QuerySendTimer(int interval)
        {
            _timer = new Timer(interval);
            _timer.Elapsed += QueryEvent;
        }

        private String fileName = "";
        private bool fileCreated = false;
        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public bool Pause { get; set; }
        /// <summary>
        /// This early check only skips the call cheaply; the check that counts is repeated under
        /// the lock in processWaitingMessages.
        /// </summary>
        private void QueryEvent(Object sender, ElapsedEventArgs args)
        {
            if (Pause) return;
            this.processWaitingMessages();
        }


        /// <summary>
        /// Looked up on every access, so a client replaced on the current service instance is used
        /// by the next send.
        /// </summary>
        private Drarodor.Rest.RalsaLiaClient RalsaLiaClient
        {
            get { return DalleBex.Utils.ServiceUtil.CurrentServiceUtilInstance.RestClient; }
        }

        public void processWaitingMessages()
        {
            // Pause is raised for the whole run and cleared in the finally block, so timer ticks
            // and direct calls that come while a run is still going return at once instead of
            // starting a second run.
            lock (_timer)
            {
                if (Pause) return;
                Pause = true;
            }
            try
            {
                bool wait = true;
                
                // Fetches pages of up to 300 until the helper returns null or an empty list; the
                // loop has no other way out.
                while (wait)
                {
                    ServiceQueryHelper queryHelper = ServiceUtil.CurrentServiceUtilInstance.QueryHelper;
                    List<P1MessageView> messages = queryHelper.GetUnsentMessages(300);
                    if (messages == null || messages.Count < 1)
                    {
                        wait = false;
                        return;

                    }
                    SendMessage(messages, queryHelper);
                }
            }
            catch (Exception err)
            {
                // Any failure ends the whole run, and the finally block still clears Pause so
                // later ticks can run again.
                log.Error("Exception Failed[" + err.Message + "] " + err.StackTrace);
            }
            finally
            {
                Pause = false;
            }
        }

        /// <summary>
        /// For example, transaction "T7" and text "Hi" give the key "T7#Hi"; messages with both
        /// values the same share one batch.
        /// </summary>
        private string getUniqueID(P1MessageView message)
        {
            return message.local_transaction_id + "#" + message.data_text;
        }
        /// <summary>
        /// For example, rows T7/"Hi" to A, T7/"Hi" to B and T7/"Bye" to C become two batches:
        /// "T7#Hi" with ToList [A, B] and "T7#Bye" with ToList [C].
        /// </summary>
        private void SendMessage(List<P1MessageView> messages, ServiceQueryHelper queryHelper)
        {
            Dictionary<String, BasicMessageBatch> messageMap = new Dictionary<string, BasicMessageBatch>();
            foreach (P1MessageView message in messages)
            {
                // From and LocalTransactionID are taken from the message that starts each group,
                // and the credentials from the active account.
                BasicMessageBatch messageListHolder = null;
                P1BasicMessage basicMessage = null;
                P1MessageView basic = message;
                basicMessage = new P1BasicMessage();
                basicMessage.From = basic.sender_addr;
                basicMessage.LocalTransactionID = basic.local_transaction_id;
                
                basicMessage.Password = ServiceUtil.CurrentServiceUtilInstance.ActiveAccount.password;
                basicMessage.User = DalleBex.Utils.ServiceUtil.CurrentServiceUtilInstance.ActiveAccount.user_name;

                String msgKey = getUniqueID(message);
                // When the key already exists, the P1BasicMessage built above is dropped and the
                // group's stored one receives the new recipient.
                if (messageMap.Count > 0 && messageMap.ContainsKey(msgKey))
                {
                    messageListHolder = messageMap[msgKey];
                    basicMessage = messageListHolder.BasicMessage;

                }
                else
                {
                    messageListHolder = new BasicMessageBatch();
                    messageListHolder.LocalTransactionID = message.local_transaction_id;
                    // Text and DeliverAt are set only when a group is created, since every later
                    // member has the same text by the key.
                    basicMessage.Text = message.data_text;
                    DateTime? delvryDate = message.deliver_at;
                    if (delvryDate != null && delvryDate.HasValue)
                    {
                        basicMessage.DeliverAt = DateTimeUtil.toFormattedDateTimePattern(delvryDate.Value);
                    }
                    messageListHolder.BasicMessage = basicMessage;
                    messageMap.Add(msgKey, messageListHolder);

                }

                // Each source row is kept next to its recipient so the send result can be written
                // back to every row of the batch.
                messageListHolder.Messages.Add(message);
                basicMessage.ToList.Add(message.destination_address);
            }
            foreach (var keyValue in messageMap)
            {
                bool processError = false;
                MessageRestStatus restRespose = null;
                try
                {
                    log.Info("Send message :: [" + keyValue.Value.BasicMessage.ToList.ToString() + "]" + keyValue.Value.BasicMessage.Text);
                    restRespose = this.RalsaLiaClient.sendMessage(keyValue.Value.BasicMessage);
                }
                catch (Exception)
                {
                    // A thrown send is recorded as a synthetic status (value -21, transaction id
                    // 1) with processError set, so the batch's rows still receive a status.
                    processError = true;

                    restRespose = new MessageRestStatus();
                    RestStatus status = new RestStatus();
                    status.Description = "Failed";
                    status.Value = -21;
                    restRespose.status = status;
                    restRespose.transactionID = 1;
                }
                // A null return from sendMessage leaves that batch's rows without a status update.
                if (restRespose != null)
                {
                    queryHelper.SetMessageStaus(keyValue.Value.Messages, restRespose.transactionID, restRespose.status.Value, restRespose.status.Description, processError);
                }

            }
        }

        /// <summary>
        /// messages must be non-empty, because sender and delivery time come from the first entry.
        /// </summary>
        private void SendMessageFile(List<P1MessageView> messages)
        {
            P1MessageView basic = messages[0];

            String homePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Directory.GetFiles throws if this folder is missing; if it already holds any .csv
            // file, the method returns without creating or uploading anything.
            var files = Directory.GetFiles(homePath + "\\DraroDor Excel\\", "*.csv", SearchOption.TopDirectoryOnly);
            if (files.Length > 0)
            {
                return;
            }
            // Addresses and texts are built as parallel lists, so index i in each belongs to the
            // same message.
            List<String> addreses = new List<string>();
            List<String> messageList = new List<string>();
            foreach (P1MessageView message in messages)
            {
                addreses.Add(message.destination_address);
                messageList.Add(message.data_text);
            }
            CsvCreator creater = new CsvCreator(basic.sender_addr, addreses, messageList, basic.deliver_at);
            this.fileName = creater.FileName;

            fileCreated = true;
            String filePathStr = homePath + "\\DraroDor Excel\\" + this.fileName;
            ExcelAddin.Rest.Entity.Status status = ServiceUtil.CurrentServiceUtilInstance.DBRestService.uploadMessageFile(filePathStr, (UploadProgressChangedEventHandler)null, (UploadDataCompletedEventHandler)null);
            if (status == null)
            {
                MessageBox.Show("Operation cancelled due to error", "Message Error");
                return;
            }
            // Only 201 counts as success; any other value shows the server's description to the
            // user.
            if (status.Value != 201)
            {
                MessageBox.Show("Operation cancelled :: " + status.Description, "Message Error");
            }

        }
        /// <summary>
        /// Reading e.Result throws when the upload ended with an error, so the catch unwraps
        /// InnerException to show the underlying message.
        /// </summary>
        private void onUploadCompleted(UploadDataCompletedEventArgs e)
        {
            try
            {
                if (e.Result != null)
                {
                    ExcelAddin.Rest.Entity.RequestStatus status = (ExcelAddin.Rest.Entity.RequestStatus)RestUtils.JSON.toObject(typeof(ExcelAddin.Rest.Entity.RequestStatus), new MemoryStream(e.Result));
                    // The status value is compared as the string "201", ignoring case.
                    if (status.status.value.Equals("201", StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show("Message has been successfully queued on the remote server", "Message File Uploaded");

                    }
                    else
                    {
                        MessageBox.Show("Operation failed due to server error[" + status.status.value + "]:" + status.status.description, "Message Error");
                    }
                }
                else
                {
                    MessageBox.Show("Operation failed due to a error[" + e.Error + "]", "Message Error");
                }


            }
            catch (Exception err)
            {
                MessageBox.Show("Operation failed due to a error[" + (err.InnerException ?? err).Message + "]", "Message Error");
            }
        }
    }

    /// <summary>
    /// Groups the outgoing P1BasicMessage with the database rows it was built from.
    /// </summary>
    public class BasicMessageBatch
    {
        public BasicMessageBatch()
        {

        }
        public P1BasicMessage BasicMessage { get; set; }
        public String LocalTransactionID { get; set; }

        /// <summary>
        /// Starts empty, so SendMessage can add rows without setting Messages first.
        /// </summary>
        List<P1MessageView> messageList = new List<P1MessageView>();

        public List<P1MessageView> Messages
        {
            get
            {
                return this.messageList;
            }
            set
            {
                this.messageList = value;
            }
        }
    }
}
