/*
 * Data contracts for a JSON template list; each template has an integer id, a description read
 * into Name, and text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    [DataContract]
    public class P1Templates
    {
        [DataMember(Name = "template")]
        public List<P1Template> TemplateList { get; set; }
    }


    [DataContract]
    public class P1Template
    {
        [DataMember(Name = "id")]
        public int RowID { get; set; }

        [DataMember(Name = "description")]
        public string Name { get; set; }

        [DataMember(Name = "text")]
        public string Text { get; set; }

        /// <summary>
        /// Copies the three members into a new instance. ToString prints them as "RowID, Name,
        /// Text", e.g. "3, Greeting, Hello".
        /// </summary>
        public P1Template clone()
        {
            return new P1Template()
            {
                Name = this.Name,
                RowID = this.RowID,
                Text = this.Text
            };
        }

        public override String ToString()
        {
            return String.Format("{0}, {1}, {2}", RowID, Name, Text);
        }
    }

}
