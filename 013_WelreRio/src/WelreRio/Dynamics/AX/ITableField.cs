/*
 * COM-visible read-only table field description: id, name, type code, length, rights and array
 * size, all ints except the name.
 */
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.AX
{
	[ComVisible(true)]
	[Guid("16A4344F-45F6-4D91-8ABA-86D5A67ED8CE")]
	public interface ITableField
	{
		int Id { get; }

		string Name { get; }

		int FieldType { get; }

		int Length { get; }

		int Rights { get; }

		int ArraySize { get; }
	}
}
