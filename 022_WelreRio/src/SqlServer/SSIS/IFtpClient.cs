using System.Collections;
using System.IO;

namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// Simple FTP client.
/// </summary>
[ComVisible(true)]
[Guid("2F666C1A-E255-4AB6-A42D-07EDC90AD6E5")]
public interface IFtpClient
{
    /// <summary>
    /// Determines whether the given path refers to an existing directory on disk.
    /// </summary>
    bool IsDirectory(string path);

    /// <summary>
    /// Transfer a local file to the remote server.
    /// </summary>
    long SendFile(string src,
        string dest,
        bool overwrite);

    /// <summary>
    /// Transfer a local file to the remote server.
    /// </summary>
    long SendStream(Stream src,
        string dest,
        bool overwrite);

    /// <summary>
    /// Transfer a remote file to the local computer.
    /// </summary>
    long ReceiveFile(string src,
        string dest,
        bool overwrite);

    /// <summary>
    /// Transfer a remote file to the local computer.
    /// </summary>
    Stream ReceiveStream(string src);

    /// <summary>
    /// Set modified time for the remote file.
    /// </summary>
    /// <param name="file">The file to set.</param>
    /// <param name="time">Timestamp.</param>
    void SetFileTime(string file, DateTime time);

    /// <summary>
    /// Make a directory on the remote server.
    /// </summary>
    void CreateDirectory(string directory);

    /// <summary>
    /// Remove a directory on the remote server.
    /// </summary>
    void DeleteDirectory(string directory);

    /// <summary>
    /// Remove a file on the remote server.
    /// </summary>
    void DeleteFile(string file);

    /// <summary>
    /// Rename a file on the remote server.
    /// </summary>
    void RenameFile(string oldFile, string newFile);

    /// <summary>
    /// Return a list of information about a directory on the remote server.
    /// </summary>
    /// <returns>Array of <see cref="IFileInfo"/> objects.</returns>
    IFileInfo[] GetListing(
        string searchPath,
        bool isWildcard,
        bool includeDir);

    /// <summary>
    /// Return a list of information about a directory on the remote server.
    /// </summary>
    /// <returns>Array of <see cref="IFileInfo"/> objects.</returns>
    IFileInfo[] GetListing(
        string searchPath,
        bool isWildcard,
        bool includeDir,
        bool recursive,
        string filter);

    /// <summary>
    /// Option for additional parameters.
    /// </summary>
    void SetOptions(IDictionary options);

    /// <summary>
    /// Close connection.
    /// </summary>
    void Close();
}
