using System.Collections.Generic;

namespace DaltaLia.Commons
{
    /// <summary>
    /// The payload of a P1Event: "CMD" names the operation, "STATUS" holds its result.
    /// </summary>
    public class P1Operation
    {
        private readonly Dictionary<string, object> dictionary = new Dictionary<string, object>();

        public Dictionary<string, object> Dictionary
        {
            get { return dictionary; }
        }
    }
}
