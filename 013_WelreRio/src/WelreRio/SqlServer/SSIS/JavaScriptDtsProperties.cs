/*
 * Exposes the properties of one SSIS connection manager to Jurassic scripts as a JavaScript object
 * with a count, a contains check and keyed lookup. GetMissingPropertyValue turns a numeric string
 * into an integer index and fails with a JavaScriptException for an unknown key. Otherwise it
 * wraps the DtsProperty in a JavaScriptDtsProperty bound to the same connection manager. It then
 * stores that wrapper on this object under the key.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    public class JavaScriptDtsProperties : WelreRio.Rest.JsMissingPropertyObject
    {
        ConnectionManager connectionManager;
        DtsProperties properties;

        public JavaScriptDtsProperties(ScriptEngine engine, ConnectionManager connectionManager)
            : base(engine)
        {
            this.connectionManager = connectionManager;
            this.properties = this.connectionManager.Properties;
            this.PopulateFunctions();
        }

        [JSProperty(Name = "count", IsConfigurable = false)]
        public int Count
        {
            get
            {
                return this.properties.Count;
            }
        }

        [JSFunction(Name = "contains", Flags = JSFunctionFlags.None)]
        public bool Contains(object indexRaw)
        {
            object index = JavaScriptUtils.ConvertConcatenatedString(indexRaw);

            return this.properties.Contains(index);
        }

        protected override object GetMissingPropertyValue(object indexRaw)
        {
            object index = JavaScriptUtils.ConvertConcatenatedString(indexRaw);

            // fix numbers passed as string but also used as index here
            Int32 intIndex;
            // This lets "2" reach the collection as the integer 2 instead of being taken as a
            // property name.
            if(index is string && Int32.TryParse(index as string, out intIndex))
                index = intIndex;

            DtsProperty clrResult = null;

            // Once found, the wrapper is stored as a property named index.ToString(), so a
            // repeated lookup of the same key can reuse it. The same property fetched once by
            // number and once by name still gets two separate wrappers.
            if (this.properties.Contains(index))
            {
                clrResult = this.properties[index];
            }
            else
            {
                throw new JavaScriptException(Jurassic.Library.ErrorType.Error,
                    String.Format(Res.JavaScriptCommon.ExceptionMissingDtsProperty_1P, index));
            }

            // wrap the result in our own object
            JavaScriptDtsProperty rv = new JavaScriptDtsProperty(this.Engine, this.connectionManager, clrResult);

            // assign it to the current object
            base.SetPropertyValue(index.ToString(), rv, true);

            // return the result
            return rv;
        }
    }
}
