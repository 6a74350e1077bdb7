/*
 * xUnit tests that drive the add-in module through the static TestHost: tests sign in, queue
 * messages with P1QueryHelper, then raise ribbon clicks or Excel application events and check the
 * outcome. A reply is set with TestHost.Answer before the event that prompts is raised. Pending
 * counts are read back through P1QueryHelper to see whether the queue was kept or emptied.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AddinExpress.MSO;
using AddinExpress.XL;
using DalleBex.Utils;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace DalleBex.Tests
{
    public class AddinModuleTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Reset runs before each one.
        /// </summary>
        public AddinModuleTests()
        {
            TestHost.Reset();
        }

        /// <summary>
        /// Saves one message with two recipient numbers for the signed-in account; the tests then
        /// expect MessagesPending to be 2, one per number.
        /// </summary>
        private static void QueueTwoMessages()
        {
            P1Message message = new P1Message();
            message.account_row_id = ServiceUtil.CurrentServiceUtilInstance.ActiveAccount.row_id;
            message.created = System.DateTime.Now;
            message.data_text = "Hello";
            P1QueryHelper.CurrentInstance.SaveMessage(message, new List<string> { "07700900123", "07700900124" }, false);
        }

        [Fact]
        public void ModuleStartsInTheHostAndCreatesTheStore()
        {
            Assert.NotNull(TestHost.Module.ExcelHelper);
            Assert.True(File.Exists(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "DraroDor Excel", "p1excel.db")));
            // Hidden buttons are filtered out, and the array comparison also checks the order in
            // which the buttons are found.
            string[] captions = ExcelHostConnection.FindAll<ADXRibbonButton>(TestHost.Module).Where(b => b.Visible).Select(b => b.Caption).ToArray();
            Assert.Equal(new[] { "Login", "Quick Compose", "Compose Wizard", "Template Editor", "Messages Pending", "Options", "About" }, captions);
        }

        [Fact]
        public void MessagesPendingOffersToCancelTheQueue()
        {
            TestHost.SignIn();
            QueueTwoMessages();
            Assert.Equal(2, P1QueryHelper.CurrentInstance.MessagesPending);
            ADXRibbonButton pending = ExcelHostConnection.FindAll<ADXRibbonButton>(TestHost.Module).Single(b => b.Caption == "Messages Pending");

            // An "OK" reply leaves the queue untouched, so the count stays at 2.
            TestHost.Answer("OK");
            pending.RaiseClick();
            Assert.Equal(2, P1QueryHelper.CurrentInstance.MessagesPending);

            // A "Cancel" reply empties the queue to 0, and every status row of the queued message
            // is then expected to read 16.
            TestHost.Answer("Cancel");
            pending.RaiseClick();
            Assert.Equal(0, P1QueryHelper.CurrentInstance.MessagesPending);
            Assert.All(P1QueryHelper.CurrentInstance.GetMessageStatus(P1QueryHelper.CurrentInstance.GetMessages(true).First().row_id), s => Assert.Equal(16, s.status));
        }

        [Fact]
        public void ClosingWithQueuedMessagesAsks()
        {
            TestHost.SignIn();
            QueueTwoMessages();
            ADXExcelAppEvents appEvents = ExcelHostConnection.FindAll<ADXExcelAppEvents>(TestHost.Module).Single();

            // A "No" reply sets Cancel on the event args, which keeps the workbook open and leaves
            // both messages queued.
            TestHost.Answer("No");
            ADXHostBeforeActionEventArgs keep = new ADXHostBeforeActionEventArgs();
            appEvents.RaiseWorkbookBeforeClose(keep);
            Assert.True(keep.Cancel);
            Assert.Equal(2, P1QueryHelper.CurrentInstance.MessagesPending);

            // A "Yes" reply leaves Cancel false, so the close goes ahead with the queue emptied.
            TestHost.Answer("Yes");
            ADXHostBeforeActionEventArgs close = new ADXHostBeforeActionEventArgs();
            appEvents.RaiseWorkbookBeforeClose(close);
            Assert.False(close.Cancel);
            Assert.Equal(0, P1QueryHelper.CurrentInstance.MessagesPending);
        }

        [Fact]
        public void SelectionReachesTheRegisteredHandler()
        {
            ADXExcelAppEvents appEvents = ExcelHostConnection.FindAll<ADXExcelAppEvents>(TestHost.Module).Single();
            Range received = null;
            // The lambda keeps only the most recent range it receives, so each Assert.Same checks
            // the latest event.
            DaltaLia.Helper.P1ExcelHelper.SelectionHandler handler = range => received = range;
            TestHost.Module.ExcelHelper.addSelectionChangeListener(handler);
            try
            {
                Range selected = TestHost.Sheet.get_Range("B2", "B4");
                appEvents.RaiseSheetSelectionChange(TestHost.Sheet, selected);
                Assert.Same(selected, received);
                // With Enabled false no A1 reset follows, so the next selection is not taken for its echo.
                Range next = TestHost.Sheet.get_Range("C2", "C4");
                appEvents.RaiseSheetSelectionChange(TestHost.Sheet, next);
                Assert.Same(next, received);
                Assert.Equal("C2:C4", TestHost.Module.ExcelHelper.ActiveRangeAsString);
                Assert.Equal("Sheet1", TestHost.Module.ExcelHelper.ActiveSheetAsString);
            }
            finally
            {
                // The handler is removed in finally so it stays off the static host module even
                // when an assertion fails.
                TestHost.Module.ExcelHelper.removeSelectionChangeListener(handler);
            }
        }
    }
}
