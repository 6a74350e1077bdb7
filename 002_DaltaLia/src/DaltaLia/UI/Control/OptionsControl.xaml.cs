/*
 * Backs an options panel where the user picks one of three service endpoints and turns auto-login
 * on or off. The static ConnectionTable maps an index to an endpoint URL, and ConnectionList gives
 * display labels in the same index order. SelectedConnection turns a picked index into the active
 * connection on ServiceUtil, and reads it back by matching the active URL against the table. The
 * auto-login checkbox is filled from the stored "AUTO-LOGIN" global when the control loads, and
 * every check or uncheck writes "1" or "0" back.
 */
using DalleBex;
using DalleBex.Utils;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DaltaLia.UI.Control
{
    /// <summary> 
    /// Interaction logic for OptionsControl.xaml
    /// </summary>
    public partial class OptionsControl : UserControl
    {
        /// <summary>
        /// Static, so it is shared by every instance; its keys 0 to 2 must stay in step with the
        /// label order in ConnectionList.
        /// </summary>
        public static Dictionary<int, string> ConnectionTable = new Dictionary<int, string>();

        public OptionsControl()
        {
            try
            {
                // The ContainsKey guards let later instances skip entries already added, since Add
                // would throw on a duplicate key in the shared dictionary.
                if (!ConnectionTable.ContainsKey(0))
                {
                    ConnectionTable.Add(0, "https://excel.alledor.example");
                }
                if (!ConnectionTable.ContainsKey(1))
                {
                    ConnectionTable.Add(1, "https://smart.alledor.example");
                }
                if (!ConnectionTable.ContainsKey(2))
                {
                    ConnectionTable.Add(2, "https://pop.alledor.example");
                }

            }
            catch (Exception) { }

            InitializeComponent();
        }

        public List<String> ConnectionList
        {
            get
            {
                // A new list on each read; position 0, 1 and 2 match ConnectionTable keys 0, 1 and
                // 2.
                return new List<string> { "Primary (excel.alledor)", "Secondary (smart.alledor)", "tertiary (pop.alledor TLS 1.2)" };
            }
        }

        public int SelectedConnection
        {
            get
            {
                return getActiveConnectionID();
            }
            set
            {
                // An index outside the table's keys makes this lookup throw KeyNotFoundException
                // before any connection is changed.
                var activeConn = ConnectionTable[value];
                ServiceUtil.CurrentServiceUtilInstance.SetActiveConnection(activeConn);
            }
        }

        public int getActiveConnectionID()
        {
            int retValue = 0;
            var activeConn = ServiceUtil.CurrentServiceUtilInstance.GetActiveConnection();
            // A stored URL such as "host/rest" is cut back to "host" at its last slash so it can
            // match a bare table entry.
            if (activeConn.EndsWith("/rest"))
            {
                activeConn = activeConn.Substring(0, activeConn.LastIndexOf("/"));
            }
            // The comparison ignores case; if nothing matches, retValue stays 0 and the first
            // entry is reported.
            foreach (KeyValuePair<int, string> entry in ConnectionTable)
            {
                var endpoint = entry.Value;
                if (activeConn.Equals(endpoint, StringComparison.OrdinalIgnoreCase))
                {
                    retValue = entry.Key;
                    break;
                }
            }

            return retValue;
        }

        private void onAutoLoginChecked(object sender, RoutedEventArgs e)
        {
            setAutoLogin();
        }

        private void onAutoLoginUnChecked(object sender, RoutedEventArgs e)
        {
            setAutoLogin();
        }

        private bool isAutoLoginEnabled()
        {
            try
            {
                String item_key = "AUTO-LOGIN";

                P1ServiceGlobal serviceGlobal = P1QueryHelper.CurrentInstance.GetServiceGlobal(item_key);

                // Only a stored value of exactly "0" disables auto-login; a missing record or any
                // other value counts as enabled, while a failed lookup counts as disabled.
                if (serviceGlobal != null && serviceGlobal.value == "0")
                {
                    return false;
                }

                return true; // default
            }
            catch (Exception) { return false; }
        }

        private void setAutoLogin()
        {
            try
            {
                CheckBox check = autoLoginCheck;

                String item_key = "AUTO-LOGIN";

                P1ServiceGlobal serviceGlobal = P1QueryHelper.CurrentInstance.GetServiceGlobal(item_key);
                // With no stored record, a new one is built, so the first toggle creates the
                // setting.
                if (serviceGlobal == null)
                {
                    serviceGlobal = new P1ServiceGlobal();
                }

                serviceGlobal.item_key = item_key;

                if (check.IsChecked == true)
                {
                    serviceGlobal.value = "1";
                }
                else
                {
                    serviceGlobal.value = "0";
                }

                P1QueryHelper.CurrentInstance.SetServiceGlobal(serviceGlobal);
            }
            catch (Exception ex)
            {
                // Failures are swallowed; they are logged only when the add-in module instance
                // exists.
                if (P1AddinModule.CurrentInstance != null)
                {
                    P1AddinModule.CurrentInstance.Log.Error("setAutoLogin", ex);
                }
            }
        }

        /// <summary>
        /// OnLoad event
        /// </summary>
        ///
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Routed event information. </param>
        private void onLoaded(object sender, RoutedEventArgs e)
        {
            autoLoginCheck.IsChecked = isAutoLoginEnabled();
        }
    }
}
