/*
 * Exposes the package's connection managers to script as named properties that are created on
 * first read. Looking up a name checks that it exists, wraps the manager and stores the wrapper on
 * this object, so later reads of the same name return that stored wrapper. Names must be strings:
 * the key is normalized first, and any non-string key throws. Indexed access and assignment from
 * script throw as well.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;

using Jurassic;
using Microsoft.SqlServer.Dts.Runtime;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptConnections : WelreRio.Rest.JsMissingPropertyObject
    {
        private Connections connections = null;

        public JavaScriptConnections(ScriptEngine engine, Connections connections)
            : base(engine)
        {
            this.connections = connections;
            this.PopulateFunctions();
        }

        [JSFunction(Name = "contains")]
        public bool Contains(string connectionNameRaw)
        {
            // Normalizes a concatenated script string to a CLR string; anything that does not come
            // out as a string is rejected rather than looked up.
            string connectionName = JavaScriptUtils.ConvertConcatenatedString(connectionNameRaw) as string;
            if (connectionName==null)
                throw new InvalidOperationException(Res.JavaScript.AccessingConnectionManagersByNameOnly);
    
            return connections.Contains(connectionName);
        }

        protected override object GetMissingPropertyValue(object keyRaw)
        {
            // Reached for a name not yet stored on this object; a name absent from the collection
            // throws instead of returning undefined.
            object keyNormalized = JavaScriptUtils.ConvertConcatenatedString(keyRaw);
            string key = keyNormalized as string;
            if (key==null)
                throw new InvalidOperationException(Res.JavaScript.AccessingConnectionManagersByNameOnly);

            if (!connections.Contains(key))
                throw new Exception(string.Format(Res.JavaScript.ConnectionNameDoesntExists_1P, key));

            var connectionManager = CreateConnectionManager(key);

            // Uses the base setter because this class's own SetPropertyValue override always
            // throws. Storing the wrapper here means each name is wrapped only once.
            base.SetPropertyValue(keyNormalized, connectionManager, this, true);

            return connectionManager;
        }

        private JavaScriptConnectionManager CreateConnectionManager(string name)
        {
            return new JavaScriptConnectionManager(this.Engine, connections[name], connections);
        }

        public override bool SetPropertyValue(object key, object value, object thisValue, bool throwOnError)
        {
            // Blocks scripts from assigning or replacing a connection property by key.
            throw new InvalidOperationException(Res.JavaScript.ReplaceConnectionManagerNotAllowed);
        }

        // and indexed access on the Connections object
        protected override object GetPropertyValue(uint index, object thisValue)
        {
            throw new InvalidOperationException( Res.JavaScript.AccessingConnectionManagersByIndexNotAllowed);            
        }

        public override bool SetPropertyValue(uint index, object value, object thisValue, bool throwOnError)
        {
            throw new InvalidOperationException(Res.JavaScript.AccessingConnectionManagersByIndexNotAllowed);
        }
    }
}
