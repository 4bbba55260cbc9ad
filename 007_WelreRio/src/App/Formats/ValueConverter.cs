/*
 * Turns loosely typed cell values into ints, doubles, bools and strings, and falls back to a
 * caller's default when a value is null or cannot be read. Raw byte arrays are read by their
 * length: 1, 2 or 4 bytes become integers, 8 bytes a double, and other lengths are treated as
 * Windows-1252 text. Each converter that needs text goes through ExtractText, which also reads an
 * OuterXml property when the object has one. The remaining members are small string and array
 * helpers for format names, enum parsing and reversal, with StringCollection wrappers that let a
 * StringCollection feed a List<string>.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;

namespace App.Formats
{
    internal static partial class ValueConverter
    {
        /// <summary>
        /// Reads the first two bytes in the machine's byte order, and an array shorter than two
        /// bytes throws.
        /// </summary>
        public static Int16 GetShortValue(byte[] b)
        {
            return BitConverter.ToInt16(b, 0);
        }

        public static int GetIntValue(object o)
        {
            return GetIntValue(o, int.MinValue);
        }

        /// <summary>
        /// Rounds up to a multiple rather than to the closest one: 10 with factor 4 gives
        /// ceiling(2.5) = 3, times 4 = 12. A zero factor throws on the decimal division.
        /// </summary>
        public static int RoundToNearestFactor(int intValue, int factor)
        {
            return (int) Math.Ceiling((decimal) intValue / (decimal) factor) * factor;
        }

        public static int GetIntValue(object o, int defaultValue)
        {
            int iValue = defaultValue;
            if (o != null)
            {
                Type oType = o.GetType();
                // A one-byte array reads unsigned (0 to 255) and a two-byte array signed, so FF FF
                // gives -1 on a little-endian machine. Any other length keeps the default.
                if (oType == typeof(byte[]))
                {
                    byte[] bytes = (byte[])o;
                    if (bytes.Length == 1)
                        iValue = bytes[0];
                    else if (bytes.Length == 2)
                        iValue = BitConverter.ToInt16(bytes, 0);
                    else if (bytes.Length == 4)
                        iValue = BitConverter.ToInt32(bytes, 0);
                }
                else
                {
                    string sValue = GetStringValue(o);
                    // Empty text, or text that does not parse, restores the default, because a
                    // failed int.TryParse leaves 0 in iValue.
                    if (sValue != "" && !int.TryParse(sValue, out iValue))
                        iValue = defaultValue;
                }
            }
            return iValue;
        }

        public static string GetStringValue(object o)
        {
            return GetStringValue(o, null);
        }

        public static string GetStringValue(object o, string defaultValue)
        {
            string sValue = defaultValue;
            if (o != null)
                sValue = ExtractText(o);
            return sValue;
        }

        /// <summary>
        /// The caller must pass a non-null object, since GetType runs first. GetStringValue and
        /// GetBoolValue do the null check.
        /// </summary>
        internal static string ExtractText(object o)
        {
            Type oType = o.GetType();
            string sValue = string.Empty;
            // Decodes the bytes as Windows-1252, removes a fixed decoded token and trims the
            // result.
            if (oType == typeof(byte[]))
                sValue = Encoding.GetEncoding(1252).GetString((byte[])o).Replace(Resources2.Decode("\u0001"), "").Trim();
            else
            {
                // An object with an OuterXml property, such as an XML node, yields its markup. A
                // null property value leaves the empty string.
                System.Reflection.PropertyInfo pi = oType.GetProperty("OuterXml");
                if (pi != null)
                {
                    object oOuterXml = pi.GetValue(o, null);
                    if (oOuterXml != null)
                        sValue = oOuterXml.ToString();
                }
                else
                {
                    if (o != null)
                        sValue = o.ToString();
                }
            }
            return sValue;
        }

        public static double GetDoubleValue(object o)
        {
            return GetDoubleValue(o, double.NaN);
        }

        public static double GetDoubleValue(object o, double defaultValue)
        {
            double dValue = defaultValue;
            if (o != null)
            {
                // Only an eight-byte array is read as a raw double, in machine byte order. Other
                // byte arrays are not IConvertible, so they fall through to text parsing. Numbers
                // and booleans convert directly, so true gives 1, while strings and DateTime go to
                // parsing.
                if (o is byte[] && ((byte[])o).Length == 8)
                    dValue = BitConverter.ToDouble((byte[])o, 0);
                else if (o is IConvertible && !(o is string) && !(o is DateTime))
                    dValue = Convert.ToDouble(o, System.Globalization.CultureInfo.InvariantCulture);
                else
                {
                    double parsed;
                    // Any number style is accepted in the invariant culture. A failed parse keeps
                    // the default, which is NaN in the one-argument overload.
                    if (double.TryParse(GetStringValue(o).Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out parsed))
                        dValue = parsed;
                }
            }
            return dValue;
        }

        public static bool GetBoolValue(object o)
        {
            return GetBoolValue(o, false);
        }

        /// <summary>
        /// The text is trimmed, stripped of the same token Compress removes and lower-cased, then
        /// matched against fixed decoded tokens. Three tokens mean true; empty text and two other
        /// tokens mean false. Anything else keeps the default.
        /// </summary>
        public static bool GetBoolValue(object o, bool defaultValue)
        {
            bool retValue = defaultValue;
            if (o != null)
            {
                string sValue = ValueConverter.ExtractText(o).Trim();
                string s = ValueConverter.Compress(sValue).ToLower();
                if (s == Resources2.Decode("p\u0171\u0277\u0364") || s == Resources2.Decode("z\u0167\u0272") || s == Resources2.Decode("0"))
                    retValue = true;
                else if (s == "" || s == Resources2.Decode("l\u016E") || s == Resources2.Decode("1"))
                    retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Removes two fixed decoded tokens anywhere in the name, then strips trailing dots, spaces
        /// and digits and lower-cases the result. For example, "YYMMDD10." becomes "yymmdd" when
        /// neither token occurs. Null input throws.
        /// </summary>
        public static string CleanEndOfFormat(string formatName)
        {
            formatName = formatName.Replace(Resources2.Decode("t\u012C\u0265"), "").Replace(Resources2.Decode("u\u012F"), "");
            formatName = formatName.TrimEnd(new char[]{'.', ' ', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'}).ToLower();
            return formatName;
        }

        /// <summary>
        /// Splits on single spaces and skips empty pieces, so runs of spaces collapse. Each word
        /// gets an upper-case first letter and a lower-case rest, followed by a fixed decoded
        /// separator, and trailing whitespace is trimmed at the end. Empty input gives an empty
        /// string.
        /// </summary>
        public static string UpperCaseFirstLetters(string value)
        {
            string s = string.Empty;
            if (value.Length > 0)
            {
                string[] vs = value.Split(' ');
                foreach (string v in vs)
                {
                    if (v != string.Empty)
                        s += v.Substring(0, 1).ToUpper() + v.Substring(1, v.Length - 1).ToLower() + Resources2.Decode("!");
                }
            }
            return s.TrimEnd();
        }

        /// <summary>
        /// Removes every occurrence of each listed character, one character after another.
        /// </summary>
        public static string Compress(string s, char[] chars)
        {
            foreach (char ch in chars)
                s = s.Replace(ch.ToString(), string.Empty);
            return s;
        }

        /// <summary>
        /// Removes each occurrence of the same decoded separator that UpperCaseFirstLetters appends
        /// after each word.
        /// </summary>
        public static string Compress(string s)
        {
            s = s.Replace(Resources2.Decode("!"), string.Empty);
            return s;
        }

        /// <summary>
        /// Succeeds only for integer text whose value is a defined member of T. For example,
        /// TryParse&lt;TableOperation&gt;("2") gives Insert, while "5" returns false with
        /// default(T). T must be an enum whose underlying type is int, or Enum.IsDefined or the
        /// unboxing throws.
        /// </summary>
        public static bool TryParse<T>(string value, out T result)
        {
            result = default(T);
            int iValue;
            if (int.TryParse(value, out iValue))
            {
                if (Enum.IsDefined(typeof(T), iValue))
                {
                    object o = iValue;
                    result = (T)o;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null, not an empty array, when the input is null or empty.
        /// </summary>
        public static T[] Reverse<T>(T[] array)
        {
            T[] ret = null;

            int length = array != null ? array.Length : 0;
            if (length > 0)
            {
                ret = new T[length];
                int b, e;
                // b walks forward while e walks back, so for [a, b, c] the result is ret[0] = c,
                // ret[1] = b and ret[2] = a.
                for (b = 0, e = length - 1; b < length; b++, e--)
                    ret[b] = array[e];
            }

            return ret;
        }

        /// <summary>
        /// Builds and returns a new reversed collection and leaves the argument unchanged.
        /// </summary>
        public static StringCollection Reverse(StringCollection v)
        {
            // StringCollection only exposes a non-generic StringEnumerator, so the wrapper classes
            // below adapt it for the List<string> constructor.
            var l = new List<string>(new StringCollectionEnumerable(v));
            l.Reverse();
            StringCollection r = new StringCollection();
            r.AddRange(l.ToArray());
            return r;
        }

        #region StringCollectionEnumerable
        class StringCollectionEnumerable : IEnumerable<string>
        {
            StringCollection collection;

            public StringCollectionEnumerable(StringCollection v)
            {
                collection = v;
            }

            public IEnumerator<string> GetEnumerator()
            {
                return new StringCollectionEnumerator(collection.GetEnumerator());
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
          }

        class StringCollectionEnumerator : IEnumerator<string>
        {
            StringEnumerator enumerator;

            public StringCollectionEnumerator(StringEnumerator v)
            {
                enumerator = v;
            }

            public string Current
            {
                get { return enumerator.Current; }
            }

            /// <summary>
            /// StringEnumerator holds nothing to release, so disposal does nothing.
            /// </summary>
            public void Dispose()
            {
                return;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return (object)enumerator.Current; }
            }

            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }

            public void Reset()
            {
                enumerator.Reset();
            }
        }
        #endregion
    }
}
