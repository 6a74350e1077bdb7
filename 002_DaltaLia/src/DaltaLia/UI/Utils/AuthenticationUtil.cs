/*
 * Ensures an active account with a non-empty user name and password exists, showing a modal
 * authorization dialog when it does not and then passing the account's credentials to the shared
 * service instance.
 */
using DalleBex.Utils;
using DaltaLia.Database.Entity;
using DaltaLia.UI.ExcelForm;
using System.Windows.Forms;

namespace DaltaLia.UI.Utils
{
    internal class AuthenticationUtil
    {
        public static bool hasCredentials(ContainerControl parent)
        {
            P1Account account = ServiceUtil.CurrentServiceUtilInstance.ActiveAccount;
            // A missing account and an empty user name or password both trigger the dialog.
            if (account == null || account.user_name == "" || account.password == "")
            {
                UserAuthorizationForm userAuthorizationForm = new UserAuthorizationForm();
                if (parent != null)
                {
                    // With a disposed parent no dialog appears, so the result rests on Authorized
                    // as the form left it.
                    if (!parent.IsDisposed)
                        userAuthorizationForm.ShowDialog((IWin32Window)parent);
                }
                else
                    userAuthorizationForm.ShowDialog();
                // A closed modal dialog is not disposed by closing; Authorized stays readable.
                userAuthorizationForm.Dispose();
                if (!userAuthorizationForm.Authorized)
                    return false;
                // Read again because the earlier value was null or incomplete.
                account = ServiceUtil.CurrentServiceUtilInstance.ActiveAccount;
                if (account == null)
                {
                    // Authorization succeeded but no account is active, so stored credentials are
                    // cleared.
                    ServiceUtil.CurrentServiceUtilInstance.SetUserPassword(null, null);
                    return false;
                }
                ServiceUtil.CurrentServiceUtilInstance.SetUserPassword(account.user_name, account.password);
            }
            return true;
        }
    }
}
