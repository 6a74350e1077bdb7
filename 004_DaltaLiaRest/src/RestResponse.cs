/*
 * Wraps the outcome of one REST call, built from an HttpResponseMessage, an exception, or a bare
 * result code and description. With a response, the body is read once as text, cached, and can be
 * parsed into an object. The HTTP status then feeds StatusIntCode, StatusText, isOK and P1Status;
 * without a response, these fall back to NoContent and the exception message or given description.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;

namespace DaltaLia.Rest
{
    public class RestResponse
    {
        public RestResponse(int subitResultCode, String description)
        {
            _status = new ExcelAddin.Rest.Entity.Status();
            _status.Value = subitResultCode;
            _status.Description = description;
        }

        public RestResponse(Exception e)
        {
            this.e = e;
        }

        /// <summary>
        /// Goes through the HttpResponseMessage setter, so the body is read at construction time.
        /// </summary>
        public RestResponse(HttpResponseMessage response)
        {
            this.HttpResponseMessage = response;
        }

        private string _restResponseText;
        private HttpResponseMessage _httpResponseMessage;
        private Exception e;
        private object responseObject;

        public String Status { get; set; }

        public String ResponseText
        {
            get
            {
                // Blocks on ReadAsStringAsync().Result; a failure returns null without caching, so
                // the next read tries again.
                if (_restResponseText == null && HttpResponseMessage != null && HttpResponseMessage.Content != null)
                {
                    try
                    { 
                        _restResponseText = HttpResponseMessage.Content.ReadAsStringAsync().Result;
                    }catch (Exception ) { return null; }
                }
                return _restResponseText;
            }
        }


        public object getResponseObject(Type aType)
        {
            if (responseObject == null && this.ResponseText != null)
            {
                // The text is turned into UTF-16 bytes for the parser. The first non-null object
                // is cached and returned on later calls, whatever aType they pass; a null parse
                // result is retried next time.
                responseObject = Util.RestUtils.JSON.toObject(aType, new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(ResponseText)));
            }
            return responseObject;
        }

        public HttpResponseMessage HttpResponseMessage
        {
            get
            {
                return _httpResponseMessage;
            }

            set
            {
                _httpResponseMessage = value;
                if (_httpResponseMessage != null)
                {
                    // Reading here caches the body text as soon as a response is attached.
                    String s = this.ResponseText;
                }
            }
        }
        private ExcelAddin.Rest.Entity.Status _status;
        public HttpStatusCode HttpStatusCode
        {
            get
            {
                if (HttpResponseMessage != null)
                { return HttpResponseMessage.StatusCode; }
                // Without a response, the code is NoContent, so StatusIntCode is 204.
                return HttpStatusCode.NoContent;
            }
        }

        public int StatusIntCode
        {
            get { return (int)HttpStatusCode; }
        }

        public string StatusText
        {
            get
            {
                if (HttpResponseMessage != null)
                { return HttpResponseMessage.ReasonPhrase; }
                // Without a response, the exception's message, or else the description given to
                // the status constructor.
                return e != null ? e.Message : _status.Description;
            }
            
        }

        public bool isOK()
        {
            // A 401 Unauthorized counts as OK here, just like 200.
            if (HttpResponseMessage != null &&
            (HttpResponseMessage.StatusCode == HttpStatusCode.OK
                    || HttpResponseMessage.StatusCode == HttpStatusCode.Unauthorized))
            {
                return true;
            }
            return false;
        }


        public Exception ResponseException
        {
            get
            {
                // With no stored exception, a new one is built on each read from the status, e.g.
                // "HTTP 404: Not Found.".
                if (e == null)
                {
                    return new Exception(String.Format("HTTP {0}: {1}.",
                        StatusIntCode, StatusText));
                }
                return e;
            }
            set { e = value; }
        }


        public ExcelAddin.Rest.Entity.Status P1Status
        {
            get
            {
                // Built once: the status constructor has already set it, an OK result (200 or 401)
                // becomes 200 "OK", and anything else copies StatusIntCode and StatusText. An
                // exception-only response therefore gives 204 with the exception message.
                if (_status == null)
                {

                    if (isOK())
                    {
                        _status = new ExcelAddin.Rest.Entity.Status();
                        _status.Value = 200;
                        _status.Description = "OK";
                    }
                    else
                    {
                        _status = new ExcelAddin.Rest.Entity.Status();
                        _status.Value = StatusIntCode;
                        _status.Description = StatusText;
                    }
                }
                return _status;
            }

        }
    }
 }
