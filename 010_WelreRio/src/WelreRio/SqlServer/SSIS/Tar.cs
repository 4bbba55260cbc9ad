/*
 * Builds and extracts tar archives, optionally wrapped in GZip, BZip2 or deflate (the Unix type),
 * through SharpZipLib's TarArchive. Callers set the public fields and then call Compress or
 * Decompress. Compress reads either one input stream or a "|"-separated list of file
 * specifications and names each entry relative to its specification's folder. It can then delete
 * the sources. Decompress guesses the compression from the source name when none is set. It then
 * either copies the first entry into a non-file TargetStream or extracts the entries into Target
 * after checking that each name stays inside it. Private TarArchive members are reached by
 * reflection so entries are written or read one at a time.
 */
using System;
using System.Reflection;
using System.IO;

using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for Tar.
	/// </summary>
	internal class Tar : IDisposable
	{

		#region [Declarations]

		public enum CompressionTypes
		{
			GZip,
			BZip2,
			Unix,
			None
		}

		public delegate void LogHandler(string message);

		#endregion


		#region [Fields]

		/// <summary>
		/// Called without a null check for each compressed or extracted entry and for removal
		/// messages.
		/// </summary>
		public LogHandler Log;

		public CompressionTypes CompressionType;

		public string Source;
		public Stream SourceStream;
		/// <summary>
		/// Compress passes this to the file search and to the recursive directory delete; when it
		/// is false, Decompress skips directory entries and drops folders from names.
		/// </summary>
		public bool IncludeSubfolders;
		public bool RemoveSource;

		public string Target;
		public Stream TargetStream;
		public bool OverwriteExisting;

		private byte[] m_buffer;

		#endregion


		#region [Methods]

		public void Dispose()
		{
		}

		public void Compress()
		{
			string fileName = Source;
			if (string.IsNullOrEmpty(fileName) && SourceStream is FileStream)
			{
				FileStream fs = (FileStream) SourceStream;
				fileName = fs.Name;
			}

			using (TarArchive tarArchive = _CreateArchive())
			{
				if (SourceStream != null)
				{
					try
					{
						_CompressSourceStream(tarArchive);
					}
					finally
					{
						SourceStream.Close();
					}
				}
				else
				{
					bool success = false;
					// Example: "C:\a\*.txt|C:\b\x.csv" gives two specifications, each with its own
					// prefix; empty pieces from doubled separators are dropped.
					string[] fileNames = fileName.Split(new string[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
					foreach (string path in fileNames)
					{
						string prefixPath = _GetPrefixPath(path);

						string[] files = Utils.GetFilesForSpec(path, IncludeSubfolders);
						foreach (string file in files)
						{
							TarEntry entry = _CreateEntryFromFile(prefixPath, file);
							tarArchive.WriteEntry(entry, true);
							Log(string.Format(Res.Zip.LogCompressedFile_1P, file));
							success = true;
						}
					}
					// Thrown when no specification matched a file; the using block still disposes
					// the archive.
					if (!success)
					{
						throw new Exception(Res.Zip.SourceInvalid);
					}
				}
			}

			// Runs after the archive is disposed. Each specification is expanded again and its
			// files deleted, and then the path itself is removed as a directory or file. The first
			// failure is logged and ends the rest of the removal.
			if (RemoveSource)
			{
				try
				{
					string[] fileNames = fileName.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string path in fileNames)
					{
						string[] files = Utils.GetFilesForSpec(path, IncludeSubfolders);
						foreach (string file in files)
						{
							File.Delete(file);
						}

						if (Directory.Exists(path))
						{
							Directory.Delete(path, IncludeSubfolders);
						}
						else if (File.Exists(path))
						{
							File.Delete(path);
						}

						Log(string.Format(Res.Zip.LogRemovedSource_1P, path));
					}
				}
				catch (Exception ex)
				{
					Log(ex.Message);
				}
			}
		}

		public void Decompress()
		{
			string fileName = Source;
			if (string.IsNullOrEmpty(fileName) && SourceStream is FileStream)
			{
				FileStream fs = (FileStream) SourceStream;
				fileName = fs.Name;
			}

			if (CompressionType == CompressionTypes.None && !string.IsNullOrEmpty(fileName))
			{
				CompressionType = _GetCompressionType(fileName);
			}

			using (TarArchive tarArchive = _OpenArchive())
			{
				// Keeping old files is the negation of OverwriteExisting.
				tarArchive.SetKeepOldFiles(!OverwriteExisting);

				// Fetches the archive's tarIn field through Utils.GetField so the loop below can
				// handle entries one by one.
				TarInputStream tarIn = (TarInputStream) Utils.GetField(tarArchive, "tarIn");

				// Ignore the path information if we are working with a target stream
				if (TargetStream != null)
				{
					// True only when the data went into a non-file TargetStream; for a FileStream
					// target, Target is now that file's folder and extraction continues below.
					if (_DecompressToTargetStream(tarIn))
					{
						return;
					}
				}

				TarEntry entry;
				while ((entry = tarIn.GetNextEntry()) != null)
				{
					if (!IncludeSubfolders)
					{
						if (entry.IsDirectory)
							continue;

						// Flattens names, so "dir/sub/a.txt" lands as "a.txt" directly in Target.
						entry.Name = Path.GetFileName(entry.Name);
					}

					// Rejects names such as "../a.txt" that resolve outside Target before the
					// entry is extracted.
					if (!_IsWithinFolder(Target, entry.Name))
					{
						throw new InvalidDataException("Tar entry name resolves outside the target folder: " + entry.Name);
					}

					try
					{
						// ExtractEntry is not public, so it is invoked by reflection; reflection
						// wraps its exceptions, and the inner one is rethrown.
						tarArchive.GetType().InvokeMember("ExtractEntry",
						                                  BindingFlags.Instance |
						                                  BindingFlags.InvokeMethod |
						                                  BindingFlags.NonPublic,
						                                  null, tarArchive,
						                                  new object[] {Target, entry});
					}
					catch (Exception ex)
					{
						throw ex.InnerException;
					}

					// Gives the extracted file or folder the modification time stored in the
					// entry.
					string entryFileName = Path.Combine(Target, entry.Name);
					if (Directory.Exists(entryFileName))
					{
						Directory.SetLastWriteTime(entryFileName, entry.ModTime);
					}
					else
					{
						File.SetLastWriteTime(entryFileName, entry.ModTime);
					}

					Log(string.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
				}
			}
		}

		#endregion


		#region [Helpers]

		private TarArchive _CreateArchive()
		{
			TarArchive archive = null;

			Stream outStream = TargetStream != null ? TargetStream : File.Create(Target);

			try
			{
				switch (CompressionType)
				{
					case CompressionTypes.GZip:
						outStream = new GZipOutputStream(outStream);
						break;
					case CompressionTypes.BZip2:
						outStream = new BZip2OutputStream(outStream, 9);
						break;
					case CompressionTypes.Unix:
						outStream = new DeflaterOutputStream(outStream);
						break;
					case CompressionTypes.None:
						outStream = new TarOutputStream(outStream, TarBuffer.DefaultBlockFactor);
						break;

					default:
						throw new Exception("Unhandled tar compression");
				}

				// Passes false for IsStreamOwner so that disposing the archive leaves the caller's
				// stream open.
				if (TargetStream != null)
				{
					Utils.SetProperty(outStream, "IsStreamOwner", false);
				}

				archive = TarArchive.CreateOutputTarArchive(outStream);
			}
			catch (Exception)
			{
				// On failure the stream is closed and any file at Target deleted before
				// rethrowing.
				outStream.Close();
				if (File.Exists(Target))
				{
					File.Delete(Target);
				}

				throw;
			}

			return archive;
		}

		private TarArchive _OpenArchive()
		{
			TarArchive archive = null;

			Stream inStream = SourceStream != null ? SourceStream : File.OpenRead(Source);

			try
			{
				inStream = _GetCompressionStream(inStream);

				archive = TarArchive.CreateInputTarArchive(inStream, TarBuffer.DefaultBlockFactor);
			}
			catch (Exception)
			{
				inStream.Close();
				throw;
			}

			return archive;
		}

		private CompressionTypes _GetCompressionType(string fileName)
		{
			CompressionTypes ct = CompressionTypes.None;
			if (!string.IsNullOrEmpty(fileName))
			{
				fileName = fileName.ToLower();

				// Checks lower-cased endings in order: "x.TGZ" gives GZip, "x.tar.bz2" BZip2, any
				// ".z" ending Unix; ".tar" and every other name give None, an uncompressed tar.
				if (fileName.EndsWith(".tar.gz") || fileName.EndsWith(".tgz"))
				{
					ct = CompressionTypes.GZip;
				}
				else if (fileName.EndsWith(".tar.bz2") || fileName.EndsWith(".tbz2"))
				{
					ct = CompressionTypes.BZip2;
				}
				else if (fileName.EndsWith(".tar.z") || fileName.EndsWith(".z"))
				{
					ct = CompressionTypes.Unix;
				}
				else if (fileName.EndsWith(".tar"))
				{
					ct = CompressionTypes.None;
				}
			}

			return ct;
		}

		private void _CompressSourceStream(TarArchive archive)
		{
			TarEntry entry = null;

			if (SourceStream is FileStream)
			{
				FileStream fs = (FileStream) SourceStream;

				string fileName = _GetPrefixPath(fs.Name);
				entry = _CreateEntryFromFile(fileName, fs.Name);
			}
			else
			{
				// A non-file stream becomes one entry named "Data.Stream" whose size comes from
				// Length up front, so the stream must report a length.
				entry = TarEntry.CreateTarEntry("Data.Stream");
				entry.Size = SourceStream.Length;
			}

			// Writes through the archive's tarOut field so the header, the copied data and
			// CloseEntry follow in that order.
			TarOutputStream tarStream = (TarOutputStream) Utils.GetField(archive, "tarOut");
			tarStream.PutNextEntry(entry);
			StreamUtils.Copy(SourceStream, tarStream, _GetBuffer());
			tarStream.CloseEntry();
		}

		/// <summary>
		/// For a FileStream target, only its folder is kept, the stream is closed and false is
		/// returned. Otherwise only the first entry's data is copied into TargetStream and true is
		/// returned.
		/// </summary>
		private bool _DecompressToTargetStream(TarInputStream tarIn)
		{
			bool decompress = true;

			if (TargetStream is FileStream)
			{
				decompress = false;
				Target = Path.GetDirectoryName(((FileStream) TargetStream).Name);
				TargetStream.Close();
			}
			else
			{
				TarEntry entry = tarIn.GetNextEntry();
				StreamUtils.Copy(tarIn, TargetStream, _GetBuffer());
				Log(string.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
			}

			return decompress;
		}

		private byte[] _GetBuffer()
		{
			if (m_buffer == null)
			{
				m_buffer = new byte[0x8000];
			}

			return m_buffer;
		}

		private Stream _GetCompressionStream(Stream inStream)
		{
			Stream newStream = inStream;

			switch (CompressionType)
			{
				case CompressionTypes.GZip:
					newStream = new GZipInputStream(inStream);
					break;
				case CompressionTypes.BZip2:
					newStream = new BZip2InputStream(inStream);
					break;
				case CompressionTypes.Unix:
					newStream = new InflaterInputStream(inStream);
					break;
				case CompressionTypes.None:
					break;

				default:
					throw new Exception("Unhandled compression");
			}

			return newStream;
		}

		private TarEntry _CreateEntryFromFile(string prefix, string fileName)
		{
			TarEntry entry = TarEntry.CreateEntryFromFile(fileName);

			// Strips the prefix only when the name begins with it: prefix "a/b/" turns
			// "a/b/c/d.txt" into "c/d.txt"; otherwise the name stays whole.
			if (entry.Name.IndexOf(prefix) == 0)
			{
				entry.Name = entry.Name.Substring(prefix.Length);
			}

			return entry;
		}

		/// <summary>
		/// Resolves both paths fully so "." and ".." count, treats rooted names as relative and
		/// compares case-insensitively. With Target "C:\out", "sub/a.txt" passes, "../a.txt"
		/// resolves to "C:\a.txt" and fails, and "/etc/a" is checked as "C:\out\etc\a" and passes.
		/// Requiring a separator after the root stops "C:\out2\a" from matching.
		/// </summary>
		private static bool _IsWithinFolder(string folder, string name)
		{
			string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

			if (Path.IsPathRooted(name))
			{
				name = name.Substring(Path.GetPathRoot(name).Length);
			}

			string fullPath = Path.GetFullPath(Path.Combine(root, name.Replace('/', Path.DirectorySeparatorChar)))
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

			return string.Equals(fullPath, root, StringComparison.OrdinalIgnoreCase)
				|| fullPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Example: "C:\data\in\*.txt" gives "C:/data/in/"; with '/' separators, leading slashes
		/// are removed and one trailing slash is kept.
		/// </summary>
		private string _GetPrefixPath(string path)
		{
			string prefixPath = Path.GetFullPath(Path.GetDirectoryName(path)) + "/";
			prefixPath = prefixPath.Replace(Path.DirectorySeparatorChar, '/');

			while (prefixPath.StartsWith("/"))
			{
				prefixPath = prefixPath.Substring(1);
			}

			return prefixPath;
		}

		#endregion

	}
}
