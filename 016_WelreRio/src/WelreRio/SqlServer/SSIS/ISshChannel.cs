/*
 * Disposable byte channel that uses buffer, offset and count arguments in the style of Stream;
 * ReceiveData returns an int.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("4188BC21-C6FD-43D9-8848-19DC4EAFCCAB")]
	[ComVisible(true)]
	public interface ISshChannel : IDisposable
	{
		void SendData(byte[] buffer, int offset, int count);
		int ReceiveData(byte[] buffer, int offset, int count);
	}
}
