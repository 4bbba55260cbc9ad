/*
 * COM-visible description of one page field: name, type code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("56ACA850-0494-4D7A-9213-ABB2E34C1008")]
	[ComVisible(true)]
	public interface INavPageField
	{
		string Name { get; }
		Int32 FieldType { get; }
		Int32 Length { get; }
		Int32 Precision { get; }
		Int32 Scale { get; }
	}
}
