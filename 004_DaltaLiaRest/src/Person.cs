/*
 * Data contract of two public fields serialized under their field names.
 */
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    [DataContract]
    public class Person
    {
        [DataMember]
        public string name;
        [DataMember]
        public int age;
    }
}
