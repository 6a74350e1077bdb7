using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace DaltaLia.UI.Control
{
    /// <summary>
    /// Interaction logic for OptionsControl.xaml
    /// </summary>
    public partial class OptionsControl : UserControl
    {
        /// <summary>
        /// Shared by every instance, so it holds the URLs added by the first control; keys are the
        /// combo box indexes 0 to 2.
        /// </summary>
        public static Dictionary<int, string> ConnectionTable = new Dictionary<int,string>();

        public OptionsControl()
        {
            try
            {
                // A second instance hits duplicate keys here and Add throws; the catch keeps
                // construction going with the table already filled.
                ConnectionTable.Add(0, "https://smart.service.example");
                ConnectionTable.Add(1, "https://test.service.example");
                ConnectionTable.Add(2, "http://10.1.20.3");
            }
            catch (Exception e)
            {
                Debug.WriteLine("Option Control init error " + e.ToString());
            }

            // The table must be filled before InitializeComponent, since the SelectedIndex binding
            // reads SelectedConnection, which looks up this table.
            InitializeComponent();
        }

        /// <summary>
        /// Order must match the ConnectionTable keys: the combo box index is used directly as the
        /// dictionary key.
        /// </summary>
        public List<string> ConnectionList { 
            get{
                List<string> list = new List<string>();
                list.Add("Primary");
                list.Add("Secondary");
                list.Add("Debug");

                return list;
            }         
        }

        public int SelectedConnection
        {
            get
            {
                // Reads the live service URL rather than a stored index, so the combo box reflects
                // whatever URL is currently set.
                return getActiveConnectionID();
            }
            set
            {
                // An index with no entry in the table throws KeyNotFoundException; the combo box
                // only offers 0 to 2.
                string url = ConnectionTable[value];
                P1ConnectDB.Database.Rest.DBRestService.URL = url;
            }
        }

        /// <summary>
        /// Matches the current URL case-insensitively; an unknown URL falls back to 0, so the first
        /// entry is shown even if it is not in use.
        /// </summary>
        public int getActiveConnectionID() {
            string currentURL = P1ConnectDB.Database.Rest.DBRestService.URL;

            foreach (KeyValuePair<int, string> s in ConnectionTable)
            {
                string currentValue = s.Value;
                if (currentURL.Equals(currentValue,StringComparison.OrdinalIgnoreCase) ) {
                    return s.Key;
                }
            }
            return 0;
        }
        
        private void onAutoLoginChecked(Object sender, RoutedEventArgs e)
        {
            setAutoLogin();
        }

        private void onAutoLoginUnChecked(Object sender, RoutedEventArgs e)
        {
            setAutoLogin();
        }

        private Boolean isAutoLoginEnabled()
        {
            try
            {
                String item = "AUTO-LOGIN";
                var val = Database.Utils.P1QueryHelper.CurrentInstance.GetServiceGlobal(item);
                // Only an explicit "0" disables auto-login; a missing setting counts as enabled,
                // while a lookup failure counts as disabled.
                if (val != null && (val.value == "0")) return false;
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("isAutoLogin " + ex.StackTrace);
                return false;
            }
           
        }

        private void setAutoLogin()
        {
            try
            {
                CheckBox cb = autoLoginCheck;
                string item = "AUTO-LOGIN";

                var val = Database.Utils.P1QueryHelper.CurrentInstance.GetServiceGlobal(item);
                // Creates the setting on first use so it is stored even when none existed.
                if (val == null) val = new Database.Entity.P1ServiceGlobal();
                val.item_key = item;
                // An indeterminate (null) check state is stored as off.
                if (cb.IsChecked == null || !cb.IsChecked.Value) val.value = "0";
                else val.value = ("1");

                Database.Utils.P1QueryHelper.CurrentInstance.SetServiceGlobal(val);
            }
            catch (Exception ex)
            {
                // Errors are only logged when the add-in module exists; otherwise they are
                // dropped.
                if (DalleBex.P1AddinModule.CurrentInstance != null)
                {
                    DalleBex.P1AddinModule.CurrentInstance.Log.Error("setAutoLogin", ex);
                }
            }
        }

        private void onLoaded(Object sender, RoutedEventArgs e)
        {
            // auto-login setup
            autoLoginCheck.IsChecked = isAutoLoginEnabled();           
        }
    }    
}
