using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Controller for Compose SendForm. 
    /// Handling MessageBox body. Mainly for write sms at same time.
    /// </summary>
    public partial class SendComposeControl : System.Windows.Controls.UserControl
    {
        public SendComposeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is a plain property with no change notice. The TwoWay binding writes edits into it,
        /// but setting it from code does not update the text box.
        /// </summary>
        public String MessageText { get; set; }
    }
}
