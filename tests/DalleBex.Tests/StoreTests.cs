/*
 * Tests the message store directly through P1QueryHelper: queuing, cancelling, and sorting
 * addresses into types. It also checks the purge of old messages that runs when synced messages
 * are saved. Which account is active decides which rows MessagesPending counts and
 * CancelPendingMessages touches. Queue needs an active account, because it reads
 * ActiveAccount.row_id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using Xunit;

namespace DalleBex.Tests
{
    public class StoreTests
    {
        public StoreTests()
        {
            TestHost.Reset();
        }

        /// <summary>
        /// Saves a message for the active account with one recipient row per address. The tests
        /// read row_id from the returned message afterwards, so they rely on SaveMessage filling it
        /// in.
        /// </summary>
        private static P1Message Queue(params string[] addresses)
        {
            P1Message message = new P1Message();
            message.account_row_id = P1QueryHelper.CurrentInstance.ActiveAccount.row_id;
            message.created = System.DateTime.Now;
            message.data_text = "Hello";
            P1QueryHelper.CurrentInstance.SaveMessage(message, addresses.ToList(), false);
            return message;
        }

        [Fact]
        public void CancelTakesOnlyPendingRowsOfTheActiveAccount()
        {
            P1Account bob = new P1Account();
            // A row_id of -1 marks a new account to be stored, as TestHost.SignIn also does.
            bob.row_id = -1;
            bob.user_name = "bob";
            P1QueryHelper.CurrentInstance.SetAccount(bob);
            P1QueryHelper.CurrentInstance.ActiveAccount = bob;
            Queue("07700900126");
            TestHost.SignIn();
            P1Message retried = Queue("07700900123");
            Queue("07700900124", "07700900125");
            // The message queued first for alice is marked 502, Bad Gateway. Her pending count is
            // then the two rows of the second message, and bob's row is not counted.
            P1QueryHelper.CurrentInstance.SetMessageStaus(P1QueryHelper.CurrentInstance.GetUnsentMessages(300).Where(r => r.row_id == retried.row_id).ToList(), 1, 502, "Bad Gateway", false);

            Assert.Equal(2, P1QueryHelper.CurrentInstance.MessagesPending);
            Assert.True(P1QueryHelper.CurrentInstance.CancelPendingMessages());
            Assert.Equal(0, P1QueryHelper.CurrentInstance.MessagesPending);
            // Cancelling also takes the row already marked 502 and sets it to -21.
            Assert.Equal(-21, P1QueryHelper.CurrentInstance.GetMessageStatus(retried.row_id).Single().status);
            // A second cancel finds nothing left and returns false.
            Assert.False(P1QueryHelper.CurrentInstance.CancelPendingMessages());
            // SetAccount alone switches the count to bob, whose one row was never touched.
            P1QueryHelper.CurrentInstance.SetAccount(bob);
            Assert.Equal(1, P1QueryHelper.CurrentInstance.MessagesPending);
        }

        [Fact]
        public void WithoutAnAccountNothingIsQueuedOrCancelled()
        {
            P1Message message = new P1Message();
            message.created = DateTime.Now;
            message.data_text = "Hello";

            // The message has no account_row_id and no account is active, so nothing is saved.
            Assert.False(DalleBex.Utils.ServiceUtil.CurrentServiceUtilInstance.QueryHelper.SaveMessage(message, new List<string> { "07700900123" }, false));
            Assert.False(P1QueryHelper.CurrentInstance.CancelPendingMessages());
        }

        [Fact]
        public void CallSignIsStoredAsPagerAndNumberAsPhone()
        {
            TestHost.SignIn();
            P1Message message = Queue("CALLSIGN1234", "07700900123");

            // The call sign and the number get different address_type markers. Rows are ordered by
            // row_id to match the order the addresses were given.
            Assert.Equal(new[] { "\ue147", "\ue13a" }, P1QueryHelper.CurrentInstance.GetMessageStatus(message.row_id).OrderBy(s => s.row_id).Select(s => s.address_type).ToArray());
        }

        [Fact]
        public void SavingSyncedMessagesPurgesOnlyThoseOlderThanAMonth()
        {
            TestHost.SignIn();
            P1Message old = new P1Message();
            old.account_row_id = P1QueryHelper.CurrentInstance.ActiveAccount.row_id;
            // This message is 40 days old, which is past the one-month cut-off.
            old.created = DateTime.Now.AddDays(-40);
            old.data_text = "Old";
            P1QueryHelper.CurrentInstance.SaveMessage(old, new List<string> { "07700900123" }, false);
            P1Message recent = Queue("07700900124");

            // Saving even an empty list of synced messages runs the purge.
            P1QueryHelper.CurrentInstance.SaveMessage(new List<P1Message>());

            using (var conn = DatabaseUtils.CurrentInstance.Connection)
            {
                Assert.Equal(new[] { recent.row_id }, conn.Query<P1Message>("select * from Message").Select(m => m.row_id).ToArray());
            }
        }
    }
}
