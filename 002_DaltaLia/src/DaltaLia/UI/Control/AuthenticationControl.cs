using System.Drawing;
using System.Windows.Forms;
using DalleBex.Utils;
using DaltaLia.Database.Entity;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// User name and password entry of the login dialog, with a line for the error.
    /// </summary>
    public class AuthenticationControl : UserControl
    {
        private readonly Label userLabel = new Label();
        private readonly TextBox userTextBox = new TextBox();
        private readonly Label passwordLabel = new Label();
        private readonly TextBox passwordTextBox = new TextBox();
        private readonly Label errorLabel = new Label();

        public AuthenticationControl()
        {
            userLabel.Text = "User name:";
            userLabel.Location = new Point(20, 30);
            userLabel.Size = new Size(120, 23);
            userTextBox.Name = "userTextBox";
            userTextBox.Location = new Point(150, 27);
            userTextBox.Size = new Size(300, 23);
            passwordLabel.Text = "Password:";
            passwordLabel.Location = new Point(20, 75);
            passwordLabel.Size = new Size(120, 23);
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.Location = new Point(150, 72);
            passwordTextBox.Size = new Size(300, 23);
            passwordTextBox.UseSystemPasswordChar = true;
            errorLabel.Name = "errorLabel";
            errorLabel.ForeColor = Color.Red;
            errorLabel.Location = new Point(20, 120);
            errorLabel.Size = new Size(430, 60);
            Controls.AddRange(new System.Windows.Forms.Control[] { userLabel, userTextBox, passwordLabel, passwordTextBox, errorLabel });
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
