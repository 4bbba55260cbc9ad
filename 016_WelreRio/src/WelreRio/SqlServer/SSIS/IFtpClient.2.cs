/*
 * COM-visible file-transfer client contract. It moves data between local paths or streams and
 * remote paths, manages remote directories and files, and lists entries as IFileInfo. Close ends
 * the session.
 */
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("FF85E50E-D132-4BFA-8ACF-B70DFCB1D1B3")]
	[ComVisible(true)]
	public interface IFtpClient
	{
		bool IsDirectory(string path);
		long SendFile(string src, string dest, bool overwrite);
		long SendStream(Stream src, string dest, bool overwrite);
		long ReceiveFile(string src, string dest, bool overwrite);
		Stream ReceiveStream(string src);
		void SetFileTime(string file, System.DateTime time);
		void CreateDirectory(string directory);
		void DeleteDirectory(string directory);
		void DeleteFile(string file);
		void RenameFile(string oldFile, string newFile);
		IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir);
		/// <summary>
		/// Extended listing that adds a recursion flag and a filter string to the basic overload's
		/// parameters.
		/// </summary>
		IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter);
		/// <summary>
		/// Options arrive as an untyped IDictionary, so keys and value types are not checked at
		/// compile time.
		/// </summary>
		void SetOptions(IDictionary options);

		void Close();
	}
}
