/*
 * Wraps the framework's internal HTTP request creator, which it gets by reflection, so that each
 * request created for a registered URL prefix asks for gzip and deflate decompression of the
 * response.
 */
using System;
using System.Net;

namespace WelreRio.Dynamics.Crm2011
{
	internal class DecompressWebRequest : IWebRequestCreate
	{
		IWebRequestCreate m_wrapped;


		public DecompressWebRequest()
		{
			Type type = Type.GetType(string.Format("{0}, {1}",
				"System.Net.HttpRequestCreator",
				typeof(HttpWebRequest).Assembly.FullName)
				);

			m_wrapped = (IWebRequestCreate)type.GetConstructor(new Type[0]).Invoke(new object[0]);
		}

		public WebRequest Create(Uri uri)
		{
			HttpWebRequest req = (HttpWebRequest)m_wrapped.Create(uri);
			req.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
			return req;
		}
	}
}
