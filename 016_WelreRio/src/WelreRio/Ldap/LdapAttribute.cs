/*
 * Describes one schema attribute as a column: its type is always a Unicode string (DT_WSTR) with
 * zero precision and scale. Length starts at 1000 and ReadOnly at false until the schema parser
 * changes them.
 */
using System.DirectoryServices.Protocols;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.Ldap
{
	internal sealed class LdapAttribute : IAttribute
	{
		private string m_name;
		private bool m_readOnly;
		private int m_length;

		public LdapAttribute() {
			this.Length = 1000;
		}

		public string Name {
			get { return m_name; }
			set { m_name = value; }
		}

		public bool ReadOnly {
			get { return m_readOnly; }
			set { m_readOnly = value; }
		}

		public int AttributeType {
			get { return (int)DataType.DT_WSTR; }
		}

		public int Length {
			get { return m_length; }
			set { m_length = value; }
		}

		public int Precision {
			get { return 0; }
		}

		public int Scale {
			get { return 0; }
		}
	}
}
