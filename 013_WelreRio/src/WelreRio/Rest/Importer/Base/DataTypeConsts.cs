/*
 * Shared constants for typing fields: SSIS data type names grouped as integers and numbers, true
 * and false text, and the names and lengths of the text and date templates.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Collections.Generic;

namespace WelreRio.Rest.Importer.Base
{
    internal sealed class DataTypeConsts
    {
        public const string True = "true";
        public const string False = "false";

        /// <summary>
        /// Holds enum member names as text, such as DT_I4, for comparison with type names stored as
        /// strings.
        /// </summary>
        public static List<string> CommonIntegerDataTypes =
            new List<string>
            {
                DataType.DT_I4.ToString(),
                DataType.DT_I8.ToString(),
                DataType.DT_UI8.ToString()
            };

        public static List<string> CommonNumberDataTypes =
            new List<string>
            {
                DataType.DT_DECIMAL.ToString(),
                DataType.DT_R8.ToString()
            };

        /// <summary>
        /// Each length belongs to the template name declared just before it.
        /// </summary>
        public const string LongTextTemplateName = "LongText";
        public const int LongTextTemplateLength = 1000;
        public const string ShortTextTemplateName = "ShortText";
        public const int ShortTextTemplateLength = 250;
        public const string DateTimeTemplateName = "DateTime";
        public const string DateTemplateName = "Date";

        public const string BaseResourceTemplateName = "Base";
    }
}
