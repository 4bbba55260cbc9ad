/*
 * Holds one parsed schema class: its name, its raw parent token and its attribute array.
 * Connection fills the array after merging inherited and auxiliary attributes, and GetAttributes
 * returns that same array.
 */
using System.DirectoryServices.Protocols;

namespace WelreRio.Ldap
{
	internal sealed class LdapObject : IObject
	{
		private string				mName;
		public string				Parent;
		public IAttribute[]			Attributes;

		private LdapConnection		mLdapConnection;

		public LdapObject(LdapConnection ldapConnection)
		{
			mLdapConnection = ldapConnection;
		}

		public string Name
		{
			get
			{
				return mName;
			}
			set
			{
				mName = value;
			}
		}

		public IAttribute[] GetAttributes()
		{
			return Attributes;
		}
	}
}
