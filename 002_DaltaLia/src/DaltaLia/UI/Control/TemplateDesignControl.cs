/*
 * A Windows Forms control that shows a template's text in one rich text box for editing, with each
 * "<unspecified>" placeholder drawn in bold blue. The Template property is the hub of the control.
 * Setting it stores a clone as the baseline that clearScreen restores, then redraws the box.
 * Reading it first copies the box's current text into the template. Saving goes through
 * TemplateSaveAsForm and deleting goes through the REST client, after which the template list held
 * by the shared query helper is reloaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Drarodor.Rest.Entity;
using DalleBex.Utils;
using System.Collections.ObjectModel;
using DaltaLia.UI.ExcelForm;


namespace DaltaLia.UI.Control
{
    public class TemplateDesignControl : UserControl
    {
        /// <summary>
        /// Only setSaved sets this flag and isSaved reads it; clearScreen resets it to false.
        /// </summary>
        private bool templateSaved;
        public static string DEFAULT_DESCRIPTION = "New P1Template";
        /// <summary>
        /// The description is kept apart from the template object and is reset to
        /// DEFAULT_DESCRIPTION when clearScreen starts a new template.
        /// </summary>
        private string descrip = DEFAULT_DESCRIPTION;

        private RichTextBox templateTextBox;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The owner assigns this through ParentWindow, and saveTemplate checks its runtime type to
        /// pick a display mode to switch; when it is null, no switch happens.
        /// </summary>
        private System.Windows.Forms.Form baseWindow;
        public TemplateDesignControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        public Form ParentWindow
        {
            get { return this.baseWindow; }
            set { this.baseWindow = value; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary> 
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor
        /// because the serialization support depends on it.
        /// </summary>
        private void InitializeComponent()
        {
            this.templateTextBox = new RichTextBox();
            this.SuspendLayout();
            // 
            // templateTextBox
            // 
            this.templateTextBox.BackColor = System.Drawing.Color.White;
            this.templateTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.templateTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateTextBox.Font = new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.templateTextBox.Location = new System.Drawing.Point(4, 4);
            this.templateTextBox.Name = "templateTextBox";
            this.templateTextBox.Size = new System.Drawing.Size(473, 249);
            this.templateTextBox.TabIndex = 6;
            this.templateTextBox.Text = "";
            // 
            // TemplateDesignControl
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.templateTextBox);
            this.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.Name = "TemplateDesignControl";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Size = new System.Drawing.Size(481, 257);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// A null template throws here, yet the finally block still moves the caret to the start.
        /// For example, with text "a &lt;unspecified&gt; b", Find returns 2 and the 13 characters
        /// from 2 are made bold blue. Everything from 15 to the end is set back to regular black,
        /// and the next search starts at 3, finds nothing, and returns.
        /// </summary>
        public void initDesignView(Template template)
        {
            try
            {
                templateTextBox.Clear();

                string designText = template.text;
                if (designText == null || designText.Length < 1 )
                    return;
                
                // The appended space stays in the box, so text read back through getTemplateText
                // ends with it.
                templateTextBox.Text = designText + " ";
                // Search for text of "<unspecified>"
                int posStart = 0;
                int searchFrom = 0;
                string searchText = "<unspecified>";
                while (posStart != -1)
                {
                    //  find the first match
                    posStart = templateTextBox.Find(searchText, searchFrom,
                        RichTextBoxFinds.MatchCase);
                    if (posStart == -1)
                        return;
                    else
                    {
                        //  If found format as blue / bold
                        templateTextBox.Select(posStart, posStart + searchText.Length);
                        templateTextBox.SelectionFont =
                            new System.Drawing.Font("Tahoma", 9, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
                        templateTextBox.SelectionColor = System.Drawing.Color.Blue;

                        // Now restore rest of text to be standard
                        int otherStart = posStart + searchText.Length;
                        // The reset runs to the end of the text, and any later placeholder is made
                        // bold blue again on its own pass of the loop.
                        int otherLen = templateTextBox.Text.Length - otherStart;
                        templateTextBox.Select(otherStart, otherLen );
                        templateTextBox.SelectionFont =
                            new System.Drawing.Font("Tahoma", 9, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
                        templateTextBox.SelectionColor = System.Drawing.Color.Black;

                        // Starting one past the match stops Find from returning the same position;
                        // the loop ends when Find returns -1.
                        searchFrom = posStart + 1;
                    }
                }
            }
            finally
            {
                //  Make sure the cursor does actually go somewhere
                templateTextBox.Select(0, 0 );            
            }
        }

        /// <summary>
        /// The placeholder replaces any selected text at the caret, and the selection format is
        /// then set back to regular black after it.
        /// </summary>
        public void addField()
        {
            //  Normally insert at end
            templateTextBox.SelectionFont =
                 new System.Drawing.Font("Tahoma", 9, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
            templateTextBox.SelectionColor = System.Drawing.Color.Blue;
            templateTextBox.SelectedText = "<unspecified>";
            // Back to normal text
            templateTextBox.SelectionFont =
                 new System.Drawing.Font("Tahoma", 9, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
            templateTextBox.SelectionColor = System.Drawing.Color.Black;
            templateTextBox.SelectedText = "";
        }


        /// <summary>
        /// The setter redraws the empty template, and clearScreen then branches on its id.
        /// </summary>
        public void createNewTemplate()
        {
            Template = new Template();
            clearScreen();
        }

        public void clearScreen()
        {
            if (Template.id > 0)
            {
                if (originalTemplate != null)
                {
                    template.description = originalTemplate.description;
                    template.text = originalTemplate.text;
                }
                initDesignView(this.template);

            }
            else
            {
                Template = new Template();
                templateTextBox.Clear();

                descrip = DEFAULT_DESCRIPTION;
            }
            templateSaved = false;
        }

        /// <summary>
        /// Returns the templateTextBox's text
        /// </summary>
        public string getTemplateText()
        {
            return this.templateTextBox.Text;
        }

        /// <summary>
        /// Returns the template saved flag
        /// </summary>
        public bool isSaved()
        {
            return this.templateSaved;
        }

        /// <summary>
        /// Sets the template saved flag
        /// </summary>
        public void setSaved(bool saved)
        {
            this.templateSaved = saved;
        }

        /// <summary>
        /// Returns the template description
        /// DOESNT EXIST ON SCREEN ANYMORE
        /// </summary>
        public string getTemplateDescription()
        {
            return descrip;
        }

        public void setTemplateDescription(string description)
        {
            descrip = description;
        }

        /// <summary>
        /// The client is looked up on the shared service instance at each use.
        /// </summary>
        private Drarodor.Rest.RalsaLiaClient RalsaLiaClient
        {
            get { return ServiceUtil.CurrentServiceUtilInstance.RestClient; }
        }

        /// <summary>
        /// The status value is turned into a string and checked by its first digit. For example,
        /// "500" shows the first error, "404" shows the second, and anything else counts as
        /// success.
        /// </summary>
        public void deleteTemplate()
        {
            RestStatus status = RalsaLiaClient.deleteTemplate(this.template);
            if ((status.Value + "").StartsWith("5"))
            {
                MessageBox.Show(this, "Template can not be deleted.", "Template delete error");
            }
            else if ((status.Value + "").StartsWith("4"))
            {
                MessageBox.Show(this, "The template could not be deleted at this time.", "Template delete error");
            }
            else
            {
                // Setting id to -1 makes clearScreen take its new-template branch and empty the
                // box.
                this.Template.id = -1;
                clearScreen();
                MessageBox.Show(this, "The template has been deleted.", "Template delete");
            }
        }


        
        /// <summary>
        /// The dialog gets the Template getter's result, so the box text is synced into it first.
        /// After the dialog closes, an id of zero or more reloads the shared list.
        /// </summary>
        public void saveTemplate()
        {
            TemplateSaveAsForm f = new TemplateSaveAsForm(Template);
            f.ShowDialog(this);

            if (Template.id >= 0)
            {
                this.refreshTemplates();
            }
            // The parent is switched to Apply whatever the dialog's result was.
            if (this.ParentWindow is TemplateFormWPF1)
            {
                (this.ParentWindow as TemplateFormWPF1).TemplateViewMode = TemplateFormWPF1.DisplayMode.Apply;
            }
            if (this.ParentWindow is TemplateForm)
            {
                TemplateForm templateForm = this.ParentWindow as TemplateForm;
                templateForm.TemplateViewMode = TemplateForm.DisplayMode.Apply;
            }
        }
        
        /// <summary>
        /// This overload passes a name to the dialog, and only a TemplateFormWPF1 parent is
        /// switched to Apply here.
        /// </summary>
        public void saveTemplate(string templateName)
        {
            TemplateSaveAsForm f = new TemplateSaveAsForm(Template, templateName);
            f.ShowDialog(this);

            if (Template.id >= 0)
            {
                this.refreshTemplates();
            }
            if (this.ParentWindow is TemplateFormWPF1)
            {
                (this.ParentWindow as TemplateFormWPF1).TemplateViewMode = TemplateFormWPF1.DisplayMode.Apply;
            }
        }
        
        /// <summary>
        /// The getter creates a template and its baseline clone on first read, and every read
        /// overwrites template.text with the box contents. The setter turns null into a new
        /// template, takes a fresh clone and redraws.
        /// </summary>
        public Template Template
        {
            get
            {
                if (template == null)
                {
                    template = new Template();
                    originalTemplate = template.clone();
                }
                template.text = getTemplateText();
                return template;
            }
            set
            {
                this.template = value;
                if (this.template == null)
                {
                    this.template = new Template();
                }
                this.originalTemplate = this.template.clone();
                initDesignView(this.template);
            }
        }

        public void refreshTemplates()
        {            
            // The collection is emptied before the fetch, so it is the same shared collection
            // instance that FetchTemplates is left to refill.
            this.TemplateCollection.Clear();
            ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
        }

        /// <summary>
        /// The list is fetched only when the query helper reports none, and the helper's own
        /// collection is returned, shared by every caller of the service instance.
        /// </summary>
        public ObservableCollection<Template> TemplateCollection
        {
            get
            {
                if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasTemplates)
                {
                    ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchTemplates();
                }
                return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.TemplateCollection;
            }
        }

        /// <summary>
        /// The backing field behind the Template property; initDesignView and clearScreen use it
        /// directly, which skips the getter's text sync.
        /// </summary>
        private Template template = null;
        /// <summary>
        /// The baseline that clearScreen copies description and text back from; it is replaced each
        /// time Template is set.
        /// </summary>
        private Template originalTemplate = null;

    }


}
