// Stand-in for Jurassic.Library.ClrStaticTypeWrapper.FromCache (internal in Jurassic 3.2.9): the script object of a CLR type's static members.
using System;

namespace Jurassic.Library
{
    internal static class ClrStaticTypeWrapper
    {
        private const string Slot = "\u0001clrType";

        /// <summary>Jurassic 3.2.9 builds (and caches per engine) this wrapper when a type is set as a global
        /// value; the global is set, read back and removed.</summary>
        public static ObjectInstance FromCache(ScriptEngine engine, Type type)
        {
            engine.SetGlobalValue(Slot, type);
            var wrapper = (ObjectInstance)engine.GetGlobalValue(Slot);
            engine.Global.Delete(Slot, false);
            return wrapper;
        }
    }
}
