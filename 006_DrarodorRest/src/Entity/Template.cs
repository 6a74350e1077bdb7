/*
 * A message template with an id, a description and a text, mapped for both serializers.
 */
using RestSharp.Deserializers;
using System.Runtime.Serialization;
namespace Drarodor.Rest.Entity
{
    [DataContract]
    public class Template
    {
        [DataMember(Name = "id")]
        [DeserializeAs(Name = "id")]
        public int id { get; set; }
        [DataMember(Name = "description")]
        [DeserializeAs(Name = "description")]
        public string description { get; set; }
        [DataMember(Name = "text")]
        [DeserializeAs(Name = "text")]
        public string text { get; set; }
        /// <summary>
        /// Returns a new Template with the same three values. They are an int and strings, so the
        /// copy shares no mutable state.
        /// </summary>
        public Template clone()
        { 
            Template newTempl = new Template();
            newTempl.id = this.id;
            newTempl.text = this.text;
            newTempl.description = this.description;
            return newTempl;
        }
        /// <summary>
        /// Joins the values with commas, e.g. "3, Greeting, Hello".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", id, description, text);
        }
    }
}
