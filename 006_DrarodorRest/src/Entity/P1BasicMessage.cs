/*
 * Holds the fields of one outgoing text message and turns them into request parameters, either as
 * a single ampersand-joined string or as a dictionary keyed by parameter name. ToFormEncoded and
 * ToFormDictionary pass each value through an encodeParam overload. That overload skips blank
 * optional values. For a blank required value it records BAD_MISSING_PARAMETER in EncodingStatus
 * and makes the caller stop. Both methods cache their output, so property changes made after a
 * successful call do not show up. ToUrlEncoded builds a separate, uncached string holding the
 * password and a TS value taken at call time.
 */
using DaltaLia.Commons;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;

namespace Drarodor.Rest.Entity
{
  
    public class P1BasicMessage
    {

        public enum EncoidingStatusType:int
        {
            OK=0,
            BAD_MISSING_PARAMETER=1
        }
        private List<string>          _toList         = new List<string>();
        private List<string>          _destinationList= new List<string>();
        /// <summary>
        /// Cached result of ToFormEncoded; stays null until a call finds the message text and at
        /// least one recipient.
        /// </summary>
        private string                formEncoded     = null;
        /// <summary>
        /// Cached result of ToFormDictionary; once it holds any entry, later calls return it as it
        /// is.
        /// </summary>
        private Dictionary<String,Object> formDictionary = new Dictionary<string, object>();

        private string _localTransactionID = null;

        /// <summary>
        /// Fetched from LocalTransactionUtil on the first read and kept afterwards, so every
        /// encoding of this message sends the same tx_id. Assigning null makes the next read fetch
        /// a new one.
        /// </summary>
        public string LocalTransactionID
        {
            get
            {
                if (_localTransactionID == null)
                {
                    _localTransactionID = LocalTransactionUtil.LocalTransactionID;
                }
                return _localTransactionID;
            }
            set
            {
                _localTransactionID = value;
            }
        }

        public P1BasicMessage()
        {

        }
        public string User      { get; set; }
        public string Password  { get; set; }
        public string Text      { get; set; }
        public string From      { get; set; }
        public string DeliverAt { get; set; }

        public List<string> ToList     
        {
            get 
            {
                return _toList;
            }
            set
            {
                _toList = value;
            }
        }
        /// <summary>
        /// Each call builds a new string. The password is required and URL-encoded, and TS,
        /// computed from DateTime.Now, is appended unencoded. A blank password returns null.
        /// </summary>
        public string ToUrlEncoded()
        {
            StringBuilder encodedParamsBuilder = new StringBuilder();
            if (!encodeParam(encodedParamsBuilder, "password",     this.Password,   true, true)) return null;
            if (!encodeParam(encodedParamsBuilder, "TS", "" + DateTimeUtil.DateTimeToJavaTimestampMS(DateTime.Now), false)) return null;

            return encodedParamsBuilder.ToString();
        }
        public string ToFormEncoded()
        {
           
            // A missing message returns null before anything is cached, so a later call starts
            // over.
            if (formEncoded == null)
            {
                bool noDestinationsFound = false;
                StringBuilder encodedParamsBuilder = new StringBuilder();
                // The message text is required and URL-encoded; deliverytime and from are
                // URL-encoded but optional, tx_id is optional and sent raw, and each recipient is
                // URL-encoded.
                if (!encodeParam(encodedParamsBuilder, "message",          this.Text,       true, true)) return null;
                if (!encodeParam(encodedParamsBuilder, "tx_id",            this.LocalTransactionID, false)) return null;
                if (!encodeParam(encodedParamsBuilder, "deliverytime",     this.DeliverAt,  true, false)) return null;
                if (!encodeParam(encodedParamsBuilder, "from",             this.From,       true, false)) return null;
                foreach (string i_to in ToList) 
                {
                    // A blank recipient does not stop the loop; encoding succeeds, with the
                    // status OK, if at least one recipient was added.
                    if (encodeParam(encodedParamsBuilder, "to",                i_to,           true, true)) if (!noDestinationsFound) noDestinationsFound =true;
                }
                // With no recipient written, formEncoded stays null and null is returned.
                if (!noDestinationsFound)
                {
                    EncodingStatus              = EncoidingStatusType.BAD_MISSING_PARAMETER;
                    EncodingStatusDescription   = "Exited encoding as no destinations were found.";
                }
                else
                {
                    // Overwrites any BAD_MISSING_PARAMETER left by a blank recipient earlier in
                    // the loop.
                    EncodingStatus              = EncoidingStatusType.OK;
                    EncodingStatusDescription   = null;
                    formEncoded = encodedParamsBuilder.ToString();
                }
            }
            return formEncoded;
        }

        /// <summary>
        /// Builds the same parameters as ToFormEncoded. Here only message and deliverytime are
        /// URL-encoded; from, tx_id and each to value are stored as given.
        /// </summary>
        public Dictionary<string, object> ToFormDictionary()
        {
            // The cache test is the entry count. A missing message adds nothing, so the next call
            // retries. When only the recipients are blank, the partly filled dictionary is
            // returned now and on every later call, and the status stays BAD_MISSING_PARAMETER.
            if (formDictionary.Count < 1)
            {
                bool noDestinationsFound = false;
                if (!encodeParam(formDictionary, "message", this.Text, true, true)) return null;
                if (!encodeParam(formDictionary, "tx_id", this.LocalTransactionID, false)) return null;
                if (!encodeParam(formDictionary, "deliverytime", this.DeliverAt, true, false)) return null;
                if (!encodeParam(formDictionary, "from", this.From, false)) return null;
                foreach (string i_to in ToList)
                {
                    if (encodeParam(formDictionary, "to", i_to, true)) if (!noDestinationsFound) noDestinationsFound = true;
                }
                if (!noDestinationsFound)
                {
                    EncodingStatus = EncoidingStatusType.BAD_MISSING_PARAMETER;
                    EncodingStatusDescription = "Exited encoding as no destinations were found.";
                }
                else
                {
                    EncodingStatus = EncoidingStatusType.OK;
                    EncodingStatusDescription = null;
                }
            }
            return formDictionary;
        }
        public EncoidingStatusType EncodingStatus    { get; set; }
        public string EncodingStatusDescription { get; set; }

        protected bool encodeParam(Dictionary<string,object> formDictionary, string paramName, string paramVal, bool required)
        {
            return encodeParam(formDictionary, paramName, paramVal, false, required);
        }
        /// <summary>
        /// The first value for a name is stored as a string. A second one turns the entry into a
        /// List&lt;string&gt;, and further values are appended to it. For example, to="a" then
        /// to="b" gives ["a", "b"].
        /// </summary>
        protected bool encodeParam(Dictionary<string, object> formDictionary, string paramName, string paramVal,bool encoded, bool required)
        {
            if (paramVal == null || paramVal.Trim().Length < 1)
            {
                if (required)
                {
                    EncodingStatus              = EncoidingStatusType.BAD_MISSING_PARAMETER;
                    EncodingStatusDescription   = "Exited encoding as parameter [" + paramName + "] is missing or null";
                    Debug.WriteLine("Exiting request as parameter ["+paramName+"] is missing or null");
                    return false;
                }
                else return true;
            }
            List<string> paramValList = new List<string>();
            if (formDictionary.ContainsKey(paramName))
            {
                Object entryObj = formDictionary[paramName];
                if (entryObj is string)
                {
                    paramValList.Add((string)entryObj);
                    // The list replaces the string in the dictionary before the new value is
                    // added, so the stored list is the one being appended to.
                    formDictionary[paramName] = paramValList;
                }
                else
                {
                    paramValList = entryObj as List<string>;
                }
                if (encoded)
                    paramValList.Add(WebUtility.UrlEncode(paramVal));
                else paramValList.Add(paramVal);
            }
            else
            { 
                if (encoded)
                    formDictionary.Add(paramName, WebUtility.UrlEncode(paramVal));
                else formDictionary.Add(paramName, paramVal);
            }
            return true;
        }
        protected bool encodeParam(StringBuilder sb, string paramName, string paramVal, bool required)
        {
            return encodeParam(sb, paramName, paramVal, false, required);
        }
        /// <summary>
        /// Uses the same blank and required rules as the dictionary version, but writes name=value
        /// into the builder, so a repeated name appears as repeated pairs.
        /// </summary>
        protected bool encodeParam(StringBuilder sb, string paramName, string paramVal,bool encoded, bool required)
        {
            if (paramVal == null || paramVal.Trim().Length<1)
            {
                if (required)
                {
                    EncodingStatus              = EncoidingStatusType.BAD_MISSING_PARAMETER;
                    EncodingStatusDescription   = "Exited encoding as parameter [" + paramName + "] is missing or null";
                    Debug.WriteLine("Exiting request as parameter ["+paramName+"] is missing or null");
                    return false;
                }
                else return true;
            }
            // A written pair is at least three characters long, so every pair after the first is
            // preceded by an ampersand.
            if (sb.Length > 1)
                sb.Append("&");
            sb.Append(paramName + "=");
            if (encoded)
                sb.Append(WebUtility.UrlEncode(paramVal));
            else sb.Append(paramVal);
            return true;
        }
    }
}
