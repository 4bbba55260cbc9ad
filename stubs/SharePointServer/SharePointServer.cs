// Loopback stand-in for SharePoint's Lists web service (_vti_bin/Lists.asmx, document/literal): GetListCollection, GetListAndView, paged GetListItems and UpdateListItems (New) over in-memory lists.
namespace SharePointServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class SharePointServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Sp = "http://schemas.microsoft.com/sharepoint/soap/";
        static readonly XNamespace Rs = "urn:schemas-microsoft-com:rowset";
        static readonly XNamespace Z = "#RowsetSchema";
        const string SitePath = "/sites/test";

        sealed class SpList
        {
            public string Title;
            public Guid Id = Guid.NewGuid();
            public Guid ViewId = Guid.NewGuid();
            public string[][] Fields;   // { name, displayName, type, maxLength or null }
            public readonly List<Dictionary<string, string>> Items = new List<Dictionary<string, string>>();
        }

        readonly Dictionary<string, SpList> lists = new Dictionary<string, SpList>(StringComparer.OrdinalIgnoreCase);
        readonly HttpListener listener = new HttpListener();

        public SharePointServer()
        {
            int port = Loopback.LoopbackPort.Free();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            SiteUrl = "http://localhost:" + port + SitePath;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The site address (the connection's server host).</summary>
        public string SiteUrl { get; private set; }

        /// <summary>Declares a list: fields as { name, displayName, type, maxLength or null }; ID (Counter) is always there.</summary>
        public void AddList(string title, params string[][] fields)
        {
            lock (lists)
                lists[title] = new SpList { Title = title, Fields = new[] { new[] { "ID", "ID", "Counter", null } }.Concat(fields).ToArray() };
        }

        /// <summary>Stores an item (values by field name) and returns its new ID.</summary>
        public int AddItem(string title, Dictionary<string, string> values)
        {
            lock (lists)
            {
                SpList list = List(title);
                Dictionary<string, string> item = new Dictionary<string, string>(values);
                int id = list.Items.Count + 1;
                item["ID"] = id.ToString(CultureInfo.InvariantCulture);
                list.Items.Add(item);
                return id;
            }
        }

        /// <summary>The items of a list, in ID order.</summary>
        public List<Dictionary<string, string>> ListItems(string title)
        {
            lock (lists)
                return List(title).Items.Select(i => new Dictionary<string, string>(i)).ToList();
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
                string reply = string.Empty;
                int status = 200;
                if (!context.Request.HttpMethod.Equals("POST", StringComparison.OrdinalIgnoreCase) ||
                    !context.Request.Url.AbsolutePath.Equals(SitePath + "/_vti_bin/Lists.asmx", StringComparison.OrdinalIgnoreCase))
                    status = 404;   // no claims/forms sign-in page here: the site takes the request's own credentials
                else
                    try
                    {
                        XDocument request = XDocument.Load(context.Request.InputStream);
                        lock (lists)
                            reply = Envelope(Handle(request.Root.Element(Soap + "Body").Elements().First()));
                    }
                    catch (Exception e)
                    {
                        status = 500;
                        reply = Envelope(new XElement(Soap + "Fault",
                            new XElement("faultcode", "soap:Server"),
                            new XElement("faultstring", "Exception of type 'Microsoft.SharePoint.SoapServer.SoapServerException' was thrown."),
                            new XElement("detail",
                                new XElement(Sp + "errorstring", e.Message),
                                new XElement(Sp + "errorcode", "0x82000006"))));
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
                new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", content));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + env.ToString(SaveOptions.DisableFormatting);
        }

        SpList List(string name)
        {
            SpList list = name == null ? null : lists.Values.FirstOrDefault(l => string.Equals(l.Title, name, StringComparison.OrdinalIgnoreCase) || string.Equals(l.Id.ToString("B"), name, StringComparison.OrdinalIgnoreCase));
            if (list == null)
                throw new InvalidOperationException("List does not exist.");
            return list;
        }

        static XElement Arg(XElement call, string name)
        {
            return call.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        XElement Handle(XElement call)
        {
            string method = call.Name.LocalName;
            object result;
            switch (method)
            {
                case "GetListCollection":
                    result = new XElement(Sp + "Lists", lists.Values.Select(ListElement));
                    break;
                case "GetListAndView":
                    {
                        SpList list = List((string)Arg(call, "listName"));
                        XElement listElement = ListElement(list);
                        listElement.Add(new XElement(Sp + "Fields", list.Fields.Select(f => new XElement(Sp + "Field",
                            new XAttribute("Name", f[0]), new XAttribute("DisplayName", f[1]), new XAttribute("Type", f[2]),
                            f[3] == null ? null : new XAttribute("MaxLength", f[3]),
                            f[2] == "Counter" ? new XAttribute("ReadOnly", "TRUE") : null))));
                        result = new XElement(Sp + "ListAndView", listElement,
                            new XElement(Sp + "View", new XAttribute("Name", list.ViewId.ToString("B").ToUpperInvariant()), new XAttribute("DefaultView", "TRUE"),
                                new XElement(Sp + "ViewFields", list.Fields.Where(f => f[0] != "ID").Select(f => new XElement(Sp + "FieldRef", new XAttribute("Name", f[0]))))));
                        break;
                    }
                case "GetListItems":
                    result = Items(call);
                    break;
                case "UpdateListItems":
                    result = Update(call);
                    break;
                default:
                    throw new InvalidOperationException("Unknown method " + method);
            }
            return new XElement(Sp + (method + "Response"), new XElement(Sp + (method + "Result"), result));
        }

        static XElement ListElement(SpList list)
        {
            return new XElement(Sp + "List", new XAttribute("ID", list.Id.ToString("B").ToUpperInvariant()), new XAttribute("Title", list.Title),
                new XAttribute("BaseType", "0"), new XAttribute("Hidden", "False"), new XAttribute("ItemCount", list.Items.Count));
        }

        /// <summary>
        /// Runs a batch's New methods (the ID field "New" gets the next ID; an empty value stores nothing): one Result per
        /// method, its ErrorCode and the stored row, or 0x81020014 with the reason when the method can't be done.
        /// </summary>
        XElement Update(XElement call)
        {
            SpList list = List((string)Arg(call, "listName"));
            XElement results = new XElement(Sp + "Results", new XAttribute(XNamespace.Xmlns + "z", Z));
            foreach (XElement method in Arg(call, "updates").Descendants().Where(e => e.Name.LocalName == "Method"))
            {
                string cmd = (string)method.Attribute("Cmd");
                XElement result = new XElement(Sp + "Result", new XAttribute("ID", (string)method.Attribute("ID") + "," + cmd));
                Dictionary<string, string> values = method.Elements().Where(e => e.Name.LocalName == "Field" && (string)e.Attribute("Name") != "ID" && e.Value.Length > 0)
                    .ToDictionary(e => (string)e.Attribute("Name"), e => e.Value);
                string unknown = values.Keys.FirstOrDefault(k => !list.Fields.Any(f => f[0] == k));
                if (cmd != "New" || unknown != null)
                    result.Add(new XElement(Sp + "ErrorCode", "0x81020014"),
                        new XElement(Sp + "ErrorText", cmd != "New" ? "Only New is served here." : "Field '" + unknown + "' does not exist."));
                else
                {
                    int id = AddItem(list.Title, values);
                    result.Add(new XElement(Sp + "ErrorCode", "0x00000000"),
                        new XElement(Z + "row", list.Items[id - 1].Select(v => new XAttribute("ows_" + v.Key, v.Value))));
                }
                results.Add(result);
            }
            return results;
        }

        /// <summary>A page of rowLimit items after the paging position, with the requested view fields (the default view's when none).</summary>
        XElement Items(XElement call)
        {
            SpList list = List((string)Arg(call, "listName"));
            XElement query = Arg(call, "query");
            if (query != null && query.Descendants().Any(e => e.Name.LocalName == "Where"))
                throw new InvalidOperationException("Only a query without Where is served here.");
            XElement viewFields = Arg(call, "viewFields");
            string[] fields = viewFields == null ? new string[0] :
                viewFields.Descendants().Where(e => e.Name.LocalName == "FieldRef").Select(e => (string)e.Attribute("Name")).ToArray();
            if (fields.Length == 0)
                fields = list.Fields.Select(f => f[0]).ToArray();
            string limitText = (string)Arg(call, "rowLimit");
            int limit = string.IsNullOrEmpty(limitText) ? 100 : int.Parse(limitText, CultureInfo.InvariantCulture);
            XElement paging = Arg(call, "queryOptions") == null ? null : Arg(call, "queryOptions").Descendants().FirstOrDefault(e => e.Name.LocalName == "Paging");
            string position = paging == null ? null : (string)paging.Attribute("ListItemCollectionPositionNext");
            int after = 0;
            Match m = Regex.Match(position ?? string.Empty, @"(?:^|&)p_ID=(\d+)");
            if (m.Success)
                after = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);

            List<Dictionary<string, string>> rest = list.Items.Where(i => int.Parse(i["ID"], CultureInfo.InvariantCulture) > after).ToList();
            List<Dictionary<string, string>> page = rest.Take(limit).ToList();
            XElement data = new XElement(Rs + "data", new XAttribute("ItemCount", page.Count),
                page.Select(i => new XElement(Z + "row", fields.Where(f => i.ContainsKey(f) && i[f] != null).Select(f => new XAttribute("ows_" + f, i[f])))));
            if (rest.Count > page.Count)
                data.Add(new XAttribute("ListItemCollectionPositionNext", "Paged=TRUE&p_ID=" + page.Last()["ID"]));
            return new XElement(Sp + "listitems",
                new XAttribute(XNamespace.Xmlns + "rs", Rs), new XAttribute(XNamespace.Xmlns + "z", Z), data);
        }
    }
}
