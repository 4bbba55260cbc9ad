// Loopback stand-in for the SugarCRM SOAP service (v2_1, rpc/encoded): login, logout, get_available_modules, get_module_fields and set_entries over an in-memory store.
namespace SugarCrmServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;
    using static SoapRpc.SoapRpcValues;

    public sealed class SugarCrmServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Tns = "http://www.sugarcrm.com/sugarcrm";

        readonly string user;
        readonly string passwordMd5;
        readonly Dictionary<string, string[][]> modules;
        readonly Dictionary<string, List<Dictionary<string, string>>> records = new Dictionary<string, List<Dictionary<string, string>>>();
        readonly HashSet<string> sessions = new HashSet<string>();
        readonly HttpListener listener = new HttpListener();
        readonly Thread thread;

        /// <param name="modules">module name to its fields, each { name, type }</param>
        public SugarCrmServer(string user, string password, Dictionary<string, string[][]> modules)
        {
            this.user = user;
            passwordMd5 = Md5(password);
            this.modules = modules;
            int port = Loopback.LoopbackPort.Free();
            Host = "127.0.0.1:" + port;
            listener.Prefixes.Add("http://" + Host + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>host:port the server listens on.</summary>
        public string Host { get; private set; }

        /// <summary>The records set_entries stored for a module, in arrival order.</summary>
        public List<Dictionary<string, string>> Records(string module)
        {
            lock (records)
                return records.ContainsKey(module) ? new List<Dictionary<string, string>>(records[module]) : new List<Dictionary<string, string>>();
        }

        public int SessionCount
        {
            get { lock (sessions) return sessions.Count; }
        }

        public void Dispose()
        {
            listener.Close();
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("X2")));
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
                    reply = Envelope(Handle(request));
                }
                catch (Exception e)
                {
                    status = 500;
                    reply = Envelope(new XElement(Soap + "Fault",
                        new XElement("faultcode", "soap:Server"),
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
            Dictionary<string, XElement> ids = body.Descendants().Where(e => e.Attribute("id") != null).ToDictionary(e => (string)e.Attribute("id"));
            Dictionary<string, object> args = call.Elements().ToDictionary(e => e.Name.LocalName, e => Read(e, ids));
            string method = call.Name.LocalName;
            object result;
            switch (method)
            {
                case "login":
                    {
                        Dictionary<string, object> auth = (Dictionary<string, object>)args["user_auth"];
                        if ((string)auth["user_name"] != user || !string.Equals((string)auth["password"], passwordMd5, StringComparison.OrdinalIgnoreCase))
                            throw new Exception("Invalid Login");
                        string session = Guid.NewGuid().ToString("N");
                        lock (sessions) sessions.Add(session);
                        result = Struct("entry_value", "id", session);
                        break;
                    }
                case "logout":
                    lock (sessions) sessions.Remove(Session(args));
                    result = null;
                    break;
                case "get_available_modules":
                    Session(args);
                    result = Struct("module_list", "modules", Array("xsd:string", modules.Keys.Cast<object>()));
                    break;
                case "get_module_fields":
                    {
                        Session(args);
                        string module = (string)args["module_name"];
                        if (!modules.ContainsKey(module))
                            throw new Exception("Module Does Not Exist: " + module);
                        result = Struct("new_module_fields", "module_fields",
                            Array("tns:field", modules[module].Select(f => (object)Struct("field", "name", f[0], "type", f[1]))));
                        break;
                    }
                case "set_entries":
                    {
                        Session(args);
                        string module = (string)args["module_name"];
                        if (!modules.ContainsKey(module))
                            throw new Exception("Module Does Not Exist: " + module);
                        List<object> ids2 = new List<object>();
                        foreach (List<object> entry in (List<object>)args["name_value_lists"])
                        {
                            Dictionary<string, string> record = new Dictionary<string, string>();
                            foreach (Dictionary<string, object> nv in entry)
                                record[(string)nv["name"]] = (string)nv["value"] ?? string.Empty;
                            string id = Guid.NewGuid().ToString();
                            record["id"] = id;
                            lock (records)
                            {
                                if (!records.ContainsKey(module))
                                    records[module] = new List<Dictionary<string, string>>();
                                records[module].Add(record);
                            }
                            ids2.Add(id);
                        }
                        result = Struct("new_set_entries_result", "ids", Array("xsd:string", ids2));
                        break;
                    }
                default:
                    throw new Exception("Unknown method " + method);
            }
            XElement response = new XElement(Tns + (method + "Response"));
            if (result != null)
                response.Add(Write("return", result));
            return response;
        }

        string Session(Dictionary<string, object> args)
        {
            string session = (string)args["session"];
            lock (sessions)
                if (!sessions.Contains(session))
                    throw new Exception("Invalid Session ID");
            return session;
        }

        // Request values: text, a struct (name to value) or an array (list), following href references.
        static object Read(XElement e, Dictionary<string, XElement> ids)
        {
            XAttribute href = e.Attribute("href");
            if (href != null)
                e = ids[href.Value.TrimStart('#')];
            if ((string)e.Attribute(Xsi + "nil") == "true")
                return null;
            if (e.Attribute(Enc + "arrayType") != null)
                return e.Elements().Select(i => Read(i, ids)).ToList();
            if (e.HasElements)
                return e.Elements().ToDictionary(c => c.Name.LocalName, c => Read(c, ids));
            return e.Value;
        }
    }
}
