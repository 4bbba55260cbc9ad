/*
 * Exposes to COM callers, under a fixed interface GUID, read-only descriptive values for one
 * property and its raw object.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("06F474CB-097E-4f5a-B4A5-F800763616EA")]
	public interface ISageProperty
	{
		string Name { get; }
		bool IsKey { get; }
		bool IsReadOnly { get; }
		int  PropertyType { get; }
		int  Length { get; }
		int  Precision { get; }
		int  Scale { get; }
		object RawProperty { get; }
	}
}
