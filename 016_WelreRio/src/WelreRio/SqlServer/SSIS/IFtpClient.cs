using System;
using System.Collections;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Name is the last path segment, and FullName is the path from the library root.
  /// </summary>
  internal interface IFileInfo
  {
    string Name { get; }
    string FullName { get; }
    long Size { get; }
    DateTime ModifiedTime { get; }
    bool IsDirectory { get; }
    DateTime CreatedTime { get; }
    string Hash { get; }
  }

  /// <summary>
  /// Defines interface that all clients must follow.
  /// </summary>
  internal interface IFtpClient : IDisposable
  {
    /// <summary>
    /// Creates remote directory on server.
    /// This call is recursive if some folder does not exist in path.
    /// </summary>
    void CreateDirectory(string path);

    /// <summary>
    /// Deletes remote directory with all its contents.
    /// </summary>
    void DeleteDirectory(string remotePath);

    /// <summary>
    /// Removes file from the server.
    /// </summary>
    void DeleteFile(string remotePath);

    /// <summary>
    /// Gets listing of current or remote directory.
    /// </summary>
    IFileInfo[] GetListing(string remotePathMask, bool wildcardEnabled, bool filesOnly);

    /// <summary>
    /// Gets listing of current or remote directory with filtering.
    /// </summary>
    IFileInfo[] GetListing(string remotePathMask, bool wildcardEnabled, bool filesOnly, bool recursive, string filterExpression);

    /// <summary>
    /// A trailing separator can answer true without checking that the path exists.
    /// </summary>
    bool IsDirectory(string remotePath);

    /// <summary>
    /// Downloads file from remote directory. Target directory must exist.
    /// </summary>
    long ReceiveFile(string remotePathFrom, string localPathTo, bool overwrite);

    /// <summary>
    /// Create stream that will receive data for server path.
    /// </summary>
    Stream ReceiveStream(string remotePath);

    /// <summary>
    /// Renames/moves file on server.
    /// </summary>
    void RenameFile(string remotePathFrom, string remotePathTo);

    /// <summary>
    /// Uploads file to remote machine. Directory must exist.
    /// </summary>
    long SendFile(string remotePathFrom, string localPathTo, bool overwrite);

    /// <summary>
    /// Create stream that will send data to server path.
    /// </summary>
    long SendStream(Stream stream, string remotePathTo, bool overwrite);

    /// <summary>
    /// Implementations may ignore this.
    /// </summary>
    void SetFileTime(string remotePathFrom, DateTime time);

    /// <summary>
    /// Set options on opened session. They are unloaded with client session. Check supported option values before use.
    /// </summary>
    void SetOptions(IDictionary options);

    /// <summary>
    /// End session and release all resources.
    /// </summary>
    new void Close();
  }
}
