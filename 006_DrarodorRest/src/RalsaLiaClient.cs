/*
 * Wraps a REST service for the account, its permitted mobile numbers, its message templates,
 * outbound messages and its contacts, each call building a RestSharp request against the shared
 * Client from RestClientBase. Every request after login carries the stored Username as the
 * {user_name} URL segment and Password as a query value, plus a ts tick count. Template and
 * messaging writes go through a public wrapper that calls a private worker, and that worker
 * returns a status object instead of throwing. Two list responses are patched as text before
 * deserialization so that a single object becomes a one-element array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

using RestSharp;

using Drarodor.Rest.Entity;
using Drarodor.Rest.Result;

using DaltaLia.Rest.Util;

namespace Drarodor.Rest
{
    /// <summary>
    /// All calls share the credentials given to the base constructor, apart from DoLogin and
    /// changePassword, which take their own.
    /// </summary>
    public class RalsaLiaClient : RestClientBase
    {
        public RalsaLiaClient(string username, string password) : base(username, password)
        {
        }

        #region "Account Methods"

        /// <summary>
        /// Authenticate credentials for RALSALIA connectivity.
        /// </summary>
        public RalsaLiaAccount DoLogin(string username, string password, string service = "EXCEL")
        {
            RestClient client = this.Client;

            // The username and password come from the arguments, not from the stored Username and
            // Password, so this can check credentials other than the client's own.
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/v1/{user_name}";
            request.AddParameter("user_name", username, ParameterType.UrlSegment);
            request.AddParameter("password", password, ParameterType.QueryString);
            request.AddParameter("service", service, ParameterType.QueryString);
            // DateTime.Now.Ticks differs on each call, so every request URL is distinct; the
            // no-cache header below goes with it.
            request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);

            request.AddHeader("Accept", "application/json");
            request.AddHeader("Cache-Control", "no-cache");

            // Execute deserializes the JSON body into RalsaLiaAccount; nothing here checks the
            // status code, so a failed login returns whatever Data holds, which can be null.
            IRestResponse<RalsaLiaAccount> response = client.Execute<RalsaLiaAccount>(request);
            logRequest(response, "DoLogin");

            RalsaLiaAccount account = response.Data;

            return account;
        }

        /// <summary>
        /// Change login password of the authenticated account.
        /// </summary>
        public bool changePassword(string username, string password, string new_password)
        {
            RestClient client = this.Client;

            // The old and new passwords are both sent as query values on a GET request.
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/v2/{user_name}/password";

            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("accept", "application/json");
            request.AddParameter("user_name", username, ParameterType.UrlSegment);
            request.AddParameter("password", password, ParameterType.QueryString);
            request.AddParameter("new_password", new_password, ParameterType.QueryString);
            request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);

            IRestResponse response = client.Execute(request);
            logRequest(response, "changePassword");

            // Success means HTTP 200 only; any other status, including other 2xx codes, gives
            // false, and the body is ignored.
            if (response.StatusCode == HttpStatusCode.OK)
                return true;
            else
                return false;
        }

        #endregion

        #region "Messaging"

        /// <summary>
        /// GET MOBILE NUMBER : List of mobile numbers permitted for a user for sending the message.
        /// </summary>
        public P1Msisdns GetMsisdns()
        {
            RestClient client = this.Client;

            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/v2/{user_name}/msisdn";

            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("accept", "application/json");
            // Uses the stored credentials, so it acts for the account the client was built with.
            request.AddParameter("user_name", this.Username, ParameterType.UrlSegment);
            request.AddParameter("password", this.Password, ParameterType.QueryString);
            request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);

            // The typed Data is not used; the raw Content is rewritten and deserialized again
            // below.
            IRestResponse<P1Msisdns> response = client.Execute<P1Msisdns>(request);
            logRequest(response, "GetMsisdns");

            //------------------------------------------ BUG FIXED FOR SELECT NUMBER
            string json = response.Content;
            // A single number can come back as an object under Msisdn rather than an array, so the
            // text is rewritten into array form before parsing.
            string mercy = "{\"Msisdn\":{";
            int count = json.IndexOf(mercy);
            if (count != -1)
            {
                // Replace changes every occurrence. Example: {"Msisdn":{"n":1}} becomes
                // {"Msisdn":[{"n":1}}, the cut at the last brace gives {"Msisdn":[{"n":1}, and
                // appending ]} gives {"Msisdn":[{"n":1}]}.
                json = json.Replace(mercy, "{\"Msisdn\":[{");
                // The cut drops the last closing brace, assumed to close the outer object, which
                // the appended ]} then replaces along with the array end.
                int end = json.LastIndexOf("}");
                json = json.Substring(0, end);
                json += "]}";
            }

            // The patched string goes to the parser as UTF-16 bytes in a memory stream; the as
            // cast yields null if the result is not a P1Msisdns.
            object o = RestUtils.JSON.toObject(typeof(P1Msisdns), new MemoryStream(Encoding.Unicode.GetBytes(json)));
            P1Msisdns msisdns = o as P1Msisdns;

            return msisdns;
        }

        #endregion

        #region "Templates"

        /// <summary>
        /// Fetches the account's template list with the same single-object-to-array patch as
        /// GetMsisdns, here keyed on template.
        /// </summary>
        public P1Templates GetTemplates()
        {
            RestClient client = this.Client;

            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/v1/{user_name}/templates";

            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("accept", "application/json");
            request.AddParameter("user_name", this.Username, ParameterType.UrlSegment);
            request.AddParameter("password", this.Password, ParameterType.QueryString);
            request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);

            IRestResponse<P1Templates> response = client.Execute<P1Templates>(request);
            logRequest(response, "GetTemplates");

            //------------------------------------------ BUG FIXED FOR TEMPLATE CONTROL
            string json = response.Content;
            // Example: {"template":{"id":3}} becomes {"template":[{"id":3}]} after the replace,
            // cut and append steps.
            string mercy = "{\"template\":{";
            int count = json.IndexOf(mercy);
            if (count != -1)
            {
                json = json.Replace(mercy, "{\"template\":[{");
                int end = json.LastIndexOf("}");
                json = json.Substring(0, end);
                json += "]}";
            }

            // Parsed from the patched text rather than response.Data, so the patch takes effect.
            object o = RestUtils.JSON.toObject(typeof(P1Templates), new MemoryStream(Encoding.Unicode.GetBytes(json)));
            P1Templates dbTemplates = o as P1Templates;
            return dbTemplates;
        }

        /// <summary>
        /// Sends the same template-list request as GetTemplates and reports only the HTTP status
        /// description, such as "OK"; the response is not logged.
        /// </summary>
        public string ConnectDatabase()
        {
            //..........Json response bug fixing on templates list
            RestClient client = this.Client;
            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/v1/{user_name}/templates";
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("accept", "application/json");
            request.AddParameter("user_name", this.Username, ParameterType.UrlSegment);
            request.AddParameter("password", this.Password, ParameterType.QueryString);
            request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);
            IRestResponse<P1Templates> response = client.Execute<P1Templates>(request);
            string json = response.Content;
            string mercy = "{\"template\":{";
            int count = json.IndexOf(mercy);
            if (count != -1)
            {
                json = json.Replace(mercy, "{\"template\":[{");
                int end = json.LastIndexOf("}");
                json = json.Substring(0, end);
                json += "]}";
            }
            // Only the status description is returned to the caller.
            return response.StatusDescription;
        }

        /// <summary>
        /// Creates a template by PUT to the collection path; every outcome is returned as a
        /// RestIDStatus instead of an exception.
        /// </summary>
        private RestIDStatus _saveTemplate(Template dataTemplate)
        {
            RestIDStatus restIDStatus = new RestIDStatus();

            try
            {
                // With no connection it returns 502 Bad Gateway and never builds a request.
                if (!hasInternet("_saveTemplate"))
                {
                    restIDStatus.Value = (int)HttpStatusCode.BadGateway;
                    restIDStatus.Description = "Bad Gateway";
                    return restIDStatus;
                }

                RestClient client = this.Client;

                RestRequest request = new RestRequest(Method.PUT);
                request.Resource = "/v1/{user_name}/templates";

                request.AddHeader("cache-control", "no-cache");
                request.AddHeader("accept", "application/json");
                request.AddHeader("content-type", "application/x-www-form-urlencoded");
                request.AddParameter("user_name", Username, ParameterType.UrlSegment);
                request.AddParameter("password", Password, ParameterType.QueryString);
                request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);

                // The template is form-encoded by RestUtils.FORM and sent as the raw body under
                // the urlencoded content type.
                string str = RestUtils.FORM.toFORM(dataTemplate, false);
                request.AddParameter("application/x-www-form-urlencoded", str, ParameterType.RequestBody);

                IRestResponse<RestIDStatus> response = client.Execute<RestIDStatus>(request);
                logRequest(response, "_saveTemplate");

                // Returns the deserialized body as is, so a body that does not parse into
                // RestIDStatus gives the caller null.
                restIDStatus = response.Data;
                return restIDStatus;
            }
            catch (Exception e)
            {
                // Any exception while building or sending becomes 400 Bad Request on the fresh
                // status object.
                logException(e, true, "_saveTemplate");

                restIDStatus.Value = (int)HttpStatusCode.BadRequest;
                restIDStatus.Description = "Bad Request";
                return restIDStatus;
            }
        }

        /// <summary>
        /// Routes on id: zero or any positive id is treated as an existing row and updated, and
        /// only a negative id creates a new template.
        /// </summary>
        public RestIDStatus saveTemplate(Template dBTemplate)
        {
            if (dBTemplate.id >= 0)
                return updateTemplate(dBTemplate);

            RestIDStatus restIDStatus = _saveTemplate(dBTemplate);
            return restIDStatus;
        }

        /// <summary>
        /// Updates the row named by dbTemplate.id using the same form body as creation; this
        /// request carries no ts value.
        /// </summary>
        private RestIDStatus _updateTemplate(Template dbTemplate)
        {
            RestIDStatus restIDStatus = new RestIDStatus();

            try
            {
                if (!hasInternet("_updateTemplate"))
                {
                    restIDStatus.Value = (int)HttpStatusCode.BadGateway;
                    restIDStatus.Description = "Bad Gateway";
                    return restIDStatus;
                }

                RestClient client = this.Client;
                RestRequest request = new RestRequest(Method.PUT);
                request.Resource = "/v1/{user_name}/templates/{row_id}";

                request.AddHeader("cache-control", "no-cache");
                request.AddHeader("accept", "application/json");
                request.AddHeader("content-type", "application/x-www-form-urlencoded");
                request.AddParameter("user_name", Username, ParameterType.UrlSegment);
                request.AddParameter("password", Password, ParameterType.QueryString);
                // The id fills {row_id}, so the row addressed in the URL is the one the template
                // itself names.
                request.AddParameter("row_id", dbTemplate.id, ParameterType.UrlSegment);

                string str = RestUtils.FORM.toFORM(dbTemplate, false);
                request.AddParameter("application/x-www-form-urlencoded", str, ParameterType.RequestBody);

                IRestResponse<RestIDStatus> response = client.Execute<RestIDStatus>(request);
                logRequest(response, "_updateTemplate");

                restIDStatus = response.Data;
                return restIDStatus;
            }
            catch (Exception e)
            {
                logException(e, true, "_updateTemplate");

                restIDStatus.Value = (int)HttpStatusCode.BadRequest;
                restIDStatus.Description = "Bad Request";
                return restIDStatus;
            }
        }

        /// <summary>
        /// Thin public entry point; no id check is done here, so saveTemplate is where negative ids
        /// are turned away.
        /// </summary>
        public RestIDStatus updateTemplate(Template dBTemplate)
        {
            RestIDStatus restIDStatus = _updateTemplate(dBTemplate);
            return restIDStatus;
        }

        /// <summary>
        /// Deletes one template row by id, with the same no-connection (502) and exception (400)
        /// results as the other template calls.
        /// </summary>
        private RestStatus _deleteTemplate(int rowID)
        {
            RestStatus restIDStatus = new RestStatus();

            try
            {
                if (!hasInternet("_deleteTemplate"))
                {
                    restIDStatus.Value = (int)HttpStatusCode.BadGateway;
                    restIDStatus.Description = "Bad Gateway";
                    return restIDStatus;
                }

                RestClient client = this.Client;
                RestRequest request = new RestRequest(Method.DELETE);
                request.Resource = "/v1/{user_name}/templates/{row_id}";

                request.AddHeader("cache-control", "no-cache");
                request.AddHeader("accept", "application/json");
                request.AddHeader("content-type", "application/x-www-form-urlencoded");
                request.AddParameter("user_name", Username, ParameterType.UrlSegment);
                request.AddParameter("password", Password, ParameterType.QueryString);
                request.AddParameter("row_id", rowID, ParameterType.UrlSegment);

                // Only the status is read back; no body is sent, despite the content-type header.
                IRestResponse<RestStatus> response = client.Execute<RestStatus>(request);
                logRequest(response, "_deleteTemplate");

                restIDStatus = response.Data;
                return restIDStatus;
            }
            catch (Exception e)
            {
                logException(e, true, "_deleteTemplate");

                restIDStatus.Value = (int)HttpStatusCode.BadRequest;
                restIDStatus.Description = "Bad Request";
                return restIDStatus;
            }
        }

        /// <summary>
        /// Only the template's id is used.
        /// </summary>
        public RestStatus deleteTemplate(Template dBTemplate)
        {
            RestStatus restIDStatus = _deleteTemplate(dBTemplate.id);
            return restIDStatus;
        }

        #endregion

        #region "Send Messages"

        /// <summary>
        /// Posts one message as form fields; the result always has a status object attached up
        /// front, so early returns still carry a code.
        /// </summary>
        private MessageRestStatus _sendMessage(P1BasicMessage basicMessage)
        {
            MessageRestStatus messageRestStatus = new MessageRestStatus();
            RestStatus restStatus = new RestStatus();

            // restStatus is the object that the 502 and 400 branches below fill in, which is why
            // it is attached before the try.
            messageRestStatus.status = restStatus;

            try
            {
                if (!hasInternet("_sendMessage"))
                {
                    restStatus.Value = (int)HttpStatusCode.BadGateway;
                    restStatus.Description = "Bad Gateway";
                    return messageRestStatus;
                }

                RestClient client = this.Client;

                RestRequest request = new RestRequest(Method.POST);
                request.Resource = "/v2/{user_name}/message";

                request.AddHeader("cache-control", "no-cache");
                request.AddHeader("accept", "application/json");
                request.AddHeader("content-type", "application/x-www-form-urlencoded");
                request.AddParameter("user_name", Username, ParameterType.UrlSegment);
                request.AddParameter("password", Password, ParameterType.QueryString);
                request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);

                // The message supplies its fields as a dictionary whose values are either single
                // strings or string lists.
                var dictionary = basicMessage.ToFormDictionary();

                foreach (var pair in dictionary)
                {
                    if (pair.Value is string)
                    {
                        // With no parameter type given, RestSharp sends these as form fields in
                        // the POST body.
                        request.AddParameter(pair.Key, pair.Value);
                    }
                    else if (pair.Value is List<string>)
                    {
                        // A list becomes repeated fields under one key, so a key holding two
                        // recipients is sent twice, once per value; values of any other type are
                        // skipped.
                        List<string> stringList = pair.Value as List<string>;
                        foreach (string str in stringList)
                        {
                            request.AddParameter(pair.Key, str);
                        }
                    }
                }

                IRestResponse<MessageRestStatus> response = client.Execute<MessageRestStatus>(request);
                logRequest(response, "_sendMessage");

                // The deserialized body replaces the locally built result, and both status
                // branches return it unchanged.
                messageRestStatus = response.Data;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return messageRestStatus;
                }
                else
                {
                    return messageRestStatus;
                }
            }
            catch (Exception exp)
            {
                // Logged with false where the template calls pass true; the 400 code is written
                // into restStatus.
                logException(exp, false, "_sendMessage");

                restStatus.Value = (int)HttpStatusCode.BadRequest;
                restStatus.Description = "Bad Request";
                return messageRestStatus;
            }
        }

        /// <summary>
        /// Validates first and sends only when validation passes, so a message that fails to encode
        /// never reaches the network.
        /// </summary>
        public MessageRestStatus sendMessage(P1BasicMessage basicMessage)
        {
            MessageRestStatus messageRestStatus = null;

            RestStatus isValidResult = isValid(basicMessage);
            // isValid returns null for a valid message, so a non-null result here means failure
            // and is wrapped as the message status.
            if (isValidResult != null)
            {
                messageRestStatus = new MessageRestStatus();
                messageRestStatus.status = isValidResult;
                return messageRestStatus;
            }

            messageRestStatus = _sendMessage(basicMessage);
            return messageRestStatus;
        }

        /// <summary>
        /// Returns null when the message can be form-encoded and a 400 status otherwise; the
        /// encoded text is used only as this check.
        /// </summary>
        public RestStatus isValid(P1BasicMessage basicMessage)
        {
            RestStatus restStatus = new RestStatus();

            string form = basicMessage.ToFormEncoded();
            if (form == null)
            {
                // The message keeps its own reason for failing to encode, and that reason becomes
                // the description.
                restStatus.Description = basicMessage.EncodingStatusDescription;
                restStatus.Value = (int)HttpStatusCode.BadRequest;
                return restStatus;
            }

            return null;
        }

        #endregion

        #region "Contacts"

        /// <summary>
        /// Pages through the default contact folder 100 at a time and collects every page into one
        /// list.
        /// </summary>
        public List<RalsaLiaContact> GetAllContacts()
        {
            List<RalsaLiaContact> result = new List<RalsaLiaContact>();
            try
            {
                bool hasMore = true;
                int startIndex = 0;
                int batchSize = 100;
                while (hasMore)
                {
                    // Each loop asks for the next window: startIndex 0, then 100, then 200, and so
                    // on, whatever size the previous page had.
                    GetContactsResult contactsResult = GetContacts(startIndex, batchSize);
                    bool isSuccess = contactsResult.IsSuccess();
                    // On a failed page the contacts gathered so far are returned, with no error
                    // reported to the caller.
                    if (!isSuccess)
                        return result;

                    RalsaLiaContacts restContacts = contactsResult.Contacts;
                    startIndex += batchSize;

                    if (restContacts != null)
                    {
                        result.AddRange(restContacts.ContactList);
                        // Paging stops when the server's HasMore flag is false or a page comes
                        // back without contacts.
                        hasMore = restContacts.HasMore;
                    }
                    else
                        hasMore = false;
                }
                return result;
            }
            catch (Exception exp)
            {
                // An exception also returns the partial list rather than rethrowing.
                logException(exp, true, "GetAllContacts");
                return result;
            }
        }

        /// <summary>
        /// Get contacts from default folder.
        /// </summary>
        public GetContactsResult GetContacts(int startIndex, int batchSize)
        {
            // Fetches one page of the default folder; startIndex and batchSize pass straight
            // through as query values.
            RestClient client = this.Client;

            RestRequest request = new RestRequest(Method.GET);
            request.Resource = "/v1/{user_name}/contact/folder";
            request.AddParameter("user_name", this.Username, ParameterType.UrlSegment);
            request.AddParameter("password", this.Password, ParameterType.QueryString);
            request.AddParameter("startIndex", startIndex, ParameterType.QueryString);
            request.AddParameter("batchSize", batchSize, ParameterType.QueryString);
            request.AddParameter("ts", DateTime.Now.Ticks, ParameterType.QueryString);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Cache-Control", "no-cache");

            IRestResponse<RalsaLiaContacts> response = client.Execute<RalsaLiaContacts>(request);
            logRequest(response, "GetContacts");

            RalsaLiaContacts contacts = response.Data;
            GetContactsResult getContactsResult = new GetContactsResult();
            getContactsResult.Contacts = contacts;
            // A body that does not deserialize marks the result failed; Success is not set here
            // when data arrives.
            if (contacts == null)
            {
                getContactsResult.Success = false;
                // The error reads like "NotFound : Not Found", the status enum name then the
                // description.
                getContactsResult.Error = response.StatusCode + " : " + response.StatusDescription;
            }
            return getContactsResult;
        }

        #endregion

    }
}
