using System;
using RestSharp.Deserializers;
namespace Drarodor.Rest.Entity
{
    /// <summary>
    /// RestAccount and RalsaLiaAccount declare the same fields, so the same response can be read
    /// into either.
    /// </summary>
    public class RestAccount
    {
        public int row_id { get; set; }
        /// <summary>
        /// Nullable, so a response without a transaction id leaves it null rather than zero.
        /// </summary>
        public Int64? transaction_id { get; set; }
        public string accountID { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        [DeserializeAs(Name="status")]
        public RestStatus status { get; set; }
    }

    public class RalsaLiaAccount
    {
        public int          row_id { get; set; }
        public Int64?       transaction_id { get; set; }
        public string       accountID { get; set; }
        public string       username { get; set; }
        public string       password { get; set; }
        [DeserializeAs(Name = "status")]
        public RestStatus   status { get; set; }
    }
}
