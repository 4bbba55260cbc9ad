/*
 * Exposes through COM a read-only description of one property: its name, key and read-only flags,
 * integer type code, length, precision, scale and the wrapped raw object.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [Guid("F27F753C-2799-4c30-9B4B-43C2142ED74C")]
    [ComVisible(true)]
	public interface ISageProperty  
	{
        string Name { get; }
		bool IsKey { get; }
        bool IsReadOnly { get; }
        int PropertyType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        object RawProperty { get; }
    }
}
