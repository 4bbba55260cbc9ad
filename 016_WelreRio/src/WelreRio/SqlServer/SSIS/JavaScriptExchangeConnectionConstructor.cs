/*
 * Script-side constructor named ExchangeConnection, bound to a wrapper prototype; it adds no
 * behaviour of its own.
 */
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptExchangeConnectionConstructor : ClrFunction
    {
        internal JavaScriptExchangeConnectionConstructor(ScriptEngine engine, JavaScriptExchangeConnection prototype)
            : base(engine.Function.InstancePrototype, "ExchangeConnection", prototype)
        {
        }
    }
}
