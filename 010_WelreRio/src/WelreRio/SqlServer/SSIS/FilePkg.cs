/*
 * Compresses or decompresses a single file or stream with GZip, BZip2, a raw deflate stream (the
 * Unix type) or no compression. Callers first set the public fields: a path or an open stream for
 * each side, the compression type, Log and RemoveSource. They then call Compress or Decompress.
 * Each method takes a display name from Source or from a FileStream's Name and opens any side
 * given only as a path. It then wraps one side in the matching SharpZipLib stream and copies
 * through one lazily created 32 KB buffer that the instance reuses.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for FilePkg.
	/// </summary>
	internal class FilePkg : IDisposable
	{

		#region [Declarations]

		/// <summary>
		/// Unix selects the deflate streams and None copies bytes unchanged; Decompress treats None
		/// as a request to guess the type from the file name.
		/// </summary>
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
		/// Called without a null check whenever a file name is known and on source removal, so it
		/// must be set before either method runs.
		/// </summary>
		public LogHandler Log;

		public CompressionTypes CompressionType;

		public string Source;
		public Stream SourceStream;
		public bool RemoveSource;

		/// <summary>
		/// A file at Target is created, replacing any existing one, only when TargetStream is null;
		/// neither method closes a supplied TargetStream.
		/// </summary>
		public string Target;
		public Stream TargetStream;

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

			Stream inStream = SourceStream != null ? SourceStream : File.OpenRead(Source);

			Stream outStream = TargetStream != null ? TargetStream : File.Create(Target);

			try
			{
				outStream = _GetOutputStream(outStream);

				if (TargetStream != null && CompressionType != CompressionTypes.None)
				{
					// Passes false for the compressor's IsStreamOwner through Utils.SetProperty;
					// in SharpZipLib that property decides whether closing the compressor also
					// closes the stream beneath it, here the caller's stream.
					Utils.SetProperty(outStream, "IsStreamOwner", false);
				}

				StreamUtils.Copy(inStream, outStream, _GetBuffer());

				if (!string.IsNullOrEmpty(fileName))
				{
					Log(string.Format(Res.Zip.LogCompressedFile_1P, fileName));
				}
			}
			finally
			{
				// Closes the compressor or the file this method created; under None a caller's
				// TargetStream is the same reference and is skipped.
				if (outStream != TargetStream)
				{
					outStream.Close();
				}
				inStream.Close();
			}

			// Runs after both streams are closed; a source given only as a non-file stream has no
			// name and is never deleted, and delete failures are logged rather than thrown.
			if (RemoveSource)
			{
				if (File.Exists(fileName))
				{
					try
					{
						File.Delete(fileName);
						Log(string.Format(Res.Zip.LogRemovedSource_1P, fileName));
					}
					catch (Exception ex)
					{
						Log(ex.Message);
					}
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

			// Example: Source "data.csv.gz" with None becomes GZip; the detected type stays in the
			// field for later calls on this instance.
			if (CompressionType == CompressionTypes.None && !string.IsNullOrEmpty(fileName))
			{
				CompressionType = _GetCompressionType(fileName);
			}

			// Kept so a partly written output file can be deleted when the copy fails.
			string fileNamePath = Target;
			if (string.IsNullOrEmpty(fileNamePath) && TargetStream is FileStream)
			{
				FileStream fs = (FileStream) TargetStream;
				fileNamePath = fs.Name;
			}

			Stream inStream = SourceStream != null ? SourceStream : File.OpenRead(Source);

			try
			{
				inStream = _GetInputStream(inStream);

				Stream outStream = TargetStream != null ? TargetStream : File.Create(Target);

				try
				{
					StreamUtils.Copy(inStream, outStream, _GetBuffer());

					if (!string.IsNullOrEmpty(fileName))
					{
						Log(string.Format(Res.Zip.LogDecompressedFile_1P, fileName));
					}
				}
				catch (Exception)
				{
					// Only output this method created is closed and deleted before rethrowing; a
					// caller's TargetStream keeps whatever was written.
					if (TargetStream == null)
					{
						outStream.Close();
						File.Delete(fileNamePath);
					}

					throw;
				}
				finally
				{
					if (TargetStream == null)
					{
						outStream.Close();
					}
				}
			}
			finally
			{
				inStream.Close();
			}
		}

		private byte[] _GetBuffer()
		{
			if (m_buffer == null)
			{
				m_buffer = new byte[0x8000];
			}

			return m_buffer;
		}

		/// <summary>
		/// Compares the lower-cased name's ending: "LOG.GZ" gives GZip, ".bz2" BZip2, ".z" Unix,
		/// and any other name None.
		/// </summary>
		private CompressionTypes _GetCompressionType(string fileName)
		{
			CompressionTypes ct = CompressionTypes.None;
			if (!string.IsNullOrEmpty(fileName))
			{
				fileName = fileName.ToLower();

				if (fileName.EndsWith(".gz"))
				{
					ct = CompressionTypes.GZip;
				}
				else if (fileName.EndsWith(".bz2"))
				{
					ct = CompressionTypes.BZip2;
				}
				else if (fileName.EndsWith(".z"))
				{
					ct = CompressionTypes.Unix;
				}
			}

			return ct;
		}

		private Stream _GetInputStream(Stream inStream)
		{
			Stream outStream = inStream;

			switch (CompressionType)
			{
				case CompressionTypes.GZip:
					outStream = new GZipInputStream(inStream);
					break;
				case CompressionTypes.BZip2:
					outStream = new BZip2InputStream(inStream);
					break;
				case CompressionTypes.Unix:
					outStream = new InflaterInputStream(inStream);
					break;
				case CompressionTypes.None:
					break;

				default:
					throw new Exception("Unhandled compression");
			}

			return outStream;
		}

		private Stream _GetOutputStream(Stream outStream)
		{
			Stream newStream = outStream;

			switch (CompressionType)
			{
				case CompressionTypes.GZip:
					newStream = new GZipOutputStream(outStream);
					break;
				case CompressionTypes.BZip2:
					// 9 is the largest bzip2 block size.
					newStream = new BZip2OutputStream(outStream, 9);
					break;
				case CompressionTypes.Unix:
					newStream = new DeflaterOutputStream(outStream);
					break;
				case CompressionTypes.None:
					break;

				default:
					throw new Exception("Unhandled compression");
			}

			return newStream;
		}
		#endregion
	}
}
