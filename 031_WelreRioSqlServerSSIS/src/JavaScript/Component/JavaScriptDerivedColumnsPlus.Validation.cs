/*
 * Reads and writes the typed properties of one derived-column object. The getters turn missing or
 * wrongly typed values into 0, which the UI and the script builder treat as unset. The setters
 * fill the sizes either from a type's defaults or from an upstream virtual input column.
 */
using WelreRio.SqlServer.SSIS;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using static System.String;

namespace JavaScript.Component
{
    partial class JavaScriptDerivedColumnsPlus
    {
        /// <summary>
        /// Adjusts the quoting of a JSON string value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static string AdjustJsonString(string value)
        {
            // A value that already contains a double quote is returned unchanged. Otherwise its
            // first and last characters are treated as delimiters and replaced by double quotes,
            // so 'abc' becomes "abc". Such a value needs at least two characters, or Substring
            // throws.
            if (value.Contains("\""))
                return value;

            return string.Format("\"{0}\"", value.Substring(1, value.Length - 2));
        }

        static DataType GetDataType(ObjectInstance column)
        {
            object value = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnDataType]);

            // A missing value, or one that is not a DataType, gives enum value 0.
            DataType dataType = 0;
            if (value is DataType type)
                dataType = type;

            return dataType;
        }

        static int GetLength(ObjectInstance column)
        {
            object value = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnLength]);

            // Any numeric stored type is accepted and converted, so a decimal 50 from the length
            // field gives 50; anything else, including a missing property, gives 0.
            // Convert.ToInt32 rounds fractional values and throws for values outside int range.
            int dataLength = 0;
            if (TypeUtilities.IsNumeric(value))
                dataLength = System.Convert.ToInt32(value);

            return dataLength;
        }

        static int GetPrecision(ObjectInstance column)
        {
            object value = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnPrecision]);

            int dataPrecision = 0;
            if (TypeUtilities.IsNumeric(value))
                dataPrecision = System.Convert.ToInt32(value);

            return dataPrecision;
        }

        static int GetScale(ObjectInstance column)
        {
            object value = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnScale]);

            int dataScale = 0;
            if (TypeUtilities.IsNumeric(value))
                dataScale = System.Convert.ToInt32(value);

            return dataScale;
        }

        static int GetCodePage(ObjectInstance column)
        {
            object value = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnCodePage]);

            int dataCodePage = 0;
            if (TypeUtilities.IsNumeric(value))
                dataCodePage = System.Convert.ToInt32(value);

            return dataCodePage;
        }

        /// <summary>
        /// Sets default values for some data types
        /// </summary>
        /// <param name="column"></param>
        void SetDataTypeDefaults(ObjectInstance column)
        {
            // Overwrites all four sizes with ControlUtils defaults for the stored type, so it must
            // run after the type is set. The code page default also depends on the component's
            // locale.
            DataType type = GetDataType(column);

            column[JavaScriptConst.DerivedColumnLength] = ControlUtils.GetDefaultDataTypeLength(type);
            column[JavaScriptConst.DerivedColumnPrecision] = ControlUtils.GetDefaultPrecision(type);
            column[JavaScriptConst.DerivedColumnScale] = ControlUtils.GetDefaultScale(type);
            column[JavaScriptConst.DerivedColumnCodePage] = ControlUtils.GetDefaultCodePage(type, _paramStorage.ComponentMetaData.LocaleID);
        }

        /// <summary>
        /// Copies the name, type and every size from the upstream column, replacing the column's
        /// own name.
        /// </summary>
        void SetupDerivedColumn(ObjectInstance column, IDTSVirtualInputColumn100 col)
        {
            var engine = _derivedColumns.Engine;
            column[JavaScriptConst.DerivedColumnName] = col.Name;
            column[JavaScriptConst.DerivedColumnDataType] = TypeUtilities.WrapClrValues(engine, col.DataType);
            column[JavaScriptConst.DerivedColumnLength] = col.Length;
            column[JavaScriptConst.DerivedColumnPrecision] = col.Precision;
            column[JavaScriptConst.DerivedColumnScale] = col.Scale;
            column[JavaScriptConst.DerivedColumnCodePage] = col.CodePage;
        }
    }
}
