/*
 * Application kinds, hidden from editors. The trailing comments give each member's implicit
 * numeric value, from Online at 0 to AU at 4.
 */
using System.ComponentModel;

namespace WelreRio.Intuit.QuickBooks {
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ApplicationTypes {
		Online,         // 0
		US,             // 1
		CA,             // 2
		UK,             // 3
		AU              // 4
	}
}
