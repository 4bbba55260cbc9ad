/*
 * Declares the COM-visible contracts that COM clients use to set up and drive remote connections
 * (SSH, SCP, FTP/FTPS, OFTP, IMAP, POP3, SMTP, Exchange, Jabber and Sforce), as well as Excel
 * workbooks and stored packages. Most connection interfaces share one shape: settings are assigned
 * through properties, Connect returns the live client as a plain object, and Close and IsConnected
 * manage it. Mail and file operations pass record types back and forth. GetMails and GetMailInfo
 * yield IMailInfo items that DeleteMail, CopyMail and MoveMail take back, and
 * IFtpClient.GetListing yields IFileInfo entries. Every public interface carries a fixed Guid, so
 * its COM identity stays the same across rebuilds.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using DtsRuntimeWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
#pragma warning restore IDE1006
#nullable disable
namespace WelreRio.SqlServer.SSIS;

/// <summary>
/// Describes one entry of a remote listing, which IFtpClient.GetListing returns as arrays; all
/// members are read-only, so callers cannot change an entry through this contract.
/// </summary>
[Guid("80C39C39-617A-41CD-A9B3-581BCF9D573B")]
[ComVisible(true)]
public interface IFileInfo
{
    string Name { get; }

    /// <summary>
    ///     Full path
    /// </summary>
    string FullName { get; }

    long Size { get; }

    DateTime ModifiedTime { get; }

    bool IsDirectory { get; }

    DateTime CreatedTime { get; }

    string Hash { get; }
}

/// <summary>
/// A raw byte channel with the buffer, offset and count shape of stream I/O; because it extends
/// IDisposable, whoever obtains a channel owns it and must dispose it to release it.
/// </summary>
[Guid("78EF50F3-65BB-4FDD-8B8B-85B1A0646889")]
[ComVisible(true)]
public interface ISshChannel : IDisposable
{
    void SendData(byte[] buffer, int offset, int count);

    int ReceiveData(byte[] buffer, int offset, int count);
}

/// <summary>
/// Properties carry the host, credentials, key file, fingerprint and proxy settings, while Connect
/// returns the live client only as object, so callers must cast it before use.
/// </summary>
[Guid("9E886A55-2558-42B6-8A74-297F6BEC1A84")]
[ComVisible(true)]
public interface ISshClientConnection
{
    string ServerHost { get; set; }

    int ServerPort { get; set; }

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    string ServerKeyFile { get; set; }

    string ServerPassphrase { get; set; }

    int ServerTimeout { get; set; }

    bool RetainSameConnection { get; set; }

    string LogFile { get; set; }

    bool TransferBinary { get; set; }

    int ServerType { get; set; }

    /// <summary>
    ///     Fingerprint of the server.
    /// </summary>
    string ServerFingerprint { get; set; }

    bool Compression { get; set; }

    int ProxyType { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }


    object Connect();

    object Connect(string type);

    void Close();

    bool IsConnected();

    /// <summary>
    /// StopTunnel receives only the local value, so to end a tunnel a caller must pass the same
    /// local string it gave StartTunnel.
    /// </summary>
    void StartTunnel(string local, string remote);

    void StopTunnel(string local);
}

/// <summary>
///     Interface for Rebex.IMap wrapper
/// </summary>
[ComVisible(true)]
[Guid("E83A3A7D-ED5C-46EE-8680-3BBF5DABF5A8")]
public interface IImapConnection
{
    /// <summary>
    /// The mail operations below match those on IMailClient and IExchangeConnection, and each one
    /// takes an IMailInfo, which GetMailInfo produces from an id string.
    /// </summary>
    int ConnectionType { get; set; }

    string ServerHost { get; set; }

    int ServerPort { get; set; }

    string TokenStoreType { get; set; }

    string ServerUser { get; set; }

    string TokenId { get; set; }

    string ServerPassword { get; set; }

    string Mailbox { get; set; }

    int ServerTimeout { get; set; }

    int AuthenticationType { get; set; }

    string LogFile { get; set; }

    bool RetainSameConnection { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }


    object Connect();

    void Close();

    bool IsConnected();

    void DeleteMail(IMailInfo mi);

    void CopyMail(IMailInfo mi, string destinationFolder);

    void MoveMail(IMailInfo mi, string destinationFolder);

    void CreateFolder(string folder);

    void DeleteFolder(string folder);

    string[] GetFolders(string parent);

    IMailInfo GetMailInfo(string id);
}

/// <summary>
///     Interface for Rebex.IPop3 wrapper
/// </summary>
[ComVisible(true)]
[Guid("0CD15B16-B1C7-47B8-B3F1-7A5598CB485F")]
public interface IPop3Connection
{
    /// <summary>
    /// Unlike the IMAP and Exchange contracts, this one has only settings and lifecycle members, so
    /// reading or moving mail is not part of it.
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


    object Connect();

    void Close();

    bool IsConnected();
}

/// <summary>
///     Interface for Rebex.ISmpt wrapper
/// </summary>
[ComVisible(true)]
[Guid("1C2EA7A6-E949-4470-8C93-00980C0C71D6")]
public interface ISmtpConnection
{
    /// <summary>
    /// Carries the same token pair as IImapConnection (TokenStoreType with TokenId), plus
    /// Pipelining and Chunking switches that no other contract here has.
    /// </summary>
    int ConnectionType { get; set; }

    string ServerHost { get; set; }

    int ServerPort { get; set; }

    string TokenStoreType { get; set; }

    string ServerUser { get; set; }

    string TokenId { get; set; }

    string ServerPassword { get; set; }

    int ServerTimeout { get; set; }

    int AuthenticationType { get; set; }

    string LogFile { get; set; }

    bool RetainSameConnection { get; set; }

    bool Pipelining { get; set; }

    bool Chunking { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }


    object Connect();

    void Close();

    bool IsConnected();

    /// <summary>
    /// The Obsolete attribute has no error flag, so existing callers still compile and only get a
    /// warning; the same holds for SendStream below.
    /// </summary>
    [Obsolete("Deprecated. Use IMailClient interface instead.")]
    void SendMail(string mail);

    [Obsolete("Deprecated. Use IMailClient interface instead.")]
    void SendStream(object mail);
}

/// <summary>
///     Interface for EWS.ExchangeService class
/// </summary>
[ComVisible(true)]
[Guid("18CF7371-7451-4550-ACFA-CD9E1BDF6C83")]
public interface IExchangeConnection
{
    /// <summary>
    /// Adds DeploymentType, AutoDiscover and ImpersonatedUser, which no other contract here has,
    /// and GetService, which hands out the underlying service only as a plain object.
    /// </summary>
    int DeploymentType { get; set; }

    bool AutoDiscover { get; set; }

    string TokenStoreType { get; set; }

    string ServerHost { get; set; }

    string TokenId { get; set; }

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    string Mailbox { get; set; }

    int ServerTimeout { get; set; }

    bool RetainSameConnection { get; set; }

    bool Compression { get; set; }

    string ImpersonatedUser { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }


    object Connect();

    void Close();

    bool IsConnected();

    object GetService();

    void DeleteMail(IMailInfo mi);

    void CopyMail(IMailInfo mi, string destinationFolder);

    void MoveMail(IMailInfo mi, string destinationFolder);

    void CreateFolder(string folder);

    void DeleteFolder(string folder);

    string[] GetFolders(string parent);

    IMailInfo GetMailInfo(string id);
}

/// <summary>
/// GetMails returns IMailInfo items for a search string, and those items are what GetMail,
/// GetMailStream, DeleteMail, CopyMail, MoveMail and SetMailSeen take back.
/// </summary>
[ComVisible(true)]
[Guid("5EA244E2-77A9-4999-A285-B865CC3407CF")]
public interface IMailClient
{
    object Connect();

    void Close();

    void GetMail(IMailInfo mi, string fileName);

    /// <summary>
    /// Returns the message as object rather than Stream, so COM callers receive it untyped and .NET
    /// callers must cast it.
    /// </summary>
    object GetMailStream(IMailInfo mi);

    void DeleteMail(IMailInfo mi);

    IMailInfo[] GetMails(string search);

    /// <summary>
    /// SendMail takes the mail as a string and SendStream takes it as an untyped object, so this
    /// contract does not fix the message format.
    /// </summary>
    void SendMail(string mail);

    void SendStream(object mail);

    void CopyMail(IMailInfo mi, string destinationFolder);

    void MoveMail(IMailInfo mi, string destinationFolder);

    void CreateFolder(string folder);

    void DeleteFolder(string folder);

    string[] GetFolders(string parent);

    IMailInfo GetMailInfo(string id);

    void SetMailSeen(IMailInfo mi, bool seen);
}

[ComVisible(true)]
[Guid("8FCC1E03-E210-4393-B1EC-C2122B79978D")]
public interface IMailInfo
{
    string ID { get; }

    /// <summary>
    /// Obsolete with a warning only, so old callers that read Date still compile.
    /// </summary>
    [Obsolete("Deprecated. Use SentDate instead.")]
    DateTime Date { get; }

    DateTime SentDate { get; }

    DateTime ReceivedDate { get; }

    long Size { get; }

    string From { get; }

    string To { get; }

    string CC { get; }

    string ReplyTo { get; }

    string Subject { get; }

    string BodyText { get; }

    string BodyHtml { get; }

    bool HasAttachments { get; }

    /// <summary>
    /// A non-generic IDictionary, so header names and values come back as object and need casting.
    /// </summary>
    IDictionary Headers { get; }

    string[] Attachments { get; }


    void GetAttachments(string folder, bool overwrite);
}

[ComVisible(true)]
[Guid("CFF44BA8-3C5D-4677-AFA1-0F907AB580D6")]
public interface IJabberConnection
{
    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    int ServerTimeout { get; set; }

    string NetworkHost { get; set; }

    int ServerPort { get; set; }

    bool UsePlainText { get; set; }

    bool UseSSL { get; set; }

    int ConnectionType { get; set; }

    string PollingURL { get; set; }

    bool RetainSameConnection { get; set; }

    int ProxyType { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }


    object Connect();

    void Close();

    bool IsConnected();
}

/// <summary>
///     Interface for Rebex.IFtp wrapper
/// </summary>
[ComVisible(true)]
[Guid("9BC5A2AB-A267-408E-955F-FEDCA5F41C55")]
public interface IFtpClient
{
    bool IsDirectory(string path);

    /// <summary>
    ///     Bytes transfered
    /// </summary>
    long SendFile(string src, string dest, bool overwrite);

    /// <summary>
    ///     Bytes transfered
    /// </summary>
    long SendStream(Stream src, string dest, bool overwrite);

    long ReceiveFile(string src, string dest, bool overwrite);

    Stream ReceiveStream(string src);

    void SetFileTime(string file, DateTime time);


    void CreateDirectory(string directory);

    void DeleteDirectory(string directory);

    void DeleteFile(string file);

    void RenameFile(string oldFile, string newFile);

    IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir);

    /// <summary>
    /// The longer overload adds the recursive and filter arguments, which the three-argument form
    /// cannot pass.
    /// </summary>
    IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter);

    /// <summary>
    /// Options arrive as a non-generic IDictionary, so keys and values are untyped and any checking
    /// of them happens in the implementation.
    /// </summary>
    void SetOptions(IDictionary options);

    void Close();
}

[ComVisible(true)]
[Guid("2609FFCB-EE91-4D06-8EBA-565CA4323A14")]
public interface IFtpsClientConnection
{
    int ConnectionType { get; set; }

    string ServerHost { get; set; }

    int ServerPort { get; set; }

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    int ServerTimeout { get; set; }

    bool RetainSameConnection { get; set; }

    /// <summary>
    /// Obsolete without the error flag, so code that still sets this property compiles with a
    /// warning.
    /// </summary>
    [Obsolete("No longer used. Handled automatically.")]
    int ServerPasswordEncryption { get; set; }

    string CertificateFile { get; set; }

    string CertificatePassword { get; set; }

    string LogFile { get; set; }

    bool PassiveMode { get; set; }

    bool PassiveIgnoreAddress { get; set; }

    bool TransferBinary { get; set; }

    bool ClearCommandChannel { get; set; }

    int CipherType { get; set; }

    bool ClearDataChannel { get; set; }

    string PathSeparator { get; set; }

    int ProxyType { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }


    object Connect();

    void Close();

    bool IsConnected();

    /// <summary>
    /// Sends a raw command string and returns the reply as a string, outside the typed file
    /// operations of IFtpClient.
    /// </summary>
    string SendCommand(string command);
}

[ComVisible(true)]
[Guid("93251C15-0FFA-40A2-8EEB-4C67CA589C56")]
public interface IOftpConnection
{
    /// <summary>
    /// The host is an IPAddress rather than a name, so callers must resolve a host name themselves
    /// before assigning it; ProxyHost below works the same way.
    /// </summary>
    IPAddress ServerHost { get; set; }

    int ServerPort { get; set; }

    int ServerTimeout { get; set; }

    bool RetainSameConnection { get; set; }

    string TLSCertPath { get; set; }

    string TLSCertPass { get; set; }

    IPAddress ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string SSIDCode { get; set; }

    string SSIDPassword { get; set; }

    string LocalCertPath { get; set; }

    string LocalCertPass { get; set; }

    string RemoteCertPath { get; set; }

    string RemoteCertPass { get; set; }


    object Connect();

    void Close();

    object ReceiveSingleFile();

    void InitiateSession();

    void Upload();

    void Download();
}

[ComVisible(true)]
[Guid("EE7E0291-1155-4A4A-B3D8-8F3C616996EF")]
public interface ISforceConnection
{
    object Connect();

    void Close();

    bool IsConnected();

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    int ServerTimeout { get; set; }

    string ServerUrl { get; set; }

    bool RetainSameConnection { get; set; }

    string OrganizationId { get; set; }

    string PortalId { get; set; }

    bool AllowDuplicatesSave { get; set; }

    bool AllowFieldTruncation { get; set; }

    bool CommitAllOrNone { get; set; }

    string AssignmentRule { get; set; }

    string ProxyHost { get; set; }

    int ProxyPort { get; set; }

    string ProxyUser { get; set; }

    string ProxyPassword { get; set; }

    int Retry { get; set; }

    int RetryPause { get; set; }

    string RetryError { get; set; }

    int MultipartUploadSize { get; set; }
}

[ComVisible(true)]
[Guid("43FB4B50-DB27-4943-A415-37F00620CA21")]
public interface ISshExecute : IDisposable
{
    /// <summary>
    /// Returns an int and passes the text response back through the out parameter; because the
    /// interface extends IDisposable, the owner of an executor must dispose it.
    /// </summary>
    int RunCommand(string command, out string response);
}

[ComVisible(true)]
[Guid("F999D9BD-5B0B-4B7E-869E-E733D34C301A")]
public interface IPackageConnection
{
    int Location { get; set; }

    string DecryptPassword { get; set; }

    string ServerName { get; set; }

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    string PackagePath { get; set; }


    /// <summary>
    /// GetPackage returns the package only as object, and GetObjectFromPackage likewise returns
    /// whatever objectPath selects without a type.
    /// </summary>
    object GetPackage();

    void Execute();

    void WaitToFinish();

    object GetObjectFromPackage(string objectPath);
}

/// <summary>
/// Internal and not COM-visible, unlike every other interface here; it works on a DTS runtime
/// ConnectionManager and returns table names as a string array.
/// </summary>
internal interface ITableNamesProvider
{
    string[] GetTables(ConnectionManager connectionManager);
}

/// <summary>
/// Cell methods address a sheet by int index, while sheet-level methods take its name;
/// GetSheetIndex turns a name into the index that the cell methods need.
/// </summary>
[ComVisible(true)]
[Guid("6EE4ED24-E15D-4E33-8879-5EF8F4743E0A")]
public interface IExcelConnection
{
    string ExcelFilePath { get; set; }

    int FormatType { get; set; }

    string OpenPassword { get; set; }

    string ModifyPassword { get; set; }

    bool Recalculate { get; set; }

    string DateTimeFormat { get; set; }

    bool RetainSameConnection { get; set; }


    object Connect();

    /// <summary>
    /// Connect and Save each have a stream overload typed as object, so COM sees the
    /// caller-supplied stream only as an untyped value.
    /// </summary>
    object Connect(object stream);

    void Close();

    bool IsConnected();

    void Save();

    void Save(object stream);

    string GetCellValue(int sheet, int col, int row);

    string GetCellRawValue(int sheet, int col, int row);

    string GetCellFormula(int sheet, int col, int row);

    void SetCellValue(int sheet, int col, int row, object value);

    void SetCellFormula(int sheet, int col, int row, string formula);

    string[] GetSheetsList();

    string[] GetSheetsList(bool includeHidden);

    int NewSheet(string name);

    void RenameSheet(string oldName, string newName);

    void DeleteSheet(string sheet);

    void ClearSheet(string sheet);

    int GetColumnsCount(string sheet);

    int GetRowsCount(string sheet);

    void DeleteColumns(string sheet, int start, int count);

    void DeleteRows(string sheet, int start, int count);

    /// <summary>
    /// Returns whether a match was found and reports its column and row through the out parameters;
    /// startCol and startRow set where the search begins.
    /// </summary>
    bool FindCell(object value, string sheet, int startCol, int startRow, bool caseSensitive, out int foundCol,
        out int foundRow);

    int ReplaceCell(string sheet, object oldValue, object newValue, bool caseSensitive);

    int GetSheetIndex(string sheet);

    string[] GetNamedRanges(string sheet);

    /// <summary>
    /// Reports a named range as an origin (x, y) and a size (width, height) through out parameters,
    /// so COM callers receive four ints instead of an object.
    /// </summary>
    void GetNamedRangeRegion(string sheet, string rangeName, out int x, out int y, out int width, out int height);

    void CopySheet(IExcelConnection connection, string sheet);

    void CopySheet(IExcelConnection connection, string srcSheet, string destSheet);

    void SetSheetVisible(string sheet, bool visible);
}

/// <summary>
/// Disposable like ISshChannel, so the caller owns the client; the recursive flag is available for
/// both Send and Receive.
/// </summary>
[ComVisible(true)]
[Guid("2DD4C84F-1B29-4E6A-8A5C-1B3C3CE2158B")]
public interface IScpClient : IDisposable
{
    void Send(string src, string dest, bool recursive);

    void Receive(string src, string dest, bool recursive);
}
