/*
 * Data contracts for a JSON authentication reply: an account ID, a username and a nested
 * RestStatus. The status's integer value comes from the member named "$", and its row ID may
 * arrive under either "r_id" or "@r_id".
 */
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    [DataContract]
    public class Authenticated
    {
        [DataMember(Name = "accountID")]
        public string AccountID { get; set; }

        [DataMember(Name = "username")]
        public string User { get; set; }

        [DataMember(Name = "status")]
        public RestStatus StatusCode { get; set; }
    }

    [DataContract]
    public class RestStatus
    {
        [DataMember(Name = "@description")]
        public string Description { get; set; }

        [DataMember(Name = "$")]
        public int Value { get; set; }

        [DataMember(Name = "r_id")]
        public int RowID { get; set; }

        [DataMember(Name = "@r_id")]
        public int RowIDAttr { get; set; }

        [DataMember(Name = "@tx_id")]
        public long TransactionID { get; set; }
    }
}
