/*
 * Wraps an ISshChannel as a Jurassic script object for moving raw bytes. Both functions unwrap the
 * buffer argument to a CLR byte array and pass it on with offset and count unchanged.
 */
using Jurassic;
using Jurassic.Library;
using System;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptISshChannel : ObjectInstance
    {
        private ISshChannel _this;

        internal JavaScriptISshChannel(ScriptEngine engine, ISshChannel varIScpClient)
            : base(engine)
        {
            _this = varIScpClient;

            PopulateFunctions();
        }

        [JSFunction(Name = "sendData")]
        public void SendData(object bufferW, int offset, int count) {
            // The buffer must unwrap to a CLR byte[]. A plain JavaScript array does not, and the
            // cast throws InvalidCastException.
            byte[] buffer = (byte[])Jurassic.TypeUtilities.UnwrapClrValues(bufferW);
            _this.SendData(buffer, offset, count);
        }

        /// <summary>
        /// The same unwrapped array is passed to the channel. The int the channel returns goes back
        /// to the script unchanged.
        /// </summary>
        [JSFunction(Name = "receiveData")]
        public int ReceiveData(object bufferW, int offset, int count) {
            byte[] buffer = (byte[])Jurassic.TypeUtilities.UnwrapClrValues(bufferW);

            return _this.ReceiveData(buffer, offset, count);
        }
    }
}
