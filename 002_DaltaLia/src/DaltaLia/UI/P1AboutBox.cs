/*
 * Fills the About dialog's title and labels from the executing assembly's attributes once the
 * designer controls exist.
 */
using System.Reflection;
using System.Windows.Forms;

namespace DaltaLia.UI
{
    /// <summary>
    /// The About dialog: product, version and description from the assembly's attributes.
    /// </summary>
    public partial class P1AboutBox : Form
    {
        public P1AboutBox()
        {
            this.InitializeComponent();

            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute product = (AssemblyProductAttribute)assembly.GetCustomAttribute(typeof(AssemblyProductAttribute));
            AssemblyDescriptionAttribute description = (AssemblyDescriptionAttribute)assembly.GetCustomAttribute(typeof(AssemblyDescriptionAttribute));
            // Without a product attribute, the assembly's simple name is used for both the title
            // and the product label.
            string productName = product != null ? product.Product : assembly.GetName().Name;

            this.Text = "About " + productName;
            this.productLabel.Text = productName;
            this.versionLabel.Text = "Version " + assembly.GetName().Version;
            // A missing description attribute leaves the label blank.
            this.descriptionLabel.Text = description != null ? description.Description : "";
        }
    }
}
