using System;
using System.Collections.Generic;
using System.Linq;
using DalleBex.Utils;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using DaltaLia.Helper;
using DaltaLia.UI.Utils;
using Drarodor.Rest.Entity;
using Gateway;
using Xunit;

namespace DalleBex.Tests
{
    public class QueueTests
    {
        /// <summary>
        /// Two sender numbers with their keywords, so that sends from different senders can be told
        /// apart.
        /// </summary>
        private static readonly Msisdn Alice = new Msisdn { msisdn = "447700900001", keyword = "ALICE" };
        private static readonly Msisdn Sales = new Msisdn { msisdn = "447700900002", keyword = "SALES" };
        private readonly TemplateUtil templateUtil = new TemplateUtil();

        public QueueTests()
        {
            TestHost.Reset();
            TestHost.SignIn();
            for (int row = 2; row <= 4; row++)
            {
                // Rows 2 to 4 hold 07700900122 to 07700900124 in column A, Name2 to Name4 in B,
                // and 2 to 4 January 2026 in C. The dates are stored as OLE automation numbers
                // with a date format.
                TestHost.Sheet.SetCell(row, 1, "0770090012" + row);
                TestHost.Sheet.SetCell(row, 2, "Name" + row);
                TestHost.Sheet.SetCell(row, 3, new DateTime(2026, 1, row).ToOADate(), "m/d/yyyy");
            }
        }

        private static P1ExcelHelper Helper
        {
            get { return TestHost.Module.ExcelHelper; }
        }

        private static List<string> Addresses
        {
            // The three addresses from A2:A4, read the same way the add-in reads a range.
            get { return Helper.captureRageAsList<string>(Helper.GetRange(TestHost.Sheet, "A2:A4")); }
        }

        private static void SendQueued()
        {
            // Runs one send pass directly, since TestHost switches the automatic check off.
            ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SendMessageQueryTimer.processWaitingMessages();
        }

        [Fact]
        public void RangeCaptureReadsEmptyAndDateCells()
        {
            TestHost.Sheet.SetCell(6, 1, "x");
            TestHost.Sheet.SetCell(7, 1, null);
            TestHost.Sheet.SetCell(8, 1, new DateTime(2026, 3, 4).ToOADate(), "m/d/yyyy");

            // The captured array is two-dimensional even for one column, indexed [row, column]
            // from zero.
            string[,] cells = Helper.captureRange(TestHost.Sheet, "A6:A8");
            Assert.Equal("x", cells[0, 0]);
            // An empty cell comes back as null in the array, and the list form below leaves it
            // out.
            Assert.Null(cells[1, 0]);
            // A date-formatted number is returned as the short date string, not as the raw number.
            Assert.Equal(new DateTime(2026, 3, 4).ToShortDateString(), cells[2, 0]);
            Assert.Equal(new List<string> { "x", new DateTime(2026, 3, 4).ToShortDateString() }, Helper.captureRageAsList<string>(Helper.GetRange(TestHost.Sheet, "A6:A8")));
            Assert.Equal(new DateTime(2026, 3, 4).ToShortDateString(), Helper.captureRange(TestHost.Sheet, "A8")[0, 0]);
            TestHost.Sheet.SetCell(9, 1, null, "m/d/yyyy");
            // An empty cell that has a date format gives an empty string rather than null.
            Assert.Equal("", Helper.captureRange(TestHost.Sheet, "A9")[0, 0]);
        }

        [Fact]
        public void QueuedMessageReachesTheGatewayAndTakesItsStatus()
        {
            using (GatewayServer gateway = TestHost.StartGateway())
            {
                Assert.True(templateUtil.queueSingleMessage(Alice, Addresses, "Fish & chips 100%", null).Result);
                // One queued message with three addresses counts as three pending recipients.
                Assert.Equal(3, P1QueryHelper.CurrentInstance.MessagesPending);

                SendQueued();

                // The three recipients arrive in a single gateway message, in sheet order.
                AcceptedMessage arrived = gateway.Messages.Single();
                Assert.Equal("Fish & chips 100%", arrived.Text);
                Assert.Equal("447700900001", arrived.Sender);
                Assert.Equal(new[] { "07700900122", "07700900123", "07700900124" }, arrived.Recipients.Select(r => r.Address).ToArray());
                Assert.Equal(0, P1QueryHelper.CurrentInstance.MessagesPending);
                P1Message stored = P1QueryHelper.CurrentInstance.GetMessages(true).Single();
                Assert.Equal(arrived.TransactionID, stored.transaction_id);
                // The gateway's transaction id is written back to the stored message, and each
                // recipient row gets status 201.
                Assert.All(P1QueryHelper.CurrentInstance.GetMessageStatus(stored.row_id), s => Assert.Equal(201, s.status));
            }
        }

        [Fact]
        public void EachSendKeepsItsOwnSender()
        {
            using (GatewayServer gateway = TestHost.StartGateway())
            {
                Assert.True(templateUtil.queueSingleMessage(Alice, new List<string> { "07700900122" }, "From Alice", null).Result);
                Assert.True(templateUtil.queueSingleTemplated(Sales, new List<string> { "07700900123" }, new Template { text = "From Sales" }, null));

                SendQueued();

                Assert.Equal(2, gateway.Messages.Count);
                Assert.Equal("447700900001", gateway.Messages.Single(m => m.Text == "From Alice").Sender);
                Assert.Equal("447700900002", gateway.Messages.Single(m => m.Text == "From Sales").Sender);
                // One send run posts the two messages separately, and they carry distinct local
                // transaction ids.
                Assert.NotEqual(gateway.Messages[0].LocalTransactionID, gateway.Messages[1].LocalTransactionID);
            }
        }

        [Fact]
        public void SendDuringARunLeavesTheQueueToThatRun()
        {
            using (GatewayServer gateway = TestHost.StartGateway())
            {
                QuerySendTimer timer = ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SendMessageQueryTimer;
                Assert.True(templateUtil.queueSingleMessage(Alice, Addresses, "Once", null).Result);
                // A timer tick's run is going.
                timer.Pause = true;
                SendQueued();
                Assert.Empty(gateway.Messages);
                Assert.True(timer.Pause);

                timer.Pause = false;
                SendQueued();
                Assert.Single(gateway.Messages);
            }
        }

        [Fact]
        public void TemplateFieldsAreFilledRowByRow()
        {
            // The template has two fields. Field keys "0" and "1" map to ranges in the order the
            // placeholders appear, and "TO" gives the address range.
            Template template = new Template { id = 1, description = "Reminder", text = "Hello <input/>, your appointment is on <date/>." };
            Dictionary<string, string> items = new Dictionary<string, string> { { "TO", "A2:A4" }, { "0", "B2:B4" }, { "1", "C2:C4" } };
            // The fields are filled row by row, so row 2 gives "Hello Name2, your appointment is
            // on " followed by the short date of 2 January 2026 and a full stop.
            string[] expected = Enumerable.Range(2, 3).Select(row => "Hello Name" + row + ", your appointment is on " + new DateTime(2026, 1, row).ToShortDateString() + ".").ToArray();
            Assert.Equal(2, templateUtil.getTemplateFieldCount(template));

            TemplateProcesResult preview = templateUtil.previewRangeTemplated(Alice, items, Addresses, template, null);
            Assert.True(preview.Result);
            Assert.Equal(expected, preview.MessageList.ToArray());

            using (GatewayServer gateway = TestHost.StartGateway())
            {
                Assert.True(templateUtil.queueRangeTemplated(Alice, items, Addresses, template, null).Result);
                Assert.Equal(3, P1QueryHelper.CurrentInstance.MessagesPending);
                SendQueued();
                // A ranged template gives one message per row with a single recipient each.
                // Ordering by address restores row order before the texts are compared.
                Assert.Equal(expected, gateway.Messages.OrderBy(m => m.Recipients.Single().Address).Select(m => m.Text).ToArray());
            }
        }

        [Fact]
        public void BlankAddressRowIsSkippedByItsFields()
        {
            // A3 is cleared, so the row 3 field B3 must be skipped with its address. Otherwise
            // Name3 would land on row 4's message.
            TestHost.Sheet.SetCell(3, 1, null);
            Dictionary<string, string> items = new Dictionary<string, string> { { "TO", "A2:A4" }, { "0", "B2:B4" } };

            TemplateProcesResult preview = templateUtil.previewRangeTemplated(Alice, items, Addresses, new Template { text = "Hi <input/>" }, null);
            Assert.True(preview.Result);
            Assert.Equal(new[] { "Hi Name2", "Hi Name4" }, preview.MessageList.ToArray());
        }

        [Fact]
        public void MissingOrShortFieldRangeQueuesNothing()
        {
            Template template = new Template { text = "Hello <input/> on <date/>" };
            Dictionary<string, string> missing = new Dictionary<string, string> { { "TO", "A2:A4" }, { "0", "B2:B4" } };
            Dictionary<string, string> shortRange = new Dictionary<string, string> { { "TO", "A2:A4" }, { "0", "B2:B4" }, { "1", "C2:C3" } };

            // The map has no key "1", so the second field has no range. The error calls it Field
            // 2, counting from one.
            Assert.False(templateUtil.previewRangeTemplated(Alice, missing, Addresses, template, null).Result);
            Assert.Contains("Field 2", templateUtil.ErrorMessage);
            // C2:C3 has two cells for three addresses, which fails the same way.
            Assert.False(templateUtil.queueRangeTemplated(Alice, shortRange, Addresses, template, null).Result);
            Assert.Contains("Field 2", templateUtil.ErrorMessage);
            Assert.False(string.IsNullOrEmpty(templateUtil.ErrorTitle));
            Assert.Equal(0, P1QueryHelper.CurrentInstance.MessagesPending);
        }

        [Fact]
        public void StoppedGatewayLeavesRowsForRetry()
        {
            // No gateway is started, so the send pass finds nothing listening at the address.
            Assert.True(templateUtil.queueSingleMessage(Alice, Addresses, "Later", new DateTime(2026, 12, 24, 9, 0, 0)).Result);

            SendQueued();

            P1Message stored = P1QueryHelper.CurrentInstance.GetMessages(true).Single();
            Assert.Equal(new DateTime(2026, 12, 24, 9, 0, 0), stored.deliver_at);
            // Each recipient row ends at -21, the same code that cancelling sets in StoreTests,
            // and the scheduled deliver_at is kept.
            Assert.All(P1QueryHelper.CurrentInstance.GetMessageStatus(stored.row_id), s => Assert.Equal(-21, s.status));
            Assert.Equal(0, P1QueryHelper.CurrentInstance.MessagesPending);
        }
    }
}
