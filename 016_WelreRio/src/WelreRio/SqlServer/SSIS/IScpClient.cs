/*
 * COM-visible, disposable copy client that sends or receives between source and destination paths,
 * recursively when asked.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("0CCF24B1-D937-42E6-8F88-F3A9E80CBFBC")]
	[ComVisible(true)]
	public interface IScpClient : IDisposable
	{
		void Send(string src, string dest, bool recursive);
		void Receive(string src, string dest, bool recursive);
	}
}
