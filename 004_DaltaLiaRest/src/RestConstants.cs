/*
 * String keys kept as constants in an internal class, so only code in this assembly can use them.
 * They fall into three groups: two read-tracking keys, short keys prefixed MSG_SYNC_, and dotted
 * keys for message, device, GPS and remote values. Const strings are copied into each use at
 * compile time, so changing a value changes the key at every place that sends or looks it up.
 */
using System;

namespace DaltaLia.Rest
{
    class RestConstants
    {
        /// <summary>
        /// Both read keys share the "read." stem and end with the rid and urrid tokens used by the
        /// sync group below.
        /// </summary>
        public const String READ_IDS = "read.ids";
        public const String READ_UIDS = "read.urrids";

        /// <summary>
        /// The MSG_SYNC_ keys are lowercase and mostly single words, such as "dir" and "rid";
        /// MSG_REPLY_OPTIONS sits among them but uses the dotted "msg." form.
        /// </summary>
        public const String MSG_SYNC_DIRECTION = "dir";
        public const String MSG_SYNC_TX = "tx";
        public const String MSG_SYNC_REMOTE_LOG_ID = "rid";
        public const String MSG_SYNC_UNIQUE_REMOTE_LOG_ID = "urrid";
        public const String MSG_SYNC_LOCAL_LOG_ID = "lid";
        public const String MSG_SYNC_DISPLAY_NAME = "displayname";
        public const String MSG_SYNC_REMOTE_ADDR = "addr.remote";
        public const String MSG_SYNC_REMOTE_ADDR_TYPE = "addr.remote.type";
        public const String MSG_SYNC_LOCAL_ADDR = "addr.local";
        public const String MSG_SYNC_MSG_TXT = "txt";
        public const String MSG_REPLY_OPTIONS = "msg.reply.options";

        public const String MSG_SYNC_LAT = "lat";
        public const String MSG_SYNC_LNG = "lng";
        public const String MSG_SYNC_TYPE = "type";
        public const String MSG_SYNC_STATUS = "status";
        public const String MSG_SYNC_STATUS_DSC = "status.desc";
        public const String MSG_SYNC_PART = "part";
        public const String MSG_SYNC_TS = "ts";
        public const String MSG_SYNC_UP_TS = "uts";
        public const String MSG_SYNC_READ = "read";
        public const String MSG_SYNC_DELIVERED = "delivered";
        public const String MSG_SYNC_DELETED = "deleted";


        /// <summary>
        /// Each key here begins with a dotted segment naming its group: "msg.", "device.", "gps.",
        /// "lw." or "remote.".
        /// </summary>
        public const String MSG_TXT = "msg.text";
        public const String MSG_PREFIX = "msg.prefix";
        public const String MSG_TXT_TRUNCATED = "msg.truncated";
        public const String MSG_TX = "msg.tx";
        public const String MSG_PART = "msg.part";
        public const String MSG_TYPE = "msg.type";
        public const String MSG_CONV_ID = "msg.conversation.id";
        public const String MSG_DEVICE_TS = "device.timestamp";
        public const String MSG_DEVICE_OS = "device.os";
        public const String MSG_DEVICE_FW = "device.fw";
        public const String MSG_DEVICE_BAT = "device.battery";
        public const String MSG_DEVICE_GPS = "device.gps";
        public const String MSG_DEVICE_ID = "device.id";
        public const String MSG_DEVICE_ADDR = "device.addr";
        public const String MSG_SRC = "msg.source";
        public const String MSG_SRC_FN = "msg.source.fn";
        public const String MSG_SRC_SN = "msg.source.sn"; //Senders phone number
        public const String MSG_DEST = "msg.destination";
        /// <summary>
        /// The "gps." keys carry latitude and longitude in dotted form, alongside the plain "lat"
        /// and "lng" sync keys above.
        /// </summary>
        public const String MSG_GPS_ID = "gps.id";
        public const String MSG_GPS_LAT = "gps.lat";
        public const String MSG_GPS_LNG = "gps.lng";
        public const String MSG_GPS_TS = "gps.timestamp";
        public const String MSG_GPS_ACC = "gps.accuracy";
        public const String MSG_LW_INTERVAL = "lw.interval";
        public const String MSG_READ = "msg.read";

        public const String MSG_DEVICE_ROWID = "msg.lid"; // Local id
        public const String MSG_DEVICE_REMOTE_ROWID = "msg.rid"; //public rowid
        public const String MSG_REMOTE_UNIQUE_ROWID = "msg.urrid"; //unique rowid
        public const String MSG_REMOTE_INBOX_UNIQUE_ROWID = "msg.uirid"; // inbox rowid
        public const String MSG_REMOTE_URL = "remote.url";

        public const String MSG_REMOTE_LOCATION_SWITCH = "remote.location.enabled"; // smart event value..
    }
}
