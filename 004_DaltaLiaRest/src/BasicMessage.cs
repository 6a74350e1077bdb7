/*
 * Builds URL-encoded strings for sending a text message: ToFormEncoded builds the message body,
 * and ToUrlEncoded builds the password and timestamp pair. Both send every name-value pair through
 * encodeParam, which joins pairs with '&' and encodes values when asked. It also records each
 * failure in EncodingStatus and EncodingStatusDescription. When a required value is missing,
 * either builder returns null, and the status fields name the absent parameter.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using DaltaLia.Commons;

namespace DaltaLia.Rest
{
    public class BasicMessage
    {
        public enum EncoidingStatusType
        {
            OK,
            BAD_MISSING_PARAMETER
        }

        private string _localTransactionID;
        private List<string> _toList = new List<string>();
        private List<string> _destinationList = new List<string>();

        /// <summary>
        /// Assigned lazily from LocalTransactionUtil on first read unless already set, so every
        /// later read, including the tx_id written by ToFormEncoded, sees the same value.
        /// </summary>
        public string LocalTransactionID
        {
            get
            {
                if (_localTransactionID == null)
                    _localTransactionID = LocalTransactionUtil.LocalTransactionID;
                return _localTransactionID;
            }
            set { _localTransactionID = value; }
        }
        public string User { get; set; }
        public string Password { get; set; }

        public string Text { get; set; }
        public string From { get; set; } = null;

        public string DeliverAt { get; set; }
        public List<string> ToList { get { return _toList; } set { _toList = value; } }



        /// <summary>
        /// Returns "password=&lt;encoded&gt;&amp;TS=&lt;timestamp&gt;", with the timestamp taken
        /// from the current local time and appended unencoded; returns null when the password is
        /// null or blank.
        /// </summary>
        public string ToUrlEncoded()
        {
            StringBuilder encodedSB = new StringBuilder();

            if (!encodeParam(encodedSB, "password", Password, true, true))
            {
                return null;
            }

            if (!encodeParam(encodedSB, "TS",
                DateTimeUtil.DateTimeToJavaTimestampMS(System.DateTime.Now) + ""
                , false))
            {
                return null;
            }

            return encodedSB.ToString();
        }
        private string formEncoded;

        /// <summary>
        /// The result is cached only on success, so later property changes are not reflected once a
        /// body has been built. A failed call leaves the cache empty and reruns the whole encoding
        /// next time.
        /// </summary>
        public string ToFormEncoded()
        {
            if (formEncoded == null)
            {
                bool destinationFound = false;

                StringBuilder encodedSB = new StringBuilder();

                // The message text, from and the recipients are URL-encoded here. tx_id is appended
                // raw, so it must not contain '&' or '='.
                if (!encodeParam(encodedSB, "message", Text, true, true)) { return null; }
                if (!encodeParam(encodedSB, "tx_id", LocalTransactionID, false)) { return null; }
                if (!encodeParam(encodedSB, "deliverytime", DeliverAt, true, false)) { return null; }
                if (!encodeParam(encodedSB, "from", From, true, false)) { return null; }

                // A blank recipient fails encodeParam and sets BAD_MISSING_PARAMETER, but the loop
                // goes on; one valid recipient is enough, and the status is then overwritten with
                // OK below.
                foreach (String to in ToList)
                {
                    if (encodeParam(encodedSB, "to", to, true, true))
                    {
                        //Mark as destination found
                        if (!destinationFound)
                        { destinationFound = true; }
                    }
                }

                //Exit if no destinations found
                if (!destinationFound) {
                    EncodingStatus = EncoidingStatusType.BAD_MISSING_PARAMETER;
                    EncodingStatusDescription = "Exited encoding as no destinations were found.";
                } else {
                    EncodingStatus = EncoidingStatusType.OK;
                    EncodingStatusDescription = null;
                    formEncoded = encodedSB.ToString();
                }
            }
            return formEncoded;
         }


        public EncoidingStatusType EncodingStatus { get; set; }
        public string EncodingStatusDescription { get; set; }
        /// <summary>
        /// Shorthand that appends the value unencoded.
        /// </summary>
        protected bool encodeParam(StringBuilder sb, String paramName, String paramVal, bool required)
        { return encodeParam(sb, paramName, paramVal, false, required); }

        protected bool encodeParam(StringBuilder sb, String paramName, String paramVal, bool encoded, bool required)
        {

            // Null or whitespace-only values count as missing, but a value that passes is appended
            // untrimmed. A missing optional value adds nothing and returns true.
            if (paramVal == null || paramVal.Trim().Length < 1)
            {
                if (required)
                {
                    EncodingStatus = EncoidingStatusType.BAD_MISSING_PARAMETER;
                    EncodingStatusDescription = "Exited encoding as parameter [" + paramName + "] is missing or null";
                    return false;
                }
                return true;
            }
            // Every appended pair is at least two characters ("x="), so any earlier pair triggers
            // the separator.
            if (sb.Length > 1)
            {
                sb.Append("&");
            }
            sb.Append(paramName + "=");

            if (encoded)
                sb.Append(WebUtility.UrlEncode(paramVal));
            else
                sb.Append(paramVal);

            return true;
        }


    }
}
