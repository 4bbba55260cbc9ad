/*
 * Sends qbXML requests over HTTP. Execute serializes a QBXML object, prefixes an XML declaration
 * and a qbxml instruction carrying QBXMLVersion, and posts the result as UTF-8 to Url. It then
 * deserializes the reply and returns its Items. QBXMLVersion and Url need to be set before Execute
 * is called.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using WelreRio.Intuit.QuickBooks.qbXML;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Intuit.QuickBooks
{
	internal class QbService : HttpWebClientProtocol
	{
		private string qbXmlVersion;
		private XmlWriterSettings settings;
		private XmlSerializerNamespaces namespaces;

		public QbService()
		{
			settings = Utils.GetDefaultXmlWriterSettings();
			namespaces = new XmlSerializerNamespaces();
			// Mapping the empty prefix to the empty namespace stops the serializer from adding its
			// default xmlns attributes.
			namespaces.Add(string.Empty,string.Empty);
		}

		public object[] Execute(QBXML request)
		{
			QBXML response = null;
			XmlSerializer serializer = new XmlSerializer(request.GetType());

			StringBuilder writer = new StringBuilder();
			serializer.Serialize(XmlWriter.Create(writer,settings), request, namespaces);
			// A version of "13.0" produces a header ending in qbxml version="13.0".
			string requestString = string.Format("<?xml version=\"1.0\" ?><?qbxml version=\"{0}\"?>", QBXMLVersion) + writer.ToString();

			HttpWebRequest webRequest = (HttpWebRequest)GetWebRequest(new Uri(this.Url));
			webRequest.Method = "POST";
			webRequest.ContentType = "application/x-qbxml";
			// Redirect responses are not followed.
			webRequest.AllowAutoRedirect = false;
			using (Stream requestStream = webRequest.GetRequestStream())
			{
				byte[] requestData = Encoding.UTF8.GetBytes(requestString);
				requestStream.Write(requestData, 0, requestData.Length);
			}

			using (WebResponse webResponse = Utils.GetWebResponse(webRequest))
			using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
				response = Utils.DeserializeObject<QBXML>(reader.ReadToEnd(),string.Empty);

			// Returns the Items array from the deserialized QBXML reply.
			return response.Items;
		}

		public string QBXMLVersion
		{
			get { return qbXmlVersion; }
			set { qbXmlVersion = value; }
		}

		private static class Consts
		{
			public const string ReqHeader_1P = "<?xml version=\"1.0\" ?><?qbxml version=\"{0}\"?>";
		}
	}
}
