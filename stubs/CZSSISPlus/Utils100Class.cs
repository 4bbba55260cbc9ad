// Stand-in for the maker's helper CZSSISPlus.Utils100Class (a native COM class, not in the tree): finds the package that
// holds an object, and makes a stream readable or writable as a file under a name (on Linux a named pipe fed by a thread).
// As in the product it is a COM object (Marshal.ReleaseComObject releases it): its COM half is a CCW of a plain object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace CZSSISPlus
{
	/// <summary>The COM class behind the helper; its object comes from the creation callback that Utils100Class registers.</summary>
	[ComImport, Guid("6E1C2F0A-9B47-4C3D-8E25-7A1D0B9F4C63")]
	public class Utils100NativeClass
	{
	}

	public class Utils100Class : Utils100NativeClass
	{
		delegate void NativeConstructor(IntPtr self);

		/// <summary>Mono has no code for a COM class's constructor; this one does nothing (the callback makes the object).</summary>
		static readonly NativeConstructor noConstructor = self => { };

		[DllImport("__Internal")]
		static extern void mono_add_internal_call(string name, IntPtr method);

		[DllImport("libc", SetLastError = true)]
		static extern int mkfifo(string path, uint mode);

		[DllImport("libc", SetLastError = true)]
		static extern int open(string path, int flags);

		[DllImport("libc", EntryPoint = "read", SetLastError = true)]
		static extern IntPtr read_(int fd, byte[] buffer, IntPtr count);

		[DllImport("libc", SetLastError = true)]
		static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

		[DllImport("libc")]
		static extern int close(int fd);

		/// <summary>Writes the first count bytes; false when the reader has gone (the rest is not wanted).</summary>
		static bool WriteAll(int fd, byte[] buffer, int count)
		{
			for (int done = 0, n; done < count; done += n)
			{
				var rest = done == 0 ? buffer : new byte[count - done];
				if (done > 0) Array.Copy(buffer, done, rest, 0, count - done);
				if ((n = (int)write(fd, rest, (IntPtr)(count - done))) <= 0)
					return false;
			}
			return true;
		}

		static readonly List<string> pipes = new List<string>();

		static Utils100Class()
		{
			if (Type.GetType("Mono.Runtime") != null)
				mono_add_internal_call(typeof(Utils100NativeClass).FullName + "::.ctor", Marshal.GetFunctionPointerForDelegate(noConstructor));
			ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { lock (pipes) pipes.ForEach(File.Delete); };
		}

		/// <summary>The package the given container belongs to, or null when it belongs to none.</summary>
		public IDTSPackage100 Activate(object parent)
		{
			for (var container = parent as DtsContainer; container != null; container = container.Parent)
			{
				if (container is IDTSPackage100 package)
					return package;
			}
			return null;
		}

		/// <summary>
		/// Makes the name a file (a named pipe) that one reader opens to read the stream (read), or one writer opens to
		/// write into it (not read). A thread feeds the pipe; the name is removed once it has been used, or at exit.
		/// </summary>
		public void SetupVirtualFile(string name, bool read, IStream stream)
		{
			var path = Path.GetFullPath(name);
			if (mkfifo(path, Convert.ToUInt32("600", 8)) != 0)
				throw new IOException("Cannot make the virtual file " + path + ": error " + Marshal.GetLastWin32Error());
			lock (pipes)
				pipes.Add(path);
			var feeder = new Thread(() =>
			{
				// libc's own calls: the pipe's far end is another open of the name, which Mono's file-sharing checks would refuse
				var fd = open(path, read ? 1 : 0);
				var count = Marshal.AllocHGlobal(4);
				try
				{
					File.Delete(path);
					var buffer = new byte[81920];
					int n;
					if (read)
					{
						// a file is read from its start; a forward-only stream from where it stands
						try { stream.Seek(0, 0, IntPtr.Zero); }
						catch (NotSupportedException) { }
						do
						{
							stream.Read(buffer, buffer.Length, count);
							n = Marshal.ReadInt32(count);
						}
						while (n > 0 && WriteAll(fd, buffer, n));
					}
					else
						while ((n = (int)read_(fd, buffer, (IntPtr)buffer.Length)) > 0)
							stream.Write(buffer, n, IntPtr.Zero);
				}
				finally
				{
					Marshal.FreeHGlobal(count);
					close(fd);
					lock (pipes)
						pipes.Remove(path);
				}
			}) { IsBackground = true, Name = "virtual file " + name };
			feeder.Start();
		}
	}
}
