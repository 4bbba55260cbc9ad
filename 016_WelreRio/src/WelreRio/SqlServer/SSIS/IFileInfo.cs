/*
 * COM-visible, read-only description of one file or directory, as returned by IFtpClient listings,
 * with size, timestamps and a hash string.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("85DDE8A8-C73D-4E15-A201-1A6C191765E3")]
	[ComVisible(true)]
	public interface IFileInfo
	{
		string Name { get; }
		string FullName { get; }
		long Size { get; }
		DateTime ModifiedTime { get; }
		bool IsDirectory { get; }
		DateTime CreatedTime { get; }
		string Hash { get; }
	}
}
