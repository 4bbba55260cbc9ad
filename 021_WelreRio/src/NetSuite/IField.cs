/*
 * Read-only metadata for one field, from IRecord.GetFields or ISearchRow.GetFields: name, key
 * flag, type code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite
{
	[Guid("B18922B8-1435-4DAF-8CA3-4F76954F7271"), ComVisible(true)]
	public interface IField
	{
		string Name
		{
			get;
		}

		bool IsKey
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

		int Precision
		{
			get;
		}

		int Scale
		{
			get;
		}
	}
}
