// Stand-in for Jurassic.JSFunctionFactory, which the maker's build of Jurassic holds and the served Jurassic 3.2.9 lacks:
// the script object of a CLR type's static members, for the REST connection's getClass().
using System;
using Jurassic.Library;

namespace Jurassic
{
    public static class JSFunctionFactory
    {
        public static ObjectInstance FromCache(ScriptEngine engine, Type type)
        {
            return ClrStaticTypeWrapper.FromCache(engine, type);
        }
    }
}
