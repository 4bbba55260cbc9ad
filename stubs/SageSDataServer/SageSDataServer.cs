// Loopback stand-in for a Sage SData service: the contract's XSD ($schema), pages of a resource kind's records, held in
// memory, as Atom feeds (startIndex, count; the records that meet the where comparison, with the values that select
// names), and batches ($batch) whose POST items create records; basic authentication.
namespace SageSDataServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class SageSDataServer : IDisposable
    {
        static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        static readonly XNamespace SData = "http://schemas.sage.com/sdata/2008/1";
        static readonly XNamespace Http = "http://schemas.sage.com/sdata/http/2008/1";
        static readonly XNamespace Xs = "http://www.w3.org/2001/XMLSchema";
        static readonly XNamespace Sme = "http://schemas.sage.com/sdata/sme/2007";

        readonly string user, password;
        readonly XElement schema;
        readonly Dictionary<string, List<XElement>> records = new Dictionary<string, List<XElement>>();
        readonly HttpListener listener = new HttpListener();
        int nextKey = 1000;

        /// <summary>The service answers under http://127.0.0.1:port/sdata/{application}/{contract}/{dataset}; schema is the contract's XSD.</summary>
        public SageSDataServer(string user, string password, string application, string contract, string dataset, string schema)
        {
            this.user = user;
            this.password = password;
            this.schema = XElement.Parse(schema);
            int port = Loopback.LoopbackPort.Free();
            Host = "127.0.0.1:" + port;
            Base = "/sdata/" + application + "/" + contract + "/" + dataset;
            foreach (var kind in this.schema.Elements(Xs + "element").Where(e => (string)e.Attribute(Sme + "role") == "resourceKind"))
                records[(string)kind.Attribute(Sme + "pluralName")] = new List<XElement>();
            listener.Prefixes.Add("http://" + Host + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Host { get; private set; }
        public string Base { get; private set; }

        /// <summary>The records of a kind (by its plural name), in order.</summary>
        public List<XElement> Records(string pluralName)
        {
            lock (records) return records[pluralName].ToList();
        }

        /// <summary>Adds a record: an element named after the resource, in the contract's namespace, with its values.</summary>
        public void Add(string pluralName, XElement record)
        {
            lock (records)
            {
                if (record.Attribute(SData + "key") == null)
                    record.SetAttributeValue(SData + "key", (nextKey++).ToString());
                records[pluralName].Add(record);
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
                int status = 200;
                XElement reply;
                try
                {
                    string auth = context.Request.Headers["Authorization"];
                    if (auth != Basic(user, password))
                    {
                        status = 401;
                        reply = new XElement("error", "unauthorized");
                    }
                    else
                        lock (records)
                            reply = Handle(context.Request);
                }
                catch (KeyNotFoundException e)
                {
                    status = 404;
                    reply = new XElement("error", e.Message);
                }
                catch (Exception e)
                {
                    status = 500;
                    reply = new XElement("error", e.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/atom+xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Basic(string user, string password)
        {
            return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        }

        XElement Handle(HttpListenerRequest request)
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (!path.StartsWith(Base + "/"))
                throw new KeyNotFoundException("No service at " + path);
            string rest = path.Substring(Base.Length + 1);
            if (rest == "$schema")
                return schema;
            if (request.HttpMethod == "POST" && rest.EndsWith("/$batch"))
                return Batch(rest.Substring(0, rest.Length - "/$batch".Length), XElement.Load(request.InputStream));
            if (request.HttpMethod != "GET" || !records.ContainsKey(rest))
                throw new InvalidOperationException("Unsupported request " + request.HttpMethod + " " + rest);
            int start = int.Parse(request.QueryString["startIndex"] ?? "1"), count = int.Parse(request.QueryString["count"] ?? "100");
            string where = request.QueryString["where"], select = request.QueryString["select"];
            var all = records[rest].Where(r => where == null || Meets(where, r)).ToList();
            return new XElement(Atom + "feed", new XAttribute(XNamespace.Xmlns + "sdata", SData),
                all.Skip(start - 1).Take(count).Select(r => Entry(rest, r, select == null ? null : select.Split(','))));
        }

        /// <summary>Whether a record meets a where comparison as the Sage client writes it: $key or a value's name, ge, and a quoted
        /// text (a quote inside doubled); texts compare by their characters' codes.</summary>
        static bool Meets(string where, XElement record)
        {
            Match comparison = Regex.Match(where, @"^\s*(\S+)\s+(\w+)\s+'((?:[^']|'')*)'\s*$");
            if (!comparison.Success || comparison.Groups[2].Value != "ge")
                throw new InvalidOperationException("Unsupported where " + where);
            string name = comparison.Groups[1].Value;
            string value = name == "$key" ? (string)record.Attribute(SData + "key") : (string)record.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return value != null && string.CompareOrdinal(value, comparison.Groups[3].Value.Replace("''", "'")) >= 0;
        }

        /// <summary>A record's entry; its payload holds only the values that select names, when it names some.</summary>
        XElement Entry(string kind, XElement record, string[] select = null)
        {
            string url = "http://" + Host + Base + "/" + kind + "('" + (string)record.Attribute(SData + "key") + "')";
            return new XElement(Atom + "entry", new XElement(Atom + "id", url),
                new XElement(Http + "httpETag", record.GetHashCode().ToString("x")),
                new XElement(SData + "payload", select == null ? new XElement(record)
                    : new XElement(record.Name, record.Attributes(), record.Elements().Where(e => select.Contains(e.Name.LocalName)))));
        }

        /// <summary>Each POST item's payload becomes a new record with a key of its own (status 200 and the record); other items 405.</summary>
        XElement Batch(string kind, XElement feed)
        {
            var result = new XElement(Atom + "feed");
            foreach (XElement entry in feed.Elements(Atom + "entry"))
            {
                XElement payload = entry.Element(SData + "payload")?.Elements().FirstOrDefault();
                if ((string)entry.Element(Http + "httpMethod") != "POST" || payload == null)
                {
                    result.Add(new XElement(Atom + "entry", new XElement(Http + "httpStatus", 405)));
                    continue;
                }
                var created = new XElement(payload);
                created.SetAttributeValue(SData + "key", (nextKey++).ToString());
                created.SetAttributeValue(SData + "uri", null);
                records[kind].Add(created);
                XElement reply = Entry(kind, created);
                reply.AddFirst(new XElement(Http + "httpStatus", 200));
                result.Add(reply);
            }
            return result;
        }
    }
}
