/*
 * Excel add-in module that links ribbon buttons, a Ctrl+M shortcut and Excel application events to
 * forms and shared helpers. The constructor builds the controls, then calls myServiceInit, which
 * tightens the TLS settings and creates the ServiceUtil, P1ExcelHelper and LocationUtil objects
 * once, guarded by initalised. Sheet selection changes are passed to ExcelHelper.ActiveRange and
 * its optional P1SelectionHandler callback. When Enabled is true, the selection is then moved back
 * to A1; ignoreSelect swallows the event that this move raises, and errorSelecting (set in
 * GetContainer) switches to a path that never moves the selection. Pending-message checks through
 * P1QueryHelper run from the ribbon and before a workbook closes, where the user may stop the
 * close.
 */
using System;
using System.Windows.Forms;
using AddinExpress.MSO;
using System.Device.Location;
using Microsoft.Office.Interop.Excel;
using DalleBex.Utils;
namespace DalleBex
{
    /// <summary>
    ///   Add-in Express Add-in Module
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("BAEB8099-C49C-43C2-BB42-F8BF18665357"), System.Runtime.InteropServices.ProgId("DalleBex.AddinModule")]
    public partial class P1AddinModule : ADXAddinModule
    {
        /// <summary>
        /// Filled by myServiceInit from ServiceUtil.CurrentServiceUtilInstance; stays null if that
        /// lookup throws.
        /// </summary>
        public ServiceUtil serviceUtil;
        /// <summary>
        /// Null until myServiceInit gets past the ServiceUtil lookup; OnSelectionChanged reads it
        /// on every selection event.
        /// </summary>
        private DaltaLia.Helper.P1ExcelHelper p1ExcelHelper = null;

        private DaltaLia.Commons.LocationUtil locationUtil;
        /// <summary>
        /// Set only at the end of a successful myServiceInit, so a failed attempt can be retried by
        /// a later call.
        /// </summary>
        private bool initalised = false;
        /// <summary>
        /// True only between the add-in's own A1 reselect and the selection event that this
        /// reselect raises.
        /// </summary>
        private bool ignoreSelect = false;
        private bool enabled = false;
        /// <summary>
        /// Written only by GetContainer: true when selecting A1 there threw, false otherwise.
        /// </summary>
        private bool errorSelecting = false;
        public P1AddinModule()
        {
            // Visual styles are enabled before InitializeComponent creates the designer controls.
            Application.EnableVisualStyles();
            InitializeComponent();
            try
            {
                // Anything escaping myServiceInit is shown in a message box instead of propagating
                // out of the constructor.
                myServiceInit();
            }
            catch
            {
                MessageBox.Show("Error calling myserviceinit");
            }
        }

        /// <summary>
        /// Example with Enabled true and errorSelecting false: the user clicks C5, ActiveRange
        /// becomes C5, the handler gets C5, then A1 is selected. That raises this event again with
        /// A1, which only clears ignoreSelect, so the handler sees C5 and never A1. With Enabled
        /// false, every event reaches the handler and nothing is reselected.
        /// </summary>
        private void OnSelectionChanged(object sender,object sheet,object range)
        {
            if (!errorSelecting)
            {
                if (!ignoreSelect)
                {
                    try
                    {
                        // Set, before any Select, only when the A1 reset below follows: the
                        // SheetSelectionChange it raises then reaches the else branch, which clears
                        // the flag and skips that echoed event.
                        ignoreSelect = Enabled;
                        Microsoft.Office.Interop.Excel.Worksheet sheetRef = (Microsoft.Office.Interop.Excel.Worksheet)sheet;
                        Microsoft.Office.Interop.Excel.Range rangRef = (Microsoft.Office.Interop.Excel.Range)range;
                        ExcelHelper.ActiveRange = rangRef;
                        // P1SelectionHandler is an optional delegate; when none is attached, only
                        // ActiveRange is updated.
                        if (p1ExcelHelper.P1SelectionHandler != null)
                        {
                            p1ExcelHelper.P1SelectionHandler(ExcelHelper.ActiveRange);
                        }
                        if (Enabled)
                        {
                            sheetRef.Range["A1"].Select();
                        }
                    }
                    catch (Exception excr)
                    {
                        // Exceptions are logged and not rethrown. If one occurs after ignoreSelect
                        // was set true, the flag stays set and the next selection event is
                        // skipped.
                        P1ServiceUtil.Log.Error("OnSelectionChanged - errorSelecting false", excr);
                    }
                }
                else
                {
                    ignoreSelect = false;
                    return;
                }

            }
            else
            {
                // After a failed A1 selection in GetContainer, events still update ActiveRange and
                // the handler, but ignoreSelect is not consulted and A1 is never selected.
                try
                {
                    Microsoft.Office.Interop.Excel.Worksheet sheetRef = (Microsoft.Office.Interop.Excel.Worksheet)sheet;
                    Microsoft.Office.Interop.Excel.Range rangRef = (Microsoft.Office.Interop.Excel.Range)range;
                    ExcelHelper.ActiveRange = rangRef;
                    if (p1ExcelHelper.P1SelectionHandler != null)
                    {
                        p1ExcelHelper.P1SelectionHandler(ExcelHelper.ActiveRange);
                    }
                }
                catch (Exception excr)
                {
                    P1ServiceUtil.Log.Error("OnSelectionChanged - errorSelecting true", excr);
                }
            }

        }

        /// <summary>
        /// Lazily creates the component container, then tries to select A1 on the active sheet when
        /// Enabled. ActiveSheet is null when a non-worksheet sheet is active, so the Range call
        /// throws; that sets errorSelecting and changes how OnSelectionChanged behaves. With
        /// Enabled false, errorSelecting is always reset to false.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null) components = new System.ComponentModel.Container();


            try
            {
                var sheet = ActiveSheet;
                if (Enabled)
                {
                    sheet.Range["A1"].Select();
                }
                errorSelecting = false;
            }
            catch (Exception e)
            {
                errorSelecting = true;
                P1ServiceUtil.Log.Error("OnSelectionAttempt", e);
            }
            return components;
        }

        /// <summary>
        /// This method performs the ADX Add-in registration in the system registry.
        /// Do not remove or change the method name or signature.
        /// </summary>
        /// <param name="t">The add-in class type.</param>
        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            ADXAddinModule.ADXRegister(t);
        }
        /// <summary>
        /// This method performs the ADX Add-in unregistration in the system registry.
        /// Do not remove or change the method name or signature.
        /// </summary>
        /// <param name="t">The add-in class type.</param>
        [System.Runtime.InteropServices.ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        public ServiceUtil P1ServiceUtil
        {
            get { return serviceUtil; }
        }
        /// <summary>
        /// Method that is called from startup and creates all we have into excel
        /// </summary>


        public void myServiceInit()
        {
            System.Net.SecurityProtocolType type = System.Net.ServicePointManager.SecurityProtocol;
            // Runs on every call, before the initalised check. Example: Ssl3|Tls masks down to 0
            // and becomes Tls12; Tls|Tls12 becomes Tls12 alone.
            if (type.HasFlag(System.Net.SecurityProtocolType.Ssl3) || type.HasFlag(System.Net.SecurityProtocolType.Tls) || type.HasFlag(System.Net.SecurityProtocolType.Tls11))
            {   // unset known insecure protocols (don't touch any others, say if Tls12 or nonexistent Tls13 are already set)
                type &= ~System.Net.SecurityProtocolType.Ssl3 & ~System.Net.SecurityProtocolType.Tls & ~System.Net.SecurityProtocolType.Tls11;
                if (type == 0)
                {   // none left? set at least Tls12
                    type |= System.Net.SecurityProtocolType.Tls12;
                }
                System.Net.ServicePointManager.SecurityProtocol = type;
            }

            try
            {

                if (initalised)
                    return;

                try
                {
                    // Reads the major version before the first dot, e.g. "15.0" gives 15, which
                    // selects the upper-case caption. A version without a dot, or a parse failure,
                    // throws and is ignored, so the caption stays unchanged.
                    string version = ExcelApp.Version;
                    int i = version.IndexOf('.');
                    if (int.Parse(version.Substring(0, i)) < 16)
                    {
                        drarodorRibbonTab.Caption = "DRARODOR MESSAGING"; ;
                    }
                }
                catch { }

                try
                {
                    serviceUtil = DalleBex.Utils.ServiceUtil.CurrentServiceUtilInstance;
                }
                catch
                {
                    // Returns before the helpers are created and with initalised still false.
                    return;
                }


                p1ExcelHelper = new DaltaLia.Helper.P1ExcelHelper();
                locationUtil = new DaltaLia.Commons.LocationUtil();

                initalised = true;
            }
            catch (Exception p)
            {
                 // Logging here goes through serviceUtil, which the failing code may not have
                 // assigned yet.
                 P1ServiceUtil.Log.Warn("Failed Initialization " + p.ToString());
            }

        }

        /// <summary>
        /// Returns the folder of the executing assembly, cutting at whichever separator, '\' or
        /// '/', comes last; for example "C:\a\b\x.dll" gives "C:\a\b".
        /// </summary>
        private string getPath()
        {
            string codeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
            var li = codeBase.LastIndexOf("\\");
            var lo = codeBase.LastIndexOf("/");
            if (li == -1 || lo > li)
            {
                li = lo;
            }
            string strWorkPath = codeBase.Substring(0, li);
            return strWorkPath;
        }

        /// <summary>
        /// Obtain current instance of add-in module. Use it in your code to get access to
        /// host application and IntelliSense.
        /// </summary>
        public static P1AddinModule CurrentInstance
        {
            get { return ADXAddinModule.CurrentInstance as P1AddinModule; }
        }

        /// <summary>
        /// Obtain a reference to the active sheet or chart as an Object.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Worksheet ActiveSheet
        {
            get
            {
                // The as cast returns null when the active sheet is not a Worksheet, such as a
                // chart sheet.
                return ExcelApp.ActiveSheet as Microsoft.Office.Interop.Excel.Worksheet;
            }
        }
        /// <summary>
        /// Logger for this application.
        /// </summary>
        public log4net.ILog Log
        {
            get
            {
                return P1ServiceUtil.Log;
            }
        }
        /// <summary>
        /// Obtain the Microsoft.Office.Interop.Excel._Application implementation.
        /// </summary>
        public Microsoft.Office.Interop.Excel._Application ExcelApp
        {
            get
            {
                return HostApplication as Microsoft.Office.Interop.Excel._Application;
            }
        }

        /// <summary>
        /// Current laital and longitude of PC nbeing used
        /// </summary>
        public GeoPosition<GeoCoordinate> CurrentPosition
        {
            get
            {
                // Calls the static LocationUtil method on every read, without using the
                // locationUtil field.
                return DaltaLia.Commons.LocationUtil.GetCurrentLocation();
            }
        }
        /// <summary>
        /// Common start for getting events
        /// </summary>
        public DaltaLia.Helper.P1ExcelHelper ExcelHelper { get { return p1ExcelHelper; } }


        /// <summary>
        /// Enabled set to true allows the selection to move the reset of the cell A1. Otherwise it remains in the same cell it was selected
        /// </summary>
        public bool Enabled { get { return enabled; } set { enabled = value; } }

        /// <summary>
        /// The form is shown modelessly, and only if it did not dispose itself during construction.
        /// </summary>
        private void onComposeClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            try
            {
                DaltaLia.UI.ExcelForm.SendWizardForm p1sendform = new DaltaLia.UI.ExcelForm.SendWizardForm();
                if (!p1sendform.IsDisposed) p1sendform.Show();
            }
            catch (Exception e)
            {
                // Logging is skipped when no add-in module instance can be resolved.
                if (P1AddinModule.CurrentInstance != null) P1ServiceUtil.Log.Error("setAutoLogin", e);
            }

        }
        /// <summary>
        /// Any exception while creating or showing the form is silently discarded.
        /// </summary>
        private void onTemplateManagerClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            try
            {
                DaltaLia.UI.ExcelForm.TemplateForm templateform = new DaltaLia.UI.ExcelForm.TemplateForm();
                if (!templateform.IsDisposed) templateform.Show();
            }
            catch (Exception e)
            {

            }

        }

        /// <summary>
        /// Same form as Quick Compose; exceptions are discarded.
        /// </summary>
        private void onTemplateSenderClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            try
            {
                DaltaLia.UI.ExcelForm.TemplateFormWPF1 templateform = new DaltaLia.UI.ExcelForm.TemplateFormWPF1();
                if (!templateform.IsDisposed) templateform.Show();
            }
            catch (Exception e)
            {

            }

        }

        /// <summary>
        /// Writes the field directly, so Enabled is false before and after the modeless editor
        /// opens. Later selections therefore stay where the user puts them instead of returning to
        /// A1.
        /// </summary>
        private void onTemplateEditorClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            try
            {
                enabled = false;
                DaltaLia.UI.ExcelForm.TemplateFormEditorWPF templateform = new DaltaLia.UI.ExcelForm.TemplateFormEditorWPF();
                if (!templateform.IsDisposed) templateform.Show();
                enabled = false;
            }
            catch (Exception e)
            {

            }

        }
        private void onHistoryCliked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
        }
        /// <summary>
        /// Options and About are modal; most other ribbon forms use modeless Show.
        /// </summary>
        private void onOptionsClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            DaltaLia.UI.ExcelForm.OptionsForm optionsForm = new DaltaLia.UI.ExcelForm.OptionsForm();
            if (!optionsForm.IsDisposed) optionsForm.ShowDialog();
        }
        private void onAboutClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            DaltaLia.UI.P1AboutBox aboutBox = new DaltaLia.UI.P1AboutBox();
            if (!aboutBox.IsDisposed) aboutBox.ShowDialog();
        }

        void onPendingClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            // Example: a count of 3 asks the user; Cancel cancels all pending messages, and OK
            // leaves them queued.
            var pendingMessageCount = DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.MessagesPending;

            if (pendingMessageCount < 1)
            {
                MessageBox.Show("There are no messages currently awaiting delivery to DraroDor");
            }
            else
            {
                if (MessageBox.Show("There are " + pendingMessageCount + " messages awaiting delivery to DraroDor. Select 'Cancel' to stop delivery or 'OK' to continue", "Cancel pending messages?", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.CancelPendingMessages();
                }
            }
        }


        /// <summary>
        /// Bound to the Ctrl+M shortcut; opens SendQuickForm modelessly.
        /// </summary>
        private void showMessageBox(object sender)
        {
            DaltaLia.UI.ExcelForm.SendQuickForm controlForm = new DaltaLia.UI.ExcelForm.SendQuickForm();

            if (!controlForm.IsDisposed)
                controlForm.Show();

        }

        private void onQuickComposeClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {

            DaltaLia.UI.ExcelForm.TemplateFormWPF1 controlForm = new DaltaLia.UI.ExcelForm.TemplateFormWPF1();

            if (!controlForm.IsDisposed)
                controlForm.Show();

        }

        /// <summary>
        /// Login is shown modally, so Excel waits until the authorization form closes.
        /// </summary>
        void onLoginClicked(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            DaltaLia.UI.ExcelForm.UserAuthorizationForm controlForm = new DaltaLia.UI.ExcelForm.UserAuthorizationForm();
            if (!controlForm.IsDisposed)
                controlForm.ShowDialog();
        }

        /// <summary>
        /// Bound to AddinStartupComplete in the designer and left empty; startup work happens in
        /// the constructor instead.
        /// </summary>
        private void onAddinStarted(object sender, EventArgs e)
        {

        }

        void onAddinInitialize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs before a workbook closes. With no pending messages, the close goes ahead. Yes
        /// cancels the pending messages and lets the close proceed; No sets e.Cancel, keeping the
        /// workbook open so delivery continues.
        /// </summary>
        private void onBeginWorkbookShutdown(object sender, ADXHostBeforeActionEventArgs e)
        {
            var result = DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.MessagesPending;
            if (result > 0)
            {

                if (System.Windows.Forms.MessageBox.Show("You currently have " + result +
                        " outstanding messages queued for delivery.\n\nClick 'Yes' to cancel delivery and quit Excel or 'No' to continue delivery?", "Cancel pending messages?", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    DaltaLia.Database.Utils.P1QueryHelper.CurrentInstance.CancelPendingMessages();
                }
                else
                {
                    e.Cancel = true;
                }

            }
        }

    }
}
