using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Interaction logic for SendComposeControl.xaml
    /// </summary>
    public partial class SendComposeControl : UserControl
    {
        public SendComposeControl()
        {                       
            InitializeComponent();
        }

        /// <summary>
        /// Plain auto-property with no change notification, so code setting it does not update the
        /// bound text box.
        /// </summary>
        public string MessageText
        {
            get; set;
        }

    }
}
