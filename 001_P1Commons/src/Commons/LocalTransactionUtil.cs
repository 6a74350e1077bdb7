using System;

namespace DaltaLia.Commons
{
    /// <summary>
    /// Client-side transaction ids of outgoing messages.
    /// </summary>
    public static class LocalTransactionUtil
    {
        /// <summary>
        /// A new id on every read, made of hex digits only, so it needs no URL-encoding.
        /// </summary>
        public static string LocalTransactionID
        {
            get
            {
                return Guid.NewGuid().ToString("N");
            }
        }
    }
}
