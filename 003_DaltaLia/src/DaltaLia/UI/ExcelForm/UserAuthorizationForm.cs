/*
 * Shows a login dialog that checks the entered username and password and starts a login through a
 * LoginUtil built on the shared P1Event aggregator. The form subscribes to P1Event just before it
 * first creates that LoginUtil, and it keeps the controls disabled while the attempt runs.
 * Published P1Operation events are passed to the UI thread with BeginInvoke. A LOGIN event
 * re-enables input, and a status of 200 sets Authorized and closes the form; any other status
 * shows its description. Every path that closes the form drops the subscription.
 */
using DaltaLia.Database.Entity;
using ExcelAddin.Commons;
using log4net;
using P1Commons;
using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.Prism.PubSubEvents;
using ExcelAddin.Rest.Entity;
using DaltaLia.Commons;
using DaltaLia.UI.Control;
using DaltaLia.Database.Utils;
using DalleBex.Utils;

namespace DaltaLia.UI.ExcelForm
{
    public partial class UserAuthorizationForm : Form
    {
        private LoginUtil loginUtil = null;
        private P1Account account = null;
        /// <summary>
        /// Stays false until a LOGIN event with status 200 arrives.
        /// </summary>
        private bool authorized = false;
        /// <summary>
        /// Tracks the subscription so that it is never added twice and never removed when absent.
        /// </summary>
        private bool eventRegistered = false;
        private log4net.ILog log = null;

        public UserAuthorizationForm()
        {
            this.InitializeComponent();

            authenticationControl.initUserCredentials();
        }

        private log4net.ILog Log
        {
            get
            {
                // Created on first use. The logger is named after the getter's declaring type,
                // UserAuthorizationForm.
                if (this.log == null)
                    this.log = LogHelper.Create(MethodInfo.GetCurrentMethod().DeclaringType.Name);
                return this.log;
            }
        }

        #region Events
        private void onOKClicked(object sender, EventArgs e)
        {
            // Reset on each attempt so that a failed retry cannot leave an earlier true value in
            // place.
            this.Authorized = false;
            authenticationControl.ErrorMessage = "";

            String username = authenticationControl.User;
            string password= authenticationControl.Password;

            // Each value needs at least one non-whitespace character. For example, a username of "
            // " gives an empty string after Trim and is rejected.
            if (!(username != null && username.Trim().Length >= 1 && password != null && !(password.Trim().Length < 1)))
            {
                authenticationControl.ErrorMessage = "Username and/or password are not valid.";
            } //Empty input
            else
            {
                Log.Info("Performing auth");
                account = new P1Account();
                account.user_name = username.Trim();
                account.password = password.Trim();

                Log.Info("Registered event");
                // Input stays disabled until onUIEvent handles a LOGIN event.
                disableInput();
                Log.Info("About to do login");
                // On the first call, GetLoginUtil subscribes before login runs, so the form is
                // already listening when a result is published.
                this.GetLoginUtil().login(username, password);
                Log.Info("Called login");
            }
        }

        public void disableInput()
        {
            this.Cursor = Cursors.WaitCursor;

            authenticationControl.Enabled = false;
            okButton.Enabled = false;
            cancelBtn.Enabled = false;
        }
        public void enableInput()
        {
           // Any exception here is written to debug output and not rethrown.
           try
            {
                this.Cursor = Cursors.Default;

                authenticationControl.Enabled = true;
                okButton.Enabled = true;
                cancelBtn.Enabled = true;
            }
            catch(Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Login Exception " + ex.StackTrace);
            }
        }
        private void onCancelClicked(object sender, EventArgs e)
        {
            this.Authorized = false;
            // Calls the hiding Close, which unsubscribes first.
            this.Close();
        }
        #endregion

        /// <summary>
        /// Hides Form.Close so the event subscription is dropped first; a close through a Form
        /// reference or the title bar drops it in OnFormClosed.
        /// </summary>
        public new void Close()
        {
            this.eventUnRegister();
            base.Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            this.eventUnRegister();
            base.OnFormClosed(e);
        }
        public void eventRegister()
        {
            // Unsubscribing first keeps onEvent to a single subscription.
            if (this.eventRegistered)
                this.eventUnRegister();
            P1Event.EventAggregator.GetEvent<P1Event>().Subscribe(onEvent);
            this.eventRegistered = true;
        }

        public void eventUnRegister()
        {
            if (this.eventRegistered)
                P1Event.EventAggregator.GetEvent<P1Event>().Unsubscribe(onEvent);
            this.eventRegistered = false;
        }

        /// <summary>
        /// Builds the same CMD and STATUS dictionary shape that onUIEvent reads.
        /// </summary>
        private void raiseLoginEvent(string command, Status status)
        {
            P1Operation arg = new P1Operation();
            arg.Dictionary.Add("CMD", command); arg.Dictionary.Add("STATUS", status);
            this.raiseP1Event(arg);
        }

        private void raiseP1Event(P1Operation data)
        {
            P1Event.EventAggregator.GetEvent<P1Event>().Publish(data);
        }

        public delegate void P1OperationDelegate(P1Operation operation);
        /// <summary>
        /// With Prism's default threading, this runs on the publisher's thread. BeginInvoke queues
        /// onUIEvent on the form's thread without blocking the publisher.
        /// </summary>
        protected void onEvent(P1Operation p1Op)
        {
            Log.Info("login onEvent");
            P1OperationDelegate p1Delegate = new P1OperationDelegate(onUIEvent);
            this.BeginInvoke(p1Delegate, new object[] { p1Op });
        }

        protected void onUIEvent(P1Operation p1Op)
        {
            Log.Info("login onUIEvent");

            // Every event must carry a CMD string; events with any other command are ignored.
            String command = (String)p1Op.Dictionary["CMD"];
            if (command.Equals("LOGIN"))
            {
                // Only a LOGIN result brings the controls back.
                enableInput();
                Status status = p1Op.Dictionary["STATUS"] as Status;
                // Only 200 counts as success. Any other value leaves the form open for another
                // attempt.
                if (status.Value == 200)
                {
                    this.Authorized = true;
                    this.Close();
                }
                else
                {
                    authenticationControl.ErrorMessage = status.Description;
                }
            }
        }

        private LoginUtil GetLoginUtil()
        {
            if (this.loginUtil == null)
            {
                this.eventRegister();
                // The subscription is made in the line above, before this LoginUtil is created.
                this.loginUtil = new LoginUtil(P1Event.EventAggregator);
            }
            return this.loginUtil;
        }

        /// <summary>
        /// Callers read this after the dialog closes to learn whether login succeeded.
        /// </summary>
        public bool Authorized
        {
            get { return authorized; }
            set { this.authorized = value; }
        }
    }
}
