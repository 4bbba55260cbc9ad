/*
 * Runs one remote command, returning an int and the response text.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("F65F1818-66C6-4F9B-87EB-C988A3C60E30")]
public interface ISshExecute: IDisposable
{
	int RunCommand(string command, out string response);
}
