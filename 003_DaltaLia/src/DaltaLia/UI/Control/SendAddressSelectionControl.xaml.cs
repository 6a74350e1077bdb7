using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

using DaltaLia.Helper;
using Microsoft.Office.Interop.Excel;
using DalleBex;
using System;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Interaction logic for SendeAddressSelectionControl.xaml
    /// </summary>
    public partial class SendeAddressSelectionControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        Range targetRange = null;
        private string targetRangeStr = "Unspecified";

        public SendeAddressSelectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call after the add-in is available; with no helper, neither the listener nor the initial
        /// range is set.
        /// </summary>
        public void initiateService()
        {
            // load the listener
            loadListener();

            // set the active range
            if (ExcelHelper != null) AddressRange = ExcelHelper.ActiveRangeAsString;
        }

        public String AddressRange
        {
            get
            {
                return targetRangeStr;
            }
            set
            {
                targetRangeStr = value;
                // CallerMemberName supplies "AddressRange", so the bound text block refreshes.
                RaisePropertyChanged();
            }
        }

        public DalleBex.P1AddinModule P1Addin
        {
            get
            {
                return DalleBex.P1AddinModule.CurrentInstance;
            }
        }

        public P1ExcelHelper ExcelHelper
        {
            get
            {
                if (P1Addin != null)
                    return P1Addin.ExcelHelper;
                else return null;
            }
        }

        private void OnCellSelection(Range Target)
        {
            setRange(Target);
        }

        private void setRange(Range Target)
        {
            targetRange = Target;
            // Absolute A1 address, for example "$B$2:$B$5", which becomes "B2:B5" after the dollar
            // signs are removed.
            string newRange = Target.get_Address(Type.Missing, Type.Missing,
                Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1);
            newRange = newRange.Replace("$", "");
            AddressRange = newRange;
        }

        private void loadListener()
        {
            // unload
            if (ExcelHelper != null)
            {
                // always reload the target listener
                ExcelHelper.removeSelectionChangeListener(OnCellSelection);
                ExcelHelper.addSelectionChangeListener(OnCellSelection);
            }
        }

        public void onUnloaded()
        {
            // unload range listener, interferes with internal excel paste
            {
                try
                {
                    // Throws when ExcelHelper is null; the catch only logs it.
                    ExcelHelper.removeSelectionChangeListener(OnCellSelection);
                }
                catch (Exception ex)
                {
                    // no parent window IE;
                    if (ex.InnerException != null)
                    {
                        Debug.WriteLine("onUnloaded. Inner Error number:" + ex.InnerException.Message);
                        Debug.WriteLine("onUnloaded, InnergetInstance. Exception:" + ex.InnerException.StackTrace);
                    }
                    else
                        Debug.WriteLine("onUnloaded. Error:" + ex.ToString());
                }
            }
        }

        protected void RaisePropertyChanged([CallerMemberName] string caller = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(caller));
            }
        }

        private void onUnloaded(Object sender, RoutedEventArgs e)
        {
            onUnloaded();
        }
    }
}
