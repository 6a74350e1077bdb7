using System;
using System.Net;
using System.Runtime.CompilerServices;
using log4net;
using RestSharp;

namespace Drarodor.Rest
{
    /// <summary>
    /// Credentials and the RestSharp client of the gateway. The credentials may be null until an
    /// account signs in; the client is built from BaseConnectionUtil.URL on first use and dropped
    /// by ResetClient when the URL or the account changes.
    /// </summary>
    public class RestClientBase
    {
        protected ILog log = LogManager.GetLogger(typeof(RestClientBase));

        private RestClient client;

        public RestClientBase(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; private set; }

        public string Password { get; private set; }

        public void updateCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public RestClient Client
        {
            get
            {
                if (client == null)
                {
                    client = new RestClient(BaseConnectionUtil.URL);
                }
                return client;
            }
        }

        public void ResetClient()
        {
            client = null;
        }

        /// <summary>
        /// True when the configured gateway answers at all, whatever its status code.
        /// </summary>
        public bool hasInternet([CallerMemberName] string caller = "")
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseConnectionUtil.URL);
                request.Method = "HEAD";
                request.Timeout = 5000;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                {
                    e.Response.Dispose();
                    return true;
                }
                log.Warn("Gateway not reachable [" + caller + "]: " + e.Message);
                return false;
            }
            catch (Exception e)
            {
                log.Warn("Gateway not reachable [" + caller + "]: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Logs the request's address with the password masked, then the status and the reply.
        /// </summary>
        public void logRequest(IRestResponse response, string caller)
        {
            string uri = response.ResponseUri != null ? response.ResponseUri.ToString() : "" + (response.Request != null ? response.Request.Resource : null);
            int indxAt = uri.IndexOf("password=");
            if (indxAt != -1)
            {
                int indxNxtAt = uri.IndexOf("&", indxAt);
                uri = uri.Substring(0, indxAt + 9) + "****" + (indxNxtAt == -1 ? "" : uri.Substring(indxNxtAt));
            }
            log.Info("RestClient [" + caller + "] Request:" + uri);
            log.Info("RestClient [" + caller + "] Response [" + (int)response.StatusCode + "]:" + response.Content);
            if (response.ErrorException != null)
            {
                log.Error("RestClient [" + caller + "] failed.", response.ErrorException);
            }
        }

        public void logException(Exception e, bool showDialog, string caller)
        {
            log.Error("Remote Operation Failed [" + caller + "]. ", e);
            if (e.InnerException != null)
            {
                log.Error("RestClient. Inner Error:" + e.InnerException.Message);
            }
        }
    }
}
