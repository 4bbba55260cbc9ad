// Loopback stand-in for the Salesforce partner SOAP API (document/literal): login, describeSObject, query/queryAll/queryMore and create over in-memory records.
namespace SalesforceServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class SalesforceServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Tns = "urn:partner.soap.sforce.com";
        static readonly XNamespace Sf = "urn:sobject.partner.soap.sforce.com";
        static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        const string ApiPath = "/Soap/u/59.0";   // a localhost http URL is taken only with Soap/ right after the port

        sealed class SObjectType
        {
            public string Name;
            public string Prefix;
            public string[][] Fields;   // { name, type, soapType, length }
            public readonly List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
        }

        sealed class Cursor
        {
            public string[] Fields;
            public string Type;
            public List<Dictionary<string, string>> Rows;
            public int Position;
            public int BatchSize;
        }

        readonly string user;
        readonly string password;
        readonly Dictionary<string, SObjectType> objects = new Dictionary<string, SObjectType>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Cursor> cursors = new Dictionary<string, Cursor>();
        readonly HashSet<string> sessions = new HashSet<string>();
        readonly HttpListener listener = new HttpListener();
        int nextId;

        public SalesforceServer(string user, string password)
        {
            this.user = user;
            this.password = password;
            int port = Loopback.LoopbackPort.Free();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            LoginUrl = "http://localhost:" + port + ApiPath;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The login endpoint (the connection's URL setting).</summary>
        public string LoginUrl { get; private set; }

        /// <summary>Declares an object: fields as { name, type, soapType, length }; Id (type id, tns:ID) is always there.</summary>
        public void AddObject(string name, string idPrefix, params string[][] fields)
        {
            lock (objects)
                objects[name] = new SObjectType { Name = name, Prefix = idPrefix, Fields = new[] { new[] { "Id", "id", "tns:ID", "18" } }.Concat(fields).ToArray() };
        }

        /// <summary>The stored records of an object.</summary>
        public List<Dictionary<string, string>> Records(string name)
        {
            lock (objects)
                return Type(name).Rows.ToList();
        }

        /// <summary>Stores a record and returns its new Id.</summary>
        public string Insert(string name, Dictionary<string, string> values)
        {
            lock (objects)
            {
                SObjectType type = Type(name);
                Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, string> v in values)
                    row[Field(type, v.Key)[0]] = v.Value;
                row["Id"] = type.Prefix + (++nextId).ToString("D15", CultureInfo.InvariantCulture);
                type.Rows.Add(row);
                return row["Id"];
            }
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
                    // The client may send its body gzip-compressed.
                    MemoryStream body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    body.Position = 0;
                    Stream input = body;
                    if (body.Length > 2 && body.GetBuffer()[0] == 0x1f && body.GetBuffer()[1] == 0x8b)
                        input = new GZipStream(body, CompressionMode.Decompress);
                    XDocument request = XDocument.Load(input);
                    lock (objects)
                        reply = Envelope(Handle(request));
                }
                catch (Exception e)
                {
                    status = 500;
                    string code = e is SoapFault ? ((SoapFault)e).Code : "UNKNOWN_EXCEPTION";
                    reply = Envelope(new XElement(Soap + "Fault",
                        new XElement("faultcode", "sf:" + code),
                        new XElement("faultstring", code + ": " + e.Message)));
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        sealed class SoapFault : Exception
        {
            public readonly string Code;
            public SoapFault(string code, string message) : base(message) { Code = code; }
        }

        static string Envelope(XElement content)
        {
            XElement env = new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soapenv", Soap),
                new XAttribute("xmlns", Tns),
                new XAttribute(XNamespace.Xmlns + "sf", Sf),
                new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                new XElement(Soap + "Body", content));
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + env.ToString(SaveOptions.DisableFormatting);
        }

        XElement Handle(XDocument request)
        {
            XElement header = request.Root.Element(Soap + "Header");
            XElement call = request.Root.Element(Soap + "Body").Elements().First();
            string method = call.Name.LocalName;
            XElement response = new XElement(Tns + (method + "Response"));
            if (method == "login")
            {
                if ((string)call.Element(Tns + "username") != user || (string)call.Element(Tns + "password") != password)
                    throw new SoapFault("INVALID_LOGIN", "Invalid username, password, security token; or user locked out.");
                string session = Guid.NewGuid().ToString("N");
                sessions.Add(session);
                response.Add(new XElement(Tns + "result",
                    new XElement(Tns + "passwordExpired", "false"),
                    new XElement(Tns + "serverUrl", LoginUrl + "/00D000000000001"),
                    new XElement(Tns + "sessionId", session)));
                return response;
            }

            string sessionId = header == null ? null : (string)header.Descendants(Tns + "sessionId").FirstOrDefault();
            if (sessionId == null || !sessions.Contains(sessionId))
                throw new SoapFault("INVALID_SESSION_ID", "Invalid Session ID found in SessionHeader");
            XElement batch = header.Descendants(Tns + "batchSize").FirstOrDefault();
            int batchSize = batch == null ? 500 : (int)batch;

            switch (method)
            {
                case "describeSObject":
                    {
                        SObjectType type = Type((string)call.Element(Tns + "sObjectType"));
                        response.Add(new XElement(Tns + "result", type.Fields.Select(f => new XElement(Tns + "fields",
                            new XElement(Tns + "createable", f[0] != "Id" ? "true" : "false"),
                            new XElement(Tns + "length", f[1] == "string" || f[1] == "id" ? f[3] : "0"),
                            new XElement(Tns + "name", f[0]),
                            new XElement(Tns + "precision", f[1] == "double" ? f[3] : "0"),
                            new XElement(Tns + "scale", "0"),
                            new XElement(Tns + "soapType", f[2]),
                            new XElement(Tns + "type", f[1])))));
                        break;
                    }
                case "query":
                case "queryAll":
                    response.Add(Page(Query((string)call.Element(Tns + "queryString"), batchSize)));
                    break;
                case "queryMore":
                    {
                        string locator = (string)call.Element(Tns + "queryLocator");
                        if (locator == null || !cursors.ContainsKey(locator))
                            throw new SoapFault("INVALID_QUERY_LOCATOR", "invalid query locator");
                        response.Add(Page(locator));
                        break;
                    }
                case "create":
                    foreach (XElement o in call.Elements(Tns + "sObjects"))
                    {
                        var values = o.Elements().Where(e => e.Name.LocalName != "type" && e.Name.LocalName != "Id" && e.Name.LocalName != "fieldsToNull")
                            .ToDictionary(e => e.Name.LocalName, e => e.Value);
                        response.Add(new XElement(Tns + "result", new XElement(Tns + "id", Insert((string)o.Elements().First(e => e.Name.LocalName == "type"), values)),
                            new XElement(Tns + "success", "true")));
                    }
                    break;
                default:
                    throw new SoapFault("UNKNOWN_EXCEPTION", "Unknown method " + method);
            }
            return response;
        }

        SObjectType Type(string name)
        {
            if (name == null || !objects.ContainsKey(name))
                throw new SoapFault("INVALID_TYPE", "sObject type '" + name + "' is not supported.");
            return objects[name];
        }

        static string[] Field(SObjectType type, string name)
        {
            string[] f = type.Fields.FirstOrDefault(x => string.Equals(x[0], name, StringComparison.OrdinalIgnoreCase));
            if (f == null)
                throw new SoapFault("INVALID_FIELD", "No such column '" + name + "' on entity '" + type.Name + "'.");
            return f;
        }

        /// <summary>SELECT f, ... FROM Object [WHERE f = 'v' [AND ...]] [LIMIT n]: opens a cursor and returns its locator.</summary>
        string Query(string soql, int batchSize)
        {
            Match m = Regex.Match(soql.Trim(), @"^SELECT\s+(?<fields>.+?)\s+FROM\s+(?<type>\w+)(\s+WHERE\s+(?<where>.+?))?(\s+LIMIT\s+(?<limit>\d+))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
                throw new SoapFault("MALFORMED_QUERY", "unexpected token in: " + soql);
            SObjectType type = Type(m.Groups["type"].Value);
            string[] fields = m.Groups["fields"].Value.Split(',').Select(f => Field(type, f.Trim())[0]).ToArray();
            // nothing is ever deleted here, so queryAll reads what query reads
            IEnumerable<Dictionary<string, string>> rows = type.Rows;
            if (m.Groups["where"].Success)
                foreach (string condition in Regex.Split(m.Groups["where"].Value, @"\s+AND\s+", RegexOptions.IgnoreCase))
                {
                    Match c = Regex.Match(condition.Trim(), @"^(?<f>\w+)\s*=\s*(?:'(?<v>(?:[^'\\]|\\.)*)'|(?<v>\w+))$");
                    if (!c.Success)
                        throw new SoapFault("MALFORMED_QUERY", "unexpected condition: " + condition);
                    string name = Field(type, c.Groups["f"].Value)[0];
                    string value = Regex.Replace(c.Groups["v"].Value, @"\\(.)", "$1");
                    rows = rows.Where(r => r.ContainsKey(name) && string.Equals(r[name], value, StringComparison.OrdinalIgnoreCase)).ToList();
                }
            if (m.Groups["limit"].Success)
                rows = rows.Take(int.Parse(m.Groups["limit"].Value, CultureInfo.InvariantCulture));
            string locator = "01g" + Guid.NewGuid().ToString("N").Substring(0, 12) + "-" + batchSize;
            cursors[locator] = new Cursor { Fields = fields, Type = type.Name, Rows = rows.ToList(), BatchSize = batchSize };
            return locator;
        }

        XElement Page(string locator)
        {
            Cursor cursor = cursors[locator];
            List<Dictionary<string, string>> page = cursor.Rows.Skip(cursor.Position).Take(cursor.BatchSize).ToList();
            cursor.Position += page.Count;
            bool done = cursor.Position >= cursor.Rows.Count;
            if (done)
                cursors.Remove(locator);
            return new XElement(Tns + "result",
                new XElement(Tns + "done", done ? "true" : "false"),
                done ? new XElement(Tns + "queryLocator", new XAttribute(Xsi + "nil", "true")) : new XElement(Tns + "queryLocator", locator),
                page.Select(r => new XElement(Tns + "records",
                    new XElement(Sf + "type", cursor.Type),
                    new XElement(Sf + "Id", r["Id"]),
                    cursor.Fields.Select(f => r.ContainsKey(f) && r[f] != null ? new XElement(Sf + f, r[f]) : new XElement(Sf + f, new XAttribute(Xsi + "nil", "true"))))),
                new XElement(Tns + "size", cursor.Rows.Count.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
