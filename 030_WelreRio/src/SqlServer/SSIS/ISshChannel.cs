/*
 * Disposable channel that sends and receives byte ranges given by buffer, offset and count.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("40161101-C631-4AD5-8F18-1DA35C4EE529")]
public interface ISshChannel: IDisposable
{
	void SendData(byte[] buffer, int offset, int count);
	int ReceiveData(byte[] buffer, int offset, int count);
}
