/*
 * Read-only result of one batch entry: ID, edit sequence, numeric code, severity string and
 * message.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks {
	[Guid("2D72FA51-04E0-45FB-AB8D-695B50EF72C4"), ComVisible(true)]
	public interface IStatus {
		string ID {
			get;
		}
		string EditSequence {
			get;
		}

		int Code {
			get;
		}

		string Severity {
			get;
		}
		
		string Message {
			get;
		}
	}
}
