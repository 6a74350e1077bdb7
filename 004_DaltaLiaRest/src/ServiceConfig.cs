/*
 * Data contracts for a JSON configuration reply: one "FieldDetails" object holding a row ID and an
 * array of id-value option pairs.
 */
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    [DataContract]
    public class ServiceConfig
    {
        [DataMember(Name = "FieldDetails")]
        public ConfigOptions Options { get; set; }
    }

    [DataContract]
    public class ConfigOptions
    {
        private int _rid = -1;

        [DataMember(Name = "@rowID")]
        public int RemoteID
        {
            get { return _rid; }
            set { _rid = value; }
        }

        [DataMember(Name = "field")]
        public ConfigOption[] OptionList { get; set; }
    }

    [DataContract]
    public class ConfigOption
    {
        private string _id;

        [DataMember(Name = "@id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "$")]
        public string Value { get; set; }
    }
}
