/*
 * Checks how the two BasicMessage types build form and URL encodings, and how an empty recipient
 * list is refused.
 */
using System.Collections.Generic;
using Drarodor.Rest.Entity;
using Xunit;

namespace DalleBex.Tests
{
    public class MessageEncodingTests
    {
        [Fact]
        public void FormEncodingEscapesTextAndSkipsBlankRecipients()
        {
            P1BasicMessage message = new P1BasicMessage();
            message.Text = "Fish & chips 100%";
            message.From = "447700900001";
            message.LocalTransactionID = "tx1";
            message.ToList = new List<string> { "07700900123", " ", "07700900124" };

            // Space becomes +, & becomes %26 and % becomes %25. The blank " " recipient is
            // dropped, and each remaining recipient gets its own to= pair after message, tx_id and
            // from.
            Assert.Equal("message=Fish+%26+chips+100%25&tx_id=tx1&from=447700900001&to=07700900123&to=07700900124", message.ToFormEncoded());
            Dictionary<string, object> form = message.ToFormDictionary();
            // The dictionary keeps recipients as a list under "to" and stores the message already
            // escaped.
            Assert.Equal(new List<string> { "07700900123", "07700900124" }, form["to"]);
            Assert.Equal("Fish+%26+chips+100%25", form["message"]);
        }

        [Fact]
        public void PlusSignsAndReservedCharactersAreEncoded()
        {
            P1BasicMessage message = new P1BasicMessage();
            message.Text = "Hi";
            message.LocalTransactionID = "tx1";
            message.Password = "p&ss=+1";
            message.ToList = new List<string> { "+447700900123" };
            // The leading + of the number becomes %2B so it is not read back as a space, and no
            // from field appears because From is unset.
            Assert.Equal("message=Hi&tx_id=tx1&to=%2B447700900123", message.ToFormEncoded());
            // Only the prefix is compared, because more follows TS=.
            Assert.StartsWith("password=p%26ss%3D%2B1&TS=", message.ToUrlEncoded());

            // The other BasicMessage type must give exactly the same encodings.
            DaltaLia.Rest.BasicMessage basic = new DaltaLia.Rest.BasicMessage();
            basic.Text = "Hi";
            basic.LocalTransactionID = "tx1";
            basic.Password = "p&ss=+1";
            basic.ToList = new List<string> { "+447700900123" };
            Assert.Equal("message=Hi&tx_id=tx1&to=%2B447700900123", basic.ToFormEncoded());
            Assert.StartsWith("password=p%26ss%3D%2B1&TS=", basic.ToUrlEncoded());
        }

        [Fact]
        public void NoDestinationsIsRefused()
        {
            P1BasicMessage message = new P1BasicMessage();
            message.Text = "Hello";
            message.ToList = new List<string> { "" };

            // After blanks are removed no recipient is left, so encoding returns null and records
            // the reason on the message.
            Assert.Null(message.ToFormEncoded());
            Assert.Equal(P1BasicMessage.EncoidingStatusType.BAD_MISSING_PARAMETER, message.EncodingStatus);
            Assert.Equal("Exited encoding as no destinations were found.", message.EncodingStatusDescription);
        }
    }
}
