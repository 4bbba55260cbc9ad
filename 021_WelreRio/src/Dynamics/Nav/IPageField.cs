/*
 * Read-only metadata for one page field from GetPageFields: name, type code, length, precision and
 * scale.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Nav {
	[Guid("E3C8B7B8-9ED3-4E44-9140-3637AF8349DA"), ComVisible(true)]
	public interface IPageField {
		string Name {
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
