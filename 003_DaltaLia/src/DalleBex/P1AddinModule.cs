using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;

using Microsoft.Office.Interop.Excel;
using log4net;

using System.Reflection;
using DaltaLia.Helper;

namespace DalleBex
{
    public partial class P1AddinModule
    {

        P1ExcelHelper p1ExcelHelper = null;
        DaltaLia.Commons.LocationUtil locationUtil = null;

        private ExcelAddin.Commons.LoggerHelper loggerHelper = null;
        private ILog log = null;
        //to ensure we only do the bare minimum at the server startup time 
        // everything is initialised at very last moment
        private bool initalised = false;
        /// <summary>
        /// This runs after startup completes. It only does work if the earlier AddinInitialize
        /// attempt did not finish.
        /// </summary>
        private void onAddinStarted(object sender, EventArgs e)
        {
            myServiceInit();
        }

        private void onAddinInitialize(object sender, EventArgs e)
        {
            myServiceInit();
        }

        public void myServiceInit()
        {
            try
            {
                // Both AddinInitialize and AddinStartupComplete call this method, so the flag
                // makes the second call a no-op. The flag is set only after every step succeeds,
                // so a failed start is retried on the next call.
                if (initalised) return;
                // Logger always should be intialised at start up
                //  need this to be initialised if the instance being used was from the xml node in ribbon
                InitializeLogging();

                // data will be intialised or created 
                //in database util
                InitializeDatabase();
                log.Info("After InitializeDatabase..");
               
                p1ExcelHelper = new P1ExcelHelper();

                // this one not required really, because we are not using the location stuff all the time.
                locationUtil = new DaltaLia.Commons.LocationUtil();

                // This is set last on purpose. If any earlier step throws, the flag stays false
                // and the whole sequence runs again next time.
                initalised = true;
            }
            catch (Exception e)
            {
                // The exception is swallowed, so Excel keeps loading the add-in even when local
                // storage could not be prepared.
                log.Warn("Failed Initializatioh " + e.ToString());
            }
        }

        private void InitializeLogging()
        {
            // The helper is kept across retries. The logger itself is re-created on each call.
            if (loggerHelper == null)
                loggerHelper = new ExcelAddin.Commons.LoggerHelper();
            // The logger is named after the declaring type, so entries appear under
            // "P1AddinModule".
            log = ExcelAddin.Commons.LoggerHelper.Create(MethodBase.GetCurrentMethod().DeclaringType.Name);
        }

        /// <summary>
        /// Returns the folder holding this assembly, with no trailing separator. For example,
        /// "C:\Addins\GARTARO.dll" gives "C:\Addins".
        /// </summary>
        private string getPath()
        {
            string test = Assembly.GetExecutingAssembly().Location;
            int locationofsinglebackslash = test.LastIndexOf("\\");
            int locationofdoublebackslash = test.LastIndexOf("/");
            // Whichever separator appears last wins, so mixed paths such as "C:\a\b/c.dll" cut at
            // the '/' and give "C:\a\b".
            if (locationofsinglebackslash == -1 || locationofdoublebackslash > locationofsinglebackslash)
            {
                locationofsinglebackslash = locationofdoublebackslash;
            }
            test = test.Substring(0, locationofsinglebackslash);
            return test;
        }

        private void InitializeDatabase()
        {
            // The database must exist before the query helper flags below are written.
            DaltaLia.Database.Utils.DatabaseUtils.CurrentInstance.createDataBase();
            // first time after crete we need to intialise these
            DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.SendMessageCheck = true;
            DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.MessageCheck = true;

            // This only ever lowers the static AUTO_LOGIN to false. Nothing here sets it back to
            // true.
            bool result = DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.AutoLoginEnabled;
            // this setup done at runtime to check anytime user has opted for autologin at start up
            if (!result)
            {
                // never logged in
                DaltaLia.Database.Utils.P1QueryHelper.AUTO_LOGIN = false;
            }
        }


        #region Properties and Helper Methods

        /// <summary>
        /// Gets the _current instance.
        /// </summary>
        /// <value>The _current instance.</value>
        public static P1AddinModule CurrentInstance
        {
            get
            {
                // Returns null when the running module is not a P1AddinModule.
                return AddinExpress.MSO.ADXAddinModule.CurrentInstance as P1AddinModule;
            }
        }

        /// <summary>
        /// Gets the active sheet.
        /// </summary>
        /// <value>The active sheet.</value>
        public Worksheet ActiveSheet
        {
            get
            {
                object maV = ExcelApp.ActiveSheet;
                Worksheet ma = (Worksheet)maV;

                return ma;
            }
        }


        public ILog Log
        {
            get
            {
                return this.log;
            }
        }

        public _Application ExcelApp
        {

            get
            {
                // Returns null when the host is not an Excel _Application.
                return HostApplication as _Application;
            }
        }

        public System.Device.Location.GeoPosition<System.Device.Location.GeoCoordinate> CurrentPosition
        {
            // The location is read again on every access and is not cached.
            get { return DaltaLia.Commons.LocationUtil.GetCurrentLocation(); }
        }

       
        public DaltaLia.Helper.P1ExcelHelper ExcelHelper
        {
            get
            {
                return p1ExcelHelper;
            }
        }
        #endregion
        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="sheet">The sheet.</param>
        /// <param name="range">The range.</param>
        private void OnSelectionChanged(object sender, object sheet, object range)
        {
            try
            {
                Worksheet ws = (Worksheet)sheet;
                Range activeRange = (Range)range;

                // ActiveRange is stored before the handler runs, so the handler and any later
                // readers see the same range.
                ExcelHelper.ActiveRange = activeRange;

                if (p1ExcelHelper.P1SelectionHandler != null)
                    p1ExcelHelper.P1SelectionHandler(ExcelHelper.ActiveRange);
              
            }
            catch (Exception e)
            {
                // Errors are logged here rather than raised back into Excel's selection event.
                log.Error("OnSelectionChanged", e);
            }
        }
        /// <summary>
        /// Called when [compose clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="control">The control.</param>
        /// <param name="pressed">if set to <c>true</c> [pressed].</param>
        private void onComposeClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            try
            {
                DaltaLia.UI.ExcelForm.SendWizardForm SendWiz = new DaltaLia.UI.ExcelForm.SendWizardForm();
                // A form can end up disposed during its own construction, and calling Show on it
                // would throw. It is shown only while it is still alive.
                bool x = SendWiz.IsDisposed;
                if (!x)
                    SendWiz.Show();
            }
            catch (Exception e)
            {
                if (CurrentInstance != null)
                {
                    log.Error("setAutoLogin", e);
                }
                System.Diagnostics.Debug.WriteLine("Opening SendWizardForm error : " + e.ToString());
            }
        }

        private void onTemplateManagerClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            try
            {
                DaltaLia.UI.ExcelForm.TemplateForm tf = new DaltaLia.UI.ExcelForm.TemplateForm();

                if (!tf.IsDisposed)
                    tf.Show();
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Opening template form error : " + e.ToString());
            }
        }

        private void onHistoryCliked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
        }

        private void onOptionsClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {

            DaltaLia.UI.ExcelForm.OptionsForm op = new DaltaLia.UI.ExcelForm.OptionsForm();

            if (!op.IsDisposed)
                op.ShowDialog();
        }

        private void onAboutClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            DaltaLia.UI.P1AboutBox about = new DaltaLia.UI.P1AboutBox();
            if (!about.IsDisposed)
                about.ShowDialog();
        }


        private void onPendingClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            int count = DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.MessagesPending;
            // This check also treats a negative count as "no pending messages".
            if (count < 1)
            {
                //we are on UI thread
                System.Windows.Forms.MessageBox.Show("There are no messages currently awaiting delivery to DraroDor");
                return;
            }
            else
            {
                string msg = "There are " + count + " messages awaiting delivery to DraroDor. Select 'Cancel' to stop delivery or 'OK' to continue";
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(msg, "Cancel pending messages?", System.Windows.Forms.MessageBoxButtons.OKCancel);
                // On this dialog, 'Cancel' means cancel delivery and 'OK' keeps the queue. This
                // wording must stay in step with the message text above.
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.CancelPendingMessages();
                    return;
                }
            }
        }




        #region QuickMessageHelpers
        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void showMessageBox(object sender)
        {
            // The Ctrl+M shortcut opens a new quick-send form each time, just like the Quick
            // Compose button.
            DaltaLia.UI.ExcelForm.SendQuickForm shortCutForm = new DaltaLia.UI.ExcelForm.SendQuickForm();
            if (!shortCutForm.IsDisposed)
                shortCutForm.Show();
        }
        #endregion

        private void onQuickComposeClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            DaltaLia.UI.ExcelForm.SendQuickForm shortCutForm = new DaltaLia.UI.ExcelForm.SendQuickForm();
            if (!shortCutForm.IsDisposed)
                shortCutForm.Show();
        }

        private void onLoginClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            DaltaLia.UI.ExcelForm.UserAuthorizationForm uf = new DaltaLia.UI.ExcelForm.UserAuthorizationForm();
            if (!uf.IsDisposed)
                uf.Show();
        }

        private void onBeginShutdown(object sender, EventArgs e)
        {
            int count = DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.MessagesPending;
            // The prompt appears only when something is queued. Answering 'No' leaves the messages
            // queued for the next Excel session.
            if (count > 0)
            {
                //we are on UI thread
                string msg = "You currently have " + count + " outstanding messages queued for delivery. Click 'yes' to cancel delivery or 'No' to continue sending when Excel is restared?";
               System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(msg, "Cancel pending messages?", System.Windows.Forms.MessageBoxButtons.YesNo);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.CancelPendingMessages();
                    return;
                }
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region ADX Add-in Module designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(P1AddinModule));
            this.drarodorRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.drarodorRibbonGroup = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.loginBtn = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.p1RibbonImageList = new System.Windows.Forms.ImageList(this.components);
            this.adxRibbonSeparator1 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.quickComposeButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.composeButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator3 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.templateButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator4 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.pendingButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator5 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.optionsButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator6 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.aboutButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator2 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.historyButton = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.p1KeyboardShortcut = new AddinExpress.MSO.ADXKeyboardShortcut(this.components);
            this.p1AdxExcelAppEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            // 
            // drarodorRibbonTab
            // 
            this.drarodorRibbonTab.Caption = "DraroDor Messaging";
            this.drarodorRibbonTab.Controls.Add(this.drarodorRibbonGroup);
            this.drarodorRibbonTab.Id = "adxRibbonTab_465595c606c541178ba90435725aef1c";
            this.drarodorRibbonTab.InsertAfterIdMso = "TabInsert";
            this.drarodorRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            // 
            // drarodorRibbonGroup
            // 
            this.drarodorRibbonGroup.AutoScale = true;
            this.drarodorRibbonGroup.Caption = "Message Service";
            this.drarodorRibbonGroup.CenterVertically = true;
            this.drarodorRibbonGroup.Controls.Add(this.loginBtn);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator1);
            this.drarodorRibbonGroup.Controls.Add(this.quickComposeButton);
            this.drarodorRibbonGroup.Controls.Add(this.composeButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator3);
            this.drarodorRibbonGroup.Controls.Add(this.templateButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator4);
            this.drarodorRibbonGroup.Controls.Add(this.pendingButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator5);
            this.drarodorRibbonGroup.Controls.Add(this.optionsButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator6);
            this.drarodorRibbonGroup.Controls.Add(this.aboutButton);
            this.drarodorRibbonGroup.Controls.Add(this.adxRibbonSeparator2);
            this.drarodorRibbonGroup.Controls.Add(this.historyButton);
            this.drarodorRibbonGroup.Id = "adxRibbonGroup_10db9c08d270497da284d20c73b539d0";
            this.drarodorRibbonGroup.ImageList = this.p1RibbonImageList;
            this.drarodorRibbonGroup.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.drarodorRibbonGroup.InsertAfterIdMso = "TabInsert";
            this.drarodorRibbonGroup.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            // 
            // loginBtn
            // 
            this.loginBtn.Caption = "Login";
            this.loginBtn.Id = "adxRibbonButton_df364ab00208412bb44c2e7785c23093";
            this.loginBtn.Image = 6;
            this.loginBtn.ImageList = this.p1RibbonImageList;
            this.loginBtn.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.loginBtn.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.loginBtn.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.loginBtn.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onLoginClicked);
            // 
            // p1RibbonImageList
            // 
            this.p1RibbonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("p1RibbonImageList.ImageStream")));
            this.p1RibbonImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.p1RibbonImageList.Images.SetKeyName(0, "email128.png");
            this.p1RibbonImageList.Images.SetKeyName(1, "writing32.png");
            this.p1RibbonImageList.Images.SetKeyName(2, "speech-bubble30.png");
            this.p1RibbonImageList.Images.SetKeyName(3, "gear37.png");
            this.p1RibbonImageList.Images.SetKeyName(4, "question49.png");
            this.p1RibbonImageList.Images.SetKeyName(5, "letter28b.png");
            this.p1RibbonImageList.Images.SetKeyName(6, "padlock82.png");
            this.p1RibbonImageList.Images.SetKeyName(7, "progress9.png");
            // 
            // adxRibbonSeparator1
            // 
            this.adxRibbonSeparator1.Id = "adxRibbonSeparator_935e00ee787a489baa5f0506ce84257e";
            this.adxRibbonSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            // 
            // quickComposeButton
            // 
            this.quickComposeButton.Caption = "Quick Compose";
            this.quickComposeButton.Id = "adxQuickComposeButton";
            this.quickComposeButton.Image = 5;
            this.quickComposeButton.ImageList = this.p1RibbonImageList;
            this.quickComposeButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.quickComposeButton.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.quickComposeButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.quickComposeButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onQuickComposeClicked);
            // 
            // composeButton
            // 
            this.composeButton.Caption = "Compose Wizard";
            this.composeButton.Id = "composeAdxBtn";
            this.composeButton.Image = 0;
            this.composeButton.ImageList = this.p1RibbonImageList;
            this.composeButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.composeButton.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.composeButton.ScreenTip = "Compose new message";
            this.composeButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.composeButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onComposeClicked);
            // 
            // adxRibbonSeparator3
            // 
            this.adxRibbonSeparator3.Id = "adxRibbonSeparator_2ba3bc791c8b4434ac31dac66115d40e";
            this.adxRibbonSeparator3.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            // 
            // templateButton
            // 
            this.templateButton.Caption = "Template Service";
            this.templateButton.Id = "templateAdxButton";
            this.templateButton.Image = 1;
            this.templateButton.ImageList = this.p1RibbonImageList;
            this.templateButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.templateButton.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.templateButton.ScreenTip = "Create, delete and manage message templates";
            this.templateButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.templateButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onTemplateManagerClicked);
            // 
            // adxRibbonSeparator4
            // 
            this.adxRibbonSeparator4.Id = "adxRibbonSeparator_e7200d685e7946c8ab1b6450ad771b15";
            this.adxRibbonSeparator4.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            // 
            // pendingButton
            // 
            this.pendingButton.Caption = "Messages Pending";
            this.pendingButton.Description = "Messages awaiting delivery to DraroDor";
            this.pendingButton.Id = "pendingAdxButton";
            this.pendingButton.Image = 7;
            this.pendingButton.ImageList = this.p1RibbonImageList;
            this.pendingButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.pendingButton.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.pendingButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.pendingButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onPendingClicked);
            // 
            // adxRibbonSeparator5
            // 
            this.adxRibbonSeparator5.Id = "adxRibbonSeparator_7459998720a6438ea71cd832d6d4f73e";
            this.adxRibbonSeparator5.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            // 
            // optionsButton
            // 
            this.optionsButton.Caption = "Options";
            this.optionsButton.Id = "optionsAdxButton";
            this.optionsButton.Image = 3;
            this.optionsButton.ImageList = this.p1RibbonImageList;
            this.optionsButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.optionsButton.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.optionsButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.optionsButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onOptionsClicked);
            // 
            // adxRibbonSeparator6
            // 
            this.adxRibbonSeparator6.Id = "adxRibbonSeparator_ad9bebd988114789bb025c15519cbd1c";
            this.adxRibbonSeparator6.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            // 
            // aboutButton
            // 
            this.aboutButton.Caption = "About";
            this.aboutButton.Id = "aboutAdxButton";
            this.aboutButton.Image = 4;
            this.aboutButton.ImageList = this.p1RibbonImageList;
            this.aboutButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.aboutButton.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.aboutButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.aboutButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onAboutClicked);
            // 
            // adxRibbonSeparator2
            // 
            this.adxRibbonSeparator2.Id = "adxRibbonSeparator_a76c8796977a45be8a8e91c939396532";
            this.adxRibbonSeparator2.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.adxRibbonSeparator2.Visible = false;
            // 
            // historyButton
            // 
            this.historyButton.Caption = "Message History";
            this.historyButton.Id = "historyAdxButton";
            this.historyButton.Image = 2;
            this.historyButton.ImageList = this.p1RibbonImageList;
            this.historyButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.historyButton.Ribbons = AddinExpress.MSO.ADXRibbons.msoRibbonExcelWorkbook;
            this.historyButton.ScreenTip = "View service history and message reports";
            this.historyButton.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.historyButton.Visible = false;
            this.historyButton.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.onHistoryCliked);
            // 
            // p1KeyboardShortcut
            // 
            this.p1KeyboardShortcut.ShortcutText = "Ctrl+M";
            this.p1KeyboardShortcut.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.p1KeyboardShortcut.Action += new AddinExpress.MSO.ADXAction_EventHandler(this.showMessageBox);
            // 
            // p1AdxExcelAppEvents
            // 
            this.p1AdxExcelAppEvents.SheetSelectionChange += new AddinExpress.MSO.ADXExcelSheet_EventHandler(this.OnSelectionChanged);
            // 
            // P1AddinModule
            // 
            this.AddinName = "DaltaLia";
            this.Description = "Adds messaging capabilities to Excel using the DraroDor Britevik Gateway";
            this.HandleShortcuts = true;
            this.PageTitle = "Drarodor Messaging Service";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.onAddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.onAddinStarted);

        }

        #endregion
    }
}
