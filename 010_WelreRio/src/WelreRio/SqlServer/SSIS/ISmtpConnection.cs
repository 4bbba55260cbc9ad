/*
 * COM-visible SMTP connection contract with the same lifecycle calls and settings as the POP3
 * contract. SendMail takes a string and SendStream takes an object, matching the IMailClient
 * signatures.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("FDDDAACE-ABCF-4cec-BA0A-E338DAFF82EA")]
  public interface ISmtpConnection
  {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable")]
    object Connect();

    void Close();

    bool IsConnected();

    /// <summary>
    /// Removing these members would shift the COM vtable order for existing clients, so they remain
    /// with only a compile-time warning.
    /// </summary>
    [Obsolete("Deprecated. Use IMailClient interface instead.")]
    void SendMail(string mail);

    [Obsolete("Deprecated. Use IMailClient interface instead.")]
    void SendStream(object mail);

    #region Properties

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
