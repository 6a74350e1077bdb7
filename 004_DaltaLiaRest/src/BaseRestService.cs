/*
 * Client for a REST message service. Most calls build a URL from the shared base address, with the
 * account in the path and the password and a ts timestamp in the query. They probe connectivity,
 * then block in executeRequest while UseHttpClient sends the request. UseHttpClient builds the
 * HttpRequestMessage through prepareRequest and processUri, logs the URL with passwords masked,
 * and turns send or status failures into a 502 response instead of throwing. The base URL and the
 * cookie container are static, so all instances share them. Wrapper methods parse the response
 * text into the entity classes.
 */
using ExcelAddin.Rest.Entity;
using System;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using DaltaLia.Rest.Util;
using DaltaLia.Rest.Upload;
using System.Web;

namespace DaltaLia.Rest
{
    /// <summary>
    /// User and Password must be set, by the constructor, authenticate or changePassword, before
    /// other calls, because the URLs and the upload form read them.
    /// </summary>
    public class BaseRestService
    {
        /// <summary>
        /// Shared base address read by GetURL; calling setURL on any instance changes it for all of
        /// them.
        /// </summary>
        public static String url = null;
        /// <summary>
        /// One cookie jar for every HttpClient that UseHttpClient creates. authenticate and
        /// changePassword swap in a fresh container, so cookies from an earlier login are no longer
        /// sent by any instance.
        /// </summary>
        private static CookieContainer cookies = new CookieContainer();

        /// <summary>
        /// Logger named after this class; P1Log exposes this same field, so replacing it redirects
        /// all request logging.
        /// </summary>
        public log4net.ILog log = log4net.LogManager.GetLogger
        (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType); 

        public BaseRestService()
        {
        }

        public BaseRestService(String username, String password)
        {
            User = username;
            Password = password;
        }

        /// <summary>
        /// Throws NullReferenceException while User or Password is still null. User is compared
        /// ignoring case, so a change only in letter case keeps the old User value; Password is
        /// compared exactly.
        /// </summary>
        public void updateCredentials(string username, string password)
        {
            if (!User.Equals(username, StringComparison.OrdinalIgnoreCase))
            {
                User = username;
            }
            if (!Password.Equals(password, StringComparison.Ordinal))
            {
                Password = password;
            }
        }

        /// <summary>
        /// Get the URL from the client application.
        /// </summary>
        public virtual string GetURL()
        {
            // Every request URL starts with this value; a subclass can override it to supply a
            // base other than the static url.
            return url;
        }

        public void setURL(string url)
        {
            BaseRestService.url = url;
        }

        /// <summary>
        /// The user is the P1 mobile number/MSISDN
        /// </summary>
        public String User { get; set; }

        /// <summary>
        ///  The password for the P1 mobile number
        /// </summary>
        public String Password { get; set; }

        public log4net.ILog P1Log { get { return log; } set { log = value; } }

        /// <summary>
        /// Authenticate the user and password. 
        /// </summary>
        public RestResponse authenticate(String username, String password)
        {
            return authenticate(username, password, null);
        }

        /// <summary>
        /// The given credentials become User and Password even if the call then fails, and the
        /// cookie container is reset before sending. With service "abc" the URL is base +
        /// "/rest/v2/" + user + "?service=abc&amp;password=…&amp;ts=…"; with a null service that
        /// parameter is left out. Exceptions are logged and returned as a RestResponse rather than
        /// thrown.
        /// </summary>
        public RestResponse authenticate(String username, String password, String service)
        {
            try
            {
                // When the connectivity probe fails, the method returns an error response before
                // changing User, Password or cookies.
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                this.User = username;
                this.Password = password;
                //Clear current cookies.
                cookies = new CookieContainer();

                RestRequest restRequest = new RestRequest();
                if (service != null)
                {
                    // The service and password are escaped, while User goes into the path exactly
                    // as it is.
                    restRequest.Url = GetURL() + "/rest/v2/" + User + "?service=" + Uri.EscapeDataString(service) + "&password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                }
                else
                {
                    restRequest.Url = GetURL() + "/rest/v2/" + User + "?password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                }
                restRequest.Method = HttpMethod.Get;
                restRequest.Accept = "application/json";
                RestResponse restResponse = executeRequest(restRequest);
                restResponse.isOK();
                return restResponse;
            }
            catch (Exception ex)
            {
                showException(ex, false);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// Update the user's password.
        /// </summary>
        public RestResponse changePassword(String username, String password, String new_password)
        {
            // Same flow as authenticate, but sent as a POST carrying the current and new password
            // as escaped query values. The stored Password switches to new_password only when the
            // server answers 200 OK, so after a failed change the old one stays in use.
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                this.User = username;
                this.Password = password;
                //Clear current cookies.
                cookies = new CookieContainer();

                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/rest/v2/" + User + "/password?password=" + Uri.EscapeDataString(password) + "&new_password=" + Uri.EscapeDataString(new_password) + "&ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Post;
                restRequest.Accept = "application/json";
                RestResponse restResponse = executeRequest(restRequest);
                restResponse.isOK();
                if (restResponse.HttpStatusCode == HttpStatusCode.OK)
                {
                    this.Password = new_password;
                }
                return restResponse;
            }
            catch (Exception ex)
            {
                showException(ex, false);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// Opens a fixed public web page and discards the stream. Any exception, such as a name
        /// lookup or connection failure, counts as no connection. Each call that uses this sends
        /// one extra request before its own.
        /// </summary>
        bool hasInternet([CallerMemberName]string caller = "")
        {
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://www.google.com"))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool IsInternet()
        {
            return true;
        }

        /// <summary>
        /// Logs the calling method's name, which CallerMemberName fills in, e.g. "Remote Operation
        /// Failed [_getTemplates]". It also logs the inner exception's message and stack trace when
        /// there is one.
        /// </summary>
        void showException(Exception e, bool showDialog, [CallerMemberName]string caller = "")
        {
            log.Error("Remote Operation Failed [" + caller + "]. ", e);
            if (e.InnerException != null)
            {
                log.Error("HTTPClient. Inner Error number:" + e.InnerException.Message);
                log.Error("HTTPClient, InnergetInstance. Exception:" + e.InnerException.StackTrace);
            }
        }

        /// <summary>
        /// Example: syncFrom -1, fromRowID 0 and batchSize 50 give
        /// ".../messagebox?password=…&amp;mode=1&amp;startRowID=0&amp;deviceType=WIN&amp;batchSize=50&amp;ts=…".
        /// </summary>
        RestResponse _getMessages(long syncFrom, int fromRowID, int batchSize)
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                StringBuilder sb = new StringBuilder();
                sb.Append(GetURL() + "/rest/v1/" + User + "/messagebox?password=" + Uri.EscapeDataString(Password));
                sb.Append("&mode=1");
                // -1 means there is no sync point, so the syncFrom parameter is omitted.
                if (syncFrom != -1)
                {
                    sb.Append("&syncFrom=" + syncFrom);
                }
                sb.Append("&startRowID=" + fromRowID);
                sb.Append("&deviceType=WIN");
                sb.Append("&batchSize=" + batchSize);
                sb.Append("&ts=" + GetCurrentMilli());

                restRequest.Url = sb.ToString();

                restRequest.Method = HttpMethod.Get;
                restRequest.Accept = "application/json";
                return executeRequest(restRequest);
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// Returns null when the response has no text; otherwise deserializes it into a
        /// MessageService, whose HasMore and LastRowID describe the batch.
        /// </summary>
        public ExcelAddin.Rest.Entity.MessageService getMessages(long syncFrom, int fromRowID, int batchSize)
        {
            RestResponse restResponse = _getMessages(syncFrom, fromRowID, batchSize);
            string response = restResponse.ResponseText;

            if (response != null)
            {
                // GetBytes yields UTF-16 little-endian bytes without a byte order mark; the same
                // conversion feeds every parse in this class.
                var memoryStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(response));
                ExcelAddin.Rest.Entity.MessageService restResponseObj = RestUtils.JSON.toObject(typeof(ExcelAddin.Rest.Entity.MessageService), memoryStream) as ExcelAddin.Rest.Entity.MessageService;
                return restResponseObj;
            }
            return null;
        }

        /// <summary>
        /// Unlike the other lookups, this returns the raw RestResponse without parsing it.
        /// </summary>
        public RestResponse getMissingMessages()
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                StringBuilder sb = new StringBuilder();
                sb.Append(GetURL() + "/rest/v1/" + User + "/messagebox/undelivered?password=" + Uri.EscapeDataString(Password));
                sb.Append("&ts=" + GetCurrentMilli());

                restRequest.Url = sb.ToString();

                restRequest.Method = HttpMethod.Get;
                restRequest.Accept = "application/json";
                return executeRequest(restRequest);
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }

        RestResponse _getMsisdnList()
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/rest/v2/" + User + "/msisdn?password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Get;
                restRequest.Accept = "application/json";
                return executeRequest(restRequest);
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }
        /// <summary>
        /// Rewrites a Msisdn node that holds a single object into a one-element array, so it fits
        /// the List&lt;Msisdn&gt; member, then deserializes.
        /// </summary>
        public P1Msisdn getMsisdnList()
        {
            RestResponse restResponse = _getMsisdnList();
            string response = restResponse.ResponseText;
            if (response == null)
            {
                return null;
            }
            string wrongNode = "{\"Msisdn\":{";
            if (response.IndexOf(wrongNode) != -1)
            {
                response = response.Replace(wrongNode, "{\"Msisdn\":[{");
                // Cuts at the last closing brace, which ends the outer object, and closes the
                // array there. Example: {"Msisdn":{"msisdn":"1"}} becomes
                // {"Msisdn":[{"msisdn":"1"}} after Replace, {"Msisdn":[{"msisdn":"1"} after
                // Substring, and {"Msisdn":[{"msisdn":"1"}]} after the append.
                int lastBracket = response.LastIndexOf("}");
                response = response.Substring(0, lastBracket);
                response += "]}";
            }
            var memoryStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(response));
            P1Msisdn restResponseObj = RestUtils.JSON.toObject(typeof(P1Msisdn), memoryStream) as P1Msisdn;
            return restResponseObj;
        }
        RestResponse _getTemplates()
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/rest/v1/" + User + "/templates?password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Get;
                restRequest.Accept = "application/json";
                return executeRequest(restRequest);
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }
        /// <summary>
        /// Applies the same single-object-to-array rewrite as getMsisdnList to the template node,
        /// then deserializes into P1Templates. Returns null when there is no response text.
        /// </summary>
        public P1Templates getTemplates()
        {
            RestResponse restResponse = _getTemplates();
            string response = restResponse.ResponseText;
            if (response == null)
            {
                return null;
            }
            string wrongNode = "{\"template\":{";
            if (response.IndexOf(wrongNode) != -1)
            {
                response = response.Replace(wrongNode, "{\"template\":[{");
                int lastBracket = response.LastIndexOf("}");
                response = response.Substring(0, lastBracket);
                response += "]}";
            }
            var memoryStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(response));
            P1Templates restResponseObj = RestUtils.JSON.toObject(typeof(P1Templates), memoryStream) as P1Templates;
            return restResponseObj;        
        }

        /// <summary>
        /// Sends a PUT to the templates collection with a form-encoded body, and logs that body in
        /// full.
        /// </summary>
        RestResponse _saveTemplate(string dataTemplate)
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/rest/v1/" + User + "/templates?password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Put;
                restRequest.ContentType = "application/x-www-form-urlencoded";
                restRequest.Accept = "application/json";
                restRequest.Data = dataTemplate;
                log.Info("sendJSON = " + dataTemplate);
                RestResponse restResponse = executeRequest(restRequest);
                return restResponse;
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// A template with RowID zero or more is passed to updateTemplate; only a negative RowID
        /// creates a new one. Example: RowID -1 creates through PUT .../templates, and RowID 0
        /// updates through PUT .../templates/0.
        /// </summary>
        public Status saveTemplate(P1Template dBTemplate)
        {
            if( dBTemplate.RowID >= 0 )
            {
                return updateTemplate(dBTemplate);
            }
            string dataTemplate = RestUtils.FORM.toFORM(dBTemplate);

            RestResponse restResponse = _saveTemplate(dataTemplate);
            // A status other than 200 is returned without parsing the body; otherwise the response
            // text is read as a Status.
            if (restResponse.P1Status.Value != 200)
            {
                return restResponse.P1Status;
            }
            var memoryStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(restResponse.ResponseText));
            Status restResponseObj = RestUtils.JSON.toObject(typeof(Status), memoryStream) as Status;
            return restResponseObj;
        }

        /// <summary>
        /// Sends a PUT to .../templates/{id}, where id is the template's RowID.
        /// </summary>
        RestResponse _updateTemplate(int id, string dataTemplate)
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/rest/v1/" + User + "/templates/" + id + "?password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Put;
                restRequest.ContentType = "application/x-www-form-urlencoded";
                restRequest.Accept = "application/json";
                restRequest.Data = dataTemplate;
                log.Info("sendJSON = " + dataTemplate);
                RestResponse restResponse = executeRequest(restRequest);
                return restResponse;  
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }

        public Status updateTemplate(P1Template dBTemplate)
        {
            string dataTemplate = RestUtils.FORM.toFORM(dBTemplate);

            RestResponse restResponse = _updateTemplate(dBTemplate.RowID, dataTemplate);
            if (restResponse.P1Status.Value != 200)
            {
                return restResponse.P1Status;
            }
            var memoryStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(restResponse.ResponseText));
            Status restResponseObj = RestUtils.JSON.toObject(typeof(Status), memoryStream) as Status;
            return restResponseObj;
        }

        /// <summary>
        /// Sends a DELETE with no ContentType and no Data, so prepareRequest attaches no body.
        /// </summary>
        RestResponse _deleteTemplate(int rowID)
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/rest/v1/" + User + "/templates/" + rowID + "?password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Delete;
                restRequest.Accept = "application/json";
                RestResponse restResponse = executeRequest(restRequest);
                return restResponse;
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// Returns the non-200 status directly, or else the Status parsed from the response text.
        /// </summary>
        public Status deleteTemplate(P1Template dBTemplate)
        {
            RestResponse restResponse = _deleteTemplate(dBTemplate.RowID);
            if (restResponse.P1Status.Value != 200)
            {
                return restResponse.P1Status;
            }
            var memoryStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(restResponse.ResponseText));
            Status restResponseObj = RestUtils.JSON.toObject(typeof(Status), memoryStream) as Status;
            return restResponseObj;
        }

        /// <summary>
        /// Reads the whole file into memory and posts it as multipart form data. The credentials
        /// travel as form fields rather than in the query. The request goes to UploadService.Upload
        /// with the progress and completion handlers, not through executeRequest.
        /// </summary>
        RestResponse _uploadMessageFile(string fileNameAndPath, UploadProgressChangedEventHandler progessHandler
            , UploadDataCompletedEventHandler completedHandler)
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/service/v1/upload/save" + "?ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Post;
                restRequest.ContentType = "multipart/form-data";
                restRequest.Accept = "application/json";
                // Turns off Expect: 100-continue; prepareRequest copies this value onto the
                // request headers.
                restRequest.ExpectContinue = new Nullable<bool>(false);

                FileInfo fi = new FileInfo(fileNameAndPath);
                string fileName = fi.Name;
                byte[] fileContent = File.ReadAllBytes(fi.FullName);
                // The MIME type is looked up from the file name's extension.
                string mimeType = MimeMapping.GetMimeMapping(fileName);

                // Uses a fixed boundary string. The form holds the file as uploadfile under its
                // own name, followed by localtx, username and password as UTF-8 text parts.
                MultipartFormDataContent form = new MultipartFormDataContent("----MyMessage");

                var fileContentArray = new ByteArrayContent(fileContent);
                fileContentArray.Headers.Add("Content-Type", mimeType);
                form.Add(fileContentArray, "uploadfile", fileName);
                StringContent localtx = new StringContent("someValue", Encoding.UTF8, "text/plain");
                StringContent username = new StringContent(this.User, Encoding.UTF8, "text/plain");
                StringContent password = new StringContent(this.Password, Encoding.UTF8, "text/plain");

                form.Add(localtx, "localtx");
                form.Add(username, "username");
                form.Add(password, "password");
                restRequest.MultipartFormData = form;

                UploadService uploadService = new UploadService();
                uploadService.Upload(restRequest, progessHandler, completedHandler);
                // This 201 result is fixed and does not depend on anything Upload reports.
                return new RestResponse(201, "Accepted");
            }
            catch (System.Exception ex)
            {
                showException(ex, true);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// Returns only the status: 201 once Upload has been called, or the status built from an
        /// exception raised while preparing the upload.
        /// </summary>
        public Status uploadMessageFile(string filePath, UploadProgressChangedEventHandler progessHandler
            , UploadDataCompletedEventHandler completedHandler)
        {
            return _uploadMessageFile(filePath, progessHandler, completedHandler).P1Status;
        }

        RestResponse _sendMessage( BasicMessage basicMessage)
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                // The query string comes entirely from the message's ToUrlEncoded, and the form
                // body from ToFormEncoded.
                restRequest.Url = GetURL() + "/rest/v2/" + User + "/message?" +basicMessage.ToUrlEncoded();
                restRequest.Method = HttpMethod.Post;
                restRequest.ContentType = "application/x-www-form-urlencoded";
                restRequest.Accept = "application/json";
                string dataMsg = basicMessage.ToFormEncoded();
                restRequest.Data = dataMsg;
                log.Info("sendJSON = " + restRequest.Data);
                RestResponse restResponse = executeRequest(restRequest);
                restResponse.isOK();
                return restResponse;
            }
            catch (System.Exception ex)
            {
                showException(ex, false);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// Returns null when the message can be form-encoded. Otherwise it returns a MessageStatus
        /// with value "501" and the message's own encoding error description, so sendMessage stops
        /// before any network call.
        /// </summary>
        public MessageStatus isValid( BasicMessage basicMessage )
        {
            MessageStatus restResponseObj = null;
            if (basicMessage.ToFormEncoded() == null)
            {
                restResponseObj = new MessageStatus();
                restResponseObj.status = new StatusNode();
                restResponseObj.status.description = basicMessage.EncodingStatusDescription;
                restResponseObj.status.value = "501";
            }
            return restResponseObj;
        }

        public MessageStatus sendMessage(BasicMessage basicMessage)
        {
            MessageStatus restResponseObj = isValid(basicMessage);
            if (restResponseObj != null)
            {
                return restResponseObj;
            }
            RestResponse restResponse = _sendMessage(basicMessage);
            // When the response cannot be read as a MessageStatus, a status is built from the
            // response's status text and code, so sendMessage never returns null.
            restResponseObj = restResponse.getResponseObject(typeof(MessageStatus)) as MessageStatus;
            if (restResponseObj == null)
            {
                restResponseObj = new MessageStatus();
                restResponseObj.status = new StatusNode();
                restResponseObj.status.description = restResponse.StatusText;
                restResponseObj.status.value = ""+restResponse.StatusIntCode;
            }
            return restResponseObj;
        }

        /// <summary>
        /// Sends the message as a JSON body to the smartMessage endpoint with a PUT.
        /// </summary>
        RestResponse _sendPushMessage( TextMessage txtMessage)
        {
            try
            {
                if (!hasInternet())
                {
                    return new RestResponse(new Exception("No Internet Connection"));
                }
                RestRequest restRequest = new RestRequest();
                restRequest.Url = GetURL() + "/rest/v2/" + User + "/smartMessage?password=" + Uri.EscapeDataString(Password) + "&ts=" + GetCurrentMilli();
                restRequest.Method = HttpMethod.Put;
                restRequest.ContentType = "application/json";
                restRequest.Accept = "application/json";
                // toJSON runs on a pool thread while this thread blocks on Result, so the caller
                // still waits for the JSON.
                Task<String> task = Task.Run(() => txtMessage.toJSON());
                var sendJSON = task.Result;
                restRequest.Data = sendJSON;
                log.Info("sendJSON = " + sendJSON);
                RestResponse restResponse = executeRequest(restRequest);
                restResponse.isOK();
                return restResponse;
            }
            catch (System.Exception ex)
            {
                showException(ex, false);
                return new RestResponse(ex);
            }
        }

        /// <summary>
        /// Falls back to a Status built from the status text and code when the body does not parse,
        /// so the result is never null.
        /// </summary>
        public Status sendPushMessage(TextMessage txtMessage)
        {
            RestResponse restResponse = _sendPushMessage(txtMessage);
            Status restResponseObj = restResponse.getResponseObject(typeof(Status)) as Status;
            if (restResponseObj == null)
            {
                restResponseObj = new Status();
                restResponseObj.Description = restResponse.StatusText;
                restResponseObj.Value = restResponse.StatusIntCode;
            }

            return restResponseObj;
        }

        /// <summary>
        /// Runs UseHttpClient on a pool thread and blocks on Result, so its awaits need nothing
        /// from the blocked caller's synchronization context. Exceptions arrive as
        /// AggregateException and are wrapped in a RestResponse. Failures of the HTTP send itself
        /// arrive instead as a 502 response from UseHttpClient.
        /// </summary>
        RestResponse executeRequest(RestRequest restRequest)
        {
            RestResponse restResponse = null;
            try
            {
                restResponse = new RestResponse( Task.Run(() => UseHttpClient(restRequest)).Result);
            }
            catch (Exception e)
            {
                if (restResponse == null)
                {
                    restResponse = new RestResponse(e);
                }
                else
                {
                    restResponse.ResponseException = e;
                }
            }
            return restResponse;
        }
        /// <summary>
        /// Each call creates a new HttpClient that shares the static cookie container.
        /// prepareRequest runs outside the try, so a malformed URL or header throws to
        /// executeRequest. Anything thrown while sending or checking the status is caught and
        /// replaced by a new 502 Bad Gateway response that carries the exception message as its
        /// reason.
        /// </summary>
        protected internal async Task<HttpResponseMessage> UseHttpClient(RestRequest restRequest)
        {
            var client = new HttpClient(new HttpClientHandler
            {
                CookieContainer = cookies
            });
            var request = prepareRequest(restRequest);
            HttpResponseMessage response = null;
            try
            {
                string strRequest = restRequest.Url;
                if (strRequest.Contains("password="))
                {
                    // Every password value is masked, new_password's included.
                    string strRequestMask = strRequest;
                    // Masks each value after "password=" in the logged copy only; the URL that is
                    // sent stays unchanged. 9 is the length of "password=". Example:
                    // "?password=abc&new_password=xyz&ts=1" is logged as
                    // "?password=****&new_password=****&ts=1", and the second match is found
                    // inside new_password.
                    int indxAt = strRequestMask.IndexOf("password=");
                    while (indxAt != -1)
                    {
                        int indxNxtAt = strRequestMask.IndexOf("&", indxAt);
                        // A password value at the end of the URL is replaced together with
                        // everything after it.
                        if (indxNxtAt == -1)
                        {
                            strRequestMask = strRequestMask.Substring(0, indxAt+9)+"****";
                        }
                        else
                        {
                            strRequestMask = strRequestMask.Substring(0, indxAt + 9) 
                                           + "****" + strRequestMask.Substring(indxNxtAt);
                        }
                        // The search resumes at the start of the inserted mask, so the same
                        // occurrence is not found again.
                        indxAt = strRequestMask.IndexOf("password=", indxAt + 9);
                    }
                    log.Info("HTTPClient, Request:" + strRequestMask);
                }
                else
                {
                    log.Info("HTTPClient, Request:" + strRequest);
                }
                response = await client.SendAsync(request).ConfigureAwait(false);
                // Non-2xx statuses throw here and end in the catch below, so callers see 502 with
                // the exception message instead of the server's own code and body.
                response.EnsureSuccessStatusCode();
                if (response != null)
                {
                    // The body is read here only for logging; BaseRestResponse reads it again for
                    // 200 responses.
                    string responseText = await response.Content.ReadAsStringAsync();
                    log.Info("HTTPClient, Response:" + responseText);
                }
                log.Info("HTTPClient, Complete");
            }
            catch (System.Exception e)
            {
                log.Info("HTTPClient. Exception", e);
                //If not return, then the value is null later on. 
                response = new HttpResponseMessage();
                // The inner exception's message, when there is one, becomes the reason phrase that
                // callers see.
                if (e.InnerException != null)
                {
                    response.ReasonPhrase = e.InnerException.Message;
                }
                else
                {
                    response.ReasonPhrase = e.Message;
                }
                response.StatusCode = System.Net.HttpStatusCode.BadGateway;
            }
            log.Info("HttpClient done [" + response.StatusCode + "] : " + response.ReasonPhrase );
            return response;
        }

        System.Uri processUri(String url, String port)
        {
            if (port == null)
            {
                return new Uri(url);
            }

            System.UriBuilder ub = new UriBuilder();
            // Any URL that does not start with https, in any letter case, is treated as http.
            if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ub.Scheme = "https";
            }
            else
            {
                ub.Scheme = "http";
            }
            string host = null, path = null, query = null;
            int indexCounter = -1;
            if (ub.Scheme.Equals("https"))
            {
                indexCounter = url.IndexOf("/", 8);
                if (indexCounter == -1)
                {
                    indexCounter = url.Length;
                }
                host = url.Substring(8, indexCounter - 8);
            }
            else
            {
                indexCounter = url.IndexOf("/", 7);
                if (indexCounter == -1)
                {
                    indexCounter = url.Length;
                }
                host = url.Substring(7, indexCounter - 7);
            }
            // The path runs from the end of the host to "?"; a URL without "?" gets no query.
            int queryIndex = url.IndexOf("?");
            if (queryIndex != -1)
            {
                path = url.Substring(indexCounter, queryIndex - indexCounter);
                query = url.Substring(1 + queryIndex);
            }
            else
            {
                path = url.Substring(indexCounter);
            }
            ub.Host = host;
            ub.Port = short.Parse(port);
            ub.Path = path;
            ub.Query = query;
            log.Info("PROCESSED URL = "+ub.ToString());
            return ub.Uri;
        }

        /// <summary>
        /// Copies a RestRequest into an HttpRequestMessage: the method, the URI with an optional
        /// port, Expect-Continue, Accept, the body and any extra headers.
        /// </summary>
        protected internal HttpRequestMessage prepareRequest(RestRequest restRequest)
        {
            HttpRequestMessage request = new HttpRequestMessage();
            request.Method = restRequest.Method;
            string port = null;
            if (restRequest.Port.HasValue)
            {
                port = ""+restRequest.Port.Value;
            }
            request.RequestUri = processUri(restRequest.Url, port);
            if (restRequest.ExpectContinue.HasValue)
            {
                request.Headers.ExpectContinue = new Nullable<bool>(restRequest.ExpectContinue.Value);
            }
            if (restRequest.Accept != null)
            {
                request.Headers.Add("accept", restRequest.Accept);
            }
            if (restRequest.ContentType != null)
            {
                // Multipart requests use the prepared form as the body. Any other content type
                // sends Data as UTF-8 text of that type, so Data must not be null there, since
                // StringContent rejects null.
                if (restRequest.ContentType.Equals("multipart/form-data"))
                {
                    request.Content = restRequest.MultipartFormData;
                }
                else
                {
                    request.Content = new StringContent(restRequest.Data, Encoding.UTF8, restRequest.ContentType);
                }
            }
            else
            if (restRequest.Data != null)
            {
                // Data given without a content type is sent as text/plain.
                request.Content = new StringContent(restRequest.Data, Encoding.UTF8, "text/plain");
            }
            
            // Extra headers are added to the request headers, where HttpRequestHeaders.Add rejects
            // content headers such as Content-Type.
            foreach (string key in restRequest.Headers.Keys)
            {
                string value = restRequest.Headers[key];
                request.Headers.Add(key, value);
            }
            return request;
        }

        /// <summary>
        /// Returns milliseconds since the Unix epoch in UTC as a double, so the ts value can carry
        /// a fraction, e.g. 1234.5.
        /// </summary>
        public static double GetCurrentMilli()
        {
            DateTime Jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan javaSpan = DateTime.UtcNow - Jan1970;
            return javaSpan.TotalMilliseconds;
        }
    }
}
