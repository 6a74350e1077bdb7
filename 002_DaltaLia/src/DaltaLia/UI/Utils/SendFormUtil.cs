using DalleBex;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace DaltaLia.UI.Utils
{
    /// <summary>
    /// What Quick Send and the Compose Wizard share: reading their WPF pages and the To range, and
    /// showing TemplateUtil's last error.
    /// </summary>
    public static class SendFormUtil
    {
        /// <summary>
        /// The text boxes of the WPF pages push their text on LostFocus, which a click on a
        /// WinForms button does not always raise. Pending edits are pushed here before reading.
        /// </summary>
        public static void commitPendingEdits(System.Windows.DependencyObject parent)
        {
            foreach (object child in System.Windows.LogicalTreeHelper.GetChildren(parent))
            {
                System.Windows.Controls.TextBox textBox = child as System.Windows.Controls.TextBox;
                if (textBox != null)
                {
                    System.Windows.Data.BindingExpression binding = textBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
                    if (binding != null && binding.IsDirty)
                    {
                        binding.UpdateSource();
                    }
                }
                System.Windows.DependencyObject element = child as System.Windows.DependencyObject;
                if (element != null)
                {
                    commitPendingEdits(element);
                }
            }
        }

        /// <summary>
        /// The addresses of a range on the active worksheet, read and refused as
        /// TemplateFormWPF1.AddressList does. SendBasicControl shows "unspecified" until a range
        /// is selected.
        /// </summary>
        public static List<string> readAddressList(Form owner, string addressSelection)
        {
            if (string.IsNullOrWhiteSpace(addressSelection) || addressSelection == "unspecified")
            {
                MessageBox.Show(owner, "Not all address ranges have been set, please select a 'TO' address range before continuing.", "Templated Message Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            P1AddinModule addin = P1AddinModule.CurrentInstance;
            Excel.Range _range = null;
            try
            {
                _range = addin.ExcelHelper.GetRange((Excel.Worksheet)addin.ExcelApp.Worksheets[addin.ExcelHelper.ActiveSheetAsString], addressSelection);
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, "No addresses in range.\nOperation cancelled: " + ex.Message,
                    "Range Selection warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            List<string> addressList = addin.ExcelHelper.captureRageAsList<string>(_range);
            if (addressList.Count < 1)
            {
                MessageBox.Show(owner, "No addresses in range, requested operation has been cancelled.",
                    "Templated message warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
            return addressList;
        }

        /// <summary>
        /// TemplateUtil's last error, with TemplateFormWPF1's texts where it left them empty.
        /// </summary>
        public static void showError(Form owner, TemplateUtil templateUtil)
        {
            string errorTitle = templateUtil.ErrorTitle;
            if (errorTitle == null || errorTitle.Length < 1)
            {
                errorTitle = "Templated message warning";
            }
            string errorMsg = templateUtil.ErrorMessage;
            if (errorMsg == null || errorMsg.Length < 1)
            {
                errorMsg = "Unknown template error has occured";
            }
            MessageBox.Show(owner, errorMsg, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
