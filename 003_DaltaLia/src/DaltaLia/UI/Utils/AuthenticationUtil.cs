using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using DaltaLia.UI.ExcelForm;
using System.Windows.Forms;

namespace DaltaLia.UI.Utils
{
    class AuthenticationUtil
    {
        /// <summary>
        /// Returns true at once if an account is already active; otherwise shows the sign-in dialog
        /// modally and blocks until it closes.
        /// </summary>
        public static bool hasCredentials(ContainerControl parent)
        {
            P1Account account = P1AccountUtil.ActiveAccount;
            if (account == null)
            {
                UserAuthorizationForm uaForm = new UserAuthorizationForm();
                if (parent != null)
                    uaForm.ShowDialog(parent);
                else
                    uaForm.ShowDialog();

                if (!uaForm.Authorized)
                {
                    return false;
                }
                account = P1AccountUtil.ActiveAccount;
                // The dialog can report success without an active account; the web service
                // credentials are then cleared and false is returned.
                if (account == null)
                {
                    P1AccountUtil.RestService.setUserPassword(null, null);
                    return false;
                }
                P1AccountUtil.RestService.setUserPassword(account.user_name, account.password);
            }

            return true;
        }
    }
}
