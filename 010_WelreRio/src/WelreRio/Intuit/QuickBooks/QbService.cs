/*
 * Sends qbXML messages to a gateway URL over HTTP POST and turns the response back into a QBXML
 * object. Execute serializes the request without namespace declarations, puts the fixed qbXML
 * processing header in front, posts it as UTF-8 and returns the response's Items. Certificate
 * checking is relaxed only while AllowSelfSignedCertificates is set.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Intuit.QuickBooks
{
    [System.ComponentModel.DesignerCategoryAttribute("Code")]
    internal class QbService : System.Web.Services.Protocols.HttpWebClientProtocol
    {
        private class Consts
        {
            /// <summary>
            /// Put in front of the serialized body on every request, giving the qbXML version as a
            /// processing instruction.
            /// </summary>
            public const string ReqHeader = "<?xml version=\"1.0\" ?><?qbxml version=\"6.0\"?>";
        }

        private System.Xml.XmlWriterSettings m_settings;
        private System.Xml.Serialization.XmlSerializerNamespaces m_namespaces;
        private bool m_allowSelfSigned;

        internal bool AllowSelfSignedCertificates
        {
            get
            {
                return m_allowSelfSigned;
            }

            set
            {
                m_allowSelfSigned = value;
            }
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            HttpWebRequest httpRequest = request as HttpWebRequest;
            // The callback is set per request, so changing the flag affects only requests created
            // afterwards.
            if (httpRequest != null && m_allowSelfSigned)
                httpRequest.ServerCertificateValidationCallback = _ValidateServerCertificate;
            return request;
        }

        private static bool _ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate with no policy errors or with only chain errors; a name
            // mismatch, a missing certificate or any combined flags are rejected.
            return sslPolicyErrors == SslPolicyErrors.None ||
                sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors;
        }

        public QbService()
        {
            m_settings = WelreRio.SqlServer.SSIS.Utils.GetDefaultXmlSettings();
            m_namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            // An empty prefix mapped to an empty namespace keeps the serializer from writing xmlns
            // attributes on the root.
            m_namespaces.Add(string.Empty, string.Empty);
        }

        public object[] Execute(QBXML qbxml)
        {
            QBXML ret = null;

            XmlSerializer serializer = new XmlSerializer(qbxml.GetType());

            StringBuilder sb = new StringBuilder();
            serializer.Serialize(XmlWriter.Create(sb, m_settings), qbxml, m_namespaces);

            string requestContent = Consts.ReqHeader + sb.ToString();

            HttpWebRequest intuitRequest = (HttpWebRequest)GetWebRequest(new Uri(this.Url));
            intuitRequest.Method = "POST";
            intuitRequest.ContentType = "application/x-qbxml";
            // Redirects are not followed, so a redirecting gateway yields that response rather
            // than the target's.
            intuitRequest.AllowAutoRedirect = false;

            using (Stream requestStream = intuitRequest.GetRequestStream())
            {
                byte[] buf = Encoding.UTF8.GetBytes(requestContent);

                requestStream.Write(buf, 0, buf.Length);
            }
            using (WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse(intuitRequest))
            {
                // The same serializer reads the response, so it must be a QBXML document; the
                // caller gets its Items in document order.
                ret = (QBXML)serializer.Deserialize(webResponse.GetResponseStream());
            }

            return ret.Items;
        }
    }
}
