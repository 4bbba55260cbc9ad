/*
 * COM-visible disposable copier that sends or receives files, optionally recursing into
 * directories.
 */
using System;
using System.Runtime.InteropServices;


namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("08A23409-8DC8-4394-B3C0-AB1EA6D68250")]
	public interface IScpClient : IDisposable
	{
		void Send(string src, string dest, bool recursive);
		void Receive(string src, string dest, bool recursive);
	}
}
