/*
 * P1Msisdns wraps a list of Msisdn entries, each holding msisdn and keyword strings. Every member
 * name is mapped for both DataContract serialization and RestSharp deserialization. P1Group has
 * only an empty constructor.
 */
using System.Collections.Generic;
using RestSharp.Deserializers;
using System.Runtime.Serialization;
namespace Drarodor.Rest.Entity
{
    internal class P1Group
    {
        public P1Group(){}

    }

    [DataContract]
    public class Msisdn
    {
        [DataMember(Name="msisdn")]
        [DeserializeAs(Name = "msisdn")]
        public string msisdn { get; set; }
        [DataMember(Name = "keyword")]
        [DeserializeAs(Name = "keyword")]
        public string keyword { get; set; }
    }

    [DataContract]
    public class P1Msisdns
    {
        [DataMember(Name = "Msisdn")]
        [DeserializeAs(Name = "Msisdn")]
        public IList<Msisdn> Msisdn { get; set; }
    }
}
