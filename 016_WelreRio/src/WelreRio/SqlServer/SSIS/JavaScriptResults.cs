using System.Linq;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Same as DTSExecResult for use from JavaScript tasks
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	public class JavaScriptResults : ObjectInstance
	{
		/// <summary>
		/// Initialize object
		/// </summary>
		/// <param name="engine">The script engine that owns this object.</param>
		public JavaScriptResults(ScriptEngine engine): base(engine) { 
			// Exposes the four task result values as properties of this object, so scripts can
			// return or compare them without numeric literals.
			base[af.S.A.bme(1616390730)] = DTSExecResult.Success;
			base[af.S.A.bme(1616390708)] = DTSExecResult.Failure;
			base[af.S.A.bme(1616390694)] = DTSExecResult.Completion;
			base[af.S.A.bme(1616390677)] = DTSExecResult.Canceled;
		}
	}
}
