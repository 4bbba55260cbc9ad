// Loopback stand-in for the Dynamics NAV SOAP web services: the system service's Companies, a page's metadata (its fields),
// and a page's ReadMultiple (filters, bookmark, set size) and CreateMultiple over in-memory records.
namespace NavServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class NavServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace System = "urn:microsoft-dynamics-schemas/nav/system/";
        static readonly XNamespace Metadata = "http://schemas.microsoft.com/nav/2015/page-metadata-dotnet";

        readonly string company;
        readonly Dictionary<string, string[][]> fields = new Dictionary<string, string[][]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, List<Dictionary<string, string>>> records = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
        readonly HttpListener listener = new HttpListener();
        int nextKey;

        /// <param name="company">the one company</param>
        /// <param name="instance">the server instance the services are under</param>
        public NavServer(string company, string instance)
        {
            this.company = company;
            Host = "127.0.0.1:" + Loopback.LoopbackPort.Free();
            listener.Prefixes.Add("http://" + Host + "/" + instance + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>host:port the server listens on.</summary>
        public string Host { get; private set; }

        /// <summary>Publishes a page with its fields as { name, type } (types as NAV's metadata names them: String, Int, Decimal...).</summary>
        public void AddPage(string page, params string[][] pageFields)
        {
            lock (records)
            {
                fields[page] = pageFields;
                records[page] = new List<Dictionary<string, string>>();
            }
        }

        /// <summary>Stores a record of a page and gives its Key.</summary>
        public string Insert(string page, Dictionary<string, string> values)
        {
            lock (records)
            {
                var record = new Dictionary<string, string>(values) { ["Key"] = "K" + (++nextKey) };
                records[page].Add(record);
                return record["Key"];
            }
        }

        public List<Dictionary<string, string>> Records(string page)
        {
            lock (records)
                return records[page].ToList();
        }

        public void Dispose() { listener.Close(); }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                int status = 200;
                XElement reply;
                try
                {
                    string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                    if (context.Request.HttpMethod == "GET")
                        reply = PageMetadata(path.Last());
                    else
                    {
                        XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                        reply = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", Handle(path, call)));
                    }
                }
                catch (Exception e)
                {
                    status = 500;
                    reply = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message))));
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        XElement PageMetadata(string page)
        {
            lock (records)
                return new XElement(Metadata + "pageMetadata", fields[page].Select(f => new XElement(Metadata + "field", new XAttribute("name", f[0]), new XAttribute("type", "nav:" + XsdType(f[1])))));
        }

        static string XsdType(string navType)
        {
            switch (navType)
            {
                case "Int": return "int";
                case "Decimal": return "decimal";
                case "Boolean": return "boolean";
                case "Date": return "date";
                default: return "string";
            }
        }

        XElement Handle(string[] path, XElement call)
        {
            if (call.Name.LocalName == "Companies")
                return new XElement(System + "Companies_Result", new XElement(System + "Company_List", new XElement(System + "Company", new XElement("Company", new XElement("Name", company)))));
            if (path.Length < 4 || !string.Equals(path[2], company, StringComparison.Ordinal) || path[3] != "Page")
                throw new InvalidOperationException("No service at /" + string.Join("/", path));
            string page = path[4];
            XNamespace ns = call.Name.Namespace;
            lock (records)
            {
                List<Dictionary<string, string>> rows = records[page];
                switch (call.Name.LocalName)
                {
                    case "ReadMultiple":
                        {
                            IEnumerable<Dictionary<string, string>> found = rows;
                            foreach (XElement filter in call.Elements(ns + "filter"))
                            {
                                string field = (string)filter.Element(ns + "Field"), criteria = (string)filter.Element(ns + "Criteria");
                                found = found.Where(r => r.TryGetValue(field, out var v) && (criteria.EndsWith("*") ? v.StartsWith(criteria.TrimEnd('*'), StringComparison.Ordinal) : v == criteria));
                            }
                            string bookmark = (string)call.Element(ns + "bookmarkKey");
                            if (!string.IsNullOrEmpty(bookmark))
                                found = found.SkipWhile(r => r["Key"] != bookmark).Skip(1);
                            int size = (int?)call.Element(ns + "setSize") ?? 0;
                            if (size > 0)
                                found = found.Take(size);
                            return new XElement(ns + "ReadMultiple_Result", new XElement(ns + "ReadMultiple_Result",
                                found.Select(r => new XElement(ns + page, new XElement(ns + "Key", r["Key"]), fields[page].Where(f => r.ContainsKey(f[0])).Select(f => new XElement(ns + f[0], r[f[0]]))))));
                        }
                    case "CreateMultiple":
                        {
                            var created = new List<XElement>();
                            foreach (XElement record in call.Elements().First().Elements())
                            {
                                string key = Insert(page, record.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value));
                                created.Add(new XElement(ns + page, new XElement(ns + "Key", key), new XElement(ns + "SystemId", key)));
                            }
                            return new XElement(ns + "CreateMultiple_Result", new XElement(ns + "CreateMultiple_Result", created));
                        }
                    default:
                        throw new InvalidOperationException("Unknown method " + call.Name.LocalName);
                }
            }
        }
    }
}
