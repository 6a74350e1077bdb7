/*
 * Runs a wizard: Welcome, then one input page, then Preview, then Complete. moveTo pairs leavePage
 * on the shown page with enterPage on the next, so only the visible input page follows the Excel
 * selection. Next on an input page runs its prepare method, which clears earlier results, checks
 * the input and fills both the send fields and the preview from the same values. Finish calls
 * queueMessages, which reads only those fields, branchPage and TemplateItemDictonary. Closing by
 * any path runs FormClosed, which stops every listener and undoes this form's add-in setting.
 */
using DalleBex;
using DaltaLia.Helper;
using DaltaLia.UI.Control;
using DaltaLia.UI.Utils;
using Drarodor.Rest.Entity;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using Excel = Microsoft.Office.Interop.Excel;

namespace DaltaLia.UI.ExcelForm
{
    /// <summary>
    /// Compose Wizard. Welcome asks how the messages are built; the option chosen leads to one of
    /// three input pages (a single text, one message per row of three ranges, or a template); the
    /// preview shows every message as it will be queued; Finish on the last page queues them
    /// through TemplateUtil while SendCompleteControl shows the progress.
    /// </summary>
    public class SendWizardForm : Form
    {
        /// <summary>
        /// Preview is the WinForms TemplatePreviewControl; every other page is a WPF control in its
        /// own ElementHost.
        /// </summary>
        private enum WizardPage { Welcome, Basic, Multi, Template, Preview, Complete }

        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private TemplateUtil templateUtil = new TemplateUtil();
        /// <summary>
        /// Written by the template control through ParentWindow, not by this form; it still holds
        /// the mapped ranges when Finish reads them.
        /// </summary>
        private Dictionary<string, string> _templateItemDictonary = new Dictionary<string, string>();

        /// <summary>
        /// Changed only in showPage; the Next and Back handlers switch on it, and moveTo passes it
        /// to leavePage.
        /// </summary>
        private WizardPage currentPage = WizardPage.Welcome;
        /// <summary>
        /// The input page chosen on Welcome; Back from the preview and Finish follow it.
        /// </summary>
        private WizardPage branchPage = WizardPage.Basic;
        /// <summary>
        /// Set once a Finish succeeds; from then on Finish only closes the form.
        /// </summary>
        private bool sendDone = false;
        /// <summary>
        /// True only while this form has turned P1Addin.Enabled on. Turning it off therefore undoes
        /// only this form's own setting.
        /// </summary>
        private bool addinEnabledSet = false;

        // What Finish queues. The input page's Next fills these and the preview from the same
        // values, so the preview shows exactly what is queued.
        private Msisdn sendFrom;
        /// <summary>
        /// Filled for Basic and Template only; Multi leaves it null and fills sendRows instead.
        /// </summary>
        private List<string> sendAddresses;
        private string sendText;
        private Template sendTemplate;
        /// <summary>
        /// Chooses the Finish call for a chosen template: above 0 it fills the fields from the
        /// ranges, at 0 it sends the plain template.
        /// </summary>
        private int sendFieldCount;
        private DateTime? sendDeliverAt;
        /// <summary>
        /// Multi only: one entry per message, each with its own address, text and delivery time.
        /// </summary>
        private List<P1ExcelMessage> sendRows;

        /// <summary>
        /// Without credentials the form closes (and so disposes) itself before any control is
        /// built; the caller then skips Show.
        /// </summary>
        public SendWizardForm()
        {
            if (!AuthenticationUtil.hasCredentials(this))
            {
                Close();
                return;
            }

            InitializeComponent();
            // The template page writes the "TO" and field ranges into TemplateItemDictonary of
            // its ParentWindow, so this form must be its parent before initiateService runs.
            templateSelectControl1.ParentWindow = this;
            templatePreviewControl1.ParentWindow = this;
            // Welcome has no case in enterPage, so this only sets the header, the buttons and
            // currentPage.
            enterPage(WizardPage.Welcome);
        }

        #region Service and Helper

        public P1AddinModule P1Addin
        {
            // setAddinEnabled checks this for null before using it.
            get { return P1AddinModule.CurrentInstance; }
        }

        public P1ExcelHelper ExcelHelper
        {
            get { return P1Addin.ExcelHelper; }
        }

        /// <summary>
        /// The ranges mapped on the template page: "TO" holds the address range, "0", "1", ... the
        /// range of each template field. The getter never returns null and keeps one instance.
        /// </summary>
        public Dictionary<string, string> TemplateItemDictonary
        {
            get
            {
                if (_templateItemDictonary == null)
                {
                    _templateItemDictonary = new Dictionary<string, string>();
                }
                return _templateItemDictonary;
            }
        }

        /// <summary>
        /// While the template page is shown the add-in moves the Excel selection back to A1 after
        /// each pick, so the same cells can be picked again for the next field (as
        /// TemplateFormWPF1 does while it is open).
        /// </summary>
        private void setAddinEnabled(bool enabled)
        {
            // With no add-in instance nothing happens and addinEnabledSet keeps its value.
            if (P1Addin == null)
            {
                return;
            }
            if (enabled)
            {
                P1Addin.Enabled = true;
                addinEnabledSet = true;
            }
            else if (addinEnabledSet)
            {
                // Skipped when this form never enabled the add-in, so a setting made elsewhere is
                // left as it is.
                P1Addin.Enabled = false;
                addinEnabledSet = false;
            }
        }

        private void showWarning(string message)
        {
            MessageBox.Show(this, message, "Compose Wizard Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Every cell of a range on the active worksheet, row by row, empty cells kept as null so
        /// that several ranges stay aligned by position.
        /// </summary>
        private List<string> readCells(string rangeText)
        {
            // The range text is looked up on the sheet named by ExcelHelper.ActiveSheetAsString.
            Excel.Worksheet activeSheet = (Excel.Worksheet)P1Addin.ExcelApp.Worksheets[ExcelHelper.ActiveSheetAsString];
            string[,] cells = ExcelHelper.captureRange(ExcelHelper.GetRange(activeSheet, rangeText));
            List<string> values = new List<string>();
            // A 2-row by 2-column range flattens to [0,0], [0,1], [1,0], [1,1]. The same position
            // in two ranges of one column each is therefore the same row.
            for (int row = 0; row < cells.GetLength(0); row++)
            {
                for (int col = 0; col < cells.GetLength(1); col++)
                {
                    values.Add(cells[row, col]);
                }
            }
            return values;
        }

        #endregion

        #region Pages

        /// <summary>
        /// Shows one page and starts what it needs: the input pages follow the Excel selection from
        /// here until leavePage.
        /// </summary>
        private void enterPage(WizardPage page)
        {
            // Welcome and Preview start nothing; the preview is already filled by the prepare
            // method that led to it.
            switch (page)
            {
                case WizardPage.Basic:
                    sendBasicControl1.initiateService();
                    break;
                case WizardPage.Multi:
                    sendMultiSelectionControl1.initiateService();
                    break;
                case WizardPage.Template:
                    // initiateService clears TemplateItemDictonary through ParentWindow and loads
                    // the templates again.
                    templateSelectControl1.ParentWindow = this;
                    // Also runs when Back returns from Preview, so the ranges mapped before are
                    // cleared and must be picked again. True is the mode TemplateSelectControl
                    // does not use; it passes false to keep the border.
                    templateSelectControl1.initiateService(true);
                    // Turned off again by leavePage and by FormClosed.
                    setAddinEnabled(true);
                    break;
                case WizardPage.Complete:
                    // The finish text reads "Sending is complete.", so it shows only after Finish.
                    sendCompleteControl1.ProgressVisibility = System.Windows.Visibility.Collapsed;
                    sendCompleteControl1.FinishVisibility = System.Windows.Visibility.Collapsed;
                    break;
            }
            // The page is shown only after its controls are started or reset.
            showPage(page);
        }

        /// <summary>
        /// Stops the page's Excel selection listener; hidden pages must not react to selections.
        /// </summary>
        private void leavePage(WizardPage page)
        {
            // Welcome, Preview and Complete start no listener, so they need nothing here.
            switch (page)
            {
                case WizardPage.Basic:
                    sendBasicControl1.onUnloaded();
                    break;
                case WizardPage.Multi:
                    sendMultiSelectionControl1.onUnloaded();
                    break;
                case WizardPage.Template:
                    templateSelectControl1.onUnloaded();
                    setAddinEnabled(false);
                    break;
            }
        }

        private void moveTo(WizardPage page)
        {
            // The old listener is removed before the next page starts its own, so two pages never
            // follow the selection at once.
            leavePage(currentPage);
            enterPage(page);
        }

        private void showPage(WizardPage page)
        {
            // currentPage changes only here, so every page move keeps it in step with what is
            // visible.
            currentPage = page;
            elementHostWelcome.Visible = page == WizardPage.Welcome;
            elementHostBasic.Visible = page == WizardPage.Basic;
            elementHostMulti.Visible = page == WizardPage.Multi;
            elementHostTemplate.Visible = page == WizardPage.Template;
            templatePreviewControl1.Visible = page == WizardPage.Preview;
            elementHostComplete.Visible = page == WizardPage.Complete;

            switch (page)
            {
                case WizardPage.Welcome:
                    lHeader.Text = "Compose Wizard";
                    lText.Text = "Choose how the messages are to be composed, then press Next.";
                    break;
                case WizardPage.Basic:
                    lHeader.Text = "Single message";
                    lText.Text = "Select the range of addresses and type the message to send.";
                    break;
                case WizardPage.Multi:
                    lHeader.Text = "Multiple messages";
                    lText.Text = "Select the address, message and (optional) deliver-at ranges; each row is one message.";
                    break;
                case WizardPage.Template:
                    lHeader.Text = "Templated message";
                    lText.Text = "Select the addresses, choose a template and select a range for each of its fields.";
                    break;
                case WizardPage.Preview:
                    lHeader.Text = "Preview";
                    lText.Text = "Check the messages; press Next to continue or Back to change them.";
                    break;
                case WizardPage.Complete:
                    lHeader.Text = "Send";
                    lText.Text = "Press Finish to queue the messages for delivery.";
                    break;
            }

            // Back is off on Welcome, Next on Complete, and Finish everywhere but Complete. Cancel
            // is turned on again because Finish turns it off.
            btnBack.Enabled = page != WizardPage.Welcome;
            btnNext.Enabled = page != WizardPage.Complete;
            btnFinish.Enabled = page == WizardPage.Complete;
            btnCancel.Enabled = true;
        }

        #endregion

        #region Input pages

        /// <summary>
        /// Every prepare method starts here. A refused attempt therefore leaves no values from an
        /// earlier one or another branch, and the preview list is empty.
        /// </summary>
        private void clearPrepared()
        {
            sendFrom = null;
            sendAddresses = null;
            sendText = null;
            sendTemplate = null;
            sendFieldCount = 0;
            sendDeliverAt = null;
            sendRows = null;
            templatePreviewControl1.resetList();
        }

        /// <summary>
        /// BASIC: one text to every address of the To range.
        /// </summary>
        private bool prepareBasic()
        {
            clearPrepared();
            // Runs before the values are read. An exception from MsisdnSelected, for instance with
            // no sender chosen, ends in btnNext_Click's catch.
            SendFormUtil.commitPendingEdits(sendBasicControl1);
            Msisdn _msisdn = sendBasicControl1.MsisdnSelected;

            // A null list keeps the wizard on this page; the method shows no message of its own.
            List<string> addressList = SendFormUtil.readAddressList(this, sendBasicControl1.AddressRange);
            if (addressList == null)
            {
                return false;
            }

            string _messageText = sendBasicControl1.MessageText;
            // Null, empty and whitespace-only texts are all refused.
            if (string.IsNullOrWhiteSpace(_messageText))
            {
                showWarning("The message is empty, please type the text to send.");
                return false;
            }

            DateTime? _deliverAt = sendBasicControl1.isDeliverAtChecked ? sendBasicControl1.deliverAt.Value : null;

            // The preview and the send fields get the same locals, so the preview shows exactly
            // what Finish queues.
            templatePreviewControl1.initiatePreview(_msisdn, addressList, _messageText, _deliverAt);
            sendFrom = _msisdn;
            sendAddresses = addressList;
            sendText = _messageText;
            sendDeliverAt = _deliverAt;
            return true;
        }

        /// <summary>
        /// MULTI: one message per row, its address, text and deliver time taken from the three
        /// ranges at the same position. Rows without an address or a text are left out.
        /// </summary>
        private bool prepareMulti()
        {
            clearPrepared();
            SendFormUtil.commitPendingEdits(sendMultiSelectionControl1);
            Msisdn _msisdn = sendMultiSelectionControl1.MsisdnSelected;

            string addressRange = sendMultiSelectionControl1.AddressRange;
            string messageRange = sendMultiSelectionControl1.MessageRange;
            string deliverAtRange = sendMultiSelectionControl1.DeliverAtRange;
            // The address and message ranges are required; the deliver-at range is optional.
            if (string.IsNullOrWhiteSpace(addressRange))
            {
                showWarning("Not all address ranges have been set, please select a 'TO' address range before continuing.");
                return false;
            }
            if (string.IsNullOrWhiteSpace(messageRange))
            {
                showWarning("No message range has been set, please select the range of message texts before continuing.");
                return false;
            }

            List<string> addresses = readCells(addressRange);
            List<string> messages = readCells(messageRange);
            List<string> deliverTimes = string.IsNullOrWhiteSpace(deliverAtRange) ? null : readCells(deliverAtRange);

            List<P1ExcelMessage> rows = new List<P1ExcelMessage>();
            // The loop stops at the shorter of the two lists. With 5 address cells and 3 message
            // cells, only positions 0 to 2 are used.
            for (int i = 0; i < addresses.Count && i < messages.Count; i++)
            {
                // A skipped position still advances i, so the three ranges stay aligned by
                // position.
                if (string.IsNullOrWhiteSpace(addresses[i]) || string.IsNullOrWhiteSpace(messages[i]))
                {
                    continue;
                }
                P1ExcelMessage row = new P1ExcelMessage();
                row.Source = _msisdn;
                row.Address = addresses[i].Trim();
                row.Message = messages[i].Trim();
                // captureRange gives date cells as DateTime text.
                if (deliverTimes != null && i < deliverTimes.Count && !string.IsNullOrWhiteSpace(deliverTimes[i]))
                {
                    // Parsed with the current culture. Text that does not parse throws, and
                    // btnNext_Click shows the error while the wizard stays on this page.
                    row.DeliverAt = DateTime.Parse(deliverTimes[i]);
                }
                rows.Add(row);
            }

            // Also reached when every row was skipped for a blank address or text.
            if (rows.Count < 1)
            {
                showWarning("No messages in the selected ranges, requested operation has been cancelled.");
                return false;
            }

            templatePreviewControl1.initiatePreview(rows);
            sendFrom = _msisdn;
            // sendAddresses stays null; queueMessages tests for Multi before reading it.
            sendRows = rows;
            return true;
        }

        /// <summary>
        /// TEMPLATE: as TemplateFormWPF1 previews and sends. "No Template" (index 0) sends the typed
        /// text; a template with fields is filled per address from the mapped ranges; a template
        /// without fields sends its text to every address.
        /// </summary>
        private bool prepareTemplate()
        {
            clearPrepared();
            // The WPF control's getter throws while no sender is chosen; btnNext_Click catches it.
            Msisdn _msisdn = templateSelectControl1.MsisdnSelected;
            DateTime? _deliverAt = templateSelectControl1.DeliverAt;

            // Copies the To box into TemplateItemDictonary["TO"] and each field's range under
            // "0", "1", ...
            templateSelectControl1.validateRangeEntered();
            Dictionary<string, string> _itemDictonary = TemplateItemDictonary;
            string addressSelection;
            // With no "TO" entry, addressSelection is null and is passed on as null.
            _itemDictonary.TryGetValue("TO", out addressSelection);
            List<string> addressList = SendFormUtil.readAddressList(this, addressSelection);
            if (addressList == null)
            {
                return false;
            }

            int index = templateSelectControl1.GetSelectedIndex();
            // -1 means nothing is selected in the template list.
            if (index < 0)
            {
                showWarning("Please choose a template, or 'No Template' to type the message.");
                return false;
            }

            // Index 0 never reads SelectedTemplate, whose WPF getter throws for index 0.
            if (index == 0)
            {
                string _richText = templateSelectControl1.GetRichTextBoxText();
                if (string.IsNullOrWhiteSpace(_richText))
                {
                    showWarning("The message is empty, please type the text to send.");
                    return false;
                }
                // Only trailing whitespace is removed; leading text is kept as typed.
                _richText = _richText.TrimEnd();
                templatePreviewControl1.initiatePreview(_msisdn, addressList, _richText, _deliverAt);
                // sendTemplate stays null from clearPrepared, which makes queueMessages send this
                // text.
                sendText = _richText;
            }
            else
            {
                // SelectedTemplate also records the index that SelectedTemplateSendWiz reads. The
                // template is kept here, as TemplateDetails.templateID is shared with the other
                // template forms.
                Template _template = templateSelectControl1.SelectedTemplate;
                int fieldCnt = templateUtil.getTemplateFieldCount(_template);

                // The dictionary holds "TO" plus one entry per mapped field.
                if ((_itemDictonary.Count - 1) < fieldCnt)
                {
                    showWarning("Not all templates fields have been populated, requested operation has been cancelled.");
                    return false;
                }

                if (fieldCnt > 0)
                {
                    // Builds the filled message for each address. Its failure is shown from
                    // templateUtil and the wizard stays on this page.
                    TemplateProcesResult _result = templateUtil.previewRangeTemplated(_msisdn, _itemDictonary, addressList, _template, _deliverAt);
                    if (!_result.Result)
                    {
                        SendFormUtil.showError(this, templateUtil);
                        return false;
                    }
                    templatePreviewControl1.initiatePreview(_msisdn, addressList, _result.MessageList, _deliverAt);
                }
                else
                {
                    // A template without fields sends its text unchanged to every address.
                    templatePreviewControl1.initiatePreview(_msisdn, addressList, _template.text, _deliverAt);
                }
                sendTemplate = _template;
                sendFieldCount = fieldCnt;
            }

            sendFrom = _msisdn;
            sendAddresses = addressList;
            sendDeliverAt = _deliverAt;
            return true;
        }

        #endregion

        #region Send

        /// <summary>
        /// Repaints the progress while the queueing runs on this thread. The navigation buttons
        /// are disabled meanwhile.
        /// </summary>
        private void reportProgress(int percentage, string description)
        {
            // Called between queue calls on the UI thread. Without DoEvents the bar and text would
            // not repaint until the whole send ended.
            sendCompleteControl1.setProgress(percentage);
            sendCompleteControl1.setProgressDescription(description);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// MULTI: one queueSingleMessage per row, with that row's address, text and deliver time.
        /// </summary>
        private bool queueRows()
        {
            // At least 1, since prepareMulti refuses an empty row list.
            int total = sendRows.Count;
            for (int i = 0; i < total; i++)
            {
                P1ExcelMessage row = sendRows[i];
                // Integer percentage: with 4 rows the bar shows 0, 25, 50 and 75 before each call,
                // then 100 after the loop.
                reportProgress(i * 100 / total, "Queueing message " + (i + 1) + " of " + total + " to " + row.Address);
                // One call per row, each with a one-address list and that row's own delivery time.
                if (!templateUtil.queueSingleMessage(row.Source, new List<string> { row.Address }, row.Message, row.DeliverAt).Result)
                {
                    // The loop stops at the first refusal. The i rows before it have already been
                    // queued.
                    sendCompleteControl1.setProgressDescription(i + " of " + total + " messages queued; message " + (i + 1) + " to " + row.Address + " failed.");
                    return false;
                }
            }
            reportProgress(100, total + " of " + total + " messages queued.");
            return true;
        }

        /// <summary>
        /// Queues what the input page prepared, with the TemplateUtil call that
        /// TemplateFormWPF1.processSendRequest makes for the same case.
        /// </summary>
        private bool queueMessages()
        {
            // Multi is tested first because it fills only sendRows, not sendAddresses.
            if (branchPage == WizardPage.Multi)
            {
                return queueRows();
            }

            reportProgress(0, "Queueing the message for " + sendAddresses.Count + " address(es)");
            bool result;
            // Basic, and Template with "No Template", both leave sendTemplate null.
            if (branchPage == WizardPage.Basic || sendTemplate == null)
            {
                // BASIC, and TEMPLATE with "No Template": the typed text to every address.
                result = templateUtil.queueSingleMessage(sendFrom, sendAddresses, sendText, sendDeliverAt).Result;
            }
            else if (sendFieldCount > 0)
            {
                // TemplateItemDictonary is read live here. Preview and Complete do not touch it,
                // so it still holds what validateRangeEntered wrote during prepareTemplate.
                result = templateUtil.queueRangeTemplated(sendFrom, TemplateItemDictonary, sendAddresses, sendTemplate, sendDeliverAt).Result;
            }
            else
            {
                // This call returns a bool directly, not a task.
                result = templateUtil.queueSingleTemplated(sendFrom, sendAddresses, sendTemplate, sendDeliverAt);
            }

            if (result)
            {
                reportProgress(100, "Message queued for " + sendAddresses.Count + " address(es).");
            }
            else
            {
                sendCompleteControl1.setProgressDescription("The message could not be queued.");
            }
            return result;
        }

        #endregion

        #region Handlers

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                switch (currentPage)
                {
                    case WizardPage.Welcome:
                        // Any option other than MULTI or TEMPLATE leads to the Basic page.
                        SendWelcomeControl.RadioSelected option = sendWelcomeControl1.SelectedOption;
                        if (option == SendWelcomeControl.RadioSelected.MULTI)
                        {
                            branchPage = WizardPage.Multi;
                        }
                        else if (option == SendWelcomeControl.RadioSelected.TEMPLATE)
                        {
                            branchPage = WizardPage.Template;
                        }
                        else
                        {
                            branchPage = WizardPage.Basic;
                        }
                        moveTo(branchPage);
                        break;
                    case WizardPage.Basic:
                        // On false the prepare method has already shown why, and the wizard stays
                        // on this page.
                        if (prepareBasic())
                        {
                            moveTo(WizardPage.Preview);
                        }
                        break;
                    case WizardPage.Multi:
                        if (prepareMulti())
                        {
                            moveTo(WizardPage.Preview);
                        }
                        break;
                    case WizardPage.Template:
                        if (prepareTemplate())
                        {
                            moveTo(WizardPage.Preview);
                        }
                        break;
                    case WizardPage.Preview:
                        // Preview to Complete needs no check, since nothing new is entered.
                        moveTo(WizardPage.Complete);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the prepare methods, such as a missing sender or an unparseable
                // date, end here. The wizard stays where showPage last left it.
                log.Error("Compose wizard next failed on " + currentPage, ex);
                MessageBox.Show(this, "Operation cancelled: " + ex.Message, "Compose Wizard Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                // Welcome has no case; its Back button is disabled anyway.
                switch (currentPage)
                {
                    case WizardPage.Basic:
                    case WizardPage.Multi:
                    case WizardPage.Template:
                        moveTo(WizardPage.Welcome);
                        break;
                    case WizardPage.Preview:
                        moveTo(branchPage);
                        break;
                    case WizardPage.Complete:
                        moveTo(WizardPage.Preview);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Back failures are only logged; no message is shown.
                log.Error("Compose wizard back failed on " + currentPage, ex);
            }
        }

        /// <summary>
        /// Queues the messages with the navigation disabled, then turns into Close. After a failure
        /// the navigation comes back, so the input can be changed or Finish pressed again.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            if (sendDone)
            {
                Close();
                return;
            }

            // Off while queueMessages runs, since reportProgress lets clicks through via DoEvents.
            btnBack.Enabled = false;
            btnNext.Enabled = false;
            btnFinish.Enabled = false;
            btnCancel.Enabled = false;
            sendCompleteControl1.FinishVisibility = System.Windows.Visibility.Collapsed;
            sendCompleteControl1.ProgressVisibility = System.Windows.Visibility.Visible;

            bool result = false;
            string failure = null;
            try
            {
                // An exception leaves result false and sets failure instead of showing
                // templateUtil's error.
                result = queueMessages();
            }
            catch (Exception ex)
            {
                log.Error("Compose wizard send request failed", ex);
                failure = "Operation cancelled: " + ex.Message;
                sendCompleteControl1.setProgressDescription(failure);
            }

            if (result)
            {
                sendDone = true;
                sendCompleteControl1.ProgressVisibility = System.Windows.Visibility.Collapsed;
                sendCompleteControl1.FinishVisibility = System.Windows.Visibility.Visible;
                lText.Text = "The messages have been queued for delivery.";
                // Back, Next and Cancel stay disabled, so the only way on is this button or the
                // title bar.
                btnFinish.Text = "Close";
                btnFinish.Enabled = true;
                return;
            }

            // An exception shows its own text; a false result shows the error held by
            // templateUtil.
            if (failure != null)
            {
                MessageBox.Show(this, failure, "Compose Wizard Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                SendFormUtil.showError(this, templateUtil);
            }
            // Next stays disabled because this is the Complete page. Back returns to Preview, or
            // Finish can be pressed again.
            btnBack.Enabled = true;
            btnFinish.Enabled = true;
            btnCancel.Enabled = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Every way out ends here: no page keeps following the Excel selection.
        /// </summary>
        private void SendWizardForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // All three controls are stopped, whichever page was last shown.
            sendBasicControl1.onUnloaded();
            sendMultiSelectionControl1.onUnloaded();
            templateSelectControl1.onUnloaded();
            // Changes P1Addin.Enabled only if this form had turned it on.
            setAddinEnabled(false);
        }

        #endregion

        #region Disposal and closure
        private System.ComponentModel.IContainer components = null;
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
        /// Layout as TemplateFormWPF1: a header panel at the top, the buttons at the bottom, the
        /// wizard side image on the left and one page (an ElementHost per WPF page, or the WinForms
        /// preview) filling the rest; showPage makes one of them visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.lHeader = new System.Windows.Forms.Label();
            this.lText = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pbSide = new System.Windows.Forms.PictureBox();
            this.elementHostWelcome = new System.Windows.Forms.Integration.ElementHost();
            this.sendWelcomeControl1 = new DaltaLia.UI.Control.SendWelcomeControl();
            this.elementHostBasic = new System.Windows.Forms.Integration.ElementHost();
            this.sendBasicControl1 = new DaltaLia.UI.Control.SendBasicControl();
            this.elementHostMulti = new System.Windows.Forms.Integration.ElementHost();
            this.sendMultiSelectionControl1 = new DaltaLia.UI.Control.SendMultiSelectionControl();
            this.elementHostTemplate = new System.Windows.Forms.Integration.ElementHost();
            this.templateSelectControl1 = new DaltaLia.UI.Control.TemplateSelectControlWPF();
            this.templatePreviewControl1 = new DaltaLia.UI.Control.TemplatePreviewControl();
            this.elementHostComplete = new System.Windows.Forms.Integration.ElementHost();
            this.sendCompleteControl1 = new DaltaLia.UI.Control.SendCompleteControl();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSide)).BeginInit();
            this.SuspendLayout();
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(352, 20);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(100, 30);
            this.btnBack.TabIndex = 1;
            this.btnBack.Text = "< Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(457, 20);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(100, 30);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFinish.Location = new System.Drawing.Point(562, 20);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(100, 30);
            this.btnFinish.TabIndex = 3;
            this.btnFinish.Text = "Finish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(667, 20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 30);
            this.btnCancel.TabIndex = 4;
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
            this.lHeader.Text = "Compose Wizard";
            this.lHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lText
            // 
            this.lText.Location = new System.Drawing.Point(38, 39);
            this.lText.Name = "lText";
            this.lText.Size = new System.Drawing.Size(660, 24);
            this.lText.TabIndex = 5;
            this.lText.Text = "Choose how the messages are to be composed, then press Next.";
            this.lText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.btnBack);
            this.panel2.Controls.Add(this.btnNext);
            this.panel2.Controls.Add(this.btnFinish);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 443);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(780, 65);
            this.panel2.TabIndex = 10;
            // 
            // pbSide
            // 
            this.pbSide.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbSide.Image = global::DalleBex.Properties.Resources.wizardside;
            this.pbSide.Location = new System.Drawing.Point(0, 78);
            this.pbSide.Name = "pbSide";
            this.pbSide.Size = new System.Drawing.Size(120, 365);
            this.pbSide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSide.TabIndex = 11;
            this.pbSide.TabStop = false;
            // 
            // elementHostWelcome
            // 
            this.elementHostWelcome.BackColor = System.Drawing.SystemColors.Control;
            this.elementHostWelcome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHostWelcome.Location = new System.Drawing.Point(120, 78);
            this.elementHostWelcome.Margin = new System.Windows.Forms.Padding(0);
            this.elementHostWelcome.Name = "elementHostWelcome";
            this.elementHostWelcome.Size = new System.Drawing.Size(660, 365);
            this.elementHostWelcome.TabIndex = 0;
            this.elementHostWelcome.Text = "elementHostWelcome";
            this.elementHostWelcome.Child = this.sendWelcomeControl1;
            // 
            // elementHostBasic
            // 
            this.elementHostBasic.BackColor = System.Drawing.SystemColors.Control;
            this.elementHostBasic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHostBasic.Location = new System.Drawing.Point(120, 78);
            this.elementHostBasic.Margin = new System.Windows.Forms.Padding(0);
            this.elementHostBasic.Name = "elementHostBasic";
            this.elementHostBasic.Size = new System.Drawing.Size(660, 365);
            this.elementHostBasic.TabIndex = 0;
            this.elementHostBasic.Text = "elementHostBasic";
            this.elementHostBasic.Visible = false;
            this.elementHostBasic.Child = this.sendBasicControl1;
            // 
            // elementHostMulti
            // 
            this.elementHostMulti.BackColor = System.Drawing.SystemColors.Control;
            this.elementHostMulti.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHostMulti.Location = new System.Drawing.Point(120, 78);
            this.elementHostMulti.Margin = new System.Windows.Forms.Padding(0);
            this.elementHostMulti.Name = "elementHostMulti";
            this.elementHostMulti.Size = new System.Drawing.Size(660, 365);
            this.elementHostMulti.TabIndex = 0;
            this.elementHostMulti.Text = "elementHostMulti";
            this.elementHostMulti.Visible = false;
            this.elementHostMulti.Child = this.sendMultiSelectionControl1;
            // 
            // elementHostTemplate
            // 
            this.elementHostTemplate.BackColor = System.Drawing.SystemColors.Control;
            this.elementHostTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHostTemplate.Location = new System.Drawing.Point(120, 78);
            this.elementHostTemplate.Margin = new System.Windows.Forms.Padding(0);
            this.elementHostTemplate.Name = "elementHostTemplate";
            this.elementHostTemplate.Size = new System.Drawing.Size(660, 365);
            this.elementHostTemplate.TabIndex = 0;
            this.elementHostTemplate.Text = "elementHostTemplate";
            this.elementHostTemplate.Visible = false;
            this.elementHostTemplate.Child = this.templateSelectControl1;
            // 
            // templatePreviewControl1
            // 
            this.templatePreviewControl1.BackColor = System.Drawing.SystemColors.Window;
            this.templatePreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templatePreviewControl1.Location = new System.Drawing.Point(120, 78);
            this.templatePreviewControl1.Name = "templatePreviewControl1";
            this.templatePreviewControl1.ParentWindow = null;
            this.templatePreviewControl1.Size = new System.Drawing.Size(660, 365);
            this.templatePreviewControl1.TabIndex = 0;
            this.templatePreviewControl1.ToList = null;
            this.templatePreviewControl1.Visible = false;
            // 
            // elementHostComplete
            // 
            this.elementHostComplete.BackColor = System.Drawing.SystemColors.Control;
            this.elementHostComplete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHostComplete.Location = new System.Drawing.Point(120, 78);
            this.elementHostComplete.Margin = new System.Windows.Forms.Padding(0);
            this.elementHostComplete.Name = "elementHostComplete";
            this.elementHostComplete.Size = new System.Drawing.Size(660, 365);
            this.elementHostComplete.TabIndex = 0;
            this.elementHostComplete.Text = "elementHostComplete";
            this.elementHostComplete.Visible = false;
            this.elementHostComplete.Child = this.sendCompleteControl1;
            // 
            // SendWizardForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(780, 508);
            // Fill controls first: docking lays out the last added control first, so the header,
            // the buttons and the side image take their space before the pages fill the rest.
            this.Controls.Add(this.elementHostWelcome);
            this.Controls.Add(this.elementHostBasic);
            this.Controls.Add(this.elementHostMulti);
            this.Controls.Add(this.elementHostTemplate);
            this.Controls.Add(this.templatePreviewControl1);
            this.Controls.Add(this.elementHostComplete);
            this.Controls.Add(this.pbSide);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SendWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Compose Wizard";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SendWizardForm_FormClosed);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbSide)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lHeader;
        private System.Windows.Forms.Label lText;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox pbSide;
        private System.Windows.Forms.Integration.ElementHost elementHostWelcome;
        private DaltaLia.UI.Control.SendWelcomeControl sendWelcomeControl1;
        private System.Windows.Forms.Integration.ElementHost elementHostBasic;
        private DaltaLia.UI.Control.SendBasicControl sendBasicControl1;
        private System.Windows.Forms.Integration.ElementHost elementHostMulti;
        private DaltaLia.UI.Control.SendMultiSelectionControl sendMultiSelectionControl1;
        private System.Windows.Forms.Integration.ElementHost elementHostTemplate;
        /// <summary>
        /// The WPF control itself, not the TemplateSelectControl wrapper. Its own getters are used
        /// directly, including the SelectedTemplate getter that throws for index 0.
        /// </summary>
        private DaltaLia.UI.Control.TemplateSelectControlWPF templateSelectControl1;
        /// <summary>
        /// A WinForms control docked straight into the form; showPage toggles it like the
        /// ElementHosts.
        /// </summary>
        private DaltaLia.UI.Control.TemplatePreviewControl templatePreviewControl1;
        private System.Windows.Forms.Integration.ElementHost elementHostComplete;
        private DaltaLia.UI.Control.SendCompleteControl sendCompleteControl1;
    }
}
