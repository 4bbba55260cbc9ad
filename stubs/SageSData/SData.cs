// Stand-in for the Sage SData client library (Sage.SData.Client, not served): the requests, Atom entries and feeds, SData
// payloads and the schema reader that the Sage connection and entities call, over HTTP with basic authentication.
// Payloads travel in Atom entries as SData does it (sdata:payload, http:httpMethod/httpStatus/httpETag); the schema is
// the service's XSD ($schema) with the sme: attributes a resource kind and its properties carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Sage.SData.Client.Atom;
using Sage.SData.Client.Extensions;
using Sage.SData.Client.Framework;
using Sage.SData.Client.Metadata;

namespace Sage.SData.Client
{
    internal static class Ns
    {
        public static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        public static readonly XNamespace SData = "http://schemas.sage.com/sdata/2008/1";
        public static readonly XNamespace Http = "http://schemas.sage.com/sdata/http/2008/1";
        public static readonly XNamespace OpenSearch = "http://a9.com/-/spec/opensearch/1.1/";
        public static readonly XNamespace Xs = "http://www.w3.org/2001/XMLSchema";
        public static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        public static readonly XNamespace Sme = "http://schemas.sage.com/sdata/sme/2007";
    }

    public class SDataClientException : Exception
    {
        public SDataClientException(string message, HttpStatusCode status) : base(message) { StatusCode = status; }
        public HttpStatusCode StatusCode { get; private set; }
    }
}

namespace Sage.SData.Client.Framework
{
    public enum HttpMethod { Get, Post, Put, Delete }

    public enum MediaType { Atom, AtomEntry, Xml, Xsd }

    /// <summary>A record: its resource (element) name, key and values (text, a nested payload or a collection).</summary>
    public class SDataPayload
    {
        public SDataPayload() { Values = new Dictionary<string, object>(); }
        public string Namespace { get; set; }
        public string ResourceName { get; set; }
        public string Key { get; set; }
        public Uri Uri { get; set; }
        public IDictionary<string, object> Values { get; private set; }

        internal XElement ToXml()
        {
            XNamespace ns = Namespace ?? string.Empty;
            var e = new XElement(ns + ResourceName);
            if (Key != null) e.Add(new XAttribute(Client.Ns.SData + "key", Key));
            if (Uri != null) e.Add(new XAttribute(Client.Ns.SData + "uri", Uri));
            foreach (var v in Values)
            {
                if (v.Value is SDataPayload p)
                    e.Add(new XElement(ns + v.Key, p.ToXml()));
                else if (v.Value is SDataPayloadCollection c)
                    e.Add(new XElement(ns + v.Key, new XAttribute(Client.Ns.SData + "isCollection", "true"),
                        c.DeleteMissing ? new XAttribute(Client.Ns.SData + "deleteMissing", "true") : null,
                        c.Uri == null ? null : new XAttribute(Client.Ns.SData + "uri", c.Uri), c.Select(i => i.ToXml())));
                else if (v.Value == null)
                    e.Add(new XElement(ns + v.Key, new XAttribute(Client.Ns.Xsi + "nil", "true")));
                else
                    e.Add(new XElement(ns + v.Key, Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture)));
            }
            return e;
        }

        internal static SDataPayload FromXml(XElement e)
        {
            var p = new SDataPayload { Namespace = e.Name.NamespaceName, ResourceName = e.Name.LocalName, Key = (string)e.Attribute(Client.Ns.SData + "key") };
            if (e.Attribute(Client.Ns.SData + "uri") != null) p.Uri = new Uri((string)e.Attribute(Client.Ns.SData + "uri"));
            foreach (var v in e.Elements())
            {
                if ((string)v.Attribute(Client.Ns.SData + "isCollection") == "true")
                {
                    var c = new SDataPayloadCollection { DeleteMissing = (string)v.Attribute(Client.Ns.SData + "deleteMissing") == "true" };
                    foreach (var item in v.Elements())
                    {
                        c.ResourceName = item.Name.LocalName;
                        c.Add(FromXml(item));
                    }
                    p.Values[v.Name.LocalName] = c;
                }
                else if (v.HasElements)
                    p.Values[v.Name.LocalName] = FromXml(v.Elements().First());
                else
                    p.Values[v.Name.LocalName] = (string)v.Attribute(Client.Ns.Xsi + "nil") == "true" ? null : v.Value;
            }
            return p;
        }
    }

    public class SDataPayloadCollection : List<SDataPayload>
    {
        public string ResourceName { get; set; }
        public bool DeleteMissing { get; set; }
        public Uri Uri { get; set; }
    }
}

namespace Sage.SData.Client.Extensions
{
    public interface ISyndicationExtension
    {
    }

    /// <summary>The entry's HTTP part: the method a batch item runs, and the status and ETag it came back with.</summary>
    public class SDataHttpExtension : ISyndicationExtension
    {
        public HttpMethod? HttpMethod { get; set; }
        public HttpStatusCode? HttpStatus { get; set; }
        public string HttpETag { get; set; }
        public string HttpIfMatch { get; set; }
    }

    public class SDataExtensionContext
    {
        public SDataPayload Payload { get; set; }
    }

    public class SDataExtension : ISyndicationExtension
    {
        public SDataExtensionContext Context { get; set; }
    }

    public static class AtomEntryExtensions
    {
        static T Find<T>(AtomEntry entry) where T : class, ISyndicationExtension
        {
            return entry.Extensions == null ? null : entry.Extensions.OfType<T>().FirstOrDefault();
        }

        public static SDataPayload GetSDataPayload(this AtomEntry entry)
        {
            var sdata = Find<SDataExtension>(entry);
            return sdata == null || sdata.Context == null ? null : sdata.Context.Payload;
        }

        public static string GetSDataHttpETag(this AtomEntry entry)
        {
            var http = Find<SDataHttpExtension>(entry);
            return http == null ? null : http.HttpETag;
        }

        public static HttpStatusCode? GetSDataHttpStatus(this AtomEntry entry)
        {
            var http = Find<SDataHttpExtension>(entry);
            return http == null ? null : http.HttpStatus;
        }

        internal static SDataHttpExtension Http(this AtomEntry entry)
        {
            var http = Find<SDataHttpExtension>(entry);
            if (http == null) entry.Extensions.Add(http = new SDataHttpExtension());
            return http;
        }
    }
}

namespace Sage.SData.Client.Atom
{
    public class AtomId
    {
        public AtomId(Uri uri) { Uri = uri; }
        public Uri Uri { get; private set; }
    }

    public class AtomPersonConstruct
    {
        public AtomPersonConstruct(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class AtomEntry
    {
        public AtomEntry()
        {
            Authors = new Collection<AtomPersonConstruct>();
            Extensions = new Collection<ISyndicationExtension>();
        }

        public AtomId Id { get; set; }
        public Collection<AtomPersonConstruct> Authors { get; private set; }
        public Collection<ISyndicationExtension> Extensions { get; set; }

        internal XElement ToXml()
        {
            var e = new XElement(Client.Ns.Atom + "entry",
                new XAttribute(XNamespace.Xmlns + "sdata", Client.Ns.SData), new XAttribute(XNamespace.Xmlns + "http", Client.Ns.Http));
            if (Id != null) e.Add(new XElement(Client.Ns.Atom + "id", Id.Uri));
            foreach (var a in Authors) e.Add(new XElement(Client.Ns.Atom + "author", new XElement(Client.Ns.Atom + "name", a.Name)));
            var http = Extensions.OfType<SDataHttpExtension>().FirstOrDefault();
            if (http != null)
            {
                if (http.HttpMethod != null) e.Add(new XElement(Client.Ns.Http + "httpMethod", http.HttpMethod.ToString().ToUpperInvariant()));
                if (http.HttpStatus != null) e.Add(new XElement(Client.Ns.Http + "httpStatus", (int)http.HttpStatus));
                if (http.HttpETag != null) e.Add(new XElement(Client.Ns.Http + "httpETag", http.HttpETag));
                if (http.HttpIfMatch != null) e.Add(new XElement(Client.Ns.Http + "ifMatch", http.HttpIfMatch));
            }
            var payload = this.GetSDataPayload();
            if (payload != null) e.Add(new XElement(Client.Ns.SData + "payload", payload.ToXml()));
            return e;
        }

        internal static AtomEntry FromXml(XElement e)
        {
            var entry = new AtomEntry();
            if (e.Element(Client.Ns.Atom + "id") != null) entry.Id = new AtomId(new Uri((string)e.Element(Client.Ns.Atom + "id")));
            foreach (var a in e.Elements(Client.Ns.Atom + "author")) entry.Authors.Add(new AtomPersonConstruct((string)a.Element(Client.Ns.Atom + "name")));
            var http = new SDataHttpExtension();
            if (e.Element(Client.Ns.Http + "httpMethod") != null) http.HttpMethod = (HttpMethod)Enum.Parse(typeof(HttpMethod), (string)e.Element(Client.Ns.Http + "httpMethod"), true);
            if (e.Element(Client.Ns.Http + "httpStatus") != null) http.HttpStatus = (HttpStatusCode)(int)e.Element(Client.Ns.Http + "httpStatus");
            http.HttpETag = (string)e.Element(Client.Ns.Http + "httpETag");
            http.HttpIfMatch = (string)e.Element(Client.Ns.Http + "ifMatch");
            entry.Extensions.Add(http);
            var payload = e.Element(Client.Ns.SData + "payload");
            if (payload != null && payload.HasElements)
                entry.Extensions.Add(new SDataExtension { Context = new SDataExtensionContext { Payload = SDataPayload.FromXml(payload.Elements().First()) } });
            return entry;
        }
    }

    public class AtomFeed
    {
        readonly List<AtomEntry> m_entries = new List<AtomEntry>();

        public IEnumerable<AtomEntry> Entries { get { return m_entries; } }
        public AtomEntry this[int index] { get { return m_entries[index]; } }
        public void AddEntry(AtomEntry entry) { m_entries.Add(entry); }

        internal XElement ToXml()
        {
            return new XElement(Client.Ns.Atom + "feed", new XAttribute(XNamespace.Xmlns + "sdata", Client.Ns.SData),
                new XAttribute(XNamespace.Xmlns + "http", Client.Ns.Http), m_entries.Select(e => e.ToXml()));
        }

        internal static AtomFeed FromXml(XElement e)
        {
            var feed = new AtomFeed();
            foreach (var entry in e.Elements(Client.Ns.Atom + "entry")) feed.AddEntry(AtomEntry.FromXml(entry));
            return feed;
        }
    }
}

namespace Sage.SData.Client.Metadata
{
    public class SDataSchemaType
    {
        public string Name { get; internal set; }
        public XmlQualifiedName QualifiedName { get; internal set; }
    }

    public class SDataSchemaProperty
    {
        public string Name { get; internal set; }
        public SDataSchemaType Type { get; internal set; }
    }

    public class SDataSchemaValueProperty : SDataSchemaProperty
    {
        public bool IsUniqueKey { get; internal set; }
        public bool IsReadOnly { get; internal set; }
        public int MaxLength { get; internal set; }
        public int TotalDigits { get; internal set; }
        public int FractionDigits { get; internal set; }
    }

    public class SDataSchemaRelationshipProperty : SDataSchemaProperty
    {
        public bool IsCollection { get; internal set; }
    }

    public class SDataSchemaPropertyCollection : IEnumerable<SDataSchemaProperty>
    {
        internal readonly List<SDataSchemaProperty> Items = new List<SDataSchemaProperty>();
        public SDataSchemaProperty this[string name] { get { return Items.FirstOrDefault(p => p.Name == name); } }
        public IEnumerator<SDataSchemaProperty> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SDataSchemaComplexType : SDataSchemaType
    {
        public SDataSchemaComplexType() { Properties = new SDataSchemaPropertyCollection(); }
        public SDataSchemaPropertyCollection Properties { get; private set; }
        public string ListItemName { get; internal set; }
    }

    /// <summary>A resource kind: its element, the complex type of its records (Name), its plural (the URL's kind) and its verbs.</summary>
    public class SDataSchemaResourceType
    {
        public string ElementName { get; internal set; }
        public string Name { get; internal set; }
        public XmlQualifiedName QualifiedName { get; internal set; }
        public string PluralName { get; internal set; }
        public bool CanGet { get; internal set; }
        public bool CanPost { get; internal set; }
        public bool CanPut { get; internal set; }
        public bool CanDelete { get; internal set; }
    }

    public class SDataSchemaResourceTypeCollection : IEnumerable<SDataSchemaResourceType>
    {
        internal readonly List<SDataSchemaResourceType> Items = new List<SDataSchemaResourceType>();
        public SDataSchemaResourceType this[string elementName] { get { return Items.FirstOrDefault(r => r.ElementName == elementName); } }
        public IEnumerator<SDataSchemaResourceType> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SDataSchemaComplexTypeCollection
    {
        internal readonly Dictionary<string, SDataSchemaComplexType> Items = new Dictionary<string, SDataSchemaComplexType>();
        public SDataSchemaComplexType this[string name] { get { return name != null && Items.TryGetValue(name, out var t) ? t : null; } }
    }

    /// <summary>The service's XSD: global elements with sme:role="resourceKind" are resource kinds; an element typed by a
    /// "--list" complex type (a sequence of items) is a collection of those items.</summary>
    public class SDataSchema
    {
        public SDataSchema()
        {
            ResourceTypes = new SDataSchemaResourceTypeCollection();
            ComplexTypes = new SDataSchemaComplexTypeCollection();
        }

        public string TargetNamespace { get; private set; }
        public SDataSchemaResourceTypeCollection ResourceTypes { get; private set; }
        public SDataSchemaComplexTypeCollection ComplexTypes { get; private set; }

        static string Local(string qname) { return qname == null ? null : qname.Substring(qname.IndexOf(':') + 1); }
        static bool Flag(XElement e, string name) { return (string)e.Attribute(Client.Ns.Sme + name) == "true"; }
        static int Number(XElement e, string name) { return (int?)e.Attribute(Client.Ns.Sme + name) ?? 0; }

        internal static SDataSchema Read(XElement xsd)
        {
            var schema = new SDataSchema { TargetNamespace = (string)xsd.Attribute("targetNamespace") };
            var lists = xsd.Elements(Client.Ns.Xs + "complexType").Where(t => t.Element(Client.Ns.Xs + "sequence") != null)
                .ToDictionary(t => (string)t.Attribute("name"), t => t.Element(Client.Ns.Xs + "sequence").Element(Client.Ns.Xs + "element"));
            var elements = xsd.Elements(Client.Ns.Xs + "element").ToList();
            foreach (var t in xsd.Elements(Client.Ns.Xs + "complexType").Where(t => t.Element(Client.Ns.Xs + "sequence") == null))
            {
                string name = (string)t.Attribute("name");
                var global = elements.FirstOrDefault(e => Local((string)e.Attribute("type")) == name);
                var item = lists.Values.FirstOrDefault(e => Local((string)e.Attribute("type")) == name);
                var type = new SDataSchemaComplexType
                {
                    Name = name, QualifiedName = new XmlQualifiedName(name, schema.TargetNamespace),
                    ListItemName = (string)(global ?? item)?.Attribute("name") ?? name
                };
                foreach (var p in (t.Element(Client.Ns.Xs + "all") ?? t.Element(Client.Ns.Xs + "sequence") ?? new XElement("none")).Elements(Client.Ns.Xs + "element"))
                {
                    string pType = (string)p.Attribute("type");
                    if (pType.StartsWith("xs:"))
                        type.Properties.Items.Add(new SDataSchemaValueProperty
                        {
                            Name = (string)p.Attribute("name"), Type = new SDataSchemaType { Name = Local(pType), QualifiedName = new XmlQualifiedName(Local(pType), Client.Ns.Xs.NamespaceName) },
                            IsUniqueKey = Flag(p, "isUniqueKey"), IsReadOnly = Flag(p, "isReadOnly"), MaxLength = Number(p, "maxLength"),
                            TotalDigits = Number(p, "totalDigits"), FractionDigits = Number(p, "fractionDigits")
                        });
                    else
                    {
                        bool collection = lists.TryGetValue(Local(pType), out var listItem);
                        string target = collection ? Local((string)listItem.Attribute("type")) : Local(pType);
                        type.Properties.Items.Add(new SDataSchemaRelationshipProperty
                        {
                            Name = (string)p.Attribute("name"), IsCollection = collection,
                            Type = new SDataSchemaType { Name = target, QualifiedName = new XmlQualifiedName(target, schema.TargetNamespace) }
                        });
                    }
                }
                schema.ComplexTypes.Items[name] = type;
            }
            foreach (var e in elements.Where(e => (string)e.Attribute(Client.Ns.Sme + "role") == "resourceKind"))
            {
                string type = Local((string)e.Attribute("type"));
                schema.ResourceTypes.Items.Add(new SDataSchemaResourceType
                {
                    ElementName = (string)e.Attribute("name"), Name = type, QualifiedName = new XmlQualifiedName(type, schema.TargetNamespace),
                    PluralName = (string)e.Attribute(Client.Ns.Sme + "pluralName"),
                    CanGet = Flag(e, "canGet"), CanPost = Flag(e, "canPost"), CanPut = Flag(e, "canPut"), CanDelete = Flag(e, "canDelete")
                });
            }
            return schema;
        }
    }
}

namespace Sage.SData.Client.Core
{
    public interface ISDataResponse
    {
        HttpStatusCode StatusCode { get; }
        object Content { get; }
        string ETag { get; }
        string Location { get; }
    }

    public class RequestOperation
    {
        public RequestOperation(HttpMethod method) : this(method, null) { }
        public RequestOperation(HttpMethod method, object resource) { Method = method; Resource = resource; }
        public HttpMethod Method { get; private set; }
        public object Resource { get; private set; }
        public string ETag { get; set; }
    }

    /// <summary>One HTTP request of the service; the content read back is an AtomFeed, an AtomEntry or an SDataSchema.</summary>
    public class SDataRequest
    {
        sealed class Response : ISDataResponse
        {
            public HttpStatusCode StatusCode { get; set; }
            public object Content { get; set; }
            public string ETag { get; set; }
            public string Location { get; set; }
        }

        readonly string m_uri;
        readonly RequestOperation[] m_operations;

        public SDataRequest(string uri, params RequestOperation[] operations)
        {
            m_uri = uri;
            m_operations = operations;
        }

        public MediaType[] Accept { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Timeout { get; set; }
        public CookieContainer Cookies { get; set; }
        public string UserAgent { get; set; }
        public IWebProxy Proxy { get; set; }

        public ISDataResponse GetResponse()
        {
            RequestOperation operation = m_operations[0];
            var request = (HttpWebRequest)WebRequest.Create(m_uri);
            request.Method = operation.Method.ToString().ToUpperInvariant();
            request.Timeout = Timeout > 0 ? Timeout : 100000;
            request.CookieContainer = Cookies;
            request.UserAgent = UserAgent;
            if (Proxy != null) request.Proxy = Proxy;
            request.Accept = "application/atom+xml";
            if (!string.IsNullOrEmpty(UserName))
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(UserName + ":" + Password));
            if (operation.ETag != null) request.Headers[HttpRequestHeader.IfMatch] = operation.ETag;
            XElement body = operation.Resource is AtomFeed feed ? feed.ToXml() : operation.Resource is AtomEntry entry ? entry.ToXml() : null;
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(SaveOptions.DisableFormatting));
                request.ContentType = "application/atom+xml; charset=utf-8";
                using (var s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response is HttpWebResponse failed)
            {
                string text = new StreamReader(failed.GetResponseStream()).ReadToEnd();
                throw new SDataClientException(failed.StatusCode + ": " + text, failed.StatusCode);
            }
            using (response)
            {
                var result = new Response { StatusCode = response.StatusCode, ETag = response.Headers[HttpResponseHeader.ETag], Location = response.Headers[HttpResponseHeader.Location] };
                string text = new StreamReader(response.GetResponseStream()).ReadToEnd();
                if (text.Length > 0)
                {
                    XElement root = XElement.Parse(text);
                    result.Content = root.Name == Client.Ns.Atom + "feed" ? AtomFeed.FromXml(root)
                        : root.Name == Client.Ns.Atom + "entry" ? AtomEntry.FromXml(root)
                        : root.Name == Client.Ns.Xs + "schema" ? (object)SDataSchema.Read(root) : root;
                }
                return result;
            }
        }
    }

    /// <summary>The SData service at a URL (http://host/sdata/application/contract/dataset).</summary>
    public class SDataService
    {
        public SDataService(string url, string userName, string password)
        {
            Url = url.TrimEnd('/');
            UserName = userName;
            Password = password;
            Timeout = 100000;
            Cookies = new CookieContainer();
        }

        public string Url { get; private set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Timeout { get; set; }
        public CookieContainer Cookies { get; set; }
        public string UserAgent { get; set; }

        protected virtual ISDataResponse ExecuteRequest(string url, RequestOperation operation, params MediaType[] accept)
        {
            return new SDataRequest(url, operation) { Accept = accept, UserName = UserName, Password = Password, Timeout = Timeout, Cookies = Cookies, UserAgent = UserAgent }.GetResponse();
        }

        internal object Execute(string url, RequestOperation operation, params MediaType[] accept)
        {
            return ExecuteRequest(url, operation, accept).Content;
        }

        public AtomEntry CreateEntry(SDataBaseRequest request, AtomEntry entry)
        {
            return (AtomEntry)Execute(request.ToString(), new RequestOperation(HttpMethod.Post, entry), MediaType.AtomEntry);
        }

        public AtomEntry UpdateEntry(SDataBaseRequest request, AtomEntry entry)
        {
            return (AtomEntry)Execute(request.ToString(), new RequestOperation(HttpMethod.Put, entry) { ETag = entry.GetSDataHttpETag() }, MediaType.AtomEntry);
        }

        public bool DeleteEntry(SDataBaseRequest request, AtomEntry entry)
        {
            return ExecuteRequest(request.ToString(), new RequestOperation(HttpMethod.Delete) { ETag = entry.GetSDataHttpETag() }).StatusCode == HttpStatusCode.OK;
        }
    }

    public abstract class SDataBaseRequest
    {
        protected SDataBaseRequest(SDataService service) { Service = service; }
        public SDataService Service { get; private set; }
        public string ResourceKind { get; set; }
    }

    /// <summary>One resource: kind('key'), or the kind itself with no selector.</summary>
    public class SDataSingleResourceRequest : SDataBaseRequest
    {
        public SDataSingleResourceRequest(SDataService service) : base(service) { }
        public string ResourceSelector { get; set; }
        public override string ToString()
        {
            return Service.Url + "/" + ResourceKind + (string.IsNullOrEmpty(ResourceSelector) ? string.Empty : "(" + ResourceSelector + ")");
        }
    }

    /// <summary>A page of a kind's resources: startIndex (1-based), count and the query values (where, select, ...).</summary>
    public class SDataResourceCollectionRequest : SDataBaseRequest
    {
        public SDataResourceCollectionRequest(SDataService service) : base(service) { QueryValues = new Dictionary<string, string>(); }
        public IDictionary<string, string> QueryValues { get; private set; }
        public int StartIndex { get; set; }
        public int Count { get; set; }

        public override string ToString()
        {
            var query = new List<string> { "startIndex=" + Math.Max(StartIndex, 1), "count=" + Count };
            query.AddRange(QueryValues.Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value)));
            return Service.Url + "/" + ResourceKind + "?" + string.Join("&", query);
        }

        public AtomFeed Read()
        {
            return (AtomFeed)Service.Execute(ToString(), new RequestOperation(HttpMethod.Get), MediaType.Atom);
        }
    }

    public class SDataResourceSchemaRequest : SDataBaseRequest
    {
        public SDataResourceSchemaRequest(SDataService service) : base(service) { }
        public override string ToString() { return Service.Url + "/$schema"; }
        public SDataSchema Read()
        {
            return (SDataSchema)Service.Execute(ToString(), new RequestOperation(HttpMethod.Get), MediaType.Xsd);
        }
    }

    public class SDataBatchRequestItem
    {
        public string Url { get; set; }
        public HttpMethod Method { get; set; }
        public AtomEntry Entry { get; set; }
        public string ETag { get; set; }
    }

    /// <summary>Items sent in one feed to kind/$batch; the feed that comes back holds each item's status and entry.</summary>
    public class SDataBatchRequest : SDataBaseRequest, IDisposable
    {
        public SDataBatchRequest(SDataService service) : base(service) { Items = new List<SDataBatchRequestItem>(); }
        public IList<SDataBatchRequestItem> Items { get; private set; }

        public AtomFeed Commit()
        {
            var feed = new AtomFeed();
            foreach (var item in Items)
            {
                var entry = item.Entry ?? new AtomEntry();
                entry.Id = new AtomId(new Uri(item.Url));
                var http = entry.Http();
                http.HttpMethod = item.Method;
                http.HttpIfMatch = item.ETag;
                feed.AddEntry(entry);
            }
            return (AtomFeed)Service.Execute(Service.Url + "/" + ResourceKind + "/$batch", new RequestOperation(HttpMethod.Post, feed), MediaType.Atom);
        }

        public void Dispose() { Items.Clear(); }
    }
}
