// Part of the messaging gateway stand-in (see Program.cs): the HTTP server. It serves the routes
// that Drarodor.Rest.RalsaLiaClient calls, under /rest, from the accounts in memory. Usable
// in-process: new GatewayServer(port, data).Start(), then read Messages, and Stop().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Gateway
{
    public class GatewayServer : IDisposable
    {
        private enum Route
        {
            None,
            Login,
            Password,
            Msisdn,
            Templates,
            TemplateSave,
            TemplateDelete,
            Message,
            Contacts
        }

        private class Reply
        {
            public Reply(int status, JObject body)
            {
                Status = status;
                Body = body;
            }

            public int Status { get; private set; }
            public JObject Body { get; private set; }
        }

        private readonly object sync = new object();
        private readonly GatewayData data;
        private readonly List<AcceptedMessage> messages = new List<AcceptedMessage>();
        private long nextTransactionID = 1001;
        private int nextTemplateID = 1;
        private HttpListener listener;
        private Thread listenThread;

        /// <summary>
        /// Serves the sample accounts (gateway-data.json beside the program, which a project that
        /// references Gateway.csproj gets in its own output). Port 0 picks a free loopback port.
        /// </summary>
        public GatewayServer(int port) : this(port, GatewayData.Load(GatewayData.SampleFile))
        {
        }

        /// <summary>
        /// Serves the accounts of the data file. Port 0 picks a free loopback port.
        /// </summary>
        public GatewayServer(int port, string dataFile) : this(port, GatewayData.Load(dataFile))
        {
        }

        /// <summary>
        /// Serves the given accounts, which the server then changes (templates, passwords).
        /// Port 0 picks a free loopback port.
        /// </summary>
        public GatewayServer(int port, GatewayData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            this.data = data;
            Port = port == 0 ? FreePort() : port;
            Output = Console.Out;
            foreach (GatewayAccount account in data.Accounts)
            {
                foreach (GatewayTemplate template in account.Templates)
                {
                    nextTemplateID = Math.Max(nextTemplateID, template.Id + 1);
                }
            }
        }

        public int Port { get; private set; }

        /// <summary>
        /// The value for the add-in's ACTIVE_CONNECTION setting, e.g. http://127.0.0.1:18080
        /// (the client appends "/rest").
        /// </summary>
        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        /// <summary>
        /// Where the one-line reports go (a line per recipient of each accepted message, and
        /// template and password changes); Console.Out by default, null for none.
        /// </summary>
        public TextWriter Output { get; set; }

        /// <summary>
        /// A copy of the messages accepted so far, oldest first.
        /// </summary>
        public IList<AcceptedMessage> Messages
        {
            get
            {
                lock (sync)
                {
                    return new List<AcceptedMessage>(messages);
                }
            }
        }

        public void Start()
        {
            if (listener != null)
            {
                return;
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            listenThread = new Thread(Listen);
            listenThread.IsBackground = true;
            listenThread.Name = "Gateway " + Port;
            listenThread.Start();
        }

        public void Stop()
        {
            HttpListener stopping = listener;
            if (stopping == null)
            {
                return;
            }
            listener = null;
            try
            {
                stopping.Stop();
                stopping.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            listenThread.Join(2000);
            listenThread = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// A loopback port that was free a moment ago.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Listen()
        {
            HttpListener current = listener;
            while (current != null && current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    // Stop() ends GetContext with an exception.
                    break;
                }
                ThreadPool.QueueUserWorkItem(state => Handle((HttpListenerContext)state), context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            Reply reply;
            Route route = Route.None;
            try
            {
                reply = Dispatch(context.Request, ref route);
            }
            catch (Exception e)
            {
                reply = Error(route, 500, "Internal error: " + e.Message);
            }
            try
            {
                // Compact, keys in the order added, every character outside ASCII escaped.
                JsonSerializerSettings settings = new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii };
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply.Body, settings));
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to tell it.
            }
        }

        private Reply Dispatch(HttpListenerRequest request, ref Route route)
        {
            string raw = request.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string path = q < 0 ? raw : raw.Substring(0, q);
            Dictionary<string, List<string>> query = ParseForm(q < 0 ? "" : raw.Substring(q + 1));
            List<string> segments = new List<string>();
            foreach (string segment in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                segments.Add(Uri.UnescapeDataString(segment));
            }
            string method = request.HttpMethod.ToUpperInvariant();

            if (segments.Count == 0 || (segments.Count == 1 && segments[0] == "rest"))
            {
                return Status(200, "DraroDor messaging gateway stand-in");
            }
            if (segments[0] != "rest" || segments.Count < 3)
            {
                return Error(route, 404, "Not found: " + method + " " + path);
            }
            string version = segments[1];
            string userName = segments[2];
            string tail = string.Join("/", segments.GetRange(3, segments.Count - 3));
            string templateID = null;
            bool methodOK;
            if (tail == "" && (version == "v1" || version == "v2"))
            {
                route = Route.Login;
                methodOK = method == "GET";
            }
            else if (tail == "password" && version == "v2")
            {
                route = Route.Password;
                methodOK = method == "GET" || method == "POST";
            }
            else if (tail == "msisdn" && version == "v2")
            {
                route = Route.Msisdn;
                methodOK = method == "GET";
            }
            else if (tail == "templates" && version == "v1")
            {
                route = method == "PUT" ? Route.TemplateSave : Route.Templates;
                methodOK = method == "GET" || method == "PUT";
            }
            else if (tail.StartsWith("templates/", StringComparison.Ordinal) && tail.IndexOf('/', 10) < 0 && version == "v1")
            {
                templateID = tail.Substring(10);
                route = method == "DELETE" ? Route.TemplateDelete : Route.TemplateSave;
                methodOK = method == "PUT" || method == "DELETE";
            }
            else if (tail == "message" && version == "v2")
            {
                route = Route.Message;
                methodOK = method == "POST";
            }
            else if (tail == "contact/folder" && version == "v1")
            {
                route = Route.Contacts;
                methodOK = method == "GET";
            }
            else
            {
                return Error(route, 404, "Not found: " + method + " " + path);
            }
            if (!methodOK)
            {
                return Error(route, 405, "Method not allowed: " + method + " " + path);
            }

            string body = "";
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
            }
            Dictionary<string, List<string>> form = ParseForm(body);

            lock (sync)
            {
                GatewayAccount account = FindAccount(userName);
                if (account == null || account.Password != First(query, "password"))
                {
                    return Error(route, 401, "Invalid username or password");
                }
                switch (route)
                {
                    case Route.Login:
                        return Login(account);
                    case Route.Password:
                        return ChangePassword(account, First(query, "new_password") ?? First(form, "new_password"));
                    case Route.Msisdn:
                        return ListMsisdns(account);
                    case Route.Templates:
                        return ListTemplates(account);
                    case Route.TemplateSave:
                        return SaveTemplate(account, templateID, form);
                    case Route.TemplateDelete:
                        return DeleteTemplate(account, templateID);
                    case Route.Message:
                        return AcceptMessage(account, form);
                    default:
                        return ListContacts(account, query);
                }
            }
        }

        private Reply Login(GatewayAccount account)
        {
            JObject body = new JObject();
            body.Add("accountID", account.AccountID);
            body.Add("username", account.UserName);
            body.Add("status", StatusObject(200, "OK"));
            return new Reply(200, body);
        }

        private Reply ChangePassword(GatewayAccount account, string newPassword)
        {
            if (string.IsNullOrEmpty(newPassword))
            {
                return Error(Route.Password, 400, "Missing parameter [new_password]");
            }
            account.Password = newPassword;
            Report("password changed for " + account.UserName);
            return Status(200, "Password changed");
        }

        private Reply ListMsisdns(GatewayAccount account)
        {
            JArray list = new JArray();
            foreach (GatewayMsisdn msisdn in account.Msisdns)
            {
                // Keys in the order DataContractJsonSerializer writes them (alphabetical).
                JObject item = new JObject();
                item.Add("keyword", msisdn.Keyword);
                item.Add("msisdn", msisdn.Msisdn);
                list.Add(item);
            }
            JObject body = new JObject();
            body.Add("Msisdn", list);
            return new Reply(200, body);
        }

        private Reply ListTemplates(GatewayAccount account)
        {
            List<GatewayTemplate> sorted = new List<GatewayTemplate>(account.Templates);
            sorted.Sort((a, b) => a.Id.CompareTo(b.Id));
            JArray list = new JArray();
            foreach (GatewayTemplate template in sorted)
            {
                JObject item = new JObject();
                item.Add("description", template.Description);
                item.Add("id", template.Id);
                item.Add("text", template.Text);
                list.Add(item);
            }
            JObject body = new JObject();
            body.Add("template", list);
            return new Reply(200, body);
        }

        /// <summary>
        /// Updates the template whose id (from the path, else the body) is positive and known;
        /// otherwise creates one under a new id. A new template comes as PUT /templates/0.
        /// </summary>
        private Reply SaveTemplate(GatewayAccount account, string pathID, Dictionary<string, List<string>> form)
        {
            string idText = pathID ?? First(form, "id");
            int id = -1;
            if (idText != null && !int.TryParse(idText, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                return Error(Route.TemplateSave, 400, "Bad template id [" + idText + "]");
            }
            string text = First(form, "text");
            if (string.IsNullOrWhiteSpace(text))
            {
                return Error(Route.TemplateSave, 400, "Missing parameter [text]");
            }
            string description = First(form, "description") ?? "";
            GatewayTemplate template = id > 0 ? account.Templates.Find(t => t.Id == id) : null;
            string done = "Updated";
            if (template == null)
            {
                template = new GatewayTemplate { Id = nextTemplateID++ };
                account.Templates.Add(template);
                done = "Created";
            }
            template.Description = description;
            template.Text = text;
            Report("template " + template.Id + " " + done.ToLowerInvariant() + " for " + account.UserName + ": " + OneLine(description));

            JObject body = StatusObject(200, done);
            body.Add("@r_id", template.Id);
            return new Reply(200, body);
        }

        private Reply DeleteTemplate(GatewayAccount account, string pathID)
        {
            int id;
            if (!int.TryParse(pathID, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
            {
                return Error(Route.TemplateDelete, 400, "Bad template id [" + pathID + "]");
            }
            GatewayTemplate template = account.Templates.Find(t => t.Id == id);
            if (template == null)
            {
                return Error(Route.TemplateDelete, 404, "Template " + id + " not found");
            }
            account.Templates.Remove(template);
            Report("template " + id + " deleted for " + account.UserName);
            return Status(200, "Deleted");
        }

        /// <summary>
        /// Accepts one message for all its recipients. RalsaLiaClient URL-encodes message and
        /// deliverytime before RestSharp form-encodes them, so they are decoded twice.
        /// </summary>
        private Reply AcceptMessage(GatewayAccount account, Dictionary<string, List<string>> form)
        {
            string text = First(form, "message");
            string deliveryTime = First(form, "deliverytime");
            text = text == null ? null : WebUtility.UrlDecode(text);
            deliveryTime = deliveryTime == null ? null : WebUtility.UrlDecode(deliveryTime);
            if (string.IsNullOrWhiteSpace(text))
            {
                return Error(Route.Message, 400, "Missing parameter [message]");
            }
            List<string> to = new List<string>();
            List<string> given;
            if (form.TryGetValue("to", out given))
            {
                foreach (string address in given)
                {
                    if (!string.IsNullOrWhiteSpace(address))
                    {
                        to.Add(address.Trim());
                    }
                }
            }
            if (to.Count == 0)
            {
                return Error(Route.Message, 400, "Missing parameter [to]");
            }

            AcceptedMessage message = new AcceptedMessage();
            message.UserName = account.UserName;
            message.Sender = First(form, "from");
            if (string.IsNullOrWhiteSpace(message.Sender))
            {
                message.Sender = account.Msisdns.Count > 0 ? account.Msisdns[0].Msisdn : account.UserName;
            }
            message.LocalTransactionID = First(form, "tx_id");
            message.Text = text;
            message.DeliveryTime = string.IsNullOrWhiteSpace(deliveryTime) ? null : deliveryTime;
            int accepted = 0;
            foreach (string address in to)
            {
                RecipientStatus status = new RecipientStatus { Address = address };
                if (IsAddress(address))
                {
                    status.Status = 201;
                    status.Description = "Accepted";
                    accepted++;
                }
                else
                {
                    status.Status = 400;
                    status.Description = "Invalid recipient";
                }
                message.Recipients.Add(status);
            }
            if (accepted == 0)
            {
                return Error(Route.Message, 400, "No valid recipient");
            }
            message.TransactionID = nextTransactionID++;
            messages.Add(message);
            foreach (RecipientStatus recipient in message.Recipients)
            {
                Report("message " + message.TransactionID + " from " + message.Sender + " to " + recipient.Address
                    + " [" + recipient.Status + " " + recipient.Description + "]"
                    + (message.DeliveryTime == null ? "" : " at " + message.DeliveryTime) + ": " + OneLine(message.Text));
            }

            string description = accepted == to.Count ? "Accepted" : "Accepted for " + accepted + " of " + to.Count + " recipients";
            JObject body = new JObject();
            body.Add("@transactionID", message.TransactionID);
            body.Add("status", StatusObject(201, description));
            return new Reply(200, body);
        }

        /// <summary>
        /// One page of the account's contact folder, flat (no wrapper), with ContactDetails always
        /// an array. The client reads "more" as @totalRecords &gt; @startIndex + @batchSize.
        /// </summary>
        private Reply ListContacts(GatewayAccount account, Dictionary<string, List<string>> query)
        {
            int startIndex;
            int batchSize;
            if (!ReadInt(query, "startIndex", 0, out startIndex) || !ReadInt(query, "batchSize", 100, out batchSize))
            {
                return Error(Route.Contacts, 400, "Bad parameter [startIndex] or [batchSize]");
            }
            startIndex = Math.Max(0, startIndex);
            batchSize = batchSize < 1 ? 100 : Math.Min(batchSize, 1000);
            JArray page = new JArray();
            for (int i = startIndex; i < account.Contacts.Count && i < startIndex + batchSize; i++)
            {
                GatewayContact contact = account.Contacts[i];
                JArray fields = new JArray();
                foreach (KeyValuePair<string, JToken> field in contact.Fields)
                {
                    JObject item = new JObject();
                    item.Add("@name", field.Key);
                    item.Add("$", (string)field.Value ?? "");
                    fields.Add(item);
                }
                JObject entry = new JObject();
                entry.Add("@rowID", contact.RowID);
                entry.Add("@groupID", account.GroupID);
                entry.Add("Field", fields);
                page.Add(entry);
            }
            JObject body = new JObject();
            body.Add("name", account.ContactFolder);
            body.Add("@groupID", account.GroupID);
            body.Add("@totalRecords", account.Contacts.Count);
            body.Add("@startIndex", startIndex);
            body.Add("@batchSize", batchSize);
            body.Add("ContactDetails", page);
            return new Reply(200, body);
        }

        /// <summary>
        /// An error in the shape that the route's reply type reads, so the client sees the status
        /// and never a missing list: the account's "status", the message's "@transactionID" and
        /// "status", and empty lists for the list routes.
        /// </summary>
        private static Reply Error(Route route, int code, string description)
        {
            JObject body;
            switch (route)
            {
                case Route.Login:
                    body = new JObject();
                    body.Add("status", StatusObject(code, description));
                    break;
                case Route.Message:
                    body = new JObject();
                    body.Add("@transactionID", 0);
                    body.Add("status", StatusObject(code, description));
                    break;
                case Route.Msisdn:
                    body = StatusObject(code, description);
                    body.Add("Msisdn", new JArray());
                    break;
                case Route.Templates:
                    body = StatusObject(code, description);
                    body.Add("template", new JArray());
                    break;
                case Route.Contacts:
                    body = StatusObject(code, description);
                    body.Add("@totalRecords", 0);
                    body.Add("@startIndex", 0);
                    body.Add("@batchSize", 0);
                    body.Add("ContactDetails", new JArray());
                    break;
                default:
                    body = StatusObject(code, description);
                    break;
            }
            return new Reply(code, body);
        }

        private static Reply Status(int code, string description)
        {
            return new Reply(code, StatusObject(code, description));
        }

        private static JObject StatusObject(int code, string description)
        {
            JObject status = new JObject();
            status.Add("@description", description);
            status.Add("$", code);
            return status;
        }

        private GatewayAccount FindAccount(string userName)
        {
            return data.Accounts.Find(a => string.Equals(a.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A phone number, e-mail or other handle: anything with a letter or digit in it.
        /// </summary>
        private static bool IsAddress(string address)
        {
            foreach (char c in address)
            {
                if (char.IsLetterOrDigit(c))
                {
                    return true;
                }
            }
            return false;
        }

        private void Report(string line)
        {
            TextWriter output = Output;
            if (output == null)
            {
                return;
            }
            try
            {
                lock (output)
                {
                    output.WriteLine(line);
                    output.Flush();
                }
            }
            catch (IOException)
            {
                // A closed stdout must not turn an accepted request into an error.
            }
        }

        private static string OneLine(string text)
        {
            return text.Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static bool ReadInt(Dictionary<string, List<string>> values, string key, int fallback, out int value)
        {
            string text = First(values, key);
            if (string.IsNullOrEmpty(text))
            {
                value = fallback;
                return true;
            }
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        private static string First(Dictionary<string, List<string>> values, string key)
        {
            List<string> list;
            return values.TryGetValue(key, out list) && list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// Reads a query string or an application/x-www-form-urlencoded body; a repeated key keeps
        /// every value.
        /// </summary>
        private static Dictionary<string, List<string>> ParseForm(string text)
        {
            Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = FormDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : FormDecode(pair.Substring(eq + 1));
                List<string> list;
                if (!values.TryGetValue(key, out list))
                {
                    list = new List<string>();
                    values.Add(key, list);
                }
                list.Add(value);
            }
            return values;
        }

        private static string FormDecode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
