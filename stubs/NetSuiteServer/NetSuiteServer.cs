// Loopback stand-in for the NetSuite SuiteTalk SOAP service (document/literal): data-center lookup, token-passport check, server time and custom record types (getCustomizationId/getList) held in memory.
namespace NetSuiteServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class NetSuiteServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Msgs = "urn:messages_2023_1.platform.webservices.netsuite.com";
        static readonly XNamespace Core = "urn:core_2023_1.platform.webservices.netsuite.com";
        static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        public const string ServicePath = "/services/NetSuitePort_2023_1";

        sealed class CustomRecordType
        {
            public string InternalId;
            public string ScriptId;
            public string Name;
        }

        readonly string account;
        readonly string consumerKey;
        readonly string token;
        readonly List<CustomRecordType> recordTypes = new List<CustomRecordType>();
        readonly HttpListener listener = new HttpListener();

        /// <summary>The integration's account, consumer key and token id; every call but the data-center lookup must carry them in a signed token passport.</summary>
        public NetSuiteServer(string account, string consumerKey, string token)
        {
            this.account = account;
            this.consumerKey = consumerKey;
            this.token = token;
            int port = Loopback.LoopbackPort.Free();
            Url = "http://localhost:" + port + ServicePath;
            DataCenterDomain = "http://127.0.0.1:" + port;
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Prefixes.Add(DataCenterDomain + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The address a client starts from (the connection's server URL).</summary>
        public string Url { get; private set; }

        /// <summary>The account's data-center domain, answered by getDataCenterUrls (the same listener, another host name).</summary>
        public string DataCenterDomain { get; private set; }

        /// <summary>The calls served, as "operation@host" in order.</summary>
        public readonly List<string> Calls = new List<string>();

        /// <summary>The nonces of the token passports received, in order.</summary>
        public readonly List<string> Nonces = new List<string>();

        public void AddCustomRecordType(string internalId, string scriptId, string name)
        {
            lock (recordTypes)
                recordTypes.Add(new CustomRecordType { InternalId = internalId, ScriptId = scriptId, Name = name });
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string reply;
                int status = 200;
                try
                {
                    XDocument request = XDocument.Load(context.Request.InputStream);
                    lock (recordTypes)
                        reply = Envelope(Handle(request, context.Request.Url.Host));
                }
                catch (Exception e)
                {
                    status = 500;
                    reply = Envelope(new XElement(Soap + "Fault",
                        new XElement("faultcode", "soapenv:Server.userException"),
                        new XElement("faultstring", e.Message)));
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Envelope(XElement content)
        {
            XElement env = new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soapenv", Soap),
                new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                new XAttribute(XNamespace.Xmlns + "platformCore", Core),
                new XElement(Soap + "Body", content));
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + env.ToString(SaveOptions.DisableFormatting);
        }

        static XElement Child(XElement e, string name)
        {
            return e == null ? null : e.Elements().FirstOrDefault(c => c.Name.LocalName == name);
        }

        static XElement Success()
        {
            return new XElement(Core + "status", new XAttribute("isSuccess", "true"));
        }

        XElement Handle(XDocument request, string host)
        {
            XElement call = request.Root.Element(Soap + "Body").Elements().First();
            string method = call.Name.LocalName;
            Calls.Add(method + "@" + host);
            XElement result = new XElement(Msgs + "result");
            if (method == "getDataCenterUrls")
            {
                if ((string)Child(call, "account") != account)
                    result.Add(new XElement(Core + "status", new XAttribute("isSuccess", "false"),
                        new XElement(Core + "statusDetail", new XAttribute("type", "ERROR"),
                            new XElement(Core + "code", "INVALID_KEY_OR_REF"), new XElement(Core + "message", "unknown account"))));
                else
                    result.Add(Success(), new XElement(Core + "dataCenterUrls", new XElement(Core + "webservicesDomain", DataCenterDomain)));
                return new XElement(Msgs + (method + "Response"), result);
            }

            CheckPassport(Child(request.Root.Element(Soap + "Header"), "tokenPassport") ?? Child(request.Root.Element(Soap + "Header"), "TokenPassport"));
            switch (method)
            {
                case "getServerTime":
                    result.Add(Success(), new XElement(Core + "serverTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)));
                    break;
                case "getCustomizationId":
                    {
                        string type = (string)Child(call, "customizationType").Attribute("getCustomizationType");
                        List<CustomRecordType> found = type == "customRecordType" ? recordTypes : new List<CustomRecordType>();
                        result.Add(Success(), new XElement(Core + "totalRecords", found.Count),
                            new XElement(Core + "customizationRefList", found.Select(t => new XElement(Core + "customizationRef",
                                new XAttribute("internalId", t.InternalId), new XAttribute("scriptId", t.ScriptId),
                                new XElement(Core + "name", t.Name)))));
                        break;
                    }
                case "getList":
                    result.Add(Success(), call.Elements().Where(e => e.Name.LocalName == "baseRef").Select(r =>
                    {
                        CustomRecordType t = recordTypes.FirstOrDefault(x => x.InternalId == (string)r.Attribute("internalId"));
                        if (t == null)
                            return new XElement(Core + "readResponse", new XElement(Core + "status", new XAttribute("isSuccess", "false"),
                                new XElement(Core + "statusDetail", new XAttribute("type", "ERROR"),
                                    new XElement(Core + "code", "RCRD_DSNT_EXIST"), new XElement(Core + "message", "no such record"))));
                        return new XElement(Core + "readResponse", Success(),
                            new XElement(Core + "record", new XAttribute(Xsi + "type", "platformCore:CustomRecordType"),
                                new XAttribute("internalId", t.InternalId), new XAttribute("scriptId", t.ScriptId),
                                new XElement(Core + "recordName", t.Name)));
                    }));
                    break;
                default:
                    throw new InvalidOperationException("Unknown operation " + method);
            }
            return new XElement(Msgs + (method + "Response"), result);
        }

        /// <summary>The passport must name this integration, carry a fresh nonce and timestamp and an HMAC-SHA256 signature (32 bytes, base64).</summary>
        void CheckPassport(XElement passport)
        {
            if (passport == null || (string)Child(passport, "account") != account || (string)Child(passport, "consumerKey") != consumerKey || (string)Child(passport, "token") != token)
                throw new InvalidOperationException("Invalid login attempt.");
            string nonce = (string)Child(passport, "nonce");
            if (string.IsNullOrEmpty(nonce) || Nonces.Contains(nonce) || string.IsNullOrEmpty((string)Child(passport, "timestamp")))
                throw new InvalidOperationException("Invalid login attempt: nonce reused or missing.");
            XElement signature = Child(passport, "signature");
            byte[] hash;
            try { hash = Convert.FromBase64String(signature == null ? string.Empty : signature.Value); }
            catch (FormatException) { hash = new byte[0]; }
            if (hash.Length != 32 || (string)signature.Attribute("algorithm") == null)
                throw new InvalidOperationException("Invalid login attempt: bad signature.");
            Nonces.Add(nonce);
        }
    }
}
