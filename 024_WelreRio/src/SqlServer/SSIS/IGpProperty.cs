/*
 * COM-visible column description of a GP property: name, key flag, SSIS data type code, length,
 * precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[Guid("3A4C8E4D-509F-4267-B8B1-BD33E1376F2F")]
	[ComVisible(true)]
	public interface IGpProperty
	{
		string Name { get; }
		Boolean IsKey { get; }
		int PropertyType { get; }
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
	}
}
