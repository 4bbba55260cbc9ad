/*
 * One directory object type, with its name and its list of attribute metadata.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Ldap
{
	[Guid("72D0676D-BC72-4B43-BFF2-AFE1895D6115"), ComVisible(true)]
	public interface IObject
	{
		string Name
		{
			get;
		}
		IAttribute[] GetAttributes();
	}
}
