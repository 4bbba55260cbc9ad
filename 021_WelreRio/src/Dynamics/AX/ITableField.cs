/*
 * Read-only, COM-visible description of one table field: its numeric id, name, type code, length,
 * rights and array size.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.AX
{
	[ComVisible(true), Guid("656A2373-E1CC-478B-9502-A7F130A03322")]
	public interface ITableField
	{
		int Id
		{
			get;
		}

		string Name
		{
			get;
		}

		int FieldType
		{
			get;
		}

		int Length
		{
			get;
		}

		int Rights
		{
			get;
		}

		int ArraySize
		{
			get;
		}
	}
}
