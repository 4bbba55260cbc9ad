/*
 * Script-side constructor named DynamicsCRMConnection; it is bound to a wrapper prototype and adds
 * no behaviour of its own.
 */
using WelreRio.Dynamics.Crm;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptDynamicsCRMConnectionConstructor : ClrFunction
    {
        internal JavaScriptDynamicsCRMConnectionConstructor(ScriptEngine engine, JavaScriptDynamicsCRMConnection prototype)
            : base(engine.Function.InstancePrototype, "DynamicsCRMConnection", prototype)
        {
        }
    }
}
