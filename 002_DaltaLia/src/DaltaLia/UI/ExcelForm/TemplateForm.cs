/*
 * Shows one of three panels (template selection, template design or message preview), chosen by
 * the TemplateViewMode setter, which also sets which toolbar buttons are visible. Most toolbar
 * handlers first check the current mode, so a click does nothing or acts on a different panel
 * depending on the view. Send and preview follow the same path: read the "TO" range from
 * TemplateItemDictonary, load the addresses from the active worksheet, then pass them to
 * TemplateUtil and show its ErrorTitle and ErrorMessage if it fails. Save and delete both fetch
 * the templates again and restart the selection control so its list shows the change.
 */
using Drarodor.Rest;
using DalleBex;
using DalleBex.Utils;
using DaltaLia.Helper;
using DaltaLia.UI.Control;
using DaltaLia.UI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using log4net;
using Drarodor.Rest.Entity;

namespace DaltaLia.UI.ExcelForm
{
    public partial class TemplateForm : Form
    {
        /// <summary>
        /// Edit shows the design control, Apply the selection control, and Preview the preview
        /// control; the TemplateViewMode setter turns this mapping into panel and button
        /// visibility.
        /// </summary>
        public enum DisplayMode
        {
            Edit,
            Apply,
            Preview,
        }
       
		/// <summary>
		/// The constructor sets Apply again through the property, because only the setter updates
		/// the controls; this initial field value changes nothing on screen.
		/// </summary>
		private DisplayMode _viewMode = DisplayMode.Apply;
        TemplateUtil templateUtil = new TemplateUtil();
        /// <summary>
        /// Maps keys to range strings. The "TO" key holds the address range, and every other entry
        /// counts as one populated template field in processSendRequest.
        /// </summary>
        private Dictionary<string, string> _templateItemDictonary = new Dictionary<string, string>();
        private readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        
        public TemplateForm()
        {
            // Checks credentials and loads the template cache before the designer builds the
            // controls that read it.
            initTemplates();

            InitializeComponent();
            // Assigning through the property applies the Apply layout, and that branch calls
            // initTemplates a second time.
            TemplateViewMode = DisplayMode.Apply;
            templateSelectControl1.ParentWindow = this;
            templateDesignControl1.ParentWindow = this;
            templatePreviewControl1.ParentWindow = this;

            // Called only after every ParentWindow has been set to this form.
            templateSelectControl1.initiateService();
        }

        
        private Drarodor.Rest.RalsaLiaClient RestService
        {
            get
            {
                return ServiceUtil.CurrentServiceUtilInstance.RestClient;
            }
        }

        public void initTemplates()
        {
            if (!AuthenticationUtil.hasCredentials(this))
            {
                this.Close();
                return;
            }
            // Obtain the templates available to the authenticated user
            if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasTemplates)
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
        }
        
        /// <summary>
        /// Forwards to the selection control, so it returns whatever that control currently
        /// reports.
        /// </summary>
        public Template SelectedTemplate
        {
            get
            {
                return templateSelectControl1.SelectedTemplate;
            }
        }
        
        #region toolbar handlers
        private void onSend(object sender, EventArgs e)
        {
            // Send is ignored in Edit mode; the setter also hides the send button there.
            if (TemplateViewMode == DisplayMode.Edit)
                return;
            processSendRequest();
        }

        public DalleBex.P1AddinModule P1Addin { get { return DalleBex.P1AddinModule.CurrentInstance; } }
        public P1ExcelHelper ExcelHelper { get { return P1Addin.ExcelHelper; } }

        /// <summary>
        /// Returns null after showing a dialog in each of three cases: no "TO" key, a range lookup
        /// that throws, or an empty range. Callers treat null as a cancel. Every read goes back to
        /// the sheet and may show a dialog, so each caller reads it once into a local.
        /// </summary>
        private List<string> AddressList
        {
            get
            {
                var templateDictionary = TemplateItemDictonary;

                if (!templateDictionary.ContainsKey("TO"))
                {
                    MessageBox.Show(this, "Not all address ranges have been set, please select a 'TO' address range before continuing.", "Templated message warning");
                    return null;
                }

                var _toRange = templateDictionary["TO"];
                List<string> _toList = null;

                // Looks up the worksheet by the active sheet's name, and the "TO" range is
                // resolved on that sheet.
                Excel.Worksheet sheet = (Excel.Worksheet)P1Addin.ExcelApp.Worksheets[ExcelHelper.ActiveSheetAsString];
                Excel.Range range = null;
                try
                {
                    range = ExcelHelper.GetRange(sheet, _toRange);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, $"Operation cancelled: {ex.Message}", "Range Selection warning");
                    return null;
                }

                _toList = ExcelHelper.captureRageAsList<string>(range);
                if (_toList.Count < 1)
                {
                    MessageBox.Show(this, "No addresses in range, requested operation has been cancelled.", "Templated message warning");
                    return null;
                }
                return _toList;
            }
        }

        private void processSendRequest()
        {
            try
            {
                Template selectedTemplate = templateSelectControl1.SelectedTemplate;
                var templateDictionary = TemplateItemDictonary;
                var anonymous = templateSelectControl1.MsisdnSelected;
                // Runs before AddressList reads the "TO" entry.
                templateSelectControl1.validateRangeEntered();
                var _toList = AddressList;
                if (_toList == null)
                {
                    return;
                }

                // The minus one is sound because AddressList has just confirmed "TO" is present.
                // Example: the dictionary holds TO, A and B, so Count is 3 and dictoCount is 2; a
                // template with 3 fields gives 2 < 3 and the send is cancelled.
                var dictoCount = templateDictionary.Count - 1; //skip the to entry stored in the dictonary
                var templateFieldCount = templateUtil.getTemplateFieldCount(selectedTemplate);
                DateTime? deliverAt = templateSelectControl1.DeliverAt;

                if (dictoCount < templateFieldCount)
                {
                    MessageBox.Show(this, "Not all templates fields have been populated, requested operation has been cancelled.", "Templated message warning");
                    return;
                }

                bool _result = true;

                // Templates with fields are filled per address from the dictionary ranges;
                // templates without fields send the same text to every address in the list.
                if (templateFieldCount > 0)
                {
                    _result = templateUtil.queueRangeTemplated(anonymous, TemplateItemDictonary, _toList, selectedTemplate, templateSelectControl1.DeliverAt).Result;
                    if (_result)
                        MessageBox.Show(this, $"Template message has been queued for delivery.");
                }
                else
                {
                    _result = templateUtil.queueSingleTemplated(anonymous, _toList, selectedTemplate, deliverAt);
                    if (_result)
                        MessageBox.Show(this, $"Template message has been queued for delivery.");
                }

                //dictionary input or range input has been sent
                if (!_result)
                {
                    // Falls back to fixed text when TemplateUtil leaves the title or message null
                    // or empty.
                    string _title = templateUtil.ErrorTitle;
                    if (_title == null || _title.Length < 1)
                        _title = "Templated message warning";

                    string _message = templateUtil.ErrorMessage;
                    if (_message == null || _message.Length < 1)
                        _message = "Unknown template error has occured";
                    MessageBox.Show(this, _message, _title);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one from a dialog path above, is logged and replaced by
                // a generic message.
                log.Error($"Template request operation failed", ex);
                MessageBox.Show(this, "Message could not be sent.", "Templated message warning");

            }
        }

        private void onDelete(object sender, EventArgs e)
        {
            // Delete acts only in Edit mode. After it, the templates are fetched again and the
            // selection control is restarted so its list no longer shows the deleted template.
            if (TemplateViewMode == DisplayMode.Edit)
            {
                templateDesignControl1.deleteTemplate();

                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                templateSelectControl1.initiateService();
            }
        }

        private void onCreateTemplate(object sender, EventArgs e)
        {
            // Does nothing outside Edit mode; the New button is also visible only there.
            if (TemplateViewMode != DisplayMode.Edit)
                return;
            templateDesignControl1.createNewTemplate();
        }

        private void onClear(object sender, EventArgs e)
        {
            // Clears whichever input panel belongs to the mode. Preview falls to the selection
            // control, though the setter hides this button in Preview.
            if (TemplateViewMode == DisplayMode.Edit)
                templateDesignControl1.clearScreen();
            else
                templateSelectControl1.clearScreen();
        }

        private void onSave(object sender, EventArgs e)
        {
            if (TemplateViewMode == DisplayMode.Edit)
            {
                // Uses the same refresh sequence as onDelete, so a saved template appears in the
                // selection list.
                templateDesignControl1.saveTemplate();
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                templateSelectControl1.initiateService();
            }
        }

        private void onAddField(object sender, EventArgs e)
        {
            // Does nothing outside Edit mode; Add Field is also visible only there.
            if (TemplateViewMode == DisplayMode.Edit)
                templateDesignControl1.addField();
        }

        private void applyTemplate(object sender, EventArgs e)
        {
            TemplateViewMode = DisplayMode.Apply;
        }
        private void editTemplate(object sender, EventArgs e)
        {
            TemplateViewMode = DisplayMode.Edit;
        }
        /// <summary>
        /// Runs the same range and address checks as processSendRequest, but does not compare the
        /// dictionary size with the template's field count. It switches to Preview only when the
        /// result reports success.
        /// </summary>
        private void previewTemplate(object sender, EventArgs e)
        {
            try
            {
                templateSelectControl1.validateRangeEntered();
                List<string> _toList = AddressList;
                if (_toList == null)
                {
                    return;
                }

                Template _selectedTemplate = templateSelectControl1.SelectedTemplate;
                DateTime? _deliverat = templateSelectControl1.DeliverAt;
                TemplateProcesResult _result = null;

                Msisdn anonymous = templateSelectControl1.MsisdnSelected;

                if (templateUtil.getTemplateFieldCount(_selectedTemplate) > 0)
                {
                    // MessageList is passed to the preview control only when Result is true;
                    // otherwise it falls through to the error dialog below.
                    _result = templateUtil.previewRangeTemplated(anonymous, TemplateItemDictonary, _toList, _selectedTemplate, _deliverat);
                    if (_result.Result)
                        templatePreviewControl1.initiatePreview(anonymous, _toList, _result.MessageList, _deliverat);
                }
                else
                {

                    // For a template without fields, the raw template text goes to the preview.
                    // Whether the view then switches depends on the Result of this freshly
                    // constructed object.
                    _result = new TemplateProcesResult();
                    templatePreviewControl1.initiatePreview(anonymous, _toList, _selectedTemplate.text, _deliverat);
                }

                //dictionary input or range input has been sent
                if (_result.Result)
                    TemplateViewMode = DisplayMode.Preview;
                else
                {
                    string _title = templateUtil.ErrorTitle;
                    if (_title == null || _title.Length < 1)
                        _title = "Templated message warning";

                    string _message = templateUtil.ErrorMessage;
                    if (_message == null || _message.Length < 1)
                        _message = "Unknown template error has occured";

                    MessageBox.Show(this, _message, _title);
                }
            }catch(Exception ex)
            {
                // Unlike send, a failure here is only logged and the user sees no dialog.
                log.Error($"previewTemplate", ex);
            }
        }

        /// <summary>
        /// Each mode branch sets panel visibility and the Preview, Compose and Create/Edit buttons.
        /// The buttons that are available only while editing are set once after the branches, from
        /// _editMode.
        /// </summary>
        public DisplayMode TemplateViewMode
        {
            get
            {
                return _viewMode;
            }
            set
            {
                _viewMode = value;
                Boolean _editMode = false;

                if (_viewMode == DisplayMode.Edit)
                {
                    _editMode = true;
                    // Entering Edit loads the currently selected template into the designer, so
                    // editing starts from the selection made in Apply mode.
                    templateDesignControl1.Template = templateSelectControl1.SelectedTemplate;
                    templateDesignControl1.Visible = true;
                    templateSelectControl1.Visible = false;
                    templatePreviewControl1.Visible = false;
                    previewStripBtn.Visible = false;
                    applyTemplateBtn.Visible = true;
                    editTemplateBtn.Visible = false;
                    clearBtn.Visible = true;
                }

                if (_viewMode == DisplayMode.Preview)
                {
                    clearBtn.Visible = false;
                    templateDesignControl1.Visible = false;
                    templateSelectControl1.Visible = false;
                    templatePreviewControl1.Visible = true;
                    previewStripBtn.Visible = false;
                    applyTemplateBtn.Visible = true;
                    editTemplateBtn.Visible = false;
                }
                if (_viewMode == DisplayMode.Apply)
                {
                    // Loads templates again, but only if the cache is empty.
                    initTemplates();
                    templateDesignControl1.Visible = false;
                    templateSelectControl1.Visible = true;
                    templatePreviewControl1.Visible = false;
                    previewStripBtn.Visible = true;                    
                    clearBtn.Visible = true;
                    applyTemplateBtn.Visible = false;
                    editTemplateBtn.Visible = true;
                }

                // Only Edit shows New, Add Field, save, delete and their separator; Send is shown
                // in both Apply and Preview.
                templateNewBtn.Visible = _editMode;
                addFieldBtn.Visible = _editMode;
                toolStripSeparator1.Visible = _editMode;
                saveBtn.Visible = _editMode;
                deleteBtn.Visible = _editMode;
                sendBtn.Visible = !_editMode;

            }
        }

        public Dictionary<string, string> TemplateItemDictonary
        {
            get
            {
                // Replaces a null value set through the setter with an empty dictionary, so
                // callers never get null.
                if (_templateItemDictonary == null)
                    _templateItemDictonary = new Dictionary<string, string>();
                return _templateItemDictonary;
            }
            set
            {
                _templateItemDictonary = value;
            }
        }

        private void onMouseEntered(object sender, EventArgs e)
        {
            // The designer wires every toolbar button's MouseEnter to this handler, which moves
            // focus to the form when the pointer enters a button.
            this.Focus();
        }

       
        #endregion
    }
}
