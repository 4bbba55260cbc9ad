/*
 * COM-visible file transfer client that sends and receives files by path or as streams. Each
 * transfer takes an overwrite flag and returns a long. It also manages remote directories, names
 * and file times.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("47C4A7C6-F92E-4FCB-AF24-BDA938634165")]
public interface IFtpClient
{
	bool IsDirectory(string path);
	long SendFile(string src, string dest, bool overwrite);
	long SendStream(Stream src, string dest, bool overwrite);
	long ReceiveFile(string src, string dest, bool overwrite);
	Stream ReceiveStream(string src);
	void SetFileTime(string file, DateTime time);
	void CreateDirectory(string directory);
	void DeleteDirectory(string directory);
	void DeleteFile(string file);
	void RenameFile(string oldFile, string newFile);
	IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir);
	/// <summary>
	/// The longer overload adds recursion and a filter string to the listing.
	/// </summary>
	IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter);
	void SetOptions(IDictionary options);
	void Close();
}
