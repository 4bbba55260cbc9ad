/*
 * Wraps an ISshExecute as a Jurassic script object. Its one function runs a command and packs the
 * return code and output text into a plain script object.
 */
using Jurassic;
using Jurassic.Library;
using System;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptISshExecute : ObjectInstance
    {
        private ISshExecute _this;

        internal JavaScriptISshExecute(ScriptEngine engine, ISshExecute varIScpClient)
            : base(engine)
        {
            _this = varIScpClient;

            PopulateFunctions();
        }

        /// <summary>
        /// The script-visible name is runComand, exactly as the attribute spells it. Scripts must
        /// call it by that name.
        /// </summary>
        [JSFunction(Name = "runComand")]
        public object RunCommand(string command)
        {
            string output;
            int rc = _this.RunCommand(command, out output);

            // Builds a new plain script object on each call, e.g. { rc: 0, output: text }. This
            // lets a script read both the return value and the out parameter.
            ObjectInstance retVal = Engine.Object.Construct();
            retVal["rc"] = rc;
            retVal["output"] = output;
            
            return retVal;
        }
    }
}
