using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;
using DalleBex;
using DaltaLia.Helper;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Control Interaction logic for SendForm, called Compose or Onescreen.
    /// Using Cell Listener so the user doesn't have to specify cell address
    /// </summary>
    public partial class SendeAddressSelectionControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        public SendeAddressSelectionControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Initialize Service with Cell Range Listener
        /// initiateService() when needed to be sure of Cell Range Selection.
        /// eg: when the Form is collapsed then open again
        /// </summary>
        public void initiateService()
        {
            // Safe to call on every reopen. loadListener() detaches before attaching, so the
            // handler is registered once.
            loadListener();

            if (ExcelHelper != null)
            {
                // Seeds the display from the current selection, because the listener only reports
                // later changes.
                AddressRange = ExcelHelper.ActiveRangeAsString;
            }
        }


        /// <summary>
        /// Target Range Address Value
        /// </summary>
        private String targetRangeStr = "Unspecified";

        public String AddressRange
        {
            get
            {
                return targetRangeStr;
            }
            set
            {
                // Unlike SendBasicControl, any value is accepted without a format check. It is
                // stored and shown directly.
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


        private Range targetRange;

        private void OnCellSelection(Range Target)
        {
            setRange(Target);
        }

        private void setRange(Range Target)
        {
            // Holds the live Excel Range alongside its address text.
            targetRange = Target;

            // The A1-style address comes back absolute, for example "$C$2:$C$9". Stripping '$'
            // shows "C2:C9".
            String address = Target.get_Address(Type.Missing, Type.Missing,
                XlReferenceStyle.xlA1,
                Type.Missing, Type.Missing);
            address = address.Replace("$", ""); // Remove '$''s

            AddressRange = address;
        }

        // Load Cell Change Listener
        private void loadListener()
        {
            if (ExcelHelper != null)
            {
                // Remove-then-add keeps a single subscription across repeated initiateService()
                // calls.
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
                ExcelHelper.addSelectionChangeListener(OnCellSelection);
            }
        }

        // Remove/unTreak Cell Change Listener
        public void onUnloaded()
        {
            try
            {
                // ExcelHelper is null when the add-in instance is gone. The exception is swallowed
                // so unloading never fails.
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
            onUnloaded();
        }

// ========= ./---------------- ============= .\
#endregion
// ========= ./---------------- ============= .\
    }
}
