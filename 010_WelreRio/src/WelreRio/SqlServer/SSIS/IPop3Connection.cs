/*
 * COM-visible POP3 connection contract that holds only the Connect, Close and IsConnected
 * lifecycle calls plus connection settings. Unlike the IMAP contract, it has no folder or message
 * operations and no Mailbox property.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("762B7739-F18E-4e28-B6F9-433C83FCFEC5")]
  public interface IPop3Connection
  {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable")]
    object Connect();

    void Close();

    bool IsConnected();

    #region Properties

    /// <summary>
    /// ConnectionType and AuthenticationType are both plain ints, and the interface puts no range
    /// on them.
    /// </summary>
    int ConnectionType { get; set; }

    string ServerHost { get; set; }

    int ServerPort { get; set; }

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    int ServerTimeout { get; set; }

    int AuthenticationType { get; set; }

    string LogFile { get; set; }

    bool RetainSameConnection { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }

    #endregion Properties
  }
}
