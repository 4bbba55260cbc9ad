/*
 * Builds a JavaScript object whose properties scripts cannot assign. Both SetPropertyValue
 * overloads, by key and by array index, throw. The prototype passed to either constructor supplies
 * what the object inherits.
 */
using Jurassic;
using Jurassic.Library;
using System;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(Jurassic.Library.ObjectInstanceDebugView))]
    public class JavaScriptParameters : ObjectInstance
    {
        public JavaScriptParameters(ObjectInstance prototype)
            : base(prototype)
        {
        }

        public JavaScriptParameters(ScriptEngine engine, ObjectInstance prototype)
            : base(engine, prototype)
        {
        }

        public override bool SetPropertyValue(object key, object value, object thisValue, bool throwOnError)
        {
            // Throws even when throwOnError is false, so a non-strict script assignment still
            // fails instead of being silently ignored.
            throw new InvalidOperationException(Res.JavaScript.ReplaceVariableNotAllowed);
        }

        public override bool SetPropertyValue(uint index, object value, object thisValue, bool throwOnError)
        {
            throw new InvalidOperationException(Res.JavaScript.ReplaceVariableNotAllowed);
        }
    }
}
