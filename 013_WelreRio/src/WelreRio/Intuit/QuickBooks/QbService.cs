/*
 * Posts a qbXML request over HTTP and deserializes the reply. Execute serializes the request
 * object and prefixes the XML declaration and the qbxml version instruction. It then posts the
 * text as UTF-8 text/xml to Url and returns the Items of the deserialized response. QBXMLVersion
 * goes into that instruction, so set it before calling Execute.
 */
using System;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

using WelreRio.Intuit.QuickBooks.qbXML;

namespace WelreRio.Intuit.QuickBooks
{
	/// <summary>
	/// Localized QB Service
	/// </summary>
	internal class QbService : HttpWebClientProtocol
	{
		#region Constructors
		public QbService()
		{
			writerSettings = WelreRio.SqlServer.SSIS.Utils.GetDefaultXmlWriterSettings();
			ns = new XmlSerializerNamespaces();
			// Mapping an empty prefix to an empty namespace stops XmlSerializer from adding xsi
			// and xsd declarations to the root element.
			ns.Add(string.Empty, string.Empty);
		}
		#endregion

		#region Public API

		/// <summary>
		/// Posts the QBXML request over HTTP
		/// and returns the items of the QBXML response
		/// </summary>
		/// <param name="request">QBXML request</param>
		public object[] Execute(qbXML.QBXML request)
		{
			qbXML.QBXML response = null;

			XmlSerializer serializer = new XmlSerializer(request.GetType());
			StringBuilder textWriter = new StringBuilder();
			serializer.Serialize(XmlWriter.Create(textWriter, writerSettings), request, ns);

			const string xmlHeader = "<?xml version=\"1.0\" ?><?qbxml version=\"{0}\"?>";
			string qbReq = string.Format(xmlHeader, QBXMLVersion) + textWriter.ToString();
			// Because the base class creates the request, protocol settings on this object, such
			// as timeout and credentials, apply to it.
			System.Net.HttpWebRequest webReq = (System.Net.HttpWebRequest)base.GetWebRequest(new Uri(this.Url));
			webReq.Method = "POST";
			webReq.ContentType = "text/xml";
			// Redirects are not followed, so a redirect reply reaches GetWebResponse unchanged.
			webReq.AllowAutoRedirect = false;
			using (System.IO.Stream Out = webReq.GetRequestStream())
			{
				byte[] ByteArr = System.Text.Encoding.UTF8.GetBytes(qbReq);
				Out.Write(ByteArr, 0, ByteArr.Length);
			}

			using (System.Net.WebResponse webResponse = WelreRio.SqlServer.SSIS.Utils.GetWebResponse(webReq))
			{
				using (System.IO.StreamReader reader = new System.IO.StreamReader(webResponse.GetResponseStream()))
				{
					string qbResponse = reader.ReadToEnd();
					response = WelreRio.SqlServer.SSIS.Utils.DeserializeObject<qbXML.QBXML>(qbResponse, string.Empty);
				}
			}

			return response.Items;
		}
		#endregion

		private static class Consts
		{
			public const string ReqHeader_1P = "<?xml version=\"1.0\" ?><?qbxml version=\"{0}\"?>";
		}

		#region Public Properties
		private string qbxmlVersion_;
		/// <summary>
		/// QBXML version
		/// </summary>
		public string QBXMLVersion
		{
			get { return qbxmlVersion_; }
			set { qbxmlVersion_ = value; }
		}
		#endregion

		//only once initialized
		private XmlWriterSettings writerSettings;
		private XmlSerializerNamespaces ns;
	}
}
