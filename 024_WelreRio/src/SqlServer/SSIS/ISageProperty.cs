/*
 * Declares a COM-visible, getter-only description of one property, with its flags, type code, size
 * figures and underlying object.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;

	using Microsoft.SqlServer.Dts.Runtime.Wrapper;

	using Sage.SData.Client.Metadata;

	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("6AA0384B-33DE-40d2-B1B8-76858D012F49")]
	public interface ISageProperty
	{
		String Name
		{
			get;
		}

		Boolean IsKey
		{
			get;
		}

		Boolean IsReadOnly
		{
			get;
		}

		Int32 PropertyType
		{
			get;
		}

		Int32 Length
		{
			get;
		}

		Int32 Precision
		{
			get;
		}

		Int32 Scale
		{
			get;
		}

		/// <summary>
		/// Typed as Object, so callers must cast it themselves.
		/// </summary>
		Object RawProperty
		{
			get;
		}
	}

}
