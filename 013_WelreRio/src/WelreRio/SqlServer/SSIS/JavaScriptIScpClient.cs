/*
 * Wraps an IScpClient as a Jurassic script object. Its send and receive functions pass the source
 * path, destination path and recursive flag straight to the client.
 */
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptIScpClient : ObjectInstance
    {
        private IScpClient _this;

        /// <summary>
        /// PopulateFunctions registers send and receive on this object; without it scripts could
        /// not call either of them.
        /// </summary>
        internal JavaScriptIScpClient(ScriptEngine engine, IScpClient varIScpClient)
            : base(engine)
        {
            _this = varIScpClient;

            PopulateFunctions();
        }

        [JSFunction(Name = "send")]
        public void Send(string src, string dest, bool recursive) { _this.Send(src, dest, recursive); }
        [JSFunction(Name = "receive")]
        public void Receive(string src, string dest, bool recursive) { _this.Receive(src, dest, recursive); }
    }
}
