using System.Runtime.Serialization;
using DaltaLia.Rest.Util;

namespace DaltaLia.Rest
{
    /// <summary>
    /// The body of a push message, sent as JSON.
    /// </summary>
    [DataContract]
    public class TextMessage
    {
        public string toJSON()
        {
            return RestUtils.JSON.toJSON(this);
        }
    }
}
