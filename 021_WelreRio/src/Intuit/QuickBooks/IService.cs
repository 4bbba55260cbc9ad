/*
 * Reports the application type and version, and runs a qbxml request through Execute with both the
 * request and the result typed as object.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks {
	[Guid("529CC5FB-AC8D-4108-A71B-E9E7EAF7F6B8"), ComVisible(true)]
	public interface IService {
		ApplicationTypes ApplicationType {
			get;
		}
		string ApplicationVersion {
			get;
		}
		object Execute(object qbxml);
	}
}
