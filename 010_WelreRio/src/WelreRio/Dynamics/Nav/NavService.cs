/*
 * Calls a server's SOAP web services to list companies, list the page services of a company, read
 * a page's field schema, and read, create, update or delete page records. Each public method
 * builds an HttpWebRequest from the inherited Url plus a path template in Consts. POST actions
 * also get a hand-built SOAP envelope written to the request stream. The reply is loaded into an
 * XmlDocument and values are pulled out with namespace-aware XPath. Records travel as "name:value"
 * pairs joined by Connection.Consts.ColumnSeparator in both directions, so ReadMultiple output and
 * CreateMultiple/UpdateMultiple input share one format. PageField turns a "name:type" string, the
 * form GetPageFields returns, into SSIS column metadata.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Security;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Nav {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Requests come from the inherited GetWebRequest, so the base class's Url, credentials and
    /// timeout settings apply to every call below.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("Code")]
    internal class NavService : System.Web.Services.Protocols.HttpWebClientProtocol {
        public NavService() {
        }

        /// <summary>
        /// Posts the Companies action to the system service and returns the text of each
        /// return_value under Companies_Result, in document order, or an empty array when there are
        /// none.
        /// </summary>
        public string[] GetCompanies() {
            ArrayList results = new ArrayList();

            // Make request
            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url + Consts.SystemService));
            // The SOAPAction header names the operation and must agree with the body written
            // below.
            request.Headers.Add(Consts.SoapAction, Consts.ActionCompanies);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";

             // Write xml to request
             using (var s = request.GetRequestStream())
             {
                // The Companies body has no placeholders and goes straight into the envelope's
                // single slot.
                var x = _GetBytes(String.Format(Consts.SoapEnvelope_1P, Consts.GetCompanies));
                s.Write(x, 0, x.Length);
             }

            using (var resp = Utils.GetWebResponse(request))
            {
                // Read xml from response
                XmlDocument xdoc = new XmlDocument();
                // With no resolver, loading the reply does not fetch external DTDs or entities it
                // refers to; every method here does the same before Load.
                xdoc.XmlResolver = null;
                xdoc.Load(resp.GetResponseStream());

                XmlNamespaceManager xman = new XmlNamespaceManager(xdoc.NameTable);
                // Every name in the reply is namespace-qualified, so the XPath only matches
                // through prefixes registered here.
                xman.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                xman.AddNamespace("system", "urn:microsoft-dynamics-schemas/nav/system/");

                XmlNodeList xnodes = xdoc.SelectNodes("/soap:Envelope/soap:Body/system:Companies_Result/system:return_value", xman);
                foreach (XmlNode xnode in xnodes)
                {
                    results.Add(xnode.InnerText);
                }
            }

            // ToArray(typeof(string)) builds a real string[], which is what makes the cast valid.
            return (string[])results.ToArray(typeof(string));
        }

        /// <summary>
        /// No Method is set, so this is a GET of the company's discovery document; it keeps
        /// contractRef entries whose ref contains "/Page/" and returns the last path segment of
        /// each. For example, a ref ending in "/Page/Customer" yields "Customer".
        /// </summary>
        public string[] GetPages(string company) {
            ArrayList results = new ArrayList();

            // Make request
            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url + String.Format(Consts.Services_1P, SecurityElement.Escape(company))));

            using (var resp = Utils.GetWebResponse(request))
            {
                // Read xml from response
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(resp.GetResponseStream());

                XmlNamespaceManager xman = new XmlNamespaceManager(xdoc.NameTable);
                xman.AddNamespace("disco", "http://schemas.xmlsoap.org/disco/");
                xman.AddNamespace("scl", "http://schemas.xmlsoap.org/disco/scl/");

                XmlNodeList xnodes = xdoc.SelectNodes("/disco:discovery/scl:contractRef[contains(@ref, '/Page/')]", xman);
                foreach (XmlElement xnode in xnodes)
                {
                    var refereceURI = xnode.GetAttribute("ref");
                    // LastIndexOf finds the final slash, so only the trailing segment is kept
                    // however deep the path is.
                    results.Add(refereceURI.Substring(refereceURI.LastIndexOf("/")+1));
                }
            }

            return (string[])results.ToArray(typeof(string));
        }

        /// <summary>
        /// Downloads the page's WSDL, finds the complexType named after the page and returns one
        /// "name:type" string per element in its sequence. An element typed "xsd:string" named No
        /// gives "No:string". A non-xsd type is kept only if a simpleType of that name is declared
        /// in the schema; any other type is skipped.
        /// </summary>
        public string[] GetPageFields(string company, string page) {
            ArrayList results = new ArrayList();

            // The escaped page name is reused in both the URL and the XPath, where it sits inside
            // single quotes.
            page = SecurityElement.Escape(page);

            // Make request
            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url + String.Format(Consts.PageService_2P, SecurityElement.Escape(company), page)));

            using (var resp = Utils.GetWebResponse(request))
            {
                // Read xml from response
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(resp.GetResponseStream());

                XmlNamespaceManager xman = new XmlNamespaceManager(xdoc.NameTable);
                xman.AddNamespace("wsdl", "http://schemas.xmlsoap.org/wsdl/");
                xman.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");

                XmlNodeList xnodes = xdoc.SelectNodes(String.Format("/wsdl:definitions/wsdl:types/xsd:schema/xsd:complexType[@name='{0}']/xsd:sequence/xsd:element", page), xman);
                foreach (XmlElement xnode in xnodes)
                {
                    // Get node for this element type
                    var t = xnode.GetAttribute("type");

                    // The type is split at its first colon: the part before it is the namespace
                    // prefix, and the part after it is the local type name that is returned.
                    var n = t.IndexOf(":");
                    var vt = t.Substring(n+1);

                    // If it's not a primitive type then it comes from simpleType in schema
                    if (t.Substring(0, n) != "xsd") {
                        // Types without a matching simpleType declaration are left out of the
                        // result by the continue below.
                        var x = xdoc.SelectSingleNode(String.Format("/wsdl:definitions/wsdl:types/xsd:schema/xsd:simpleType[@name='{0}']", vt), xman);
                        if (x == null)
                            continue;
                    }

                    results.Add(String.Format("{0}{1}{2}", xnode.GetAttribute("name"), ":", vt));
                }
            }

            return (string[])results.ToArray(typeof(string));
        }

        /// <summary>
        /// Posts ReadMultiple with a bookmark key, a set size and optional filters. It returns one
        /// string per record, in the form "Field1:value1&lt;sep&gt;Field2:value2", where
        /// &lt;sep&gt; is Connection.Consts.ColumnSeparator.
        /// </summary>
        public string[] ReadMultiple(string company, string page, string filter, string bookmark, int size) {
            ArrayList results = new ArrayList();

            page = SecurityElement.Escape(page);

            // Make request
            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url + String.Format(Consts.PageService_2P, SecurityElement.Escape(company), page)));
            // The action URN and the page namespace use the lower-cased page name, while element
            // names in the body and XPath keep the page name as given.
            request.Headers.Add(Consts.SoapAction, String.Format(Consts.ActionReadMulti_1P, page.ToLower()));
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            
            // Write xml to request
            using (var s = request.GetRequestStream())
            {
                // The bookmark comes first and the set size follows it; filter elements are
                // appended after both.
                var x = String.Format(Consts.Bookmark_1P, SecurityElement.Escape(bookmark)) + String.Format(Consts.SetSize_1P, size);

                // Setup filter
                if (!String.IsNullOrEmpty(filter))
                {
                   // Regex.Unescape turns escape sequences such as a typed "\n" into real
                   // characters before splitting, and empty lines are dropped. For example,
                   // "No:1000..2000\nName:A*" becomes two filters.
                   var filters = Regex.Unescape(filter).Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                   foreach (var f in filters)
                   {
                      var fl = f.IndexOf(":");
                      // Each filter splits at its first colon into field and criteria, so the
                      // criteria may themselves contain colons; only the criteria is escaped.
                      x += String.Format(Consts.Filter_2P, f.Substring(0, fl), SecurityElement.Escape(f.Substring(fl + 1)));
                   }
                }

                // Create document
                x = String.Format(Consts.ReadMultiple_2P, page.ToLower(), x);
                // The ReadMultiple element is built first and then placed inside the envelope's
                // body slot.
                x = String.Format(Consts.SoapEnvelope_1P, x);
                var b = _GetBytes(x);
                s.Write(b, 0, b.Length);
            }

            using (var resp = Utils.GetWebResponse(request))
            {
                // Read xml from response
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(resp.GetResponseStream());
                
                XmlNamespaceManager xman = new XmlNamespaceManager(xdoc.NameTable);
                xman.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                xman.AddNamespace("page", String.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));

                var vals = new StringBuilder();

                // The result wrapper holds an inner element of the same name, ReadMultiple_Result,
                // which contains one element per record named after the page.
                XmlNodeList xnodes = xdoc.SelectNodes(String.Format("/soap:Envelope/soap:Body/page:ReadMultiple_Result/page:ReadMultiple_Result/page:{0}", page), xman);
                foreach (XmlElement xnode in xnodes)
                {
                    // Clearing the builder reuses one buffer across records instead of allocating
                    // a new one each time.
                    vals.Length = 0;
                    foreach (XmlElement g in xnode.ChildNodes)
                    {
                        // The separator goes only between fields, so there is no leading or
                        // trailing separator.
                        if (vals.Length > 0)
                            vals.Append(Connection.Consts.ColumnSeparator);

                        vals.Append(String.Format("{0}{1}{2}", g.LocalName, ":", g.InnerText));
                    }

                    results.Add(vals.ToString());
                }
            }
            
            return (string[])results.ToArray(typeof(string));
        }

        /// <summary>
        /// Turns each dataList entry into a page record, posts them in one CreateMultiple call and
        /// returns the Key text of each record in the reply, in reply order.
        /// </summary>
        public string[] CreateMultiple(string company, string page, string[] dataList) {
            ArrayList results = new ArrayList();

            page = SecurityElement.Escape(page);

            // Make request
            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url + String.Format(Consts.PageService_2P, SecurityElement.Escape(company), page)));
            request.Headers.Add(Consts.SoapAction, String.Format(Consts.ActionCreateMulti_1P, page.ToLower()));
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";

            // Write xml to request
            using (var s = request.GetRequestStream())
            {
                var x = _SetupPageData(page, dataList);
                // With no records the method returns an empty array before any response is
                // requested.
                if (String.IsNullOrEmpty(x))
                    return new string[] { };
                // Template slots are the lower-cased namespace, the page name used for the
                // <page>_List element, and the record XML.
                x = String.Format(Consts.CreateMultiple_3P, page.ToLower(), page, x);
                x = String.Format(Consts.SoapEnvelope_1P, x);
                var b = _GetBytes(x);
                s.Write(b, 0, b.Length);
            }

            using (var resp = Utils.GetWebResponse(request))
            {
                // Read xml from response
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(resp.GetResponseStream());

                XmlNamespaceManager xman = new XmlNamespaceManager(xdoc.NameTable);
                xman.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                xman.AddNamespace("page", String.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));

                // Only the Key element of each returned record is read; other returned field
                // values are ignored.
                XmlNodeList xnodes = xdoc.SelectNodes(String.Format("/soap:Envelope/soap:Body/page:CreateMultiple_Result/page:{0}_List/page:{0}/page:Key", page), xman);
                foreach (XmlElement xnode in xnodes)
                {
                    results.Add(xnode.InnerText);
                }
            }

            return (string[])results.ToArray(typeof(string));
        }

        /// <summary>
        /// Same flow as CreateMultiple, but it uses the UpdateMultiple action and result element;
        /// each entry is expected to carry the fields that identify the record.
        /// </summary>
        public string[] UpdateMultiple(string company, string page, string[] dataList) {
            ArrayList results = new ArrayList();

            page = SecurityElement.Escape(page);

            // Make request
            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url + String.Format(Consts.PageService_2P, SecurityElement.Escape(company), page)));
            request.Headers.Add(Consts.SoapAction, String.Format(Consts.ActionUpdateMulti_1P, page.ToLower()));
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";

            // Write xml to request
            using (var s = request.GetRequestStream())
            {
                var x = _SetupPageData(page, dataList);
                // An empty record list returns an empty array without reading a response.
                if (String.IsNullOrEmpty(x))
                    return new string[] { };
                x = String.Format(Consts.UpdateMultiple_3P, page.ToLower(), page, x);
                x = String.Format(Consts.SoapEnvelope_1P, x);
                var b = _GetBytes(x);
                s.Write(b, 0, b.Length);
            }

            // Read xml from response
            using (var resp = Utils.GetWebResponse(request))
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(resp.GetResponseStream());

                XmlNamespaceManager xman = new XmlNamespaceManager(xdoc.NameTable);
                xman.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                xman.AddNamespace("page", String.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));

                // Returns the Key of every record in the reply, in reply order.
                XmlNodeList xnodes = xdoc.SelectNodes(String.Format("/soap:Envelope/soap:Body/page:UpdateMultiple_Result/page:{0}_List/page:{0}/page:Key", page), xman);
                foreach (XmlElement xnode in xnodes)
                {
                    results.Add(xnode.InnerText);
                }
            }

            return (string[])results.ToArray(typeof(string));
        }

        /// <summary>
        /// Posts Delete for one record key and returns the boolean the server puts in
        /// Delete_Result.
        /// </summary>
        public bool Delete(string company, string page, string key) {
            bool succeed = false;

            page = SecurityElement.Escape(page);

            // Make request
            HttpWebRequest request = (HttpWebRequest)GetWebRequest(new Uri(Url + String.Format(Consts.PageService_2P, SecurityElement.Escape(company), page)));
            request.Headers.Add(Consts.SoapAction, String.Format(Consts.ActionDelete_1P, page.ToLower()));
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";

            // Write xml to request
            using (var s = request.GetRequestStream())
            {
                // The key is XML-escaped before it is placed inside the Key element.
                var x = String.Format(Consts.Delete_2P, page.ToLower(), SecurityElement.Escape(key));
                x = String.Format(Consts.SoapEnvelope_1P, x);
                var b = _GetBytes(x);
                s.Write(b, 0, b.Length);
            }

            using (var resp = Utils.GetWebResponse(request))
            {
                // Read xml from response
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(resp.GetResponseStream());

                XmlNamespaceManager xman = new XmlNamespaceManager(xdoc.NameTable);
                xman.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
                xman.AddNamespace("page", String.Format("urn:microsoft-dynamics-schemas/page/{0}", page.ToLower()));

                XmlNode xnode = xdoc.SelectSingleNode("/soap:Envelope/soap:Body/page:Delete_Result/page:Delete_Result", xman);
                // Convert.ToBoolean accepts "true" or "false" in any case and throws
                // FormatException on other text.
                succeed = Convert.ToBoolean(xnode.InnerText);
            }

            return succeed;
        }

        /// <summary>
        /// UTF-8 matches both the charset in ContentType and the encoding declared in the envelope.
        /// </summary>
        private byte[] _GetBytes(string str) {
            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Builds one XML element per dataList entry, named after the page, with a child element
        /// per field. For example, page Customer and the entry "No:C1&lt;sep&gt;Name:A&amp;B" give
        /// "&lt;Customer&gt;&lt;No&gt;C1&lt;/No&gt;&lt;Name&gt;A&amp;amp;B&lt;/Name&gt;&lt;/Customer&gt;".
        /// The page name arrives already escaped from its callers.
        /// </summary>
        private string _SetupPageData(string page, string[] dataList) {
            StringBuilder doc = new StringBuilder();

            StringBuilder line = new StringBuilder();

            // Go through fields and setup line
            for (int i = 0, n = dataList.Length; i < n; i++)
            {
                // Doubled or trailing separators produce no empty fields because empty entries are
                // removed.
                var kvs = dataList[i].Split(new string[] { Connection.Consts.ColumnSeparator }, StringSplitOptions.RemoveEmptyEntries);

                line.Length = 0;
                for (int j = 0, m = kvs.Length; j < m; j++)
                {
                    var kv = kvs[j];
                    // The first colon splits name from value, so values may contain colons; both
                    // parts are XML-escaped.
                    var kvi = kv.IndexOf(":");
                    line.Append(String.Format("<{0}>{1}</{0}>", SecurityElement.Escape(kv.Substring(0, kvi)), SecurityElement.Escape(kv.Substring(kvi + 1))));
                }

                doc.Append(String.Format("<{0}>{1}</{0}>", page, line));
            }

            return doc.ToString();
        }

        /// <summary>
        /// Holds URL, header and XML templates; the _NP suffix gives how many String.Format
        /// placeholders each one takes.
        /// </summary>
        private class Consts
        {
            // Actions
            public const string ActionCompanies = "urn:microsoft-dynamics-schemas/nav/system/:Companies";
            public const string ActionReadMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:ReadMultiple";
            public const string ActionCreateMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:CreateMultiple";
            public const string ActionUpdateMulti_1P = "urn:microsoft-dynamics-schemas/page/{0}:UpdateMultiple";
            public const string ActionDelete_1P = "urn:microsoft-dynamics-schemas/page/{0}:Delete";

            // Services
            public const string SystemService = "/SystemService";
            public const string Services_1P = "/{0}/Services";
            /// <summary>
            /// Appended to Url with the escaped company and page to address one page service.
            /// </summary>
            public const string PageService_2P = "/{0}/Page/{1}";

            // SOAP headers
            public const string SoapAction = "SOAPAction";
            /// <summary>
            /// The single slot receives the operation element, and the soap prefix declared here
            /// matches the one used when parsing replies.
            /// </summary>
            public const string SoapEnvelope_1P = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>{0}</soap:Body></soap:Envelope>";

            // Soap bodies
            public const string GetCompanies = "<Companies xmlns=\"urn:microsoft-dynamics-schemas/nav/system/\" />";
            public const string ReadMultiple_2P = "<ReadMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\">{1}</ReadMultiple>";
            public const string Filter_2P = "<filter><Field>{0}</Field><Criteria>{1}</Criteria></filter>";
            public const string Bookmark_1P = "<bookmarkKey>{0}</bookmarkKey>";
            public const string SetSize_1P = "<setSize>{0}</setSize>";
            public const string CreateMultiple_3P = "<CreateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></CreateMultiple>";
            public const string UpdateMultiple_3P = "<UpdateMultiple xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><{1}_List>{2}</{1}_List></UpdateMultiple>";
            public const string Delete_2P = "<Delete xmlns=\"urn:microsoft-dynamics-schemas/page/{0}\"><Key>{1}</Key></Delete>";
        }
    }

    /// <summary>
    /// Parses a "name:type" string at its first colon and maps the XML type to an SSIS DataType
    /// through Utils. DT_NUMERIC gets precision 18 and scale 0. A field named "key", in any case,
    /// gets length 4000; any other DT_WSTR field gets 250, and other types keep length 0.
    /// </summary>
    internal class PageField : IPageField
    {
       private string m_name;
       private DataType m_type;
       private int m_length;
       private int m_precision;
       private int m_scale;

       public PageField(string field)
       {
          // Separate name and xml type
          var vtp = field.IndexOf(":");
          m_name = field.Substring(0, vtp);
          m_precision = 0;
          m_scale = 0;

          // Determine ssis type from xml one
          m_type = Utils.GetDataTypeFromXmlType(field.Substring(vtp + 1));
          switch (m_type)
          {
             case DataType.DT_NUMERIC:
                m_precision = 18;
                break;
          }

          // Determine field length
          switch (m_name.ToLower())
          {
             // The key check comes before the type check, so "Key" gets 4000 whatever its type.
             case "key":
                m_length = 4000;
                break;
             default:
                switch (m_type)
                {
                   case DataType.DT_WSTR:
                      m_length = 250;
                      break;
                }
                break;
          }
       }

       public string Name
       {
          get { return m_name; }
       }
       public int FieldType
       {
          // FieldType exposes the DataType enum as its integer value.
          get { return (int)m_type; }
       }
       public int Length
       {
          get { return m_length; }
       }
       public int Precision
       {
          get { return m_precision; }
       }
       public int Scale
       {
          get { return m_scale; }
       }
    }
}
