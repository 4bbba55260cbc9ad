/*
 * COM-visible pair of properties, marshaled as a BSTR string and as an IUnknown object, so native
 * callers can read and set them.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("254EA6FF-EABC-4409-A523-F10E8C1A69E8")]
public interface IDataFlowTaskPlus
{
	string DataFlowLink
	{
		[return: MarshalAs(UnmanagedType.BStr)]
		get;
		[param: In]
		[param: MarshalAs(UnmanagedType.BStr)]
		set;
	}
	object DynamicComponents
	{
		[return: MarshalAs(UnmanagedType.IUnknown)]
		get;
		[param: In]
		[param: MarshalAs(UnmanagedType.IUnknown)]
		set;
	}
}
