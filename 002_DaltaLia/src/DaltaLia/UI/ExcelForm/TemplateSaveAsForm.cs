using System;
using System.Drawing;
using System.Windows.Forms;
using DalleBex.Utils;
using Drarodor.Rest.Entity;

namespace DaltaLia.UI.ExcelForm
{
    /// <summary>
    /// Asks for a template's name and saves the template through the gateway. The template it was
    /// handed takes the saved id and name; Cancel saves nothing.
    /// </summary>
    public class TemplateSaveAsForm : Form
    {
        private readonly Template template;
        private readonly TextBox nameTextBox = new TextBox();

        public TemplateSaveAsForm(Template template) : this(template, template.description)
        {
        }

        public TemplateSaveAsForm(Template template, string templateName)
        {
            this.template = template;

            Text = "Save Template As";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 110);

            Label nameLabel = new Label();
            nameLabel.Text = "Template name:";
            nameLabel.Location = new Point(12, 18);
            nameLabel.Size = new Size(110, 23);
            nameTextBox.Name = "nameTextBox";
            nameTextBox.Text = templateName;
            nameTextBox.Location = new Point(125, 15);
            nameTextBox.Size = new Size(260, 23);
            Button saveButton = new Button();
            saveButton.Name = "saveButton";
            saveButton.Text = "Save";
            saveButton.Location = new Point(229, 70);
            saveButton.Click += onSave;
            Button cancelButton = new Button();
            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(310, 70);
            AcceptButton = saveButton;
            CancelButton = cancelButton;
            Controls.AddRange(new System.Windows.Forms.Control[] { nameLabel, nameTextBox, saveButton, cancelButton });
        }

        private void onSave(object sender, EventArgs e)
        {
            string name = nameTextBox.Text.Trim();
            if (name.Length < 1)
            {
                MessageBox.Show(this, "Please enter a name for the template.", "Save template", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Template toSave = template.clone();
            toSave.description = name;
            RestIDStatus status = ServiceUtil.CurrentServiceUtilInstance.RestClient.saveTemplate(toSave);
            if (status == null || status.Value < 200 || status.Value > 299)
            {
                MessageBox.Show(this, "The template could not be saved: " + (status != null ? status.Description : "no answer from the service."), "Save template", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            template.id = status.RowID;
            template.description = name;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
