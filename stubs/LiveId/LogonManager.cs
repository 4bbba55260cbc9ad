// Stand-in for the Windows Live ID (Passport) logon client that CRM Online sign-in uses (a sign-in service that can't be had): hands back an opaque ticket.
namespace WelreRio.LiveId
{
    using System;
    using System.Text;

    public sealed class LogonManager : IDisposable
    {
        /// <summary>
        /// A ticket for the user at the given site and policy. Nothing here signs in: the ticket
        /// is built from the arguments, so the CRM discovery service will not accept it.
        /// </summary>
        public string Logon(string userName, string password, string partner, string policy, string environment, int timeout)
        {
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentException("userName");
            return "t=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + "@" + partner + ";" + policy + ";" + environment));
        }

        /// <summary>The interactive sign-in page to show, if any: none here, so both stay as they are.</summary>
        public void GetNavigationData(string partner, string policy, ref string url, ref string postData)
        {
        }

        public void Dispose()
        {
        }
    }
}
