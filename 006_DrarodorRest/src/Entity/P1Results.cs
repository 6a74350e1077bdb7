/*
 * Shapes for status results read from REST responses. RestStatus and RestIDStatus take their
 * description, and RestIDStatus also its row and transaction IDs, from names beginning with @; the
 * numeric value comes from the name $. MessageRestStatus pairs a transaction ID with one
 * RestStatus.
 */
using System;
using RestSharp.Deserializers;
using System.Runtime.Serialization;
namespace Drarodor.Rest.Entity
{
    public class RestStatus
    {
        [DeserializeAs(Name = "@description")]
        public string Description { get; set; }
        [DeserializeAs(Name = "$")]
        public int Value { get; set; }
    }

    public class RestIDStatus
    {
        [DeserializeAs(Name = "@description")]
        public string Description { get; set; }
        [DeserializeAs(Name = "$")]
        public int Value { get; set; }
        [DeserializeAs(Name = "@r_id")]
        public int RowID { get; set; }
        [DeserializeAs(Name = "@tx_id")]
        public Int64 TransactionID { get; set; }

    }
    [DataContract]
    public class MessageRestStatus
    {
        [DataMember(Name = "@transactionID")]
        [DeserializeAs(Name = "@transactionID")]
        public Int64 transactionID { get; set; }
        [DataMember(Name = "status")]
        [DeserializeAs(Name = "status")]
        public RestStatus status { get; set; }
    }
}
