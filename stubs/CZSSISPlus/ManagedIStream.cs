// Stand-in for the maker's helper CZSSISPlus.ManagedIStream (not in the tree): a COM IStream over a managed stream.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CZSSISPlus
{
	public class ManagedIStream : IStream
	{
		readonly Stream stream;

		public ManagedIStream(Stream stream)
		{
			this.stream = stream;
		}

		public void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			int read = stream.Read(pv, 0, cb);
			if (pcbRead != IntPtr.Zero)
				Marshal.WriteInt32(pcbRead, read);
		}

		public void Write(byte[] pv, int cb, IntPtr pcbWritten)
		{
			stream.Write(pv, 0, cb);
			if (pcbWritten != IntPtr.Zero)
				Marshal.WriteInt32(pcbWritten, cb);
		}

		public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
		{
			long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
			if (plibNewPosition != IntPtr.Zero)
				Marshal.WriteInt64(plibNewPosition, position);
		}

		public void SetSize(long libNewSize) => stream.SetLength(libNewSize);

		public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
		{
			var buffer = new byte[Math.Min(cb, 81920)];
			long total = 0;
			int read;
			while (total < cb && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, cb - total))) > 0)
			{
				pstm.Write(buffer, read, IntPtr.Zero);
				total += read;
			}
			if (pcbRead != IntPtr.Zero)
				Marshal.WriteInt64(pcbRead, total);
			if (pcbWritten != IntPtr.Zero)
				Marshal.WriteInt64(pcbWritten, total);
		}

		public void Commit(int grfCommitFlags) => stream.Flush();
		public void Revert() { }
		public void LockRegion(long libOffset, long cb, int dwLockType) { }
		public void UnlockRegion(long libOffset, long cb, int dwLockType) { }

		public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
		{
			pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { type = 2, cbSize = stream.CanSeek ? stream.Length : 0 };
		}

		public void Clone(out IStream ppstm) => throw new NotSupportedException();
	}
}
