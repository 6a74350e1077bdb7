using System;
using System.Collections.Generic;
using System.Linq;
using DalleBex.Utils;
using DaltaLia.Commons;
using Drarodor.Rest;
using Drarodor.Rest.Entity;
using Gateway;
using Xunit;

namespace DalleBex.Tests
{
    public class RestClientTests
    {
        public RestClientTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void DateTimeUtilRoundTripsJavaMilliseconds()
        {
            DateTime local = new DateTime(2026, 12, 13, 18, 30, 15, DateTimeKind.Local);
            long ms = DateTimeUtil.DateTimeToJavaTimestampMS(local);
            Assert.Equal((long)(local.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds, ms);
            Assert.Equal(local, DateTimeUtil.JavaTimeStampToDateTime(ms));
            Assert.Equal("2026-12-13 18:30:15", DateTimeUtil.DateTimeSQLite(local));
        }

        [Fact]
        public void ClientTalksToTheGateway()
        {
            using (GatewayServer gateway = TestHost.StartGateway())
            {
                RalsaLiaClient client = new RalsaLiaClient("alice", "alice-secret");

                Assert.Equal(200, client.DoLogin("alice", "alice-secret").status.Value);
                Assert.Equal(401, client.DoLogin("alice", "wrong").status.Value);
                Assert.Equal(new[] { "447700900001", "447700900002" }, client.GetMsisdns().Msisdn.Select(m => m.msisdn).ToArray());
                Assert.Equal(new[] { "Reminder", "Thanks" }, client.GetTemplates().templates.Select(t => t.description).ToArray());

                Template template = new Template { description = "New", text = "Hi <input/>" };
                RestIDStatus created = client.saveTemplate(template);
                Assert.Equal(200, created.Value);
                template.id = created.RowID;
                template.description = "Renamed";
                Assert.Equal(200, client.saveTemplate(template).Value);
                Assert.Contains(client.GetTemplates().templates, t => t.id == template.id && t.description == "Renamed" && t.text == "Hi <input/>");
                Assert.Equal(200, client.deleteTemplate(template).Value);
                Assert.DoesNotContain(client.GetTemplates().templates, t => t.id == template.id);

                P1BasicMessage message = new P1BasicMessage();
                message.From = "447700900002";
                message.Text = "Fish & chips 100%";
                message.ToList = new List<string> { "07700900123", "07700900124" };
                MessageRestStatus sent = client.sendMessage(message);
                Assert.Equal(201, sent.status.Value);
                AcceptedMessage arrived = gateway.Messages.Single();
                Assert.Equal(sent.transactionID, arrived.TransactionID);
                Assert.Equal("Fish & chips 100%", arrived.Text);
                Assert.Equal("447700900002", arrived.Sender);
                Assert.Equal(new[] { "07700900123", "07700900124" }, arrived.Recipients.Select(r => r.Address).ToArray());
            }
        }

        [Fact]
        public void StoppedGatewayGivesBadGatewayAtOnce()
        {
            TestHost.SignIn();
            RalsaLiaClient client = ServiceUtil.CurrentServiceUtilInstance.RestClient;
            P1BasicMessage message = new P1BasicMessage();
            message.Text = "Hello";
            message.ToList = new List<string> { "07700900123" };

            Assert.False(client.hasInternet("test"));
            Assert.Equal(502, client.sendMessage(message).status.Value);
            Assert.Equal(502, client.saveTemplate(new Template { id = -1, description = "x", text = "y" }).Value);
        }
    }
}
