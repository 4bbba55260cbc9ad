/*
 * COM-visible column description of a record field: name, key flag, type code, length, precision
 * and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("5CE89A28-1206-48e5-84F0-CE473A14162A")]
	[ComVisible(true)]
	public interface INetSuiteField
	{
		string Name { get; }
		Boolean IsKey { get; }
		int FieldType { get; }
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
	}
}
