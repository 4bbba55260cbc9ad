/*
 * Read-only, COM-visible description of a listed file or directory: names, size, created and
 * modified times and a hash string.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("55DE210E-E33D-4DBE-B544-0D76F6CE1B03")]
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
