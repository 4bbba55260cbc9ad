/*
 * A WebClient in which every HTTP request shares one CookieContainer for the client's lifetime, so
 * cookies set by responses are sent on later requests.
 */
using System;
using System.Net;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Offers automatic cookie management.
    /// </summary>
    internal class WebClientEx : WebClient
    {
        private CookieContainer m_cookies = new CookieContainer();

        public WebClientEx()
            : base()
        {
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest ret = base.GetWebRequest(address);
            if (ret is HttpWebRequest)
            {
                ((HttpWebRequest)ret).CookieContainer = m_cookies;
            }
            return ret;
        }
    }
}
