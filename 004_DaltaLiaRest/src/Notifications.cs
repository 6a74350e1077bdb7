/*
 * Data contracts for a JSON reply holding a status plus two arrays, "notifications" and "events",
 * whose items each carry one string read from the member named "packet".
 */
using System.Runtime.Serialization;

namespace DaltaLia.Rest
{
    [DataContract]
    public class UndeliveredNotifications
    {
        [DataMember(Name = "status")]
        public RestStatus StatusCode { get; set; }

        [DataMember(Name = "notifications")]
        public NotificationData[] NotificationList { get; set; }

        [DataMember(Name = "events")]
        public NotificationData[] EventList { get; set; }
    }

    [DataContract]
    public class NotificationData
    {
        private string _packet;

        [DataMember(Name = "packet")]
        public string Data
        {
            get { return _packet; }
            set { _packet = value; }
        }
    }
}
