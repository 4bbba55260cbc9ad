/*
 * Script constructor function named ISshExecute, built on the engine's Function prototype, with
 * the given execute wrapper as its instance prototype.
 */
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptISshExecuteConstructor : ClrFunction
    {
        internal JavaScriptISshExecuteConstructor(ScriptEngine engine, JavaScriptISshExecute instanceOfType)
            : base(engine.Function.InstancePrototype, "ISshExecute", instanceOfType)
        {
        }
    }
}
