using AddinExpress.XL;
using DalleBex;
using DalleBex.Utils;
using DaltaLia.Helper;
using Drarodor.Rest.Entity;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System;
using System.ComponentModel;
using VerticalAlignment = System.Windows.VerticalAlignment;
using Microsoft.Office.Interop.Excel;
using System.Text.RegularExpressions;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Controller for Basic SendBasic Pane.
    /// Handling SMS and Time Native description.
    /// Using P1ExcelHelper and P1Addin for Application Comm.
    /// </summary>
    public partial class SendBasicControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        public SendBasicControl()
        {
            InitializeComponent();

            // The picker stays disabled until the "Deliver at" box is checked. The box starts
            // unchecked, which matches deliverAtChecked being false.
            deliverAt.IsEnabled = false;
        }

        /// <summary>
        /// Initialize Service with Cell Range Listener
        /// initiateService() when needed to be sure of Cell Range Selection.
        /// eg: when the Form is collapsed then open again
        /// </summary>
        public void initiateService()
        {
            // Call this again whenever the pane is shown. loadListener() removes any earlier
            // handler before adding, so repeated calls keep one subscription.
            loadListener();

            if (ExcelHelper != null)
            {
                // The listener fires only on later selection changes, so the current selection is
                // read once here.
                AddressRange = ExcelHelper.ActiveRangeAsString;
            }
        }

        // When this ui is for Compose Form, the border is removed
        // This is overload of initiateService()
        public void initiateService(bool compose)
        {
            // This overload is for the compose form. It drops the border and otherwise does the
            // same as initiateService().
            border.BorderThickness = new Thickness(0, 0, 0, 0);
            loadListener();

            if (ExcelHelper != null)
            {
                AddressRange = ExcelHelper.ActiveRangeAsString;
            }
        }


        /// <summary>
        /// ObservableCollection of Msisdn.
        /// Fetches the MSISDNs first when none are loaded yet.
        /// </summary>
        public ObservableCollection<Msisdn> MsisdnList
        {
            get
            {
                // Fetches on the first read, normally when the combo box binding loads. Later
                // reads use the cached collection.
                if (!ServiceUtil.CurrentServiceUtilInstance.QueryHelper.HasMsisdns)
                {
                    ServiceUtil.CurrentServiceUtilInstance.QueryHelper.FetchMsisdns();
                }

                return ServiceUtil.CurrentServiceUtilInstance.QueryHelper.MsisdnCollection;
            }
        }

        /// <summary>
        /// Current Selected MSISDN Index.
        /// </summary>
        public int MsisdnSelectedIndex
        {
            get
            {
                return fromCB.SelectedIndex;
            }
        }

        /// <summary>
        /// Current Selected MSISDN Value.
        /// </summary>
        public Msisdn MsisdnSelected
        {
            get
            {
                // Valid only while fromCB has a selection. SelectedIndex is -1 when none is
                // selected, and indexing with -1 throws.
                return MsisdnList[MsisdnSelectedIndex];
            }
        }

        public String MessageText { get; set; }

        /// <summary>
        /// Excel Address Range of Target and Msg
        /// </summary>

        private String targetRangeStr = "unspecified";

        public String AddressRange
        {
            get
            {
                return targetRangeStr;
            }
            set
            {
                // Null and "" skip the check and are stored as given, so the form can be cleared
                // or woken up.
                if (value != null && value != "")
                {
                    //split input by ':' and check the front and back
                    if (Regex.IsMatch(value.Substring(0, 1), "[A-Za-z]") &&
                        Regex.IsMatch(value.Substring(value.IndexOf(':') + 1, 1), "[A-Za-z]"))
                    {
                        // Only the first character and the character after the first ':' are
                        // checked for a letter. Example: "A1:B3" passes and "1A:B3" fails. With no
                        // ':', IndexOf gives -1, so the first character is checked twice and "A1"
                        // passes.
                        targetRangeStr = value;
                        RaisePropertyChanged("AddressRange");
                    } else
                    {
                        //reset the value
                        value = null;
                        // After this message the stored range becomes null, not the rejected text.
                        System.Windows.MessageBox.Show("Error: The input is not a valid cell range.\n(Example: A1:B1)", "Invalid range exception", MessageBoxButton.OK,MessageBoxImage.Hand);
                    }
                }
                //allows cleared/reset/just wakeup the form with value of ""
                targetRangeStr = value;
                RaisePropertyChanged("AddressRange");
            }
        }

        /// <summary>
        /// P1Addin To Access Current Instance of GARTARO AddinModule
        /// </summary>
        public P1AddinModule P1Addin
        {
            get
            {
                return P1AddinModule.CurrentInstance;
            }
        }

        /// <summary>
        /// P1ExcelHelper For Excel Application Helper.
        /// Handling Operation done for Excel Application.
        /// Returns null if P1Addin is null
        /// </summary>
        public P1ExcelHelper ExcelHelper
        {
            get
            {
                return P1Addin?.ExcelHelper;
            }
        }


        private Microsoft.Office.Interop.Excel.Range targetRange;

        private void OnCellSelection(Microsoft.Office.Interop.Excel.Range Target)
        {
            setRange(Target);
        }

        private void setRange(Microsoft.Office.Interop.Excel.Range Target)
        {
            // Keeps the live Excel Range object as well as its text address.
            targetRange = Target;

            // Excel returns an absolute address such as "$A$1:$B$3". Removing '$' gives "A1:B3",
            // which passes the AddressRange check.
            String address = Target.get_Address(Type.Missing, Type.Missing,
                Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1,
                Type.Missing, Type.Missing);
            address = address.Replace("$", ""); // Remove '$''s

            AddressRange = address;
        }

        // Load Cell Change Listener
        private void loadListener()
        {
            if (ExcelHelper != null)
            {
                // Removing first keeps the handler from being attached twice when the pane is
                // collapsed and reopened.
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
                ExcelHelper.addSelectionChangeListener(OnCellSelection);
            }
        }

        // Remove/unTreak Cell Change Listener
        public void onUnloaded()
        {
            try
            {
                // ExcelHelper is null when no add-in instance exists. The catch also covers that
                // case, so unloading never throws.
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
            }
            catch (Exception e)
            {
                _ = e.InnerException;
                // In case of messing removeSelectionChangeListener();
            }
        }

        /// <summary>
        /// Binding Trigger
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string caller = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(caller));
            }
        }




// ========= ./---------------- ============= .\
#region EventHandling


        // Unloaded Event
        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            // Event-handler form of onUnloaded(), for the control's Unloaded event.
            onUnloaded();
        }

        /// <summary>
        /// Deliver at handling
        /// </summary>
        private Boolean deliverAtChecked = false;

        /// <summary>
        /// The checkbox handlers go through this setter, so the picker's enabled state and the flag
        /// always change together.
        /// </summary>
        public Boolean isDeliverAtChecked
        {
            get
            {
                return deliverAtChecked;
            }
            set
            {
                deliverAt.IsEnabled = value;
                deliverAtChecked = value;
            }
        }

        // On Check Event
        private void onDeliverAtUnChecked(object sender, RoutedEventArgs e)
        {
            isDeliverAtChecked = false;
        }

        private void onDeliverAtChecked(object sender, RoutedEventArgs e)
        {
            isDeliverAtChecked = true;
        }


#endregion
// ========= ./---------------- ============= .\
    }
}
