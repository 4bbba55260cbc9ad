/*
 * Disposable COM-visible copier that sends or receives paths, optionally recursing into
 * directories.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("CDCD174E-B24F-4206-807F-7C74BB04EDA3")]
public interface IScpClient: IDisposable
{
	void Send(string src, string dest, bool recursive);
	void Receive(string src, string dest, bool recursive);
}
