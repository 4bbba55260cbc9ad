/*
 * Read-only metadata for one resource field from IResourceManager.GetFields: id and name, key,
 * type and size values, read-only, composite and array flags, and an AutoSelectForRead flag.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
	[Guid("60CFF387-7F0B-4611-A374-77B6517BA5C2"), ComVisible(true)]
	public interface IField
	{
		string Id
		{
			get;
		}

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

		bool ReadOnly
		{
			get;
		}

		bool Composite
		{
			get;
		}

		bool IsArray
		{
			get;
		}

		bool AutoSelectForRead
		{
			get;
		}
	}
}
