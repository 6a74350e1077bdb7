using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DaltaLia.UI
{
    /// <summary>
    /// The About dialog: product, version and description from the assembly's attributes.
    /// </summary>
    public class P1AboutBox : Form
    {
        public P1AboutBox()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute product = (AssemblyProductAttribute)assembly.GetCustomAttribute(typeof(AssemblyProductAttribute));
            AssemblyDescriptionAttribute description = (AssemblyDescriptionAttribute)assembly.GetCustomAttribute(typeof(AssemblyDescriptionAttribute));
            string productName = product != null ? product.Product : assembly.GetName().Name;

            Text = "About " + productName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 200);

            Label productLabel = new Label();
            productLabel.Name = "productLabel";
            productLabel.Text = productName;
            productLabel.Font = new Font(Font, FontStyle.Bold);
            productLabel.Location = new Point(20, 20);
            productLabel.Size = new Size(380, 23);
            Label versionLabel = new Label();
            versionLabel.Name = "versionLabel";
            versionLabel.Text = "Version " + assembly.GetName().Version;
            versionLabel.Location = new Point(20, 50);
            versionLabel.Size = new Size(380, 23);
            Label descriptionLabel = new Label();
            descriptionLabel.Name = "descriptionLabel";
            descriptionLabel.Text = description != null ? description.Description : "";
            descriptionLabel.Location = new Point(20, 80);
            descriptionLabel.Size = new Size(380, 60);
            Button okButton = new Button();
            okButton.Name = "okButton";
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(320, 160);
            AcceptButton = okButton;
            Controls.AddRange(new System.Windows.Forms.Control[] { productLabel, versionLabel, descriptionLabel, okButton });
        }
    }
}
