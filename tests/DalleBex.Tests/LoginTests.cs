using System.Threading;
using DalleBex.Utils;
using DaltaLia.Commons;
using DaltaLia.Database.Utils;
using ExcelAddin.Rest.Entity;
using Gateway;
using Microsoft.Practices.Prism.PubSubEvents;
using Xunit;

namespace DalleBex.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test starts from an empty store with no
        /// active account.
        /// </summary>
        public LoginTests()
        {
            TestHost.Reset();
        }

        /// <summary>
        /// Signs in through LoginUtil and returns the status of the one LOGIN event.
        /// </summary>
        private static Status Login(string user, string password)
        {
            IEventAggregator aggregator = new EventAggregator();
            Status status = null;
            string command = null;
            int events = 0;
            ManualResetEvent published = new ManualResetEvent(false);
            // The handler may run on another thread, so the count uses Interlocked and the waiting
            // thread is woken through the ManualResetEvent.
            aggregator.GetEvent<P1Event>().Subscribe(operation =>
            {
                command = (string)operation.Dictionary["CMD"];
                // The cast uses as, so a STATUS value of any other type comes back as null rather
                // than throwing.
                status = operation.Dictionary["STATUS"] as Status;
                Interlocked.Increment(ref events);
                published.Set();
            });
            new LoginUtil(aggregator).login(user, password);
            Assert.True(published.WaitOne(10000));
            // The extra pause lets a late second publication arrive, so the count of exactly one
            // below means something.
            Thread.Sleep(200);
            Assert.Equal(1, events);
            Assert.Equal("LOGIN", command);
            return status;
        }

        [Fact]
        public void SuccessStoresAndActivatesTheAccount()
        {
            using (TestHost.StartGateway())
            {
                Assert.Equal(200, Login("alice", "alice-secret").Value);
                Assert.Equal("alice", ServiceUtil.CurrentServiceUtilInstance.ActiveAccount.user_name);
                Assert.Equal("10001", ServiceUtil.CurrentServiceUtilInstance.ActiveAccount.remote_account_id);
                int rowId = P1QueryHelper.CurrentInstance.FindAccountByUserName("alice").row_id;
                // The ACTIVE_ACCOUNT global holds the row id as text, so the id is turned into a
                // string before comparing.
                Assert.Equal("" + rowId, P1QueryHelper.CurrentInstance.GetServiceGlobal("ACTIVE_ACCOUNT").value);

                // Signing in again reuses the stored row.
                Assert.Equal(200, Login("alice", "alice-secret").Value);
                // A second insert would give a different row_id, so an equal id shows the stored
                // row was found by user name.
                Assert.Equal(rowId, ServiceUtil.CurrentServiceUtilInstance.ActiveAccount.row_id);
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndActivatesNothing()
        {
            using (TestHost.StartGateway())
            {
                Status status = Login("alice", "wrong");
                Assert.Equal(401, status.Value);
                Assert.Equal("Invalid username or password", status.Description);
                Assert.Null(ServiceUtil.CurrentServiceUtilInstance.ActiveAccount);
                // A refused login leaves no account row behind.
                Assert.Null(P1QueryHelper.CurrentInstance.FindAccountByUserName("alice"));
            }
        }

        [Fact]
        public void EmptyInputIsRefusedWithoutTheGateway()
        {
            // No gateway is started here, so the 401 must come before any request; a request to
            // the unanswered address gives 502, as the last test shows.
            Status status = Login("alice", "  ");
            Assert.Equal(401, status.Value);
            Assert.Null(ServiceUtil.CurrentServiceUtilInstance.ActiveAccount);
        }

        [Fact]
        public void UnreachableGatewayIsReported()
        {
            Status status = Login("alice", "alice-secret");
            Assert.Equal(502, status.Value);
            Assert.Null(ServiceUtil.CurrentServiceUtilInstance.ActiveAccount);
        }
    }
}
