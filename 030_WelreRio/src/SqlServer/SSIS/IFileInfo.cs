/*
 * Read-only COM-visible entry for a remote file or directory: names, size, times and a hash
 * string.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("5C7F87A2-0FA8-40CA-AFC6-AFD7705F07F3")]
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
