/*
 * Creates and extracts tar archives with SharpZipLib, optionally wrapped in gzip, bzip2 or deflate
 * compression. Callers set the public fields (Source or SourceStream, Target or TargetStream,
 * CompressionType, flags) and Log, then call Compress or Decompress. Compress builds an archive
 * over the target and writes either the single SourceStream or every file matched by the Source
 * specs. Decompress opens the source and walks its entries itself, extracting each through the
 * archive's private ExtractEntry. Private TarArchive members are reached by reflection, and one
 * copy buffer is shared by all copies of an instance.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace WelreRio.SqlServer.SSIS
{
	sealed class Tar : IDisposable
	{
		/// <summary>
		/// Compression types
		/// </summary>
		public enum CompressionTypes
		{
			/// <summary>
			/// GZipped tarball
			/// </summary>
			GZip = 0,
			/// <summary>
			/// BZipped tarball
			/// </summary>
			BZip2,
			/// <summary>
			/// Unix DEFLATE format
			/// </summary>
			Unix,
			/// <summary>
			/// No compression. Archive
			/// </summary>
			None
		}

		public delegate void LogHandler(string message);

		/// <summary>
		/// Must be set before Compress or Decompress, since it is called directly for each file
		/// written, extracted or removed.
		/// </summary>
		public LogHandler Log;
		/// <summary>
		/// For Decompress, None is replaced by the type guessed from the source file name.
		/// </summary>
		public CompressionTypes CompressionType;
		public string Source;
		public Stream SourceStream;
		public bool IncludeSubfolders;
		public bool RemoveSource;
		public string Target;
		public Stream TargetStream;
		public bool OverwriteExisting;

		byte[] buffer;

		public Tar()
		{
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Source may hold several file specs separated by '|'; each is expanded by
		/// Utils.GetFilesForSpec, and each file becomes an entry named relative to its spec's
		/// folder. The call throws when no file is found at all. With RemoveSource set, the specs
		/// are expanded again, the files are deleted and then the spec itself as folder or file; a
		/// failure there is only logged.
		/// </summary>
		public void Compress()
		{
			string source = Source;
			// A FileStream source without Source set lends its file name, used by the removal step
			// below.
			if (string.IsNullOrEmpty(source) && SourceStream is FileStream)
			{
				FileStream fileStream = (FileStream)SourceStream;
				source = fileStream.Name;
			}

			using (TarArchive archive = CreateCompressArchive())
			{
				if (SourceStream != null)
				{
					try
					{
						CompressSourceStream(archive);
					}
					finally
					{
						// SourceStream is closed even when copying fails.
						SourceStream.Close();
					}
				}
				else
				{
					bool nodirs = true;
					foreach (string src in source.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
					{
						string subdir = GetFixDirName(src);
						foreach (string fileName in Utils.GetFilesForSpec(src, IncludeSubfolders))
						{
							TarEntry entry = GetTarEntry(subdir, fileName);
							archive.WriteEntry(entry, true);
							Log(string.Format(Res.Zip.LogCompressedFile_1P, fileName));
							nodirs = false;
						}
					}

					if (nodirs)
						throw new Exception(Res.Zip.SourceInvalid);
				}
			}

			if (RemoveSource)
			{
				try
				{
					foreach (string src in source.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries))
					{
						foreach (string fileName in Utils.GetFilesForSpec(src, IncludeSubfolders))
						{
							File.Delete(fileName);
						}

						if (Directory.Exists(src))
							Directory.Delete(src, IncludeSubfolders);
						else if (File.Exists(src))
							File.Delete(src);

						Log(string.Format(Res.Zip.LogRemovedSource_1P, src));
					}
				}
				catch (Exception e)
				{
					Log(e.Message);
				}
			}
		}

		/// <summary>
		/// When TargetStream is set, GetFileData either writes the first entry's data to it and
		/// returns, or, for a FileStream, switches to extracting into that file's folder.
		/// </summary>
		public void Decompress()
		{
			string source = Source;
			if (string.IsNullOrEmpty(source) && SourceStream is FileStream)
			{
				FileStream fileStream = (FileStream)SourceStream;
				source = fileStream.Name;
			}

			if (CompressionType == CompressionTypes.None && !string.IsNullOrEmpty(source))
				CompressionType = GetCompressionType(source);

			using (TarArchive archive = CreateDecompressArchive())
			{
				archive.SetKeepOldFiles(!OverwriteExisting);

				// The archive's private tarIn stream is read directly so entries can be skipped or
				// renamed before extraction.
				var inputStream = (TarInputStream)Utils.GetField(archive, "tarIn");

				if (TargetStream != null)
				{
					if (GetFileData(inputStream))
						return;
				}

				TarEntry entry;
				while ((entry = inputStream.GetNextEntry()) != null)
				{
					// Without subfolders, directory entries are skipped and paths are flattened;
					// for example, docs/a.txt is extracted as a.txt directly in Target.
					if (!IncludeSubfolders)
					{
						if (entry.IsDirectory)
							continue;

						entry.Name = Path.GetFileName(entry.Name);
					}

					// GetEntryPath throws when the entry would land outside Target, before
					// anything is extracted.
					string fullName = GetEntryPath(entry.Name);

					try
					{
						// ExtractEntry is private, so it is called through reflection (SharpZipLib 1.4:
						// destDir, entry, allowParentTraversal). The wrapping TargetInvocationException
						// is unwrapped below.
						archive.GetType().InvokeMember("ExtractEntry", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, archive, new object[] { Target, entry, false });
					}
					catch (Exception e)
					{
						throw e.InnerException;
					}


					// Restores the entry's modification time on the extracted folder or file.
					if (Directory.Exists(fullName))
						Directory.SetLastWriteTime(fullName, entry.ModTime);
					else
						File.SetLastWriteTime(fullName, entry.ModTime);
					Log(string.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
				}
			}
		}

		/// <summary>
		/// Returns the archive's underlying entry stream; the caller reads entries from it, and it
		/// stays open.
		/// </summary>
		public TarInputStream GetDecompressStream()
		{
			TarArchive archive = CreateDecompressArchive();
			archive.SetKeepOldFiles(!OverwriteExisting);
			return (TarInputStream)Utils.GetField(archive, "tarIn");
		}

		/// <summary>
		/// Wraps the target, TargetStream or a new file at Target, in the chosen compression
		/// stream; for None a TarOutputStream with blocking factor 20 is used. On failure the
		/// stream is closed and any file at Target is deleted.
		/// </summary>
		TarArchive CreateCompressArchive()
		{
			TarArchive archive = null;
			Stream stream = TargetStream != null ? TargetStream : File.Create(Target);
			try
			{
				switch (CompressionType)
				{
					case CompressionTypes.GZip:
						stream = new GZipOutputStream(stream);
						break;
					case CompressionTypes.BZip2:
						stream = new BZip2OutputStream(stream, 9);
						break;
					case CompressionTypes.Unix:
						stream = new DeflaterOutputStream(stream);
						break;
					case CompressionTypes.None:
						stream = new TarOutputStream(stream, 20);
						break;
					default:
						throw new Exception("Unknown archive type.");
				}

				// A caller-supplied TargetStream is marked as not owned, so closing the archive
				// leaves it open.
				if (TargetStream != null)
				{
					//tell tar archive that the stream should not be disposed.
					Utils.SetProperty(stream, "IsStreamOwner", false);
				}

				archive = TarArchive.CreateOutputTarArchive(stream);
			}
			catch (Exception)
			{
				stream.Close();
				if (File.Exists(Target))
					File.Delete(Target);
				throw;
			}
			return archive;
		}

		/// <summary>
		/// Opens the source, wraps it for CompressionType and creates an input archive with
		/// blocking factor 20; the stream is closed when this fails.
		/// </summary>
		TarArchive CreateDecompressArchive()
		{
			TarArchive archive = null;
			Stream stream = SourceStream != null ? SourceStream : File.OpenRead(Source);

			try
			{
				stream = GetDecompressStream(stream);
				archive = TarArchive.CreateInputTarArchive(stream, 20);
			}
			catch (Exception)
			{
				stream.Close();
				throw;
			}

			return archive;
		}

		/// <summary>
		/// Matching is case-insensitive; for example, Data.TGZ gives GZip, x.tar.z gives Unix, and
		/// any other ending, .tar included, gives None.
		/// </summary>
		CompressionTypes GetCompressionType(string target)
		{
			CompressionTypes compressionType = CompressionTypes.None;
			if (!string.IsNullOrEmpty(target))
			{
				target = target.ToLower();

				if (target.EndsWith(".tar.gz") || target.EndsWith(".tgz"))
				{
					compressionType = CompressionTypes.GZip;
				}
				else if (target.EndsWith(".tar.bz2") || target.EndsWith(".tbz"))
				{
					compressionType = CompressionTypes.BZip2;
				}
				else if (target.EndsWith(".tar.z") || target.EndsWith(".taz"))
				{
					compressionType = CompressionTypes.Unix;
				}
				else if (target.EndsWith(".tar"))
				{
					compressionType = CompressionTypes.None;
				}
			}
			return compressionType;
		}

		/// <summary>
		/// Only a named stream can be archived: a FileStream entry is made from its file with the
		/// folder prefix removed, PipeStreamEx and FileInfoStream entries take the stream's Name
		/// and Length, and anything else throws. Data is copied straight into the archive's private
		/// tarOut stream.
		/// </summary>
		void CompressSourceStream(TarArchive tarArchive)
		{
			TarEntry entry = null;

			//Handle FileStream as a special case.
			if (SourceStream is FileStream)
			{
				FileStream fs = (FileStream)SourceStream;
				string subdir = GetFixDirName(fs.Name);
				entry = GetTarEntry(subdir, fs.Name);
			}
			else if (SourceStream is PipeStreamEx)
			{
				PipeStreamEx fs = (PipeStreamEx)SourceStream;
				entry = TarEntry.CreateTarEntry(fs.Name);
				entry.Size = fs.Length;
			}
			else if (SourceStream is FileInfoStream)
			{
				FileInfoStream fs = (FileInfoStream)SourceStream;
				entry = TarEntry.CreateTarEntry(fs.Name);
				entry.Size = fs.Length;
			}
			else
			{
				throw new Exception(Res.Zip.UnnamedTargetStreamError);
			}

			TarOutputStream tarOutputStream = (TarOutputStream)Utils.GetField(tarArchive, "tarOut");
			tarOutputStream.PutNextEntry(entry);
			StreamUtils.Copy(SourceStream, tarOutputStream, GetBuffer());
			tarOutputStream.CloseEntry();
		}

		/// <summary>
		/// Returns true when the first entry was copied into TargetStream and Decompress can stop.
		/// A FileStream target is instead closed and its folder becomes Target, and false makes
		/// Decompress extract entries as files.
		/// </summary>
		bool GetFileData(TarInputStream inputStream)
		{
			bool outputToFile = true;

			//Handle as a special case
			if (TargetStream is FileStream)
			{
				outputToFile = false;
				Target = Path.GetDirectoryName(((FileStream)TargetStream).Name);
				TargetStream.Close();
			}
			else
			{
				// Decompress directly to the provided TargetStream.
				TarEntry entry = inputStream.GetNextEntry();
				StreamUtils.Copy(inputStream, TargetStream, GetBuffer());
				Log(string.Format(Res.Zip.LogDecompressedFile_1P, entry.Name));
			}
			return outputToFile;
		}

		/// <summary>
		/// Builds an entry's full path under Target, or the current folder when Target is empty,
		/// dropping any root and turning '/' into the platform separator; for example, Target
		/// C:\out with entry /x/y.txt gives C:\out\x\y.txt. A result outside Target, such as from
		/// ../y.txt, throws.
		/// </summary>
		string GetEntryPath(string name)
		{
			string baseDir = Path.GetFullPath(string.IsNullOrEmpty(Target) ? "." : Target);
			if (Path.IsPathRooted(name))
				name = name.Substring(Path.GetPathRoot(name).Length);
			string fullName = Path.GetFullPath(Path.Combine(baseDir, name.Replace('/', Path.DirectorySeparatorChar)));
			string baseTrimmed = baseDir.TrimEnd(Path.DirectorySeparatorChar);
			if (!fullName.StartsWith(baseTrimmed + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
				&& !string.Equals(fullName.TrimEnd(Path.DirectorySeparatorChar), baseTrimmed, StringComparison.OrdinalIgnoreCase))
				throw new Exception(string.Format("Archive entry '{0}' lies outside the target folder.", name));
			return fullName;
		}

		/// <summary>
		/// One 32 KB buffer is allocated on first use and reused for every copy by this instance.
		/// </summary>
		byte[] GetBuffer()
		{
			if (buffer == null)
				buffer = new byte[32 * 1024];
			return buffer;
		}

		Stream GetDecompressStream(Stream stream)
		{
			Stream z = stream;
			switch (CompressionType)
			{
				case CompressionTypes.GZip:
					z = new GZipInputStream(stream);
					break;
				case CompressionTypes.BZip2:
					z = new BZip2InputStream(stream);
					break;
				case CompressionTypes.Unix:
					z = new InflaterInputStream(stream);
					break;
				case CompressionTypes.None:
					break;
				default:
					throw new Exception("Unknown archive type.");
			}
			return z;
		}

		/// <summary>
		/// Strips dirName from the entry name when the name begins with it, so entries are stored
		/// relative to the spec folder.
		/// </summary>
		TarEntry GetTarEntry(string dirName, string fileName)
		{
			TarEntry entry = TarEntry.CreateEntryFromFile(fileName);
			if (entry.Name.IndexOf(dirName) == 0)
				entry.Name = entry.Name.Substring(dirName.Length);
			return entry;
		}

		/// <summary>
		/// Returns the parent folder of the path as a full path with '/' separators, a trailing '/'
		/// and no leading '/', the prefix GetTarEntry strips; for example, C:\data\*.csv gives
		/// C:/data/.
		/// </summary>
		string GetFixDirName(string FullDirName)
		{
			string fixdirname = Path.GetFullPath(Path.GetDirectoryName(FullDirName)) + Path.DirectorySeparatorChar;
			fixdirname = fixdirname.Replace(Path.DirectorySeparatorChar, '/');
			for (; fixdirname.StartsWith("/"); fixdirname = fixdirname.Substring(1))
			{
			}
			return fixdirname;
		}
	}
}
