/*
 * Holds the parts of one HTTP request: URL, method, query, headers, content type, accept value, a
 * string or multipart form body, and optional port and expect-continue flags. Null on the nullable
 * fields means unset.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace DaltaLia.Rest
{
    public class RestRequest
    {
        public String Url { get; set; }
        public String ContentType { get; set; } = null;
        public String Accept { get; set; }

        public String Data { get; set; } = null;

        public MultipartFormDataContent MultipartFormData { get; set; } = null;

        public string Query { get; set; }

        public HttpMethod Method { get; set; }


        private Dictionary<string, string> _Headers;

        /// <summary>
        /// Created on first read, so the getter never returns null, even after null is assigned.
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get
            {
                if (_Headers == null)
                {
                    _Headers = new Dictionary<string, string>();
                }
                return _Headers;
            }
            set { _Headers = value; }
        }

        public Nullable<int> Port { get; set; }

        public Nullable<bool> ExpectContinue { get; set; }
    }
}
