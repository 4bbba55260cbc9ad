/*
 * Disposable byte channel that sends and receives buffer slices given by offset and count.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("9B4F5205-C9BA-435E-958D-550FD06C7CE9")]
	public interface ISshChannel : IDisposable
	{
		void SendData(byte[] buffer, int offset, int count);
		int ReceiveData(byte[] buffer, int offset, int count);
	}
}
