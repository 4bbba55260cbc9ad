/*
 * Extends WebClient so that every HTTP request it creates shares one CookieContainer owned by the
 * instance, which sends cookies from earlier responses on later requests. Requests that are not
 * HTTP requests get no container.
 */
using System.Net;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class WebClientEx : WebClient
    {
        private CookieContainer cookieJar = new CookieContainer();

        public WebClientEx() : base()
        {
        }

        protected override WebRequest GetWebRequest(System.Uri address)
        {
            var request = base.GetWebRequest(address);

            if (request is HttpWebRequest)
                ((HttpWebRequest)request).CookieContainer = cookieJar;

            return request;
        }
    }
}
