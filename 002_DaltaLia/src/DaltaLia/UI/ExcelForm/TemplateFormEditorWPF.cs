/*
 * Runs a Windows Forms dialog in which the user browses text templates and creates, edits, saves
 * or deletes them, under a three-state mode that decides which buttons and whether the template
 * combo box are enabled. The constructor checks credentials and loads the template list before the
 * layout is built, then selects the first named template. Edit and New make the hosted selector's
 * text editable. Save turns the shown placeholders back into field tags before the text goes out,
 * and Delete asks for confirmation first. After either, the list is fetched again and the selector
 * is rebuilt around a template picked by name, and closing with unsaved changes asks first.
 */
using DalleBex.Utils;
using DaltaLia.UI.Control;
using DaltaLia.UI.Utils;
using Drarodor.Rest.Entity;
using System;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace DaltaLia.UI.ExcelForm
{
    /// <summary>
    /// Template Editor: lists the account's templates in TemplateSelectControlWPFMessage and
    /// creates, edits, saves and deletes them. The gateway calls go through a TemplateDesignControl
    /// that is never shown: its saveTemplate opens TemplateSaveAsForm, its deleteTemplate deletes,
    /// as TemplateFormWPF1.SaveTemplate(bool, TemplateDesignControl) and
    /// DeleteTemplate(TemplateDesignControl) use it. The list is fetched again after each change.
    /// </summary>
    public class TemplateFormEditorWPF : Form
    {
        /// <summary>
        /// Browse is the resting state, while Edit and New both count as editing in the Mode
        /// setter, Save and the close check.
        /// </summary>
        private enum EditorMode { Browse, Edit, New }

        /// <summary>
        /// The logger is named after the declaring type, so the editor's entries carry this class
        /// name.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The field starts as Browse, but the buttons and labels only follow it once the Mode
        /// setter runs, as the constructor does.
        /// </summary>
        private EditorMode _editorMode = EditorMode.Browse;
        /// <summary>
        /// The template chosen when New was pressed, to return to when the new one is dropped.
        /// </summary>
        private string nameBeforeNew;

        /// <summary>
        /// Without credentials the form closes (and so disposes) itself before any control is
        /// built; the caller then skips Show.
        /// </summary>
        public TemplateFormEditorWPF()
        {
            // The list is loaded before InitializeComponent so the selector has templates to show
            // when the combo box is filled. On failure the controls are never built.
            if (!initTemplates())
            {
                return;
            }

            InitializeComponent();
            // Both controls get the form as parent window before any of their calls that may show
            // messages.
            templateSelectControl1.ParentWindow = this;
            templateDesignControl1.ParentWindow = this;
            templateSelectControl1.SetTemplateComboBox();
            // With a null name no description matches, so listedTemplateName returns the first
            // named template. For a list with descriptions null, "A" and "B", "A" is shown.
            selectTemplate(null);
            // Applies the Browse button states and labels, which the field initializer alone does
            // not set.
            Mode = EditorMode.Browse;
        }

        #region Service and Helper

        /// <summary>
        /// Returns false, after closing the form, when the user has no credentials.
        /// </summary>
        public bool initTemplates()
        {
            if (!AuthenticationUtil.hasCredentials(this))
            {
                Close();
                return false;
            }
            // The list is fetched only when none is held yet; reloadTemplates fetches again on
            // every change.
            if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasTemplates)
            {
                ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
            }
            return true;
        }

        private static bool isBlank(string text)
        {
            // Whitespace-only text counts as blank: "   " trims to length 0.
            return text == null || text.Trim().Length < 1;
        }

        private void showWarning(string message)
        {
            MessageBox.Show(this, message, "Template Editor Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The name of a listed template with this name, else of the first listed one, else null.
        /// The selector lists only templates that have a name.
        /// </summary>
        private string listedTemplateName(string templateName)
        {
            // Holds the first non-null description seen, the fallback when no name matches.
            string first = null;
            foreach (Template template in ServiceUtil.CurrentServiceUtilInstance.QueryHelper.TemplateCollection)
            {
                // Templates without a description are skipped both for the match and for the
                // fallback, so the result is never a null-named template.
                if (template.description == null)
                {
                    continue;
                }
                // The match is exact and case-sensitive. For a list with descriptions "A" and "B",
                // the name "B" returns "B", "b" returns "A", and an empty list returns null.
                if (template.description == templateName)
                {
                    return templateName;
                }
                if (first == null)
                {
                    first = template.description;
                }
            }
            return first;
        }

        /// <summary>
        /// Rebuilds the selector from the template list and selects the named template (the first
        /// one when that name is not listed). This also leaves the new-template mode of the
        /// selector.
        /// </summary>
        private void selectTemplate(string templateName)
        {
            string listedName = listedTemplateName(templateName);
            // An empty list gives a null name, which is passed on as "" since NewTemplate is given
            // a string.
            templateSelectControl1.NewTemplate(false, listedName == null ? "" : listedName);
        }

        /// <summary>
        /// Fetches the list again after a change and shows it. Clear(true) drops the selector's
        /// copy of the template chosen before, which may no longer stand at that index.
        /// </summary>
        private void reloadTemplates(string templateName)
        {
            // Fetching must come before the selector is rebuilt, since listedTemplateName reads
            // the fetched collection.
            ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
            templateSelectControl1.Clear(true);
            selectTemplate(templateName);
        }

        /// <summary>
        /// The text as stored: the placeholders the selector shows become the field tags again, as
        /// in TemplateFormWPF1.SaveTemplate. For example "Call at &lt;unspecified time&gt;"
        /// becomes "Call at &lt;time/&gt;".
        /// </summary>
        private string StoredText
        {
            get
            {
                string currentText = templateSelectControl1.GetRichTextBoxText();
                // The replacements do not overlap: "<unspecified>" ends with '>', so it never
                // matches inside "<unspecified input>" and their order gives the same result.
                currentText = currentText.Replace("<unspecified>", "<input/>");
                currentText = currentText.Replace("<unspecified input>", "<input/>");
                currentText = currentText.Replace("<unspecified time>", "<time/>");
                currentText = currentText.Replace("<unspecified date>", "<date/>");
                // Trimming lets text of only whitespace reach saveTemplate as empty, where it is
                // refused.
                return currentText.Trim();
            }
        }

        #endregion

        #region Modes

        /// <summary>
        /// Browse shows the chosen template read-only; Edit and New make the text editable and
        /// enable Add Field and Save. The selector is disabled while editing, as choosing another
        /// template would replace the text being edited.
        /// </summary>
        private EditorMode Mode
        {
            get
            {
                return _editorMode;
            }
            set
            {
                _editorMode = value;
                // New and Edit are both editing, so they share one set of button states.
                bool editing = _editorMode != EditorMode.Browse;

                btnNew.Enabled = !editing;
                // Edit stays enabled in both editing modes, relabelled, so that pressing it again
                // cancels.
                btnEdit.Text = editing ? "Cancel Edit" : "Edit";
                btnAddField.Enabled = editing;
                btnSave.Enabled = editing;
                btnDelete.Enabled = !editing;
                templateSelectControl1.templateCB.IsEnabled = !editing;

                if (_editorMode == EditorMode.Browse)
                {
                    lHeader.Text = "Template Editor";
                    lText.Text = "Choose a template; New creates a template, Edit changes the chosen one.";
                }
                else if (_editorMode == EditorMode.Edit)
                {
                    lHeader.Text = "Edit Template";
                    lText.Text = "Change the text; Add Field inserts a field, Save stores the template.";
                }
                else
                {
                    lHeader.Text = "New Template";
                    lText.Text = "Type the name and the text of the template; Add Field inserts a field.";
                }
            }
        }

        /// <summary>
        /// Leaves Edit or New without saving: the chosen template is shown again as stored.
        /// </summary>
        private void cancelEdit()
        {
            // The mode is read before the setter below resets it to Browse, because the branch
            // depends on the mode being left.
            EditorMode wasMode = Mode;
            templateSelectControl1.EditRichTextBox(false);
            // Clearing the change flag keeps FormClosing from asking about text that has just been
            // dropped.
            templateSelectControl1.RichTextBoxChanged = false;
            Mode = EditorMode.Browse;
            if (wasMode == EditorMode.New)
            {
                // A template from before New that is no longer listed, or a null name, falls back
                // to the first listed template.
                selectTemplate(nameBeforeNew);
            }
            else
            {
                templateSelectControl1.populateTemplate();
            }
            templateSelectControl1.ChangeStatusText("Changes have been discarded", 0);
        }

        #endregion

        #region Save and Delete

        /// <summary>
        /// Saves the text shown. A new template goes out under the name typed in the selector; an
        /// existing one keeps its id, and TemplateSaveAsForm offers its name for a rename.
        /// </summary>
        private void saveTemplate()
        {
            // The text is read once, so the empty check and the save both use the same converted
            // value.
            string storedText = StoredText;
            if (storedText.Length < 1)
            {
                showWarning("The template text is empty, please type the text before saving.");
                return;
            }

            if (Mode == EditorMode.New)
            {
                // GetTemplateName shows its own message when the name is empty.
                string templateName = templateSelectControl1.GetTemplateName();
                if (isBlank(templateName))
                {
                    return;
                }

                // The new template carries only the text; its id and description stay at their
                // defaults until the save dialog succeeds.
                Template template = new Template
                {
                    text = storedText
                };
                templateDesignControl1.Template = template;
                // The name is passed trimmed, so " Reminder " is offered as "Reminder".
                templateDesignControl1.saveTemplate(templateName.Trim());

                // TemplateSaveAsForm writes the name back only when the gateway saved it.
                if (template.description == null)
                {
                    // The mode stays New here, so the typed text and name stay in place for
                    // another try.
                    templateSelectControl1.ChangeStatusText("The template has not been saved", 1);
                    return;
                }
                log.Info("Template " + template.id + " created: " + template.description);
                // Editing is turned off and the mode reset before the reload, so the rebuilt
                // selector comes up read-only with the new template chosen.
                templateSelectControl1.EditRichTextBox(false);
                Mode = EditorMode.Browse;
                reloadTemplates(template.description);
                templateSelectControl1.ChangeStatusText("Template '" + template.description + "' has been saved", 0);
                return;
            }

            // Outside New the mode is Edit, so the chosen template is the one being changed.
            Template toSave = templateSelectControl1.SelectedTemplate;
            if (toSave == null)
            {
                showWarning("Please choose the template to save.");
                return;
            }
            // The selector's own Template object gets the new text in place. The reload below
            // fetches a fresh list, so an unsaved change does not stay in the selector.
            toSave.text = storedText;
            templateDesignControl1.Template = toSave;
            // TemplateSaveAsForm reports a failure itself.
            templateDesignControl1.saveTemplate();
            // Logged as requested, since this method does not learn whether the save went through.
            log.Info("Template " + toSave.id + " save requested: " + toSave.description);
            templateSelectControl1.EditRichTextBox(false);
            Mode = EditorMode.Browse;
            // Selects by the description the object holds after the save dialog. If that name is
            // not listed, the first template is shown.
            reloadTemplates(toSave.description);
        }

        /// <summary>
        /// Deletes the chosen template after a confirmation; deleteTemplate reports the outcome.
        /// </summary>
        private void deleteTemplate()
        {
            Template selected = templateSelectControl1.SelectedTemplate;
            if (selected == null)
            {
                showWarning("Please choose the template to delete.");
                return;
            }
            // Any answer but Yes, including closing the box, leaves the template in place.
            if (MessageBox.Show(this, "Delete the template '" + selected.description + "'?", "Delete template",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            templateDesignControl1.Template = selected;
            templateDesignControl1.deleteTemplate();
            log.Info("Template " + selected.id + " delete requested: " + selected.description);
            // A null name makes the rebuilt selector show the first listed template, since the
            // deleted one is gone.
            reloadTemplates(null);
        }

        #endregion

        #region Handlers

        private void btnNew_Click(object sender, EventArgs e)
        {
            try
            {
                // A guard for calls outside Browse, alongside the button being disabled by the
                // Mode setter.
                if (Mode != EditorMode.Browse)
                {
                    return;
                }
                Template current = templateSelectControl1.SelectedTemplate;
                // Stored so cancelEdit can return to this template when the new one is dropped.
                nameBeforeNew = current == null ? null : current.description;

                // The selector enters new-template mode before its text is cleared and made
                // editable. The change flag is reset last so that only typing after this point
                // counts as a change.
                templateSelectControl1.NewTemplate(true, "");
                templateSelectControl1.Clear(true);
                templateSelectControl1.EditRichTextBox(true);
                templateSelectControl1.RichTextBoxChanged = false;
                Mode = EditorMode.New;
                templateSelectControl1.ChangeStatusText("Start editing text", 0);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message and the mode stays as it was
                // when the step failed.
                log.Error("Template editor new failed", ex);
            }
        }

        /// <summary>
        /// Edit makes the chosen template editable; pressed again (Cancel Edit) it drops the
        /// changes.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // In Edit or New this button reads Cancel Edit, so a press discards instead of
                // starting an edit.
                if (Mode != EditorMode.Browse)
                {
                    cancelEdit();
                    return;
                }
                if (templateSelectControl1.SelectedTemplate == null)
                {
                    showWarning("Please choose the template to edit.");
                    return;
                }
                templateSelectControl1.EditRichTextBox(true);
                // Resets the change flag, so closing right after Edit asks nothing until the text
                // is changed.
                templateSelectControl1.RichTextBoxChanged = false;
                Mode = EditorMode.Edit;
                templateSelectControl1.ChangeStatusText("Start editing text", 0);
            }
            catch (Exception ex)
            {
                log.Error("Template editor edit failed", ex);
            }
        }

        private void btnAddField_Click(object sender, EventArgs e)
        {
            // Fields are inserted only while the text is editable.
            if (Mode == EditorMode.Browse)
            {
                return;
            }
            templateSelectControl1.AddField();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (Mode == EditorMode.Browse)
                {
                    return;
                }
                // Exceptions thrown by saveTemplate are logged and their message shown, and the
                // mode stays as it was when the exception was thrown.
                saveTemplate();
            }
            catch (Exception ex)
            {
                log.Error("Template editor save failed", ex);
                MessageBox.Show(this, "Error saving template: " + ex.Message, "Template Message Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (Mode != EditorMode.Browse)
                {
                    return;
                }
                deleteTemplate();
            }
            catch (Exception ex)
            {
                log.Error("Template editor delete failed", ex);
                // Unlike save, the message shown here does not include the exception text.
                MessageBox.Show(this, "Error deleting template.", "Template Message Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Asks before dropping an edit in progress, on Close and on the title bar alike.
        /// </summary>
        private void TemplateFormEditorWPF_FormClosing(object sender, FormClosingEventArgs e)
        {
            // In Browse, or with no typed change, the form closes without asking.
            if (Mode != EditorMode.Browse && templateSelectControl1.RichTextBoxChanged)
            {
                if (MessageBox.Show(this, "Written text message will be discarded. Proceed with closing window?", "Warning",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    // Cancelling the close keeps the form open with the edit and its mode
                    // untouched.
                    e.Cancel = true;
                }
            }
        }

        #endregion

        #region Disposal and closure
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Disposes the components container when one is set, then lets the base form release its
        /// controls.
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
        /// Layout as TemplateFormWPF1: a header panel at the top, the buttons at the bottom and the
        /// selector in an ElementHost filling the rest. The design control only carries the save
        /// and delete calls and stays hidden; it is a child of the form so that its dialogs and
        /// messages have the form as owner.
        /// </summary>
        private void InitializeComponent()
        {
            Template template = new Template();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnAddField = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.lHeader = new System.Windows.Forms.Label();
            this.lText = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.templateSelectControl1 = new DaltaLia.UI.Control.TemplateSelectControlWPFMessage();
            this.templateDesignControl1 = new DaltaLia.UI.Control.TemplateDesignControl();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(14, 20);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(100, 30);
            this.btnNew.TabIndex = 1;
            this.btnNew.Text = "New";
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(117, 20);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(100, 30);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAddField
            // 
            this.btnAddField.Location = new System.Drawing.Point(220, 20);
            this.btnAddField.Name = "btnAddField";
            this.btnAddField.Size = new System.Drawing.Size(100, 30);
            this.btnAddField.TabIndex = 3;
            this.btnAddField.Text = "Add Field";
            this.btnAddField.UseVisualStyleBackColor = true;
            this.btnAddField.Click += new System.EventHandler(this.btnAddField_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(323, 20);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 30);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(426, 20);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(100, 30);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(667, 20);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 30);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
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
            this.pbImage.Image = global::DalleBex.Properties.Resources.templatel;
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
            this.lHeader.Text = "Template Editor";
            this.lHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lText
            // 
            this.lText.Location = new System.Drawing.Point(38, 39);
            this.lText.Name = "lText";
            this.lText.Size = new System.Drawing.Size(660, 24);
            this.lText.TabIndex = 5;
            this.lText.Text = "Choose a template; New creates a template, Edit changes the chosen one.";
            this.lText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.btnNew);
            this.panel2.Controls.Add(this.btnEdit);
            this.panel2.Controls.Add(this.btnAddField);
            this.panel2.Controls.Add(this.btnSave);
            this.panel2.Controls.Add(this.btnDelete);
            this.panel2.Controls.Add(this.btnClose);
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
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.templateSelectControl1;
            // 
            // templateDesignControl1
            // 
            this.templateDesignControl1.Location = new System.Drawing.Point(0, 78);
            this.templateDesignControl1.Name = "templateDesignControl1";
            this.templateDesignControl1.ParentWindow = null;
            this.templateDesignControl1.Size = new System.Drawing.Size(10, 10);
            this.templateDesignControl1.TabIndex = 11;
            this.templateDesignControl1.TabStop = false;
            this.templateDesignControl1.Visible = false;
            template.description = null;
            template.id = 0;
            template.text = "";
            this.templateDesignControl1.Template = template;
            // 
            // TemplateFormEditorWPF
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(780, 508);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.templateDesignControl1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TemplateFormEditorWPF";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Template Editor";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TemplateFormEditorWPF_FormClosing);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnAddField;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lHeader;
        private System.Windows.Forms.Label lText;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Hosts the WPF selector inside this Windows Forms window and fills the space between the
        /// header and the button panel.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Holds the template list, the chosen template and the editable text that every mode reads
        /// and changes.
        /// </summary>
        private DaltaLia.UI.Control.TemplateSelectControlWPFMessage templateSelectControl1;
        /// <summary>
        /// Receives the Template to save or delete just before each call, so its value is only
        /// meaningful right after that assignment.
        /// </summary>
        private DaltaLia.UI.Control.TemplateDesignControl templateDesignControl1;
    }
}
