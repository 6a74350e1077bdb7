/*
 * Holds the Template entries that a response carries under the name template, mapped for both
 * serializers.
 */
using System.Collections.Generic;
using RestSharp.Deserializers;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Drarodor.Rest.Entity
{
    [DataContract]
    public class P1Templates
    {
        [DataMember(Name = "template")]
        [DeserializeAs(Name = "template")]
        public IList<Template> templates { get; set; }
    }


}
