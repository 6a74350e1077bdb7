/*
 * Lets the user fill three cell-range fields (address, message, deliver-at) by selecting cells in
 * Excel. A selection-change handler registered through the add-in's ExcelHelper calls setRange,
 * which writes the selection into whichever field pointer indexes. Focus events and the clear
 * buttons set pointer, and the range setters validate the text and advance pointer, so consecutive
 * selections fill the fields in order. initiateService must run to register the handler, and
 * onUnloaded removes it. The clear flag hides the error box while fields are reset internally.
 */
using AddinExpress.MSO;
using log4net;
using DalleBex;
using DalleBex.Utils;
using DaltaLia.Helper;
using Drarodor.Rest.Entity;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Excel = Microsoft.Office.Interop.Excel;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Interaction logic for SendMultiSelectionControl.xaml
    /// </summary>
    public partial class SendMultiSelectionControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Separate instance that setRange uses to parse addresses and resolve ranges; the
        /// selection listener is registered through ExcelHelper instead.
        /// </summary>
        P1ExcelHelper p1ExcelHelper = new P1ExcelHelper();

        bool next = true;

        private string addrRangeStr, messageRangeStr, deliverAtRangeStr;
        /// <summary>
        /// While true, invalid values assigned to AddressRange or MessageRange empty the field
        /// without showing the error box; it is set only around internal null assignments.
        /// </summary>
        private bool clear;
        /// <summary>
        /// Index of the field that receives the next selection: 0 address, 1 message, any other
        /// value deliver-at.
        /// </summary>
        public int pointer;

        public SendMultiSelectionControl()
        {
            InitializeComponent();
        }

        // when Unloaded is touched
        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            onUnloaded();
        }

        private void onGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender == addressTB)
            {
                pointer = 0;
            }
            else if (sender == messageTB)
            {
                pointer = 1;
            }
            else
            {
                // Any other focused sender, including the deliver-at box, targets index 2.
                pointer = 2;
            }
        }

        // check if the freeform checkbox has been checked
        private bool isFreeformEnabled { get; set; }

        /// <summary>
        /// Freeform mode makes setRange clear the target field first and then store the whole
        /// selection there instead of splitting it by column.
        /// </summary>
        private void onChecked(object sender, RoutedEventArgs e)
        {
            isFreeformEnabled = true;
        }

        private void onUnChecked(object sender, RoutedEventArgs e)
        {
            isFreeformEnabled = false;
        }

        private void ClearTextBoxAR(object sender, RoutedEventArgs e)
        {
            // Raising clear keeps the null assignment from showing the invalid-range box; pointer
            // is then set so the next selection refills this field.
            clear = true;
            AddressRange = null;
            pointer = 0;
            clear = false;
        }

        private void ClearTextBoxMR(object sender, RoutedEventArgs e)
        {
            clear = true;
            MessageRange = null;
            pointer = 1;
            clear = false;
        }

        private void ClearTextBoxDTR(object sender, RoutedEventArgs e)
        {
            // DeliverAtRange never shows an error box, so clear is not raised here.
            DeliverAtRange = null;
            pointer = 2;
        }

        public void initiateService()
        {
            loadListener();
        }
        public void initiateService(bool next)
        {
            this.loadListener();
            this.next = next;
        }

        public ObservableCollection<Msisdn> MsisdnList
        {
            get
            {
                // The numbers are fetched on first access and then served from the shared query
                // helper's collection.
                if (ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasMsisdns == false)
                {
                    ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchMsisdns();
                }

                return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.MsisdnCollection;
            }
        }

        public int MsisdnSelectedIndex
        {
            get { return fromCB.SelectedIndex; }
        }
        public Msisdn MsisdnSelected
        {
            // Requires an item selected in fromCB; with none, SelectedIndex is -1 and indexing the
            // list throws.
            get { return MsisdnList[MsisdnSelectedIndex]; }
        }

        /// <summary>
        /// Accepts text whose first character is a letter and whose part after the first colon
        /// starts with a letter; with no colon IndexOf gives -1, so the whole string is checked
        /// twice. "A1:B1" and "A1" pass, while "1:B", null and empty fail.
        /// </summary>
        private bool correctCellRange(string value)
        {
            if (value != null && value != "")
            {
                var firstChar = value.Substring(0, 1);
                var lastChar = value.Substring(value.IndexOf(':') + 1);
                var isFirstAllowed = System.Text.RegularExpressions.Regex.IsMatch(firstChar, "[A-Za-z]");
                var isLastAllowed = System.Text.RegularExpressions.Regex.IsMatch(lastChar, "^[A-Za-z]");
                if (isFirstAllowed && isLastAllowed)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public string AddressRange
        {

            get { return addrRangeStr; }
            set
            {
                if (correctCellRange(value))
                {
                    // Incrementing moves the next selection on to the following field; from 0 this
                    // is the message field.
                    pointer++;
                    addrRangeStr = value;
                    RaisePropertyChanged();
                }
                else
                {
                    // An invalid or null value empties the field and sends the next selection back
                    // to the address field.
                    pointer = 0;
                    addrRangeStr = "";
                    RaisePropertyChanged();

                    if (!clear)
                    {
                        MessageBox.Show("Error: The input is not a valid cell range.\n(Example: A1:B1)",
                        "Invalid range exception", 
                        MessageBoxButton.OK, 
                        MessageBoxImage.Error);
                    }
                }
            }
        }

        public string MessageRange
        {

            get { return messageRangeStr; }
            set
            {
                if (correctCellRange(value))
                {
                    pointer++;
                }
                else
                {
                    // An invalid or null value is stored as empty and the next selection goes back
                    // to the message field.
                    pointer = 1;
                    value = "";
                    if (!clear)
                    {
                        MessageBox.Show("Error: The input is not a valid cell range.\n(Example: A1:B1)",
                        "Invalid range exception",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    }
                }
                messageRangeStr = value;
                RaisePropertyChanged();
            }
        }

        public string DeliverAtRange
        {

            get { return deliverAtRangeStr; }
            set
            {
                if (correctCellRange(value))
                {
                    // A valid deliver-at range completes the cycle, so the next selection goes
                    // back to the address field.
                    pointer = 0;
                }
                else
                {
                    // Invalid input is emptied without any message, and pointer is left unchanged.
                    value = "";
                }
                deliverAtRangeStr = value;
                RaisePropertyChanged();
            }
        }

        #region Excel Helpers
        public P1AddinModule P1Addin => P1AddinModule.CurrentInstance;

        public P1ExcelHelper ExcelHelper => P1Addin?.ExcelHelper;

        private void OnCellSelection(Excel.Range Target)
        {
            setRange(Target);

        }

        /// <summary>
        /// In freeform mode, or when the selection is one column wide, the whole address goes to
        /// the field at pointer. Otherwise each column becomes its own range and is assigned to
        /// successive fields through the setters, which advance pointer.
        /// </summary>
        private void setRange(Excel.Range Target)
        {
            if (isFreeformEnabled)
            {
                // Resets the target field first; clear hides the error box that the null
                // assignment would otherwise trigger.
                clear = true;
                if (pointer == 0)
                {
                    AddressRange = null;
                }
                else if (pointer == 1)
                {
                    MessageRange = null;
                }
                else
                {
                    DeliverAtRange = null;
                }
                clear = false;
            }

            string sadr = Target.get_Address();

            // Absolute markers are stripped, so "$A$1:$B$3" becomes "A1:B3" before it is parsed
            // and validated.
            sadr = sadr.Replace("$", "");

            int[] dim = p1ExcelHelper.getDimenisionsArray(sadr, false);

            // The code below treats dim[0] as the number of columns beyond the first and dim[1] as
            // the number of rows beyond the first.
            if (!isFreeformEnabled && dim.Length > 0 && dim[0] > 0)
            {
                int width = 1 + dim[0];
                if (width > 1)
                {
                    // Empties the fields the loop below will fill, one per column, starting at
                    // pointer and wrapping from 2 back to 0.
                    int tempos = pointer;
                    for (int i = 0; i < width; i++)
                    {
                        if (tempos == 0)
                        {
                            addrRangeStr = null;
                            RaisePropertyChanged(AddressRange);
                        }
                        else if (tempos == 1)
                        {
                            messageRangeStr = null;
                            RaisePropertyChanged(MessageRange);
                        }
                        else
                        {
                            deliverAtRangeStr = null;
                            RaisePropertyChanged(DeliverAtRange);
                        }

                        if (tempos >= 2)
                        {
                            tempos = -1;
                        }
                        tempos++;
                    }
                }
                // A three-column selection fills every field, so it always starts from the address
                // field.
                if (width == 3)
                {
                    pointer = 0;
                }
                // Example: D2:E3 with pointer 1 gives "D2:D3" to MessageRange, so pointer becomes
                // 2. It then gives "E2:E3" to DeliverAtRange, pointer returns to 0, and the loop
                // stops.
                for (int i = 0; i < width; i++)
                {
                    Excel.Range r = p1ExcelHelper.GetRange(sadr);
                    int y1 = 1;
                    string startCell = ((Excel.Range)r.Cells[y1, 1 + i]).get_AddressLocal(true, false, Excel.XlReferenceStyle.xlA1).Replace("$", "");
                    int y2 = 1 + dim[1];

                    string endCell = null;
                    // A one-row selection yields a single cell such as "B1" instead of a range.
                    if (y2 > 1)
                    {
                        endCell = ((Excel.Range)r.Cells[y2, 1 + i]).get_AddressLocal(true, false, Excel.XlReferenceStyle.xlA1).Replace("$", "");
                    }

                    string finalSadr = startCell;
                    if (endCell != null)
                    {
                        finalSadr = startCell + ":" + endCell;
                    }

                    if (pointer == 0)
                    {
                        AddressRange = finalSadr;
                    }
                    else if (pointer == 1)
                    {
                        MessageRange = finalSadr;
                    }
                    else
                    {
                        DeliverAtRange = finalSadr;
                        // Deliver-at is the last field, so extra columns are not wrapped round to
                        // the address field.
                        break;
                    }
                }
            }
            else
            {
                if (pointer == 0)
                {
                    AddressRange = sadr;
                }
                else if (pointer == 1)
                {
                    MessageRange = sadr;
                }
                else
                {
                    DeliverAtRange = sadr;
                }
            }
        }

        /// <summary>
        /// Converts a 1-based column number to letters in bijective base 26. For 28, modulo 1 gives
        /// 'B' and dividend becomes 1, which gives 'A', so the result is "AB". Zero or negative
        /// input returns an empty string.
        /// </summary>
        private string GetExcelColumnName(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = String.Empty;
            int modulo;

            while (dividend > 0)
            {
                modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (dividend - modulo) / 26;
            }

            return columnName;
        }

        /// <summary>
        /// Removing before adding keeps a repeated initiateService call from registering
        /// OnCellSelection twice.
        /// </summary>
        private void loadListener()
        {
            // With no current add-in instance nothing is registered, and Excel selections do not
            // reach this control.
            if (ExcelHelper != null)
            {
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
                ExcelHelper.addSelectionChangeListener(OnCellSelection);
            }
        }

        public void onUnloaded()
        {
            // Any exception from removal, including the NullReferenceException raised when
            // ExcelHelper is null, is caught and discarded.
            try
            {
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
            }
            catch (System.Exception e1)
            { System.Exception e2 = e1.InnerException; }
        }
        #endregion

        /**
       * This method will be called when a change in the property was made
       */
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            // CallerMemberName supplies the calling property's name, so each setter notifies its
            // own bindings.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(caller));
            }
        }
    }
}
