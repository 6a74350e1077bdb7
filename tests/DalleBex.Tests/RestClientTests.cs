using System;
using System.Collections.Generic;
using System.Linq;
using DalleBex.Utils;
using DaltaLia.Commons;
using Drarodor.Rest;
using Drarodor.Rest.Entity;
using DaltaLia.Database.Utils;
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
            // A local time converted to Java milliseconds and back must come out equal. The SQLite
            // text uses the yyyy-MM-dd HH:mm:ss layout.
            Assert.Equal(local, DateTimeUtil.JavaTimeStampToDateTime(ms));
            Assert.Equal("2026-12-13 18:30:15", DateTimeUtil.DateTimeSQLite(local));
        }

        [Fact]
        public void MsisdnsAreFetchedOrReplacedByTheGenericSender()
        {
            TestHost.SignIn();
            ServiceQueryHelper queryHelper = ServiceUtil.CurrentServiceUtilInstance.QueryHelper;
            using (TestHost.StartGateway())
            {
                queryHelper.FetchMsisdns();
                // With the gateway up, the two sender numbers of the signed-in account are listed
                // in order.
                Assert.Equal(new[] { "447700900001", "447700900002" }, queryHelper.MsisdnCollection.Select(m => m.msisdn).ToArray());
            }
            // The gateway is disposed at this point, so the fetch fails and the collection holds a
            // single entry with keyword "*".
            queryHelper.FetchMsisdns();
            Assert.Equal("*", queryHelper.MsisdnCollection.Single().keyword);
        }

        [Fact]
        public void StoppedGatewayGivesBadGatewayAtOnce()
        {
            // With no account, every read gives the client no credentials.
            Assert.Null(ServiceUtil.CurrentServiceUtilInstance.RestClient.Password);
            Assert.Null(ServiceUtil.CurrentServiceUtilInstance.RestClient.Password);
            TestHost.SignIn();
            RalsaLiaClient client = ServiceUtil.CurrentServiceUtilInstance.RestClient;
            P1BasicMessage message = new P1BasicMessage();
            message.Text = "Hello";
            message.ToList = new List<string> { "07700900123" };

            // Signed in but with nothing listening, the client returns false or status 502 instead
            // of throwing.
            Assert.False(client.hasInternet("test"));
            Assert.Equal(502, client.sendMessage(message).status.Value);
            Assert.Equal(502, client.saveTemplate(new Template { id = -1, description = "x", text = "y" }).Value);
        }

        [Fact]
        public void StatusResponseExplainsItselfWithoutAnHttpResponse()
        {
            // A response built only from a code and text still gives both a StatusText and an
            // exception message that carry the text.
            DaltaLia.Rest.RestResponse accepted = new DaltaLia.Rest.RestResponse(201, "Accepted");
            Assert.Equal("Accepted", accepted.StatusText);
            Assert.Contains("Accepted", accepted.ResponseException.Message);
        }
    }
}
