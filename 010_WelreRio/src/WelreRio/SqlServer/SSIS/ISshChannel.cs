/*
 * Disposable, COM-visible byte channel. Both calls address the buffer from offset for count bytes,
 * and ReceiveData returns an int.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("530D19F4-4DF6-4d7a-B4B1-B2534EF30779")]
  public interface ISshChannel : IDisposable
  {
    void SendData(byte[] buffer, int offset, int count);

    int ReceiveData(byte[] buffer, int offset, int count);
  }
}
