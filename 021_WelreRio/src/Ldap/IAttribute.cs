/*
 * Read-only metadata for one directory attribute from IObject.GetAttributes: name, read-only flag,
 * type code, length, precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Ldap
{
	[Guid("07C1BD09-BB72-4013-905C-691F5DE39FAD"), ComVisible(true)]
	public interface IAttribute
	{
		string Name
		{
			get;
		}

		bool ReadOnly
		{
			get;
		}

		int AttributeType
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
