/*
 * Read-only result entry returned by the entity batch methods: an ID, a numeric code and a
 * message.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm {
	[Guid("506FC136-BDB3-4B26-BE9C-099AF9047898"), ComVisible(true)]
	public interface IStatus {

		string ID {
			get;
		}

		int Code {
			get;
		}

		string Message {
			get;
		}
	}
}
