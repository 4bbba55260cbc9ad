/*
 * Read-only metadata for one field from IObject.GetFields: name, key flag, type code, length,
 * precision and scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks {
	[Guid("FDB1907E-1999-4BBF-8104-4EEBA0957CC9"), ComVisible(true)]
	public interface IField {
		string Name {
			get;
		}

		bool IsKey {
			get;
		}

		int FieldType {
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
