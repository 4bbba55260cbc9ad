namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// SCP client.
/// </summary>
[ComVisible(true)]
[Guid("B2E54923-F342-41D8-8C6F-FD2442D727DF")]
public interface IScpClient : IDisposable
{
    /// <summary>
    /// Transfer a local file or directory to the remote server.
    /// </summary>
    /// <param name="src">Local source path.</param>
    /// <param name="dest">Remote destination path.</param>
    /// <param name="recursive">Transfer directories recursively.</param>
    void Send(string src, string dest, bool recursive);

    /// <summary>
    /// Transfer a remote file or directory to the local computer.
    /// </summary>
    /// <param name="src">Remote source path.</param>
    /// <param name="dest">Local destination path.</param>
    /// <param name="recursive">Transfer directories recursively.</param>
    void Receive(string src, string dest, bool recursive);
}
