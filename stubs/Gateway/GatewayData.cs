// Part of the messaging gateway stand-in (see Program.cs): the accounts it serves and what it
// has accepted, read from the data file (gateway-data.json) and then kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Gateway
{
    public class GatewayMsisdn
    {
        public GatewayMsisdn()
        {
            Keyword = "";
        }

        public string Msisdn { get; set; }
        public string Keyword { get; set; }
    }

    public class GatewayTemplate
    {
        public GatewayTemplate()
        {
            Description = "";
            Text = "";
        }

        public int Id { get; set; }
        public string Description { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// One contact: its row id and its fields (name and value) in the order they are sent.
    /// </summary>
    public class GatewayContact
    {
        public GatewayContact()
        {
            Fields = new Dictionary<string, JToken>();
        }

        [JsonIgnore]
        public int RowID { get; set; }
        /// <summary>
        /// Every key of the contact's object in the data file.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Fields { get; set; }
    }

    public class GatewayAccount
    {
        public GatewayAccount()
        {
            Msisdns = new List<GatewayMsisdn>();
            Templates = new List<GatewayTemplate>();
            Contacts = new List<GatewayContact>();
            Password = "";
            ContactFolder = "Contacts";
            GroupID = 1;
        }

        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// The gateway's id of the account, sent as "accountID" on login.
        /// </summary>
        public string AccountID { get; set; }
        public List<GatewayMsisdn> Msisdns { get; set; }
        public List<GatewayTemplate> Templates { get; set; }
        /// <summary>
        /// Name and id of the contact folder that /contact/folder pages through.
        /// </summary>
        public string ContactFolder { get; set; }
        public int GroupID { get; set; }
        public List<GatewayContact> Contacts { get; set; }
    }

    /// <summary>
    /// The state of accounts at start. The data file is JSON, read by Newtonsoft.Json with its
    /// case-insensitive names:
    /// {"users":[{"username","password","accountID","msisdns":[{"msisdn","keyword"}],
    /// "templates":[{"id","description","text"}],"contactFolder","groupID",
    /// "contacts":[{"displayname":"…","phone1":"…","email":"…"}]}]}; any other key is ignored.
    /// </summary>
    public class GatewayData
    {
        public GatewayData()
        {
            Accounts = new List<GatewayAccount>();
        }

        [JsonProperty("users")]
        public List<GatewayAccount> Accounts { get; set; }

        /// <summary>
        /// The sample data file, gateway-data.json beside the program (or beside the tests).
        /// </summary>
        public static string SampleFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway-data.json"); }
        }

        public static GatewayData Load(string path)
        {
            GatewayData data = JsonConvert.DeserializeObject<GatewayData>(File.ReadAllText(path, Encoding.UTF8));
            int contactRowID = 1;
            foreach (GatewayAccount account in data.Accounts)
            {
                if (string.IsNullOrEmpty(account.UserName))
                {
                    throw new FormatException("Each user needs a \"username\".");
                }
                account.AccountID = account.AccountID ?? (data.Accounts.IndexOf(account) + 1).ToString();
                foreach (GatewayContact contact in account.Contacts)
                {
                    contact.RowID = contactRowID++;
                }
            }
            return data;
        }
    }

    /// <summary>
    /// One recipient of an accepted message with the status the gateway gave it.
    /// </summary>
    public class RecipientStatus
    {
        public string Address { get; set; }
        public int Status { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// One message as the gateway accepted it, with the text and delivery time decoded.
    /// </summary>
    public class AcceptedMessage
    {
        public AcceptedMessage()
        {
            Recipients = new List<RecipientStatus>();
        }

        /// <summary>
        /// The gateway's transaction id, sent back as "@transactionID".
        /// </summary>
        public long TransactionID { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// The "from" parameter, or the account's first MSISDN when none was sent.
        /// </summary>
        public string Sender { get; set; }
        /// <summary>
        /// The client's own transaction id ("tx_id"); clients may send the same one again.
        /// </summary>
        public string LocalTransactionID { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// The "deliverytime" parameter as sent (decoded), or null.
        /// </summary>
        public string DeliveryTime { get; set; }
        public List<RecipientStatus> Recipients { get; set; }
    }
}
