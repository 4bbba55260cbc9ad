// Stand-in for Jurassic.Library.JsEnumValue (a CLR enum value as a script object; not in Jurassic 3.2.9).
using System;

namespace Jurassic.Library
{
    public sealed class JsEnumValue : ObjectInstance
    {
        public JsEnumValue(ScriptEngine engine, Enum value)
            : base(engine)
        {
            Value = value;
            PopulateFunctions();
        }

        public Enum Value { get; }

        [JSFunction(Name = "valueOf")]
        public double ValueOf() => Convert.ToDouble(Value);

        [JSFunction(Name = "toString")]
        public override string ToString() => Value.ToString();
    }
}
