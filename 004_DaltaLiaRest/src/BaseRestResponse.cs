/*
 * Wraps an HttpResponseMessage as a numeric status, a reason text and, for 200 responses only, the
 * body text, which is read synchronously. A null message gets the shared 503 "Service Unavailable"
 * status. Otherwise the Status getter first creates a default 200 "OK" object, and the constructor
 * then overwrites it with the real code and reason.
 */
using System.Net;
using System.Net.Http;

namespace DaltaLia.Rest
{
    public class BaseRestResponse
    {
        public BaseRestResponse(HttpResponseMessage aResponse)
        {
            if (aResponse != null)
            {
                // Reading Status here runs its getter, which creates the default 200 object that
                // these two lines then overwrite.
                Status.Value = (int)aResponse.StatusCode;
                Status.Description = aResponse.ReasonPhrase;
                if (aResponse.StatusCode == HttpStatusCode.OK)
                {
                    // Any status other than 200 leaves Response null; .Result blocks until the
                    // body has been read.
                    _response = aResponse.Content.ReadAsStringAsync().Result;
                }
            }
            else
            {
                _status = BadStatus;
            }
        }

        private RestStatus _status;
        private string _response;

        public RestStatus Status
        {
            get
            {
                if (_status == null)
                {
                    _status = new RestStatus();
                    _status.Value = 200;
                    _status.Description = "OK";
                }
                return _status;
            }
        }

        public string Response
        {
            get
            {
                return _response;
            }
            set
            {
                _response = value;
            }
        }

        /// <summary>
        /// A single instance shared by every response built from a null message.
        /// </summary>
        private static RestStatus _badStatus;

        private RestStatus BadStatus
        {
            get
            {
                if (_badStatus == null)
                {
                    _badStatus = new RestStatus();
                    _badStatus.Value = 503;
                    _badStatus.Description = "Service Unavailable";
                }
                return _badStatus;
            }
        }
    }
}
