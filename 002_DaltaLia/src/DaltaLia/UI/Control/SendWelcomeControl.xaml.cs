/*
 * Welcome step that reports which send mode the user picked with its radio buttons.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Interaction logic for SendWelcomeControl.xaml
    /// </summary>
    public partial class SendWelcomeControl : UserControl
    {
        public SendWelcomeControl()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Basic takes precedence if both buttons are checked. With neither checked the result is
        /// TEMPLATE, and this getter never returns FILE_UPLOAD.
        /// </summary>
        public RadioSelected SelectedOption
        {

            get
            {
                if (basicRadioButton.IsChecked.HasValue && basicRadioButton.IsChecked.Value == true)
                {
                    return RadioSelected.BASIC;
                }
                if (multiRadioButton.IsChecked.HasValue && multiRadioButton.IsChecked.Value == true)
                {
                    return RadioSelected.MULTI;
                }

                //by default return template
                return RadioSelected.TEMPLATE;
            }
        }

        public enum RadioSelected { BASIC, MULTI, TEMPLATE, FILE_UPLOAD }
    }
}
