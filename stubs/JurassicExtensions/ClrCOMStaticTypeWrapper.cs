// Stand-in for Jurassic.Library.ClrCOMStaticTypeWrapper (a COM class as a script constructor; not in Jurassic 3.2.9).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Jurassic.Library
{
    public sealed class ClrCOMStaticTypeWrapper : FunctionInstance
    {
        private readonly Type type;

        public ClrCOMStaticTypeWrapper(ScriptEngine engine, Type type)
            : base(engine.Function.InstancePrototype)
        {
            this.type = type;
        }

        /// <summary>Culture the COM object is created with (null: the current one).</summary>
        public CultureInfo CultureInfo { get; set; }

        public override bool IsConstructor => true;

        public override object CallLateBound(object thisObject, params object[] argumentValues)
        {
            return ConstructLateBound(this, argumentValues);
        }

        public override ObjectInstance ConstructLateBound(FunctionInstance newTarget, params object[] argumentValues)
        {
            object[] args = argumentValues.Select(TypeUtilities.UnwrapClrValues).ToArray();
            object instance = Activator.CreateInstance(type, BindingFlags.Default, null, args, CultureInfo);
            return new ClrInstanceWrapper(Engine, instance);
        }
    }
}
