/*
 * Disposable command runner that returns an int and passes the response text out.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("48C27EDD-93CC-494A-9E22-53E6403A9651")]
	public interface ISshExecute : IDisposable
	{
		int RunCommand(string command, out string response);
	}
}
