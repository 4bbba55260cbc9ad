// Stand-in for TypeUtilities.WrapClrValues/UnwrapClrValues (CLR values to and from script values; not in Jurassic 3.2.9).
using System;
using System.Linq;
using Jurassic.Library;

namespace Jurassic
{
    internal static class TypeUtilitiesExtensions
    {
        extension(TypeUtilities)
        {
            /// <summary>Gives a script value for a CLR value: script values and primitives pass, enums become
            /// JsEnumValue, dates Date objects, arrays (when wrapArrays) script arrays, other objects CLR wrappers.</summary>
            public static object WrapClrValues(ScriptEngine engine, object value, bool wrapArrays = true)
            {
                switch (value)
                {
                    case null: return Null.Value;
                    case DBNull _: return Null.Value;
                    case ObjectInstance _: case Undefined _: case Null _: case ConcatenatedString _:
                    case string _: case bool _: case int _: case double _:
                        return value;
                    case char c: return c.ToString();
                    case Enum e: return new JsEnumValue(engine, e);
                    case DateTime d: return engine.Date.Construct(d.ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);
                    case Array a when wrapArrays:
                        return engine.Array.New(a.Cast<object>().Select(x => WrapClrValues(engine, x, true)).ToArray());
                }
                TypeCode code = Type.GetTypeCode(value.GetType());
                if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                    return Convert.ToDouble(value);
                return new ClrInstanceWrapper(engine, value);
            }

            /// <summary>Gives the CLR value behind a script value (the reverse of WrapClrValues); a script array
            /// becomes an array of its elements' common type.</summary>
            public static object UnwrapClrValues(object value)
            {
                switch (value)
                {
                    case null: case Undefined _: case Null _: return null;
                    case ClrInstanceWrapper w: return w.WrappedInstance;
                    case JsEnumValue e: return e.Value;
                    case ConcatenatedString s: return s.ToString();
                    case DateInstance d: return d.Value;
                    case ArrayInstance a:
                        var items = a.ElementValues.Select(UnwrapClrValues).ToArray();
                        var types = items.Select(x => x?.GetType()).Distinct().ToArray();
                        if (types.Length != 1 || types[0] == null || types[0] == typeof(object))
                            return items;
                        var typed = Array.CreateInstance(types[0], items.Length);
                        Array.Copy(items, typed, items.Length);
                        return typed;
                }
                return value;
            }
        }
    }
}
