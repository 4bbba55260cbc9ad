// Stand-in for the maker's native helper AlroRa.Utils100Class (not in the tree): creates the empty package a parallel loop copy runs in.
// As in the product it is a COM object (Marshal.ReleaseComObject releases it): its COM half is a CCW of a plain object.
using System;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace AlroRa
{
	/// <summary>The COM class behind the helper; its object comes from the creation callback that Utils100Class registers.</summary>
	[ComImport, Guid("0D7B3E58-41A6-4F92-B8C3-5E9A17F02D84")]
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

		static Utils100Class()
		{
			if (Type.GetType("Mono.Runtime") != null)
				mono_add_internal_call(typeof(Utils100NativeClass).FullName + "::.ctor", Marshal.GetFunctionPointerForDelegate(noConstructor));
			ExtensibleClassFactory.RegisterObjectCreationCallback(outer => Marshal.GetIUnknownForObject(new object()));
		}

		/// <summary>A new package holding a connection manager for each prototype (same kind, name and connection string).</summary>
		public object CreateParallelPackage(ref object[] prototypes)
		{
			var package = new Package();
			foreach (IDTSConnectionManager100 prototype in prototypes)
			{
				var cm = package.Connections.Add(prototype.CreationName);
				cm.Name = prototype.Name;
				cm.ConnectionString = prototype.ConnectionString;
			}
			return (IDTSPackage100)package;
		}
	}
}
