/*
 * Gives every HTTP request from one WebClient instance the same CookieContainer, so cookies set by
 * responses are sent on later requests; non-HTTP requests pass through unchanged.
 */
using System.Net;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class WebClientEx : WebClient
	{
		CookieContainer cookieContainer = new CookieContainer();

		public WebClientEx()
		{
		}

		protected override WebRequest GetWebRequest(System.Uri address)
		{
			WebRequest webRequest = base.GetWebRequest(address);
			if (webRequest is HttpWebRequest httpWebRequest)
				httpWebRequest.CookieContainer = cookieContainer;
			return webRequest;
		}
	}
}
