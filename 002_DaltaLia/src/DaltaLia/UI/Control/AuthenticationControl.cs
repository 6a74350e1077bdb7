using System.Windows.Forms;
using DalleBex.Utils;
using DaltaLia.Database.Entity;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// User name and password entry of the login dialog, with a line for the error.
    /// </summary>
    public partial class AuthenticationControl : UserControl
    {
        public AuthenticationControl()
        {
            this.InitializeComponent();
        }

        public string User
        {
            get { return userTextBox.Text; }
            set { userTextBox.Text = value; }
        }

        public string Password
        {
            get { return passwordTextBox.Text; }
            set { passwordTextBox.Text = value; }
        }

        public string ErrorMessage
        {
            get { return errorLabel.Text; }
            set { errorLabel.Text = value; }
        }

        /// <summary>
        /// Shows the user name of the stored active account, if there is one.
        /// </summary>
        public void initUserCredentials()
        {
            P1Account account = ServiceUtil.CurrentServiceUtilInstance.ActiveAccount;
            if (account != null)
            {
                User = account.user_name;
            }
        }
    }
}
