namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// SSH channel for sending/receiving data.
/// </summary>
[ComVisible(true)]
[Guid("D894B5CA-684C-43EB-B674-584CDDE01777")]
public interface ISshChannel : IDisposable
{
    /// <summary>
    /// Send data to the server through the SSH tunnel
    /// </summary>
    /// <param name="buffer">Array of bytes containing the stream of bytes to send to the server. If null, the channel is closed.</param>
    /// <param name="offset"> Starting position of the array of bytes.</param>
    /// <param name="count">Number of bytes to send, starting at offset position.</param>
    void SendData(byte[] buffer, int offset, int count);
    /// <summary>
    /// Receive data from the server
    /// </summary>
    /// <param name="buffer"> Array of bytes that receives the data received.</param>
    /// <param name="offset">Starting position of the array of bytes that receives the data.</param>
    /// <param name="count"> Number of bytes to receive.</param>
    int ReceiveData(byte[] buffer, int offset, int count);
}
