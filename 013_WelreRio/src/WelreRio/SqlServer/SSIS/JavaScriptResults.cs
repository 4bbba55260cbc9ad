/*
 * Exposes DTSExecResult values to scripts as the properties Success, Completion, Failure and
 * Cancelled; "Cancelled" holds DTSExecResult.Canceled. This lets scripts refer to these results by
 * name.
 */
using System.Diagnostics;

using Microsoft.SqlServer.Dts.Runtime;

using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
   [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
   [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
   public class JavaScriptResults : ObjectInstance
   {
      public JavaScriptResults(ScriptEngine engine)
         : base(engine)
      {
         this["Success"] = DTSExecResult.Success;
         this["Completion"] = DTSExecResult.Completion;
         this["Failure"] = DTSExecResult.Failure;
         this["Cancelled"] = DTSExecResult.Canceled;
      }
   }
}
