/*
 * COM-visible contract for finding a package by location, server and path, running it, waiting for
 * it and reaching objects inside it by path.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("9D7087EA-1332-4E85-AB7D-47F830FDDD1A")]
	public interface IPackageConnection
	{
		object GetPackage();
		void Execute();
		/// <summary>
		/// Execute and WaitToFinish are separate calls, so a caller can start a run and block on it
		/// later.
		/// </summary>
		void WaitToFinish();
		object GetObjectFromPackage(string objectPath);

		int Location { get; set; }
		string DecryptPassword { get; set; }
		string ServerName { get; set; }
		string ServerUser { get; set; }
		string ServerPassword { get; set; }
		string PackagePath { get; set; }
	}
}
