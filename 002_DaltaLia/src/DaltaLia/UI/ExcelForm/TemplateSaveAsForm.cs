/*
 * A modal dialog that saves a copy of a template under a name the user types. The constructor
 * fills the name box. onSave trims the name, saves a clone through the service's REST client, and
 * on a 2xx status writes the returned row id and the name back onto the caller's template before
 * closing with OK. An empty name or a failed save leaves the dialog open behind a message box.
 */
using System;
using System.Windows.Forms;
using DalleBex.Utils;
using Drarodor.Rest.Entity;

namespace DaltaLia.UI.ExcelForm
{
    /// <summary>
    /// Asks for a template's name and saves the template through the gateway. The template it was
    /// handed takes the saved id and name; Cancel saves nothing.
    /// </summary>
    public partial class TemplateSaveAsForm : Form
    {
        private readonly Template template;

        /// <summary>
        /// Starts the name box with the template's current description.
        /// </summary>
        public TemplateSaveAsForm(Template template) : this(template, template.description)
        {
        }

        public TemplateSaveAsForm(Template template, string templateName)
        {
            this.template = template;
            this.InitializeComponent();
            this.nameTextBox.Text = templateName;
        }

        private void onSave(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            if (name.Length < 1)
            {
                MessageBox.Show(this, "Please enter a name for the template.", "Save template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Only the clone goes to the gateway, so a refused save leaves the caller's template
            // untouched.
            Template toSave = template.clone();
            toSave.description = name;
            RestIDStatus status = ServiceUtil.CurrentServiceUtilInstance.RestClient.saveTemplate(toSave);
            // A missing status, or any code outside 200–299 such as 404 or 500, counts as failure.
            if (status == null || status.Value < 200 || status.Value > 299)
            {
                MessageBox.Show(this, "The template could not be saved: " + (status != null ? status.Description : "no answer from the service."), "Save template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            template.id = status.RowID;
            template.description = name;
            // ShowDialog's caller reads OK as "saved"; the designer's Cancel button returns Cancel
            // without saving.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
