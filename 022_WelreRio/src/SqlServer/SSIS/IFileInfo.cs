namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// Information about a remote file.
/// </summary>
[ComVisible(true)]
[Guid("B2C69C7F-0223-402B-BE65-E0EE1F048CD7")]
public interface IFileInfo
{
    /// <summary>
    /// The name of the remote file.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// The full path of the remote file.
    /// </summary>
    string FullName { get; }
    /// <summary>
    /// Size of the remote file.
    /// </summary>
    long Size { get; }
    /// <summary>
    /// Last modified time in the remote server.
    /// </summary>
    DateTime ModifiedTime { get; }
    /// <summary>
    /// Indicates if the information is for a directory on the remote server.
    /// </summary>
    bool IsDirectory { get; }
    /// <summary>
    /// File created time.
    /// </summary>
    DateTime CreatedTime { get; }
    /// <summary>
    /// Get hash of the remote file. Used ONLY for SFTP currently.
    /// </summary>
    string Hash { get; }
}
