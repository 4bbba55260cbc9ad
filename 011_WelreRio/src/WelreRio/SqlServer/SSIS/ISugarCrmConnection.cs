/*
 * Defines a COM-visible connection contract that pairs server, credential, timeout, compression
 * and proxy settings with calls to connect, test the connection, read its session id and close it.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [Guid("BD11CDE7-7B8A-47d7-B629-9183DF3A291B")]
    [ComVisible(true)]
    public interface ISugarCrmConnection
    {
        string ServerHost { get; set; }
        string ServerUser { get; set; }
        string ServerPassword { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }

        /// <summary>
        /// Returns a plain object rather than a typed handle, so callers must cast the result
        /// themselves.
        /// </summary>
        object Connect();
        void Close();
        bool IsConnected();
        string GetSessionId();
    }
}
