/*
 * Script constructor function named IScpClient, built on the engine's Function prototype, with the
 * given client wrapper as its instance prototype.
 */
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptIScpClientConstructor : ClrFunction
    {
        internal JavaScriptIScpClientConstructor(ScriptEngine engine, JavaScriptIScpClient instanceOfType)
            : base(engine.Function.InstancePrototype, "IScpClient", instanceOfType)
        {
        }
    }
}
