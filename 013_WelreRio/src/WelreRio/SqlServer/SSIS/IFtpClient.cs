/*
 * COM-visible file transfer client that sends and receives files or streams and manages remote
 * directories and files. It lists entries as IFileInfo and takes options from a dictionary.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("150C5040-76C2-4FBD-AB8A-EE9980526240")]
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
		/// This overload adds recursion and a filter string to the search of the shorter one.
		/// </summary>
		IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter);
		void SetOptions(IDictionary options);
		void Close();
	}
}
