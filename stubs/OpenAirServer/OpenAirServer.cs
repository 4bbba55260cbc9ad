// Loopback stand-in for the OpenAir SOAP API (rpc/encoded): login, logout, read, add, modify, upsert, delete and createUser over an in-memory store of typed records.
namespace OpenAirServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;
    using static SoapRpc.SoapRpcValues;

    public sealed class OpenAirServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Tns = "http://namespaces.soaplite.com/perl";

        readonly string company;
        readonly string user;
        readonly string password;
        readonly Dictionary<string, List<Dictionary<string, string>>> records = new Dictionary<string, List<Dictionary<string, string>>>();
        readonly HashSet<string> sessions = new HashSet<string>();
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly X509Certificate2 certificate;
        int nextId = 1;

        /// <param name="https">serve https with the loopback certificate shipped beside this file (its
        /// clients must accept that self-signed certificate)</param>
        public OpenAirServer(string company, string user, string password, bool https = false)
        {
            this.company = company;
            this.user = user;
            this.password = password;
            if (https)
                using (Stream pfx = typeof(OpenAirServer).Assembly.GetManifestResourceStream("loopback.pfx"))
                {
                    byte[] bytes = new byte[pfx.Length];
                    pfx.Read(bytes, 0, bytes.Length);
                    certificate = new X509Certificate2(bytes, "loopback");
                }
            listener.Start();
            Host = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>host:port the server listens on.</summary>
        public string Host { get; private set; }

        /// <summary>Stores a record of a type (name without the "oa" prefix) as if it had been added.</summary>
        public string Seed(string type, Dictionary<string, string> record)
        {
            TypedValue o = new TypedValue { Type = type, Fields = record.ToDictionary(f => f.Key, f => (object)f.Value) };
            return Text(Add(o).Fields.ToDictionary(f => f.Key, f => f.Value), "id");
        }

        /// <summary>The stored records of a type (name without the "oa" prefix, e.g. "Customer").</summary>
        public List<Dictionary<string, string>> Records(string type)
        {
            lock (records)
                return records.ContainsKey(type) ? records[type].Select(r => new Dictionary<string, string>(r)).ToList() : new List<Dictionary<string, string>>();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                try
                {
                    using (client)
                        Exchange(client.GetStream());
                }
                catch (Exception)
                {
                    // a client that drops the connection ends only its own exchange
                }
            }
        }

        // One HTTP request and its reply on the connection (the reply closes it).
        void Exchange(Stream stream)
        {
            if (certificate != null)
            {
                SslStream ssl = new SslStream(stream);
                ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
                stream = ssl;
            }
            int length = 0;
            string line;
            while ((line = ReadLine(stream)).Length > 0)
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim(), CultureInfo.InvariantCulture);
            byte[] body = new byte[length];
            for (int read = 0; read < length; )
                read += stream.Read(body, read, length - read);

            string reply;
            string status = "200 OK";
            try
            {
                reply = Envelope(Handle(XDocument.Load(new MemoryStream(body))));
            }
            catch (Exception e)
            {
                status = "500 Internal Server Error";
                reply = Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message)));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: "
                + bytes.Length.ToString(CultureInfo.InvariantCulture) + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r')
                    line.Append((char)b);
            return line.ToString();
        }

        static string Envelope(XElement content)
        {
            XElement env = new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XAttribute(XNamespace.Xmlns + "soapenc", Enc),
                new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
                new XAttribute(XNamespace.Xmlns + "tns", Tns),
                new XElement(Soap + "Body", new XAttribute(Soap + "encodingStyle", Enc.NamespaceName), content));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + env.ToString(SaveOptions.DisableFormatting);
        }

        XElement Handle(XDocument request)
        {
            XElement body = request.Root.Element(Soap + "Body");
            XElement call = body.Elements().First();
            Dictionary<string, XElement> ids = request.Root.Descendants().Where(e => e.Attribute("id") != null).ToDictionary(e => (string)e.Attribute("id"));
            Dictionary<string, object> args = call.Elements().ToDictionary(e => e.Name.LocalName, e => Read(e, ids));
            string method = call.Name.LocalName;
            if (method != "login")
            {
                XElement header = request.Root.Element(Soap + "Header");
                XElement sessionHeader = header == null ? null : header.Elements().FirstOrDefault(e => e.Name.LocalName == "SessionHeader");
                Dictionary<string, object> h = sessionHeader == null ? null : Fields(Read(sessionHeader, ids));
                string session = h != null && h.ContainsKey("sessionId") ? (string)h["sessionId"] : null;
                lock (sessions)
                    if (session == null || !sessions.Contains(session))
                        throw new Exception("Not logged in");
            }

            object result;
            switch (method)
            {
                case "login":
                    {
                        Dictionary<string, object> p = Fields(args["login"]);
                        if (Text(p, "company") != company || Text(p, "user") != user || Text(p, "password") != password)
                            throw new Exception("Login failed");
                        string session = Guid.NewGuid().ToString("N");
                        lock (sessions) sessions.Add(session);
                        result = Struct("LoginResult", "sessionId", session);
                        break;
                    }
                case "logout":
                    result = null;
                    break;
                case "read":
                    result = Array("tns:ReadResult", ((List<object>)args["method"]).Select(r => (object)ReadOne(Fields(r))));
                    break;
                case "add":
                case "createUser":
                    {
                        List<object> objects = method == "add" ? (List<object>)args["objects"] : new List<object> { args["user"] };
                        List<object> results = objects.Select(o => (object)Add((TypedValue)o)).ToList();
                        result = method == "add" ? (object)Array("tns:UpdateResult", results) : results[0];
                        break;
                    }
                case "modify":
                case "upsert":
                    {
                        bool create = method == "upsert" && Attributes(args).Any(a => a.Key == "createOnNoMatch" && a.Value == "1" || a.Key == "createOnNoMatch" && a.Value == "true");
                        result = Array("tns:UpdateResult", ((List<object>)args["objects"]).Select(o => (object)Modify((TypedValue)o, create)));
                        break;
                    }
                case "delete":
                    result = Array("tns:UpdateResult", ((List<object>)args["objects"]).Select(o => (object)Delete((TypedValue)o)));
                    break;
                default:
                    throw new Exception("Unknown method " + method);
            }
            XElement response = new XElement(Tns + (method + "Response"));
            if (result != null)
                response.Add(Write("return", result));
            return response;
        }

        static Dictionary<string, object> Fields(object value)
        {
            TypedValue t = value as TypedValue;
            return t != null ? t.Fields : value as Dictionary<string, object>;
        }

        static string Text(Dictionary<string, object> d, string key)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) ? v as string : null;
        }

        static IEnumerable<KeyValuePair<string, string>> Attributes(Dictionary<string, object> d)
        {
            object v;
            if (d.TryGetValue("attributes", out v) && v is List<object>)
                foreach (object a in (List<object>)v)
                {
                    Dictionary<string, object> ad = Fields(a);
                    yield return new KeyValuePair<string, string>(Text(ad, "name"), Text(ad, "value"));
                }
        }

        static string TypeName(string type)
        {
            return type.StartsWith("oa", StringComparison.Ordinal) ? type.Substring(2) : type;
        }

        StructValue ReadOne(Dictionary<string, object> request)
        {
            string type = TypeName(Text(request, "type"));
            string method = (Text(request, "method") ?? string.Empty).Trim();
            List<Dictionary<string, string>> filters = new List<Dictionary<string, string>>();
            object objs;
            if (request.TryGetValue("objects", out objs) && objs is List<object>)
                foreach (TypedValue o in (List<object>)objs)
                    filters.Add(o.Fields.Where(f => f.Value is string && ((string)f.Value).Length > 0).ToDictionary(f => f.Key, f => (string)f.Value));

            bool negate = method.EndsWith("!=", StringComparison.Ordinal) || method.StartsWith("not", StringComparison.OrdinalIgnoreCase);
            bool all = method.IndexOf("all", StringComparison.OrdinalIgnoreCase) >= 0;
            IEnumerable<Dictionary<string, string>> found = Records(type);
            if (!all)
                found = found.Where(r => filters.Any(f => f.All(c => r.ContainsKey(c.Key) && r[c.Key] == c.Value) != negate));

            foreach (KeyValuePair<string, string> a in Attributes(request))
                if (a.Key == "maxtransfersize" || a.Key == "limit")
                {
                    string[] parts = a.Value.Split(',');
                    int start = parts.Length > 1 ? int.Parse(parts[0], CultureInfo.InvariantCulture) : 0;
                    int count = int.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture);
                    found = found.Skip(start).Take(count);
                }
            List<Dictionary<string, string>> list = found.ToList();
            if (list.Count == 0)
                return Struct("ReadResult", "errors", Array("tns:oaBase", new object[] { Error("601", "No data found") }));
            return Struct("ReadResult", "objects", Array("tns:oaBase", list.Select(r => (object)Record("oa" + type, r))));
        }

        StructValue Add(TypedValue o)
        {
            string type = TypeName(o.Type);
            Dictionary<string, string> record = o.Fields.Where(f => f.Value is string).ToDictionary(f => f.Key, f => (string)f.Value);
            string id;
            lock (records)
            {
                id = (nextId++).ToString(CultureInfo.InvariantCulture);
                record["id"] = id;
                if (!records.ContainsKey(type))
                    records[type] = new List<Dictionary<string, string>>();
                records[type].Add(record);
            }
            return Struct("UpdateResult", "id", id, "status", "A");
        }

        StructValue Modify(TypedValue o, bool create)
        {
            string type = TypeName(o.Type);
            string id = Text(o.Fields, "id");
            lock (records)
            {
                Dictionary<string, string> record = records.ContainsKey(type) ? records[type].FirstOrDefault(r => r["id"] == id) : null;
                if (record == null)
                {
                    if (create)
                        return Add(o);
                    return Struct("UpdateResult", "id", id, "status", "error", "errors", Array("tns:oaBase", new object[] { Error("602", "No such record") }));
                }
                foreach (KeyValuePair<string, object> f in o.Fields)
                    if (f.Value is string && f.Key != "id")
                        record[f.Key] = (string)f.Value;
            }
            return Struct("UpdateResult", "id", id, "status", "U");
        }

        StructValue Delete(TypedValue o)
        {
            string type = TypeName(o.Type);
            string id = Text(o.Fields, "id");
            int removed;
            lock (records)
                removed = records.ContainsKey(type) ? records[type].RemoveAll(r => r["id"] == id) : 0;
            if (removed == 0)
                return Struct("UpdateResult", "id", id, "status", "error", "errors", Array("tns:oaBase", new object[] { Error("602", "No such record") }));
            return Struct("UpdateResult", "id", id, "status", "D");
        }

        static StructValue Error(string code, string text)
        {
            return Struct("oaError", "code", code, "text", text);
        }

        static StructValue Record(string type, Dictionary<string, string> record)
        {
            StructValue s = new StructValue { Type = type };
            foreach (KeyValuePair<string, string> f in record)
                s.Fields.Add(new KeyValuePair<string, object>(f.Key, f.Value));
            return s;
        }

        sealed class TypedValue
        {
            public string Type;
            public Dictionary<string, object> Fields;
        }

        // Request values: text, a typed struct or an array (list), following href references.
        static object Read(XElement e, Dictionary<string, XElement> ids)
        {
            XAttribute href = e.Attribute("href");
            if (href != null)
                e = ids[href.Value.TrimStart('#')];
            if ((string)e.Attribute(Xsi + "nil") == "true")
                return null;
            if (e.Attribute(Enc + "arrayType") != null)
                return e.Elements().Select(i => Read(i, ids)).ToList();
            string type = (string)e.Attribute(Xsi + "type");
            if (e.HasElements)
            {
                Dictionary<string, object> fields = new Dictionary<string, object>();
                foreach (XElement c in e.Elements())
                    fields[c.Name.LocalName] = Read(c, ids);
                if (type == null)
                    return fields;
                return new TypedValue { Type = type.Substring(type.IndexOf(':') + 1), Fields = fields };
            }
            if (type != null && !type.StartsWith("xsd:", StringComparison.Ordinal) && type.IndexOf(":string", StringComparison.Ordinal) < 0 && e.Value.Length == 0)
                return new TypedValue { Type = type.Substring(type.IndexOf(':') + 1), Fields = new Dictionary<string, object>() };
            return e.Value;
        }
    }
}
