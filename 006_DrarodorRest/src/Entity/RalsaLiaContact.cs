/*
 * One contact in a list. Its row and list IDs come from @rowID and @groupID, and its fields arrive
 * as name-value pairs that FieldDictionary turns into a lookup by field name.
 */
using System;
using System.Collections.Generic;
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace Drarodor.Rest.Entity
{
    public class RalsaLiaContact
    {
        [DeserializeAs(Name = "@rowID")]
        public int RowID { get; set; }
        [DeserializeAs(Name = "@groupID")]
        public int ListID { get; set; }
        [DeserializeAs(Name = "Field")]
        public List<RestContactField> ContactFieldList { get; set; }

        private Dictionary<string, string> _fieldDictionary = new Dictionary<string, string>();
        public Dictionary<string, string> FieldDictionary 
        {
            get 
            {
                if (_fieldDictionary == null)
                    _fieldDictionary = new Dictionary<string, string>();
                // Filled from ContactFieldList on the first read that finds the dictionary empty,
                // then reused, so fields added to the list later are not picked up. Two fields
                // with the same name make Add throw.
                if (_fieldDictionary.Count < 1)
                { 
                    foreach(RestContactField field in ContactFieldList)
                    {
                        _fieldDictionary.Add(field.Name, field.Value);
                    }
                }
                return _fieldDictionary; 
            }
        }
    }

    public class RestContactField
    {
        [DeserializeAs(Name = "@name")]
        public string Name { get; set; }
        [DeserializeAs(Name = "$")]
        public string Value { get; set; }
    }
}
