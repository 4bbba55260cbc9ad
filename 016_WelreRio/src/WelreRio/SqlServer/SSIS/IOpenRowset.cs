/*
 * COM import of a rowset-opening interface and the identifier struct it takes. The struct's field
 * order and Unicode layout must match the native definition.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;


namespace WelreRio.SqlServer.SSIS
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[SuppressUnmanagedCodeSecurity]
	[Guid("0C733A69-2A1C-11CE-ADE5-00AA0044773D")]
	internal interface IOpenRowset
	{
		/// <summary>
		/// PreserveSig returns the raw HRESULT. Property sets and properties are unmanaged pointers
		/// that the caller allocates and frees.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig)]
		int OpenRowset([In] IntPtr pUnkOuter, [In] tagDBID pTableID, [In] IntPtr rgPropertySets, [In] ref Guid riid, [In] int cPropertySets, [In] IntPtr rgProperties, [MarshalAs(UnmanagedType.Interface)] out object ppRowset);
	}

	/// <summary>
	/// Sequential layout keeps the fields in declaration order for native interop.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct tagDBID
	{
		public Guid uGuid;
		/// <summary>
		/// eKind selects which meaning of uGuid and pwszName applies.
		/// </summary>
		public UInt32 eKind;
		/// <summary>
		/// Raw pointer, so the runtime does not marshal the name; the caller allocates and frees
		/// it.
		/// </summary>
		public IntPtr pwszName;
	}
}
