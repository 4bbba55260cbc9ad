/*
 * Defines a COM-visible connection with server credentials, timeout, compression, sharing, token
 * and proxy settings, including a bypass list and a local-bypass flag. It connects and closes,
 * returns a service object, and returns the token cookie as text.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SharePoint
{
    [Guid("F0DED9A4-D4FD-4D02-AA2B-7D67340D6E56"), ComVisible(true)]
    public interface IConnection
    {
        int DeploymentType { get; set; }
        String ServerHost { get; set; }
        String ServerUser { get; set; }
        String ServerPassword { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        bool ConnectionSharing { get; set; }
        String Token { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
        string ProxyBypassList { get; set; }
        bool ProxyBypassLocal { get; set; }

        Object Connect();
        void Close();
        bool IsConnected();
        /// <summary>
        /// GetService picks a service by an integer code and returns it untyped, so callers cast
        /// the result.
        /// </summary>
        System.Object GetService(int service);
        string GetTokenCookie();
    }
}
