/*
 * Disposable command runner that returns an int code and gives the response text through an out
 * parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("0F8D6B8F-C8E9-44A5-A384-F416A71C52C4")]
	[ComVisible(true)]
	public interface ISshExecute : IDisposable
	{
		int RunCommand(string command, out string response);
	}
}
