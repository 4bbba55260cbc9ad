/*
 * COM-visible handle to an SSIS package located by server and path: load it, execute it, wait for
 * completion and fetch inner objects by path.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("1E44DAC3-5ABE-45C0-B19D-EEBA8A37B77C")]
	public interface IPackageConnection
	{
		object GetPackage();
		void Execute();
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
