// Loopback stand-in for the Dynamics CRM 3.0 web services over https (the CRM 3 connection always speaks https): the
// metadata service's RetrieveMetadata (the entity list) and RetrieveEntityMetadata and the CRM service's Fetch (FetchXML over in-memory records, kept
// to those that meet its filter's conditions and paged by its page and count) and Execute of a create request, answering document/literal SOAP.
namespace CrmServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class CrmServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Crm = "http://schemas.microsoft.com/crm/2006/WebServices";

        readonly Dictionary<string, string[][]> entities = new Dictionary<string, string[][]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, List<Dictionary<string, string>>> records = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, Loopback.LoopbackPort.Free());
        readonly X509Certificate2 certificate;

        public CrmServer()
        {
            using (Stream pfx = typeof(CrmServer).Assembly.GetManifestResourceStream("loopback.pfx"))
            {
                byte[] bytes = new byte[pfx.Length];
                pfx.Read(bytes, 0, bytes.Length);
                certificate = new X509Certificate2(bytes, "loopback");
            }
            listener.Start();
            Host = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port.ToString(CultureInfo.InvariantCulture);
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>host:port the server listens on (https).</summary>
        public string Host { get; private set; }

        /// <summary>Declares an entity with its attributes as { name, CRM attribute type (String, Integer, ...) }.</summary>
        public void AddEntity(string name, params string[][] attributes)
        {
            lock (records)
            {
                entities[name] = attributes;
                records[name] = new List<Dictionary<string, string>>();
            }
        }

        public void Insert(string entity, Dictionary<string, string> values)
        {
            lock (records)
                records[entity].Add(new Dictionary<string, string>(values));
        }

        public List<Dictionary<string, string>> Records(string entity)
        {
            lock (records)
                return records[entity].ToList();
        }

        public void Dispose() { listener.Stop(); }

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
            var ssl = new SslStream(stream);
            ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
            int length = 0;
            string line;
            while ((line = ReadLine(ssl)).Length > 0)
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    length = int.Parse(line.Substring(15).Trim(), CultureInfo.InvariantCulture);
            byte[] body = new byte[length];
            for (int read = 0; read < length; )
                read += ssl.Read(body, read, length - read);
            string status = "200 OK";
            XElement content;
            try
            {
                content = Handle(XDocument.Load(new MemoryStream(body)).Root.Element(Soap + "Body").Elements().First());
            }
            catch (Exception e)
            {
                status = "500 Internal Server Error";
                content = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message));
            }
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", content)).ToString(SaveOptions.DisableFormatting));
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: "
                + bytes.Length.ToString(CultureInfo.InvariantCulture) + "\r\nConnection: close\r\n\r\n");
            ssl.Write(head, 0, head.Length);
            ssl.Write(bytes, 0, bytes.Length);
            ssl.Flush();
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r')
                    line.Append((char)b);
            return line.ToString();
        }

        XElement Handle(XElement call)
        {
            lock (records)
                switch (call.Name.LocalName)
                {
                    case "RetrieveEntityMetadata":
                        {
                            string name = (string)call.Element(Crm + "entityName");
                            return new XElement(Crm + "RetrieveEntityMetadataResponse", new XElement(Crm + "RetrieveEntityMetadataResult",
                                new XElement(Crm + "Attributes", entities[name].Select(a => new XElement(Crm + "AttributeMetadata",
                                    new XElement(Crm + "Name", a[0]), new XElement(Crm + "Type", a[1]),
                                    new XElement(Crm + "ValidForCreate", "true"), new XElement(Crm + "ValidForRead", "true"), new XElement(Crm + "ValidForUpdate", "true")))),
                                new XElement(Crm + "Name", name)));
                        }
                    case "RetrieveMetadata":
                        return new XElement(Crm + "RetrieveMetadataResponse", new XElement(Crm + "RetrieveMetadataResult", new XElement(Crm + "Entities",
                            entities.Keys.Select((name, i) => new XElement(Crm + "EntityMetadata", new XElement(Crm + "Name", name), new XElement(Crm + "ObjectTypeCode", i + 1))))));
                    case "Execute":
                        {
                            // a CreateRequest: its target's dynamic entity, each property's name and value, becomes a record
                            XElement properties = call.Descendants().First(e => e.Name.LocalName == "Properties");
                            XElement entity = properties.Parent;
                            string name = (string)entity.Attribute("Name") ?? (string)entity.Element(Crm + "Name");
                            Insert(name, properties.Elements().ToDictionary(p => (string)p.Attribute("Name") ?? (string)p.Element(Crm + "Name"), p => ValueText(p.Element(Crm + "Value"))));
                            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
                            return new XElement(Crm + "ExecuteResponse", new XElement(Crm + "ExecuteResult", new XAttribute(XNamespace.Xmlns + "xsi", xsi),
                                new XAttribute(xsi + "type", "CreateResponse"), new XElement(Crm + "id", Guid.NewGuid())));
                        }
                    case "Fetch":
                        return new XElement(Crm + "FetchResponse", new XElement(Crm + "FetchResult", Fetch(XElement.Parse((string)call.Element(Crm + "fetchXml"))).ToString(SaveOptions.DisableFormatting)));
                    default:
                        throw new InvalidOperationException("Unknown method " + call.Name.LocalName);
                }
        }

        /// <summary>A property's value: its text, or a typed value's (CrmNumber, ...) own Value beside its flags.</summary>
        static string ValueText(XElement value)
        {
            return value == null ? null : (string)value.Element(Crm + "Value") ?? (string)value;
        }

        /// <summary>The result set of a FetchXML query: the named attributes (all when none is named) of the entity's records
        /// that meet its filter, one page of count records when the fetch gives page and count.</summary>
        XElement Fetch(XElement fetch)
        {
            XElement entity = fetch.Element("entity");
            string name = (string)entity.Attribute("name");
            string[] wanted = entity.Elements("attribute").Select(a => (string)a.Attribute("name")).ToArray();
            if (wanted.Length == 0)
                wanted = entities[name].Select(a => a[0]).ToArray();
            int count = (int?)fetch.Attribute("count") ?? int.MaxValue, page = (int?)fetch.Attribute("page") ?? 1;
            List<Dictionary<string, string>> all = records[name].Where(r => Meets(entity, r)).ToList();
            var rows = all.Skip((page - 1) * count).Take(count).ToList();
            return new XElement("resultset", new XAttribute("morerecords", (long)page * count < all.Count ? "1" : "0"), new XAttribute("paging-cookie", "page" + page),
                rows.Select(r => new XElement("result", wanted.Where(r.ContainsKey).Select(w => new XElement(w, r[w])))));
        }

        /// <summary>Whether a record meets every condition of the entity's filters: the and-filters of eq conditions that the
        /// connection writes (a value compares as CRM compares text, without regard to case).</summary>
        static bool Meets(XElement entity, Dictionary<string, string> record)
        {
            foreach (XElement filter in entity.Descendants("filter"))
            {
                if (((string)filter.Attribute("type") ?? "and") != "and")
                    throw new InvalidOperationException("Unknown filter type " + (string)filter.Attribute("type"));
                foreach (XElement condition in filter.Elements("condition"))
                {
                    if ((string)condition.Attribute("operator") != "eq")
                        throw new InvalidOperationException("Unknown operator " + (string)condition.Attribute("operator"));
                    string value;
                    if (!record.TryGetValue((string)condition.Attribute("attribute"), out value)
                        || !string.Equals(value, (string)condition.Attribute("value"), StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }
            return true;
        }
    }
}
