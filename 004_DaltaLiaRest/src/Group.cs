/*
 * Data contracts for a JSON group list: each group carries an integer ID, a name and an integer
 * flag read from "isPersoneal". ToString prints them as "ID, Name, IsPersonal", e.g. "7, Team, 0".
 */
using System;
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    [DataContract]
    public class Groups
    {
        [DataMember(Name = "group")]
        public Group[] GroupList { get; set; }
    }

    [DataContract]
    public class Group
    {
        [DataMember(Name = "groupId")]
        public int ID { get; set; }

        [DataMember(Name = "groupName")]
        public string Name { get; set; }

        [DataMember(Name = "isPersoneal")]
        public int IsPersonal { get; set; }

        public override String ToString()
        {
            return String.Format("{0}, {1}, {2}", ID, Name, IsPersonal);
        }
    }
}
