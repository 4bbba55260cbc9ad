/*
 * Read-only, COM-visible metadata for one attribute, returned in arrays by the connection's and
 * the entity's GetAttributes. It gives names, read, create and update flags, a key flag, type
 * codes and size limits.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm {
	[Guid("F3CA16AD-615D-4252-9E1A-CBA0B8A474DA"), ComVisible(true)]
	public interface IAttribute {
		string FetchName {
			get;
		}
		string Name {
			get;
		}
		bool CanRead {
			get;
		}
		bool CanCreate {
			get;
		}
		bool CanUpdate {
			get;
		}
		bool IsPrimaryKey {
			get;
		}
		int AttributeType {
			get;
		}
		string Reference {
			get;
		}
		object CrmAttribute {
			get;
		}

		int CrmType {
			get;
		}

		int Length {
			get;
		}

		int Precision {
			get;
		}

		int Scale {
			get;
		}
	}
}
