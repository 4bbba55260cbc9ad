/*
 * Loads a package from the location, server and path properties. It can return the package, run
 * it, wait for it and fetch an inner object by path.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("94A2E9C8-80CE-402B-AC71-E57540B0B416")]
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
