/*
 * Registers XMLHttpRequest as a Jurassic constructor whose prototype is an XMLHttpRequest built on
 * Object's prototype. Each script-side new creates a fresh instance on that prototype with its own
 * COM request object.
 */
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.MSXML6;
using System;

namespace WelreRio.SqlServer.SSIS
{
    public class XMLHttpRequestConstructor : ClrFunction
    {
        public XMLHttpRequestConstructor(ScriptEngine engine) : base(engine.Function.InstancePrototype, "XMLHttpRequest", new XMLHttpRequest(engine.Object.InstancePrototype))
        {
        }

        [JSConstructorFunction]
        public XMLHttpRequest Construct()
        {
            return new XMLHttpRequest(this.InstancePrototype);
        }
    }
}
