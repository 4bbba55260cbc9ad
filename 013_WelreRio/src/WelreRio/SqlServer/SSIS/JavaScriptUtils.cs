using System;
using System.Data;
using System.Globalization;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// JavaScript utilities.
    /// </summary>
    public static class JavaScriptUtils
    {
        /// <summary>
        /// Gets user friendly variable representation.
        /// </summary>
        /// <param name="engine">JavaScript engine.</param>
        /// <param name="value">Variable to the represented as string.</param>
        /// <param name="indent">Number of space for JSON.stringify.</param>
        /// <param name="culture">Culture to use for string conversion.</param>
        /// <returns>String representation of the variable.</returns>
        public static string GetValueAsString(ScriptEngine engine, object value, object indent = null,
            System.Globalization.CultureInfo culture = null)
        {
            if (IsUndefinedValue(value))
                return null;

            // Byte arrays are shown by length only, for example "byte[16]", instead of their
            // contents.
            string str = value is byte[] v ? $"byte[{v.Length}]" : Convert.ToString(value, culture);
            if (value is ObjectInstance)
            {
                // Objects with no enumerable properties display as null. Dates use their UTC
                // string; streams and string wrappers keep the Convert.ToString result; all other
                // objects are JSON-encoded with the given indent.
                if (IsObjectEmpty((ObjectInstance)value))
                    str = null;
                else if (value is DateInstance)
                    str = ((DateInstance)value).ToUTCString();
                else if (value is WelreRio.Rest.JsStream)
                { }
                else if (value is StringInstance)
                { }
                else
                    str = JSONObject.Stringify(engine, value, null, indent) as string;
            }

            return str;
        }

        /// <summary>
        /// Test if the value is undefined, null or an invalid date.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <returns>True if value is undefined.</returns>
        public static bool IsUndefinedValue(object value)
        {
            // An invalid Date counts as undefined, so it becomes null instead of "Invalid Date"
            // text.
            return value == null || value == Undefined.Value || value == Null.Value || (value is DateInstance && !((DateInstance)value).IsValid);
        }

        /// <summary>
        /// Test if the object contains no values.
        /// </summary>
        /// <param name="obj">obj to check.</param>
        /// <returns>True if value contains no items.</returns>
        public static bool IsObjectEmpty(ObjectInstance obj)
        {
            bool isEmpty = true;

            // Special DateInstance can have no properties but is not empty        
            if (obj is DateInstance)
                isEmpty = false;
            else
                foreach (var prop in obj.Properties)
                    if (prop.IsEnumerable)
                    {
                        isEmpty = false;
                        break;
                    }

            return isEmpty;
        }

        /// <summary>
        /// Wrap exception to JS.
        /// </summary>
        /// <param name="engine">JavaScript engine.</param>
        /// <param name="e">Exception to be wrapped.</param>
        /// <returns>Transformed or the specifid exception.</returns>
        public static JavaScriptException WrapException(ScriptEngine engine, Exception e)
        {
            return new JavaScriptException(Jurassic.Library.ErrorType.Error, e.Message, e);
        }

        /// <summary>
        /// Convert DataTable to ArrayInstance.
        /// </summary>
        /// <param name="engine">ScriptEngine.</param>
        /// <param name="table">Table to convert.</param>
        /// <returns>ArrayInstance.</returns>
        public static Jurassic.Library.ArrayInstance DataTableToArrayInstance(ScriptEngine engine, DataTable table)
        {
            Jurassic.Library.ArrayInstance return_value = engine.Array.New();
            foreach(DataRow row in table.Rows)
            {
                Jurassic.Library.ObjectInstance item = engine.Object.Construct();
                for(int i=0; i < row.ItemArray.Length; ++i)
                {
                    // Each row becomes an object keyed by column position (0, 1, ...), not by
                    // column name.
                    item[i] = row.ItemArray[i];
                }
                Jurassic.Library.ArrayInstance.Push(return_value, item);
            }
            return return_value;
        }

        /// <summary>
        /// Convert concatenated string to string.
        /// </summary>
        /// <param name="toConvert">Object to convert.</param>
        /// <returns>Converted object.</returns>
        public static object ConvertConcatenatedString(object toConvert)
        {
            object return_value = toConvert;
            if (toConvert is Jurassic.ConcatenatedString)
            {
                return_value = (toConvert as Jurassic.ConcatenatedString).ToString();
            }
            else if(toConvert is Jurassic.Library.ArrayInstance)
            {
                // Array elements are converted in place, so the caller's array is modified and
                // returned as the same instance.
                Jurassic.Library.ArrayInstance toConvertArray = toConvert as Jurassic.Library.ArrayInstance;
                for (int i = 0; i < toConvertArray.Length; ++i)
                {
                    object value = toConvertArray[i];
                    if (value is Jurassic.ConcatenatedString)
                    {
                        toConvertArray[i] = (value as Jurassic.ConcatenatedString).ToString();
                    }
                }
            }

            return return_value;
        }

        /// <summary>
        /// Adjust parameter value based on the type.
        /// </summary>
        /// <param name="type">Target type.</param>
        /// <param name="value">Value to adjust.</param>
        /// <returns>Object of the proper type.</returns>
        public static object AdjustParameterValue(System.Type type, object value)
        {
            object adjusterdValue = value;

            // DateTime.MinValue is treated as "no date" and becomes null. Null for any other value
            // type becomes that type's default, for example 0 for int.
            if (type == typeof(DateTime))
            {
                if (value != null && (DateTime)value == DateTime.MinValue)
                {
                    adjusterdValue = null;
                }
            }
            else if (type.IsValueType)
            {
                if (adjusterdValue == null)
                {
                    adjusterdValue = System.Activator.CreateInstance(type);
                }
            }

            return adjusterdValue;
        }

        /// <summary>
        /// Try to get element index.
        /// </summary>
        /// <param name="parameter">JC parameter.</param>
        /// <param name="intValue">Idnex if convertion possible.</param>
        /// <returns>True is parameter is index.</returns>
        public static bool TryGetIndex(object parameter, out int intValue)
        {
            bool isIndex = false;
            // Numeric indexes are rounded by Convert.ToInt32, so 2.5 becomes 2 (banker's rounding)
            // and a value beyond the int range throws OverflowException.
            if (((parameter is int) || (parameter is uint)) || (parameter is double))
            {
                intValue = System.Convert.ToInt32(parameter);
                isIndex = true;
            }
            else if (parameter is string)
            {
                string iname = (string)parameter;
                isIndex = int.TryParse(iname, out intValue);                
            }
            else
            {
                intValue = 0;
            }

            return isIndex;
        }

        /// <summary>
        /// Determines whether a script represents a custom user script.
        /// </summary>
        /// <param name="jsScriptCode">Script code to check.</param>
        /// <returns>Null for empty code, otherwise whether the code is a custom script.</returns>
        public static bool? IsCustomScript(string jsScriptCode)
        {
            if (string.IsNullOrEmpty(jsScriptCode))
                return null;

            // Null means no code at all, so telemetry can tell empty scripts apart from non-custom
            // ones.
            return jsScriptCode.Contains(JavaScriptConst.PropPackageName + "." + JavaScriptConst.CustomFunctionName);
        }

        /// <summary>
        /// Gets message from javascript exception.
        /// </summary>
        /// <param name="context">Context where exception was raised.</param>
        /// <param name="ex">Exception.</param>
        /// <returns>Message string.</returns>
        public static string GetExceptionMessage(string context, Jurassic.JavaScriptException ex)
        {
            // Produces a three-line message, plus a stack line when the error names where it was
            // thrown (Jurassic 3.2.9 keeps the thrown Error object private: its top frame is public).
            string message = $"Script: {context}\nLine number: {ex.LineNumber}\nMessage: {ex.Message}";
            if (ex.FunctionName != null || ex.SourcePath != null)
                message += $"\nStack: at {ex.FunctionName} ({ex.SourcePath}:{ex.LineNumber})";

            return message;
        }

        /// <summary>
        /// Locatrs substring in the given script containing columns variable or function.
        /// </summary>
        /// <param name="script">Script to be validated.</param>
        /// <param name="startColumns">First column in the substring.</param>
        /// <param name="endBracket">Last char in the substring.</param>
        /// <returns>True is substring is found.</returns>
        public static bool FindColumnsReplacePos(string script, out int startColumns, out int endBracket)
        {
            startColumns = script.IndexOf(JavaScriptConst.ColumnsArrayFullName);
            if (startColumns < 0)
            {
                endBracket = -1;
                return false;
            }

            // Scans from the first '[' after the match. countBracket starts at 1 for that bracket;
            // brackets inside quotes are skipped, and a quote preceded by a backslash does not
            // toggle the quote state. If there is no '[', the scan starts at index 0.
            int startBracket = script.IndexOf('[', startColumns);
            int countBracket = 1;
            endBracket = -1;
            bool insideQuote = false;
            char prevChar = '\0';

            for (int i = startBracket + 1; i < script.Length; ++i)
            {
                char currChar = script[i];

                if (currChar == '\"' || currChar == '\'')
                {
                    if (prevChar != '\\')
                    {
                        if (insideQuote)
                            insideQuote = false;
                        else
                            insideQuote = true;
                    }
                }

                if (!insideQuote)
                {
                    if (currChar == '[')
                        ++countBracket;
                    else if (currChar == ']')
                        --countBracket;

                    if (countBracket == 0)
                    {
                        endBracket = i;
                        break;
                    }
                }

                prevChar = currChar;
            }

            // False when the brackets never balance; endBracket then stays -1.
            return (countBracket == 0);
        }
    }
}
