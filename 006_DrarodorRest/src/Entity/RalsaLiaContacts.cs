/*
 * One page of a contact list, with paging values taken from @totalRecords, @startIndex and
 * @batchSize.
 */
using System.Collections.Generic;
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace Drarodor.Rest.Entity
{
    [DeserializeAsAttribute(Name = "ContactList")]
    public class RalsaLiaContacts
    {
        [DeserializeAs(Name = "name")]
        public string name { get; set; }
        [DeserializeAs(Name = "@groupID")]
        public int ListID { get; set; }
        [DeserializeAs(Name = "@totalRecords")]
        public int TotalNumber { get; set; }
        [DeserializeAs(Name = "@startIndex")]
        public int StartIndex { get; set; }
        [DeserializeAs(Name = "@batchSize")]
        public int BatchSize { get; set; }
        [DeserializeAs(Name = "ContactDetails")]
        public List<RalsaLiaContact> ContactList { get; set; }

        /// <summary>
        /// With StartIndex 0, BatchSize 50 and TotalNumber 120, the next index is 50, which is
        /// below 120, so this is true. At StartIndex 100 the next index is 150, so it is false.
        /// </summary>
        public bool HasMore
        {
            get
            {
                int nextIndex = StartIndex + BatchSize;
                if(TotalNumber > nextIndex)
                    return true;
                return false;
            }
        }
    }
}
