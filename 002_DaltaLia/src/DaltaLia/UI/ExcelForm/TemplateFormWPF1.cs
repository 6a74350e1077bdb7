/*
 * Runs a dialog that composes messages and queues them for a list of addresses read from a cell
 * range in the active Excel worksheet. A WPF selector hosted in an ElementHost, a design control
 * and a preview control share one area, and the TemplateViewMode setter decides which of them is
 * visible. Sending and previewing read the "TO" entry of TemplateItemDictonary, turn that range
 * into an address list through ExcelHelper, and hand it to TemplateUtil. If the selector's index
 * is 0, the typed free text is used; otherwise the selected template is used. The add-in's Enabled
 * flag is set on construction and cleared on every close path. After each template save or delete,
 * templates are refetched through the shared QueryHelper and the selector is reinitialised so its
 * dropdown matches.
 */
using DalleBex.Utils;
using DaltaLia.Helper;
using DaltaLia.UI.Control;
using DaltaLia.UI.Utils;
using Drarodor.Rest;
using Drarodor.Rest.Entity;
using System;
using System.Collections.Generic;
using log4net;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalleBex;
using Microsoft.Office.Interop.Excel;

namespace DaltaLia.UI.ExcelForm
{

    /// <summary>
    /// Mode changes go through TemplateViewMode. The WPF selector is hidden through Visibility,
    /// while the two WinForms controls are hidden through Visible.
    /// </summary>
    public class TemplateFormWPF1 : Form
    {
        /// <summary>
        /// Edit shows the design control, Apply shows the selector, and Preview shows the preview
        /// control.
        /// </summary>
        public enum DisplayMode { Edit, Apply, Preview};
        /// <summary>
        /// Backing field for TemplateViewMode. Writing it directly would skip the visibility
        /// changes the setter makes.
        /// </summary>
        private DisplayMode _viewMode = DisplayMode.Apply;
        /// <summary>
        /// One instance serves sending and previewing. Its ErrorTitle and ErrorMessage are read
        /// after a failed call, so they describe the most recent operation.
        /// </summary>
        private TemplateUtil templateUtil = new TemplateUtil();
        /// <summary>
        /// Backing field of the Edit property.
        /// </summary>
        bool edit = false;

        private readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Maps item keys to range selections. The "TO" key names the address range, and the
        /// remaining entries are counted as template field values in processSendRequest.
        /// </summary>
        private Dictionary<String, String> _templateItemDictonary = new Dictionary<string, string>();

        /// <summary>
        /// InitializeComponent has to run before TemplateViewMode is set and before ParentWindow is
        /// assigned, because both touch the child controls. Setting Apply calls initTemplates a
        /// second time, but templates are refetched only when the query helper holds none.
        /// </summary>
        public TemplateFormWPF1()
        {
            

            P1Addin.Enabled = true;
            initTemplates();

            InitializeComponent();
            TemplateViewMode = DisplayMode.Apply;
            templateSelectControl1.ParentWindow = this;
            templateDesignControl1.ParentWindow = this;
            templatePreviewControl1.ParentWindow = this;
            templateSelectControl1.initiateService(false);
            btnCancel.Visible = true;
        }

        #region Service and Helper
        /// <summary>
        /// Read from the shared ServiceUtil instance on every access instead of being cached.
        /// </summary>
        private RalsaLiaClient RestService
        {
            get
            {
                return ServiceUtil.CurrentServiceUtilInstance.RestClient;
            }
        }

        /// <summary>
        /// When there are no credentials, the add-in is disabled and the form closes. Otherwise
        /// templates are fetched only if the query helper has none loaded yet.
        /// </summary>
        public void initTemplates()
        {

            if (!AuthenticationUtil.hasCredentials(this))
            {
                P1Addin.Enabled = false;
                Close();
                return;
            }
            if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasTemplates)
            {
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
            }
        }
        #endregion

        #region UI Controls

        /// <summary>
        /// Forwards to the selector, so it reflects whatever is currently picked in the dropdown.
        /// </summary>
        public Template SelectedTemplate
        {
            get
            {
                return this.templateSelectControl1.SelectedTemplate;
            }
        }

        /// <summary>
        /// Does nothing in Edit mode, so a send cannot start while a template is being designed.
        /// </summary>
        private void onSend(object sender, EventArgs e)
        {
            if (TemplateViewMode == DisplayMode.Edit)
            {
                return;
            }
            this.processSendRequest();
        }

        
        #endregion

        #region Template Handlers

        /// <summary>
        /// Resolved from the static CurrentInstance on each access.
        /// </summary>
        public DalleBex.P1AddinModule P1Addin
        {
            get { return DalleBex.P1AddinModule.CurrentInstance; }
        }

        public DaltaLia.Helper.P1ExcelHelper ExcelHelper
        {
            get { return this.P1Addin.ExcelHelper; }
        }

        /// <summary>
        /// Every read can show a message box and return null. Callers must check for null and stop,
        /// because the user has already been told why.
        /// </summary>
        private List<String> AddressList
        {
            get
            {
                Dictionary<String, String> _itemDictonary = TemplateItemDictonary;

                if (!_itemDictonary.ContainsKey("TO"))
                {
                    MessageBox.Show(this, "Not all address ranges have been set, please select a 'TO' address range before continuing.", "Templated Message Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                String AddressSelection = _itemDictonary["TO"];
                List<String> addressList = null;
                // The sheet is looked up by the name ExcelHelper reports as active, and the "TO"
                // selection is resolved against that sheet.
                Worksheet activeSheet = (Worksheet)this.P1Addin.ExcelApp.Worksheets[ExcelHelper.ActiveSheetAsString];
                Microsoft.Office.Interop.Excel.Range _range = null;
                
                // Any failure while resolving the range becomes an error box that includes the
                // exception text, and null is returned.
                try
                {
                    _range = this.ExcelHelper.GetRange(activeSheet, AddressSelection);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "No addresses in range.\nOperation cancelled: " + ex.Message, 
                           "Range Selection warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                
                addressList = this.ExcelHelper.captureRageAsList<String>(_range);
                // A range that yields no values is treated the same as a failure.
                if (addressList.Count < 1)
                {
                    MessageBox.Show(this, "No addresses in range, requested operation has been cancelled.",
                        "Templated message warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                return addressList;
            }
        }


        /// <summary>
        /// Returns true only when a message was queued. Any exception is logged, reported with a
        /// generic box, and turned into false, which keeps the form open in btnSendClear_Click.
        /// </summary>
        private bool processSendRequest()
        {
            try
            {
                Template _template = null;
                Dictionary<String, String> _itemDictonary = TemplateItemDictonary;
                Msisdn _msisdn = this.templateSelectControl1.MsisdnSelected;
                DateTime? _deliverAt = this.templateSelectControl1.DeliverAt;
                // Any exception thrown here ends in the catch at the bottom of this method.
                this.templateSelectControl1.validateRangeEntered();
                List<string> addressList = AddressList;

                if (addressList == null)
                {
                    return false;
                }

                int fieldCnt;
                bool mResult;

                // Index 0 means free text from the rich text box rather than a stored template.
                // Reading .Result blocks the UI thread until the queue task completes.
                if (templateSelectControl1.GetSelectedIndex() == 0)
                {
                    string _richTextReceived = templateSelectControl1.GetRichTextBoxText();
                    bool result = templateUtil.queueSingleMessage(_msisdn, addressList, _richTextReceived, _deliverAt).Result;
                    if (result)
                    {
                        MessageBox.Show(this, "Template message has been queued for delivery.", "Template Message Warning", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(this, "Message could not be sent.", "Template Message Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return result;
                }

                _template = templateSelectControl1.SelectedTemplate;

                int dictCount = _itemDictonary.Count;
                fieldCnt = templateUtil.getTemplateFieldCount(_template);

                // One entry is subtracted for "TO". For example, a template with 3 fields and a
                // dictionary holding TO, F1 and F2 gives 2 < 3, so the send is cancelled. With F3
                // added, 3 is not less than 3, so it proceeds.
                if ((dictCount - 1) < fieldCnt)
                {
                    MessageBox.Show(this, "Not all templates fields have been populated, requested operation has been cancelled.", "Templated Message Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                mResult = true;


                // A template with fields is filled per address from the dictionary. A template
                // without fields is queued as-is, synchronously, to every address.
                if (fieldCnt > 0)
                {
                    mResult = templateUtil.queueRangeTemplated(_msisdn, TemplateItemDictonary, addressList, _template, templateSelectControl1.DeliverAt).Result;
                    if (mResult)
                    {
                        MessageBox.Show(this, "Template message has been queued for delivery.", "Template Message Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    mResult = templateUtil.queueSingleTemplated(_msisdn, addressList, _template, _deliverAt);
                    if (mResult)
                    {
                        MessageBox.Show(this, "Template message has been queued for delivery.", "Template Message Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                // On failure, TemplateUtil's own title and message are shown, with fixed fallbacks
                // when either is null or empty.
                if (!mResult)
                {
                    string templateErrorTitle = templateUtil.ErrorTitle;
                    if (templateErrorTitle == null || templateErrorTitle.Length < 1)
                    {
                        templateErrorTitle = "Templated message warning";
                    }
                    string templateErrorMsg = templateUtil.ErrorMessage;
                    if (templateErrorMsg == null || templateErrorMsg.Length < 1)
                    {
                        templateErrorMsg = "Unknown template error has occured";
                    }
                    MessageBox.Show(this, templateErrorMsg, templateErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return mResult;
            }
            catch (Exception e)
            {
                this.log.Error("Template request operation failed", e);
                MessageBox.Show(this, "Message could not be sent.", "Template Message Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Only acts in Edit mode. The refetch and reinitialisation afterwards remove the deleted
        /// template from the dropdown.
        /// </summary>
        private void onDelete(object sender, EventArgs e)
        {
            if (TemplateViewMode == DisplayMode.Edit)
            {
                this.templateDesignControl1.deleteTemplate();
                // refresh dropdown!, 
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                this.templateSelectControl1.initiateService(false);
            }
        }

        /// <summary>
        /// Ignored outside Edit mode.
        /// </summary>
        private void onCreateTemplate(object sender, EventArgs e)
        {
            if (TemplateViewMode != DisplayMode.Edit)
            {
                return;
            }
            this.templateDesignControl1.createNewTemplate();
        }

        /// <summary>
        /// Clears whichever control is active: the design control in Edit mode, otherwise the
        /// selector.
        /// </summary>
        private void onClear(object sender, EventArgs e)
        {
            if (this.TemplateViewMode == DisplayMode.Edit)
            {
                this.templateDesignControl1.clearScreen();
                return;
            }
            this.templateSelectControl1.clearScreen();
        }

        /// <summary>
        /// Only acts in Edit mode. It then refreshes the dropdown so the saved template appears
        /// there.
        /// </summary>
        private void onSave(object sender, EventArgs e)
        {
            if (this.TemplateViewMode == DisplayMode.Edit)
            {
                this.templateDesignControl1.saveTemplate();
                // refresh dropdown!, 
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                this.templateSelectControl1.initiateService(false);
            }
        }

        /// <summary>
        /// Ignored outside Edit mode.
        /// </summary>
        private void onAddField(object sender, EventArgs e)
        {
            if (TemplateViewMode == DisplayMode.Edit)
            {
                this.templateDesignControl1.addField();
            }
        }

        /// <summary>
        /// Goes through the setter, so visibility changes and initTemplates runs.
        /// </summary>
        private void applyTemplate(object sender, EventArgs e)
        {
            TemplateViewMode = DisplayMode.Apply;
        }

        /// <summary>
        /// Going through the setter copies the selected template into the design control.
        /// </summary>
        private void editTemplate(object sender, EventArgs e)
        {
            TemplateViewMode = DisplayMode.Edit;
        }

        /// <summary>
        /// Uses the selected template directly and has no free-text branch, unlike
        /// btnPreviewField_Click. In the no-field branch, whether Preview mode is entered depends
        /// on the Result value a fresh TemplateProcesResult carries.
        /// </summary>
        private void previewTemplate(object sender, EventArgs e)
        {
            try
            {
                this.templateSelectControl1.validateRangeEntered();
                List<String> _addressList = AddressList;
                if (_addressList == null)
                {
                    return;
                }
                Template template = this.templateSelectControl1.SelectedTemplate;
                DateTime? deliverAt = this.templateSelectControl1.DeliverAt;
                TemplateProcesResult _templateProcesResult = null;
                Msisdn _msisdnReceived = this.templateSelectControl1.MsisdnSelected;
                

                // A template with fields is expanded per address through previewRangeTemplated.
                // Its message list is shown only if the expansion reports success.
                if (templateUtil.getTemplateFieldCount(template) > 0)
                {
                    _templateProcesResult = templateUtil.previewRangeTemplated(_msisdnReceived, TemplateItemDictonary, _addressList, template, deliverAt);

                    if (_templateProcesResult.Result)
                    {
                        templatePreviewControl1.initiatePreview(_msisdnReceived, _addressList, _templateProcesResult.MessageList, deliverAt);
                    }
                }
                else
                {
                    _templateProcesResult = new TemplateProcesResult(); // create this as we want to know the return state later on in the method
                    templatePreviewControl1.initiatePreview(_msisdnReceived, _addressList, template.text, deliverAt);
                }

                if (_templateProcesResult.Result)
                {
                    TemplateViewMode = DisplayMode.Preview;
                }
                else
                {
                    string templateErrorTitle = templateUtil.ErrorTitle;
                    if (templateErrorTitle == null || templateErrorTitle.Length < 1)
                    {
                        templateErrorTitle = "Templated message warning";
                    }
                    string templateErrorMsg = templateUtil.ErrorMessage;
                    if (templateErrorMsg == null || templateErrorMsg.Length < 1)
                    {
                        templateErrorMsg = "Unknown template error has occured";
                    }
                    // The message box is shown without an icon or explicit buttons.
                    MessageBox.Show(this, templateErrorMsg, templateErrorTitle);
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the user sees no message here.
                this.log.Error("previewTemplate", ex);
            }
        }

        /// <summary>
        /// The setter applies visibility immediately after storing the value. Edit is checked in a
        /// separate if, so it never falls into the Preview or Apply branches.
        /// </summary>
        public DisplayMode TemplateViewMode
        {
            get
            {
                return _viewMode;
            }

            set
            {
                this._viewMode = value;
                if (_viewMode == DisplayMode.Edit)
                {
                    // The selected template is copied in on every entry to Edit, replacing
                    // whatever template the design control held before.
                    templateDesignControl1.Template = templateSelectControl1.SelectedTemplate;
                    templateDesignControl1.Visible = true;
                    templateSelectControl1.Visibility = System.Windows.Visibility.Hidden;
                    templatePreviewControl1.Visible = false;
                }
                if (_viewMode == DisplayMode.Preview)
                {
                    templateDesignControl1.Visible = false;
                    templateSelectControl1.Visibility = System.Windows.Visibility.Hidden;
                    templatePreviewControl1.Visible = true;
                }
                else if (_viewMode == DisplayMode.Apply)
                {
                    // This can close the form when credentials are missing, because initTemplates
                    // calls Close in that case.
                    this.initTemplates();
                    templateDesignControl1.Visible = false;
                    templateSelectControl1.Visibility = System.Windows.Visibility.Visible;
                    templatePreviewControl1.Visible = false;
                }
            }
        }

        /// <summary>
        /// If null was assigned, a new empty dictionary is created on the next read, so the getter
        /// never returns null.
        /// </summary>
        public Dictionary<string, string> TemplateItemDictonary
        {
            get
            {
                if (this._templateItemDictonary == null)
                {
                    this._templateItemDictonary = new Dictionary<string, string>();
                }
                return this._templateItemDictonary;
            }
            set
            {
                this._templateItemDictonary = value;
            }
        }
        #endregion
               
        #region Disposal and closure
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Releases components only when disposing and the container exists, then lets the base
        /// form dispose itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// The header panel docks at the top, the button panel at the bottom, and elementHost1
        /// fills the middle with the WPF selector. The design and preview controls are added to the
        /// form itself filling the whole client area, so their Visible flags and z-order decide
        /// what covers the selector. The design control starts with a placeholder template that has
        /// id 0 and empty text.
        /// </summary>
        private void InitializeComponent()
        {
            Template template = new Template();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateFormWPF1));
            this.btnSendClear = new System.Windows.Forms.Button();
            this.btnPreviewField = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.lHeader = new System.Windows.Forms.Label();
            this.lText = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.templateSelectControl1 = new DaltaLia.UI.Control.TemplateSelectControlWPF();
            this.templateDesignControl1 = new DaltaLia.UI.Control.TemplateDesignControl();
            this.templatePreviewControl1 = new DaltaLia.UI.Control.TemplatePreviewControl();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSendClear
            // 
            this.btnSendClear.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSendClear.Location = new System.Drawing.Point(667, 20);
            this.btnSendClear.Name = "btnSendClear";
            this.btnSendClear.Size = new System.Drawing.Size(100, 30);
            this.btnSendClear.TabIndex = 5;
            this.btnSendClear.Text = "Send";
            this.btnSendClear.UseVisualStyleBackColor = true;
            this.btnSendClear.Click += new System.EventHandler(this.btnSendClear_Click);
            // 
            // btnPreviewField
            // 
            this.btnPreviewField.Location = new System.Drawing.Point(14, 20);
            this.btnPreviewField.Name = "btnPreviewField";
            this.btnPreviewField.Size = new System.Drawing.Size(100, 30);
            this.btnPreviewField.TabIndex = 7;
            this.btnPreviewField.Text = "Preview";
            this.btnPreviewField.UseVisualStyleBackColor = true;
            this.btnPreviewField.Click += new System.EventHandler(this.btnPreviewField_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(564, 20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 30);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pbImage);
            this.panel1.Controls.Add(this.lHeader);
            this.panel1.Controls.Add(this.lText);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(780, 78);
            this.panel1.TabIndex = 9;
            // 
            // pbImage
            // 
            this.pbImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbImage.Image = global::DalleBex.Properties.Resources.opened_email_outlined_interface_symbol;
            this.pbImage.Location = new System.Drawing.Point(712, 4);
            this.pbImage.MaximumSize = new System.Drawing.Size(128, 128);
            this.pbImage.Name = "pbImage";
            this.pbImage.Padding = new System.Windows.Forms.Padding(0, 10, 10, 0);
            this.pbImage.Size = new System.Drawing.Size(60, 60);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage.TabIndex = 7;
            this.pbImage.TabStop = false;
            // 
            // lHeader
            // 
            this.lHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lHeader.Location = new System.Drawing.Point(26, 10);
            this.lHeader.Name = "lHeader";
            this.lHeader.Size = new System.Drawing.Size(342, 34);
            this.lHeader.TabIndex = 4;
            this.lHeader.Text = "Quick Compose";
            this.lHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lText
            // 
            this.lText.Location = new System.Drawing.Point(38, 39);
            this.lText.Name = "lText";
            this.lText.Size = new System.Drawing.Size(634, 24);
            this.lText.TabIndex = 5;
            this.lText.Text = "Select the range of addresses and type the message to send";
            this.lText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.btnPreviewField);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnSendClear);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 443);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(780, 65);
            this.panel2.TabIndex = 10;
            // 
            // elementHost1
            // 
            this.elementHost1.BackColor = System.Drawing.SystemColors.Control;
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 78);
            this.elementHost1.Margin = new System.Windows.Forms.Padding(0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(780, 365);
            this.elementHost1.TabIndex = 11;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.templateSelectControl1;
            // 
            // templateDesignControl1
            // 
            this.templateDesignControl1.BackColor = System.Drawing.Color.Transparent;
            this.templateDesignControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.templateDesignControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateDesignControl1.Location = new System.Drawing.Point(0, 0);
            this.templateDesignControl1.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.templateDesignControl1.Name = "templateDesignControl1";
            this.templateDesignControl1.Padding = new System.Windows.Forms.Padding(4);
            this.templateDesignControl1.ParentWindow = null;
            this.templateDesignControl1.Size = new System.Drawing.Size(780, 508);
            this.templateDesignControl1.TabIndex = 13;
            template.description = null;
            template.id = 0;
            template.text = "";
            this.templateDesignControl1.Template = template;
            // 
            // templatePreviewControl1
            // 
            this.templatePreviewControl1.BackColor = System.Drawing.SystemColors.Window;
            this.templatePreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templatePreviewControl1.Location = new System.Drawing.Point(0, 0);
            this.templatePreviewControl1.MessageList = ((System.Collections.ArrayList)(resources.GetObject("templatePreviewControl1.MessageList")));
            this.templatePreviewControl1.Name = "templatePreviewControl1";
            this.templatePreviewControl1.ParentWindow = null;
            this.templatePreviewControl1.Size = new System.Drawing.Size(780, 508);
            this.templatePreviewControl1.TabIndex = 12;
            this.templatePreviewControl1.ToList = null;
            // 
            // TemplateFormWPF1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(780, 508);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.templateDesignControl1);
            this.Controls.Add(this.templatePreviewControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TemplateFormWPF1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quick Compose";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TemplateFormWPF1_FormClosed);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnSendClear;
        private System.Windows.Forms.Button btnPreviewField;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lHeader;
        private System.Windows.Forms.Label lText;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// This is a WPF element hosted by elementHost1, which is why it is hidden through
        /// Visibility rather than Visible.
        /// </summary>
        private DaltaLia.UI.Control.TemplateSelectControlWPF templateSelectControl1;
        private DaltaLia.UI.Control.TemplatePreviewControl templatePreviewControl1;
        /// <summary>
        /// The overloads below that take an external design control replace this reference. Later
        /// mode switches and button handlers then act on the passed control.
        /// </summary>
        private DaltaLia.UI.Control.TemplateDesignControl templateDesignControl1;



        #region UI

        /// <summary>
        /// Returns to Apply, which also runs initTemplates again.
        /// </summary>
        public void Cancel()
        {
            this.TemplateViewMode = DisplayMode.Apply;
        }

        /// <summary>
        /// In both branches the text comes from the selector's rich text box.
        /// </summary>
        public void SaveTemplate(bool newTemplate)
        {
            string currentlySelectedText = templateSelectControl1.GetRichTextBoxText();
            if (newTemplate)
            {
                Template template = new Template
                {
                    text = currentlySelectedText
                };
                // The new template carries only text. The description used to reselect it
                // afterwards is whatever saveTemplate leaves on this same object.
                templateDesignControl1.Template = template;
                this.templateDesignControl1.saveTemplate();
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                this.templateSelectControl1.initiateService(false);
                this.templateSelectControl1.ChangeSelectedIndex(template.description);
                return;
            }

            // Entering Edit first copies the selected template into the design control, so its
            // text is overwritten in place and saved as an update. The form is left in Edit mode.
            this.TemplateViewMode = DisplayMode.Edit;
            Template toSave = templateDesignControl1.Template;
            toSave.text = currentlySelectedText;
            templateDesignControl1.Template = toSave;
            this.templateDesignControl1.saveTemplate();
            // refresh dropdown!, 
            ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
            this.templateSelectControl1.initiateService(false);
            return;
            
        }

        /// <summary>
        /// Placeholder tokens are rewritten before saving. For example, "Meet at &lt;unspecified
        /// time&gt;" becomes "Meet at &lt;time/&gt;". The four replacements do not overlap, because
        /// "&lt;unspecified&gt;" does not occur inside the longer tokens.
        /// </summary>
        public void SaveTemplate(bool newTemplate, TemplateDesignControl templateDesignControlExternal)
        {
            this.templateDesignControl1 = templateDesignControlExternal;
            string currentlySelectedText = templateSelectControl1.GetRichTextBoxText();
            currentlySelectedText = currentlySelectedText.Replace("<unspecified>", "<input/>");
            currentlySelectedText = currentlySelectedText.Replace("<unspecified input>", "<input/>");
            currentlySelectedText = currentlySelectedText.Replace("<unspecified time>", "<time/>");
            currentlySelectedText = currentlySelectedText.Replace("<unspecified date>", "<date/>");

            // Captured before the design control's Template is replaced, then passed to
            // saveTemplate for a new template.
            string tFurtherDesciption = templateDesignControlExternal.Template.description;
            if (newTemplate)
            {
                Template template = new Template
                {
                    text = currentlySelectedText
                };
                templateDesignControl1.Template = template;
                this.templateDesignControl1.saveTemplate(tFurtherDesciption);
                // refresh dropdown!, 
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                this.templateSelectControl1.initiateService(false);
                this.templateSelectControl1.ChangeSelectedIndex(template.description);
                return;
            }

            // The matching template is selected before switching to Edit, so the setter copies
            // that template into the design control. Its text is then replaced, it is saved, and
            // the form returns to Apply.
            this.templateSelectControl1.ChangeSelectedIndex(templateDesignControlExternal.Template.description);
            this.TemplateViewMode = DisplayMode.Edit;
            Template toSave = templateDesignControl1.Template;
            toSave.text = currentlySelectedText;
            templateDesignControl1.Template = toSave;
            this.templateDesignControl1.saveTemplate();
            // refresh dropdown!, 
            ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
            this.templateSelectControl1.initiateService(false);
            this.TemplateViewMode = DisplayMode.Apply;
            return;

        }

        /// <summary>
        /// Switching to Edit loads the selected template into the design control that
        /// deleteTemplate acts on. Afterwards the dropdown is refreshed, the selection is cleared
        /// with an empty description, and the form returns to Apply. Any exception shows a generic
        /// box and is otherwise discarded.
        /// </summary>
        public void DeleteTemplate()
        {
            try
            {
                Template selectedTemplateFromCombo = templateSelectControl1.SelectedTemplate;
                Template fromTemplateDesignPane = templateDesignControl1.Template;
                this.TemplateViewMode = DisplayMode.Edit;
                this.templateDesignControl1.deleteTemplate();
                // refresh dropdown!, 
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                this.templateSelectControl1.initiateService(false);
                this.templateSelectControl1.ChangeSelectedIndex("");
                this.TemplateViewMode = DisplayMode.Apply;
            }
            catch
            {
                MessageBox.Show("Error deleting template.", "Template Message Error", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The template is selected by the external control's description before entering Edit, so
        /// the setter loads it into the design control that is deleted from.
        /// </summary>
        public void DeleteTemplate(TemplateDesignControl templateDesignControlExternal)
        {
            try
            {
                this.templateDesignControl1 = templateDesignControlExternal;
                this.templateSelectControl1.ChangeSelectedIndex(templateDesignControlExternal.Template.description);
                this.TemplateViewMode = DisplayMode.Edit;
                this.templateDesignControl1.deleteTemplate();
                // refresh dropdown!, 
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                this.templateSelectControl1.initiateService(false);
                this.templateSelectControl1.ChangeSelectedIndex("");
                this.TemplateViewMode = DisplayMode.Apply;
            }
            catch
            {
                MessageBox.Show("Error deleting template.");
            }
        }

        /// <summary>
        /// Switches to Apply first so the selector is visible when its text is replaced.
        /// </summary>
        public void ReplaceText(String newText)
        {
            this.TemplateViewMode = DisplayMode.Apply;
            this.templateSelectControl1.ReplaceRichTextBoxText(newText);
        }

        public bool Edit
        {
            get
            {
                return this.edit;
            }
            set
            {
                this.edit = value;
            }
        }

        /// <summary>
        /// Gives the form focus when the pointer enters.
        /// </summary>
        private void onMouseEntered(object sender, EventArgs e)
        {
            this.Focus();
        }
        #endregion

        /// <summary>
        /// Confirmation is asked only when the rich text has changed. Answering No leaves the form
        /// open and the add-in enabled.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (templateSelectControl1.RichTextBoxChanged)
            {
                if (MessageBox.Show ("Written text message will be discarded. Proceed with closing window?", "Warning", 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    P1Addin.Enabled = false;
                    Close();
                }
            }
            else
            {
                P1Addin.Enabled = false;
                Close();
            }
            
        }

        /// <summary>
        /// The button toggles on its caption: "Preview" builds and shows a preview, and "Compose"
        /// returns to Apply. The caption is reset to "Preview" on each failure path so the next
        /// click retries.
        /// </summary>
        private void btnPreviewField_Click(object sender, EventArgs e)
        {
            if (this.btnPreviewField.Text == "Preview")
            {
                // The preview control is raised before any validation runs.
                templatePreviewControl1.BringToFront();
                try
                {
                    this.templateSelectControl1.validateRangeEntered();
                    List<String> _addressList = AddressList;
                    if (_addressList == null)
                    {
                        return;
                    }
                    Template template = null;
                    DateTime? deliverAt = this.templateSelectControl1.DeliverAt;
                    TemplateProcesResult _templateProcesResult = null;
                    Msisdn _msisdnReceived = this.templateSelectControl1.MsisdnSelected;
                    


                    // A selected stored template is previewed through TemplateUtil. Index 0
                    // previews the raw rich text and switches mode straight away.
                    if (templateSelectControl1.GetSelectedIndex() != 0)
                    {
                        template = templateSelectControl1.SelectedTemplate;

                        if (templateUtil.getTemplateFieldCount(template) > 0)
                        {
                            _templateProcesResult = templateUtil.previewRangeTemplated(_msisdnReceived, TemplateItemDictonary, _addressList, template, deliverAt);
                            if (_templateProcesResult.Result)
                            {
                                templatePreviewControl1.initiatePreview(_msisdnReceived, _addressList, _templateProcesResult.MessageList, deliverAt);
                            }
                        }
                        else
                        {
                            _templateProcesResult = new TemplateProcesResult(); // create this as we want to know the return state later on in the method
                            templatePreviewControl1.initiatePreview(_msisdnReceived, _addressList, template.text, deliverAt);
                        }
                    }
                    else
                    {
                        string _richTextReceived = templateSelectControl1.GetRichTextBoxText();
                        templatePreviewControl1.initiatePreview(_msisdnReceived, _addressList, _richTextReceived, deliverAt);
                        TemplateViewMode = DisplayMode.Preview;
                        btnPreviewField.Text = "Compose";
                        return;
                    }

                    // A failed expansion leaves the mode unchanged, reports TemplateUtil's error
                    // with fallbacks, and restores the caption.
                    if (_templateProcesResult.Result)
                    {
                        TemplateViewMode = DisplayMode.Preview;
                    }
                    else
                    {
                        string templateErrorTitle = templateUtil.ErrorTitle;
                        if (templateErrorTitle == null || templateErrorTitle.Length < 1)
                        {
                            templateErrorTitle = "Templated message warning";
                        }
                        string templateErrorMsg = templateUtil.ErrorMessage;
                        if (templateErrorMsg == null || templateErrorMsg.Length < 1)
                        {
                            templateErrorMsg = "Unknown template error has occured";
                        }
                        MessageBox.Show(this, templateErrorMsg, templateErrorTitle);
                        this.btnPreviewField.Text = "Preview";
                        return;
                    }
                    this.btnPreviewField.Text = "Compose";
                }
                catch (Exception ex)
                {
                    // Exceptions are only logged, and the caption is restored.
                    this.log.Error("previewTemplate", ex);
                    this.btnPreviewField.Text = "Preview";
                }
            }
            else
            {
                // Returns from the preview to the selector.
                this.btnPreviewField.Text = "Preview";
                TemplateViewMode = DisplayMode.Apply;
            }
        }

        /// <summary>
        /// The form closes once processSendRequest has queued the message; otherwise it stays open.
        /// </summary>
        private void btnSendClear_Click(object sender, EventArgs e)
        {
            // A false result leaves the form open, so the user can correct the input after the
            // message box.
            if (this.btnSendClear.Text == "Send")
            {
                if (this.processSendRequest())
                {
                    P1Addin.Enabled = false;
                    Close();
                }
            }
            else
            {
                // Any caption other than "Send" clears the selector's content.
                templateSelectControl1.Clear();
            }
        }

        /// <summary>
        /// Clears Enabled for every way the form closes, including the window's own close button.
        /// </summary>
        private void TemplateFormWPF1_FormClosed(object sender, FormClosedEventArgs e)
        {
            P1Addin.Enabled = false;
        }
    }
}
