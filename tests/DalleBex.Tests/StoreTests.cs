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
        public void AccountsAndSettingsAreStored()
        {
            P1Account account = TestHost.SignIn();
            Assert.True(account.row_id > 0);
            Assert.Equal("alice", P1QueryHelper.CurrentInstance.FindAccountByUserName("alice").user_name);
            Assert.Equal("" + account.row_id, P1QueryHelper.CurrentInstance.GetServiceGlobal("ACTIVE_ACCOUNT").value);
        }

        [Fact]
        public void UnsentMessagesArePendingAndRetriedRows()
        {
            TestHost.SignIn();
            P1Message first = Queue("07700900123", "07700900124");
            P1Message second = Queue("07700900125");
            Assert.Equal(3, P1QueryHelper.CurrentInstance.GetUnsentMessages(300).Count);

            // A 502 with fewer than two attempts is kept for a retry (-21), which waits two minutes.
            List<P1MessageView> rows = P1QueryHelper.CurrentInstance.GetUnsentMessages(300).Where(r => r.row_id == first.row_id).ToList();
            P1QueryHelper.CurrentInstance.SetMessageStaus(rows, 77, 502, "Bad Gateway", false);
            Assert.All(P1QueryHelper.CurrentInstance.GetMessageStatus(first.row_id), s => Assert.Equal(-21, s.status));
            Assert.Equal(1, P1QueryHelper.CurrentInstance.MessagesPending);
            Assert.Single(P1QueryHelper.CurrentInstance.GetUnsentMessages(300));

            // Other answers are final.
            P1QueryHelper.CurrentInstance.SetMessageStaus(P1QueryHelper.CurrentInstance.GetUnsentMessages(300), 78, 201, "Accepted", false);
            Assert.All(P1QueryHelper.CurrentInstance.GetMessageStatus(second.row_id), s => Assert.Equal(201, s.status));
            Assert.Empty(P1QueryHelper.CurrentInstance.GetUnsentMessages(300));
        }

        [Fact]
        public void CancelTakesOnlyPendingRowsOfTheActiveAccount()
        {
            TestHost.SignIn();
            P1Message retried = Queue("07700900123");
            Queue("07700900124", "07700900125");
            P1QueryHelper.CurrentInstance.SetMessageStaus(P1QueryHelper.CurrentInstance.GetUnsentMessages(300).Where(r => r.row_id == retried.row_id).ToList(), 1, 502, "Bad Gateway", false);

            Assert.Equal(2, P1QueryHelper.CurrentInstance.MessagesPending);
            Assert.True(P1QueryHelper.CurrentInstance.CancelPendingMessages());
            Assert.Equal(0, P1QueryHelper.CurrentInstance.MessagesPending);
            Assert.Equal(-21, P1QueryHelper.CurrentInstance.GetMessageStatus(retried.row_id).Single().status);
            Assert.False(P1QueryHelper.CurrentInstance.CancelPendingMessages());
        }
    }
}
