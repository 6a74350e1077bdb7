using System;
using System.Globalization;

namespace DaltaLia.Commons
{
    /// <summary>
    /// Date conversions between the local store, the gateway and Java epoch milliseconds.
    /// </summary>
    public static class DateTimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC; an unspecified kind is taken as local time.
        /// </summary>
        public static long DateTimeToJavaTimestampMS(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// The local time of a Java timestamp in milliseconds.
        /// </summary>
        public static DateTime JavaTimeStampToDateTime(double javaTimeStamp)
        {
            return Epoch.AddMilliseconds(javaTimeStamp).ToLocalTime();
        }

        /// <summary>
        /// The text layout in which the store keeps dates, so that text comparisons order them.
        /// </summary>
        public static string DateTimeSQLite(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The gateway's deliverytime text.
        /// </summary>
        public static string toFormattedDateTimePattern(DateTime dateTime)
        {
            return DateTimeSQLite(dateTime);
        }
    }
}
