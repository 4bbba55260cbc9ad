/*
 * Script constructor function named ISshChannel, built on the engine's Function prototype, with
 * the given channel wrapper as its instance prototype.
 */
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptISshChannelConstructor : ClrFunction
    {
        internal JavaScriptISshChannelConstructor(ScriptEngine engine, JavaScriptISshChannel instanceOfType)
            : base(engine.Function.InstancePrototype, "ISshChannel", instanceOfType)
        {
        }
    }
}
