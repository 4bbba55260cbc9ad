// Loopback stand-in for the Dynamics GP web service (document/literal SOAP): GetCompanyList over an in-memory company list, filtered by the criteria's Id restriction.
namespace DynamicsGpServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class DynamicsGpServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Gp = "http://schemas.microsoft.com/dynamics/gp/2006/01";
        static readonly XNamespace Dynamics = "http://schemas.microsoft.com/dynamics/2006/01";

        readonly SortedDictionary<int, string> companies;
        readonly HttpListener listener = new HttpListener();

        /// <param name="companies">company id to company name</param>
        public DynamicsGpServer(IDictionary<int, string> companies)
        {
            this.companies = new SortedDictionary<int, string>(companies);
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Host = "127.0.0.1:" + port;
            listener.Prefixes.Add("http://" + Host + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>host:port the server listens on.</summary>
        public string Host { get; private set; }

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
                XElement content;
                int status = 200;
                try
                {
                    XDocument request = XDocument.Load(context.Request.InputStream);
                    content = Handle(request.Root.Element(Soap + "Body").Elements().First());
                }
                catch (Exception e)
                {
                    status = 500;
                    content = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message));
                }
                string reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement(Soap + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body", content)).ToString(SaveOptions.DisableFormatting);
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        XElement Handle(XElement call)
        {
            switch (call.Name.LocalName)
            {
                case "GetCompanyList":
                    {
                        XElement id = call.Elements().Where(e => e.Name.LocalName == "criteria").Elements().FirstOrDefault(e => e.Name.LocalName == "Id");
                        int from = Bound(id, "From", int.MinValue);
                        int to = Bound(id, "To", int.MaxValue);
                        return new XElement(Gp + "GetCompanyListResponse",
                            new XElement(Gp + "GetCompanyListResult",
                                companies.Where(c => c.Key >= from && c.Key <= to).Select(c =>
                                    new XElement(Gp + "Company",
                                        new XElement(Gp + "Key", new XElement(Dynamics + "Id", c.Key.ToString(CultureInfo.InvariantCulture))),
                                        new XElement(Gp + "Name", c.Value)))));
                    }
                default:
                    throw new Exception("Unknown operation " + call.Name.LocalName);
            }
        }

        static int Bound(XElement restriction, string name, int otherwise)
        {
            XElement e = restriction == null ? null : restriction.Elements().FirstOrDefault(c => c.Name.LocalName == name);
            return e == null || e.Value.Length == 0 ? otherwise : int.Parse(e.Value, CultureInfo.InvariantCulture);
        }
    }
}
