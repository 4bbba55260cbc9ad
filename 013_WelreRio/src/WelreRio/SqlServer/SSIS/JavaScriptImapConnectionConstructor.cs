/*
 * Script constructor function named IMapConnection, built on the engine's Function prototype, with
 * the given connection wrapper as its instance prototype.
 */
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptIMAPConnectionConstructor : ClrFunction
    {
        internal JavaScriptIMAPConnectionConstructor(ScriptEngine engine, JavaScriptIMAPConnection instanceOfType) : base(engine.Function.InstancePrototype, "IMapConnection", instanceOfType) {
            
        }

        
    }
}
