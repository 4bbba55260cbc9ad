/*
 * Read-only metadata for one object property from IObject.GetProperties: name, key flag, type
 * code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
	[Guid("BACC3CE4-AA8B-4A91-A97C-A12BCE37A8C0"), ComVisible(true)]
	public interface IProperty
	{
		string Name
		{
			get;
		}

		bool IsKey
		{
			get;
		}

		int PropertyType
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
	}
}
