/*
 * COM-visible read-only attribute description: names, read, create and update flags, a primary-key
 * flag, type codes, a reference string, the underlying attribute object, and length, precision and
 * scale.
 */
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
	[ComVisible(true)]
	[Guid("A3D0E02D-7D09-4594-A726-37BCC2917567")]
	public interface IAttribute
	{
		string FetchName { get; }

		string Name { get; }

		bool CanRead { get; }

		bool CanCreate { get; }

		bool CanUpdate { get; }

		bool IsPrimaryKey { get; }

		int AttributeType { get; }

		string Reference { get; }

		/// <summary>
		/// Typed as object, so callers must cast it to use it.
		/// </summary>
		object CrmAttribute { get; }

		int CrmType { get; }

		int Length { get; }

		int Precision { get; }

		int Scale { get; }
	}
}
