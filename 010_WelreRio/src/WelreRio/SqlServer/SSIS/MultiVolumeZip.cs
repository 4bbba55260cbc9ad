/*
 * Presents a ZIP archive split over several files as one readable stream. The constructor takes an
 * open FileStream on the .zip file. It reads a volume count from the two bytes after a four-byte
 * signature found near the file's end, and when that count is above zero it switches to the first
 * part. Read then walks the parts in order. Every other member forwards to whichever part is open,
 * so Length and Position describe only that part.
 */
using System;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for MultiVolumeZip.
	/// </summary>
	internal class MultiVolumeZip : Stream
	{
		/// <summary>
		/// Set to null when the count is zero, in which case GetVolumesCount returns 0 and Close
		/// does nothing.
		/// </summary>
		private Stream m_stream;
		/// <summary>
		/// Zero-based index of the open part; equal to m_volumesCount means the .zip file itself is
		/// open.
		/// </summary>
		private int m_currentVolume;
		private int m_volumesCount;
		private string m_volumePrefix;

		public MultiVolumeZip(Stream stream)
		{
			m_stream = stream;

			m_volumesCount = _GetVolumesCount();

			if (m_volumesCount > 0)
			{
				string fileName = ((FileStream) m_stream).Name;
				// Parts sit beside the .zip file: "C:\in\a.zip" gives the prefix "C:\in\a".
				m_volumePrefix = Path.Combine(
					Path.GetDirectoryName(fileName),
					Path.GetFileNameWithoutExtension(fileName)
					);

				_OpenVolume();
			}
			else
			{
				m_stream = null;
			}
		}

		public int GetVolumesCount()
		{
			return m_volumesCount;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int index = m_stream.Read(buffer, offset, count);

			if (m_volumesCount > 0)
			{
				// When the open part ends before count bytes are read, the next part is opened and
				// fills the rest of the buffer, stopping after the .zip part. Example: count 100
				// with 30 bytes left in .z01 takes the other 70 from .z02.
				while (index < count)
				{
					if (m_currentVolume == m_volumesCount)
					{
						break;
					}

					m_currentVolume++;
					_OpenVolume();

					index += m_stream.Read(buffer, offset + index, count - index);
				}
			}

			return index;
		}

		public override void Close()
		{
			if (m_stream != null)
			{
				m_stream.Close();
			}
		}

		public override bool CanRead
		{
			get { return m_stream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return m_stream.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return m_stream.CanWrite; }
		}

		public override long Length
		{
			get { return m_stream.Length; }
		}

		public override long Position
		{
			get { return m_stream.Position; }
			set { m_stream.Position = value; }
		}

		public override void Flush()
		{
			m_stream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return m_stream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			m_stream.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			m_stream.Write(buffer, offset, count);
		}

		private int _GetVolumesCount()
		{
			int volumes = 0;

			if (m_stream is FileStream)
			{
				byte[] input = BitConverter.GetBytes(0x06054b50);

				FileStream fs = (FileStream) m_stream;

				long pos = _GetPosition(input);
				if (pos != -1)
				{
					fs.Position = pos + input.Length;
					// Reads the 16-bit value right after the signature in the machine's byte
					// order, then rewinds so callers start at offset 0.
					byte[] intRead = new byte[sizeof(short)];
					fs.Read(intRead, 0, sizeof(short));
					volumes = BitConverter.ToUInt16(intRead, 0);
				}

				fs.Position = 0;
			}

			return volumes;
		}

		/// <summary>
		/// Scans backwards through at most the last 65600 bytes for the four-byte pattern and
		/// returns the absolute offset of its first byte, or -1. Example: length 1000, window 100,
		/// last pattern byte at i = 50 gives 1000 - 100 + 50 - 3 = 947.
		/// </summary>
		private long _GetPosition(byte[] input)
		{
			long pos = -1;
			FileStream fs = (FileStream) m_stream;

			int bufferSize = (int) Math.Min(65600L, fs.Length);
			if (bufferSize > 0 && fs.Length >= bufferSize)
			{
				byte[] buffer = new byte[bufferSize];
				fs.Seek(fs.Length - bufferSize, SeekOrigin.Begin);
				fs.Read(buffer, 0, bufferSize);

				for (int i = bufferSize - 1; i >= 0; i--)
				{
					if (buffer[i] == input[3])
					{
						int j = input.Length - 2;
						while (j >= 0)
						{
							if ((i - (input.Length - 1 - j) < 0) || (buffer[i - (input.Length - 1 - j)] != input[j]))
							{
								break;
							}
							j--;

							if (j < 0)
							{
								pos = fs.Length - bufferSize + i - (input.Length - 1);
							}
						}
					}

					if (pos != -1)
					{
						break;
					}
				}
			}

			return pos;
		}

		/// <summary>
		/// With two volumes, index 0 opens prefix.z01, index 1 opens prefix.z02 and index 2 opens
		/// prefix.zip.
		/// </summary>
		private string _GetVolumeFileName()
		{
			string fileName;

			if (m_currentVolume == m_volumesCount)
			{
				fileName = m_volumePrefix + ".zip";
			}
			else
			{
				fileName = string.Format("{0}.z{1:00}", m_volumePrefix, m_currentVolume + 1);
			}

			return fileName;
		}

		/// <summary>
		/// Closes the current part before opening the next, so one file is open at a time.
		/// </summary>
		private void _OpenVolume()
		{
			m_stream.Close();
			m_stream = File.OpenRead(_GetVolumeFileName());
		}
	}
}
