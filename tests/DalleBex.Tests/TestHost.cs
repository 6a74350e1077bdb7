using System;
using System.IO;
using System.Windows.Forms;
using DalleBex.Utils;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using Gateway;
using Microsoft.Office.Interop.Excel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalleBex.Tests
{
    /// <summary>
    /// The add-in as the host starts it, once per run, with its store in a folder of its own; the
    /// gateway stand-in is started per test on a free loopback port.
    /// </summary>
    internal static class TestHost
    {
        public static readonly ExcelApplication Excel;
        public static readonly Worksheet Sheet;
        public static readonly P1AddinModule Module;

        static TestHost()
        {
            string home = Path.Combine(Path.GetTempPath(), "dallebex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Excel = new ExcelApplication();
            Sheet = Excel.AddWorksheet("Sheet1");
            Module = new P1AddinModule();
            Module.HostApplication = Excel;
            Module.RaiseAddinInitialize();
            Module.RaiseAddinStartupComplete();
            // The tests send the queue themselves rather than every 30 seconds.
            ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SendMessageCheck = false;
        }

        /// <summary>
        /// An empty store with no account; the add-in points at an address where nothing answers.
        /// </summary>
        public static void Reset()
        {
            using (var conn = DatabaseUtils.CurrentInstance.Connection)
            {
                conn.Execute("delete from MessageStatus");
                conn.Execute("delete from Message");
                conn.Execute("delete from Account");
            }
            ServiceUtil.CurrentServiceUtilInstance.ActiveAccount = null;
            P1QueryHelper.CurrentInstance.ActiveAccount = null;
            ServiceUtil.CurrentServiceUtilInstance.SetActiveConnection("http://127.0.0.1:" + GatewayServer.FreePort());
        }

        /// <summary>
        /// Stores the gateway's user alice as the active account, as a sign-in does.
        /// </summary>
        public static P1Account SignIn()
        {
            P1Account account = new P1Account();
            account.row_id = -1;
            account.user_name = "alice";
            account.password = "alice-secret";
            account.remote_account_id = "10001";
            P1QueryHelper.CurrentInstance.SetAccount(account);
            P1QueryHelper.CurrentInstance.ActiveAccount = account;
            return account;
        }

        public static GatewayServer StartGateway()
        {
            GatewayServer gateway = new GatewayServer(0);
            gateway.Output = null;
            gateway.Start();
            ServiceUtil.CurrentServiceUtilInstance.SetActiveConnection(gateway.BaseUrl);
            return gateway;
        }

        /// <summary>
        /// Answers the next dialog that shows a button with this text: fill runs first, then the
        /// button is clicked.
        /// </summary>
        public static void Answer(string buttonText, Action<Form> fill = null)
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    Button button = FindButton(form, buttonText);
                    if (button != null && form.Visible)
                    {
                        timer.Stop();
                        timer.Dispose();
                        if (fill != null)
                        {
                            fill(form);
                        }
                        button.PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
        }

        private static Button FindButton(System.Windows.Forms.Control parent, string text)
        {
            foreach (System.Windows.Forms.Control control in parent.Controls)
            {
                Button button = control as Button ?? FindButton(control, text);
                if (button != null && (button.Text == text || button.Text.Replace("&", "") == text))
                {
                    return button;
                }
            }
            return null;
        }
    }
}
