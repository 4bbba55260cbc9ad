/*
 * COM-visible column description of a field: name, key flag, type code, length, precision and
 * scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("8BECA509-1B5E-4984-8AE4-22320F3DBD49")]
	[ComVisible(true)]
	public interface IQbField
	{
		string Name { get; }
		bool IsKey { get; }
		int FieldType { get; }
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
	}
}
