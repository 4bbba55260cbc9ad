// Stand-in for SSIS: MSXML's server-side HTTP request object, over HttpWebRequest; requests run when sent.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace Microsoft.SqlServer.MSXML6
{
    public enum SERVERXMLHTTP_OPTION { SXH_OPTION_URL = -1, SXH_OPTION_URL_CODEPAGE = 0, SXH_OPTION_ESCAPE_PERCENT_IN_URL = 1, SXH_OPTION_IGNORE_SERVER_SSL_CERT_ERROR_FLAGS = 2, SXH_OPTION_SELECT_CLIENT_SSL_CERT = 3 }
    public enum SXH_PROXY_SETTING { SXH_PROXY_SET_DEFAULT = 0, SXH_PROXY_SET_PRECONFIG = 0, SXH_PROXY_SET_DIRECT = 1, SXH_PROXY_SET_PROXY = 2 }

    public class ServerXMLHTTP60Class
    {
        HttpWebRequest request;
        HttpWebResponse response;
        byte[] body;
        string url;
        int timeout = 30000;
        IWebProxy proxy;
        readonly System.Collections.Generic.Dictionary<SERVERXMLHTTP_OPTION, object> options = new System.Collections.Generic.Dictionary<SERVERXMLHTTP_OPTION, object>();

        public object onreadystatechange { get; set; }
        public int readyState { get; private set; }

        void Changed(int state)
        {
            readyState = state;
            var handler = onreadystatechange;
            handler?.GetType().GetMethod("Handle", BindingFlags.Public | BindingFlags.Instance)?.Invoke(handler, null);
        }

        public void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword)
        {
            url = bstrUrl;
            request = (HttpWebRequest)WebRequest.Create(bstrUrl);
            request.Method = bstrMethod;
            if (bstrUser is string user && user.Length > 0)
                request.Credentials = new NetworkCredential(user, bstrPassword as string);
            response = null;
            body = null;
            Changed(1);
        }

        public void setRequestHeader(string bstrHeader, string bstrValue)
        {
            if (string.Equals(bstrHeader, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = bstrValue;
            else if (string.Equals(bstrHeader, "Accept", StringComparison.OrdinalIgnoreCase)) request.Accept = bstrValue;
            else if (string.Equals(bstrHeader, "User-Agent", StringComparison.OrdinalIgnoreCase)) request.UserAgent = bstrValue;
            else request.Headers[bstrHeader] = bstrValue;
        }

        public void setTimeouts(int resolveTimeout, int connectTimeout, int sendTimeout, int receiveTimeout)
        {
            timeout = Math.Max(connectTimeout, Math.Max(sendTimeout, receiveTimeout));
        }

        public void setProxy(SXH_PROXY_SETTING proxySetting, object varProxyServer, object varBypassList)
        {
            if (proxySetting == SXH_PROXY_SETTING.SXH_PROXY_SET_DIRECT) proxy = null;
            else if (proxySetting == SXH_PROXY_SETTING.SXH_PROXY_SET_PROXY)
                proxy = new WebProxy(Convert.ToString(varProxyServer), false, (Convert.ToString(varBypassList) ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public void setProxyCredentials(string bstrUserName, string bstrPassword)
        {
            if (proxy != null) proxy.Credentials = new NetworkCredential(bstrUserName, bstrPassword);
        }

        public object getOption(SERVERXMLHTTP_OPTION option)
        {
            if (option == SERVERXMLHTTP_OPTION.SXH_OPTION_URL) return url;
            return options.TryGetValue(option, out var v) ? v : null;
        }

        public void setOption(SERVERXMLHTTP_OPTION option, object value) { options[option] = value; }

        /// <summary>Sends the request with a text or byte body and reads the whole response.</summary>
        public void send(object varBody)
        {
            request.Timeout = timeout;
            if (proxy != null) request.Proxy = proxy;
            var data = varBody as byte[] ?? (varBody == null ? null : Encoding.UTF8.GetBytes(Convert.ToString(varBody)));
            if (data != null && data.Length > 0)
                using (var s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response is HttpWebResponse r) { response = r; }
            using (var s = response.GetResponseStream())
            using (var m = new MemoryStream())
            {
                s.CopyTo(m);
                body = m.ToArray();
            }
            Changed(4);
        }

        public bool waitForResponse(object timeoutInSeconds) { return response != null; }

        public void abort()
        {
            request?.Abort();
            readyState = 0;
        }

        public int status { get { return (int)response.StatusCode; } }
        public string statusText { get { return response.StatusDescription; } }
        public string getAllResponseHeaders() { return response.Headers.ToString(); }
        public string getResponseHeader(string bstrHeader) { return response.Headers[bstrHeader]; }
        public object responseBody { get { return body; } }
        public object responseStream { get { return new MemoryStream(body ?? new byte[0]); } }

        public string responseText
        {
            get
            {
                var charset = response?.CharacterSet;
                var encoding = string.IsNullOrEmpty(charset) ? Encoding.UTF8 : Encoding.GetEncoding(charset);
                return encoding.GetString(body ?? new byte[0]);
            }
        }

        public object responseXML
        {
            get
            {
                var doc = new DOMDocumentClass();
                try { doc.loadXML(responseText); }
                catch (System.Xml.XmlException) { }
                return doc;
            }
        }
    }
}
