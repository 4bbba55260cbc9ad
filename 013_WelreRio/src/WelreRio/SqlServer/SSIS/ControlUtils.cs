/*
 * Answers column-metadata questions for SSIS data types and builds text for a flat file source.
 * ControlUtils decides, per DataType, whether code page, length, precision and scale apply, and
 * gives their defaults and allowed ranges; the Get* methods call the matching *Ignored check first
 * and return 0 when that check is true. It also turns an object name into one without the listed
 * characters, falling back to a replacement name. ControlsSR holds property names, fixed labels
 * and culture-formatted messages.
 */
using System;
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    //
    // class ControlUtils
    //
	internal sealed class ControlUtils
    {
        /// <summary>
        /// Each invalid character is swapped for this single space, so the cleaned name keeps the
        /// same length as the input.
        /// </summary>
        private const char INVALIDCHARREPLACEMENT = ' ';
        /// <summary>
        /// Default set for GetValidObjectName, also used when a caller passes a null set; tab,
        /// carriage return and line feed are in it too.
        /// </summary>
        private static char[] INVALIDOBJECTNAMECHARS = 
			new Char[] {'=', '.', ':', 
						  '[', ']', '/',
						  '\\', '\t','\r','\n'}; //does not like tabs, cr or lf chars to be validated by this method

        #region Class methods

        //
        // Check if code page of column is ignored
        //
        public static bool CodePageIgnored(DataType type)
        {
            // Only DT_STR and DT_TEXT carry a code page; DT_WSTR and every other type report it as
            // ignored.
            return (type != DataType.DT_STR && type != DataType.DT_TEXT);
        }

        //
        // Check if length of column is ignored
        //
        public static bool DataTypeLengthIgnored(DataType type)
        {
            // Length matters only for DT_STR, DT_WSTR and DT_BYTES, which are the three types the
            // length defaults and maximums below give nonzero values for.
            return (type != DataType.DT_STR && 
                type != DataType.DT_WSTR &&
                type != DataType.DT_BYTES);
        }

        //
        // Check if precision of column is ignored
        //
        public static bool PrecisionIgnored(DataType type)
        {
            return (type != DataType.DT_NUMERIC);
        }

        //
        // Check if scale of column is ignored
        //
        public static bool ScaleIgnored(DataType type)
        {
            // Scale applies to five types: DT_NUMERIC, DT_DECIMAL and the three higher-precision
            // time types; GetMaximalScale returns a nonzero value only for these.
            return (type != DataType.DT_NUMERIC &&
                type != DataType.DT_DBTIME2 &&
                type != DataType.DT_DBTIMESTAMP2 &&
                type != DataType.DT_DBTIMESTAMPOFFSET &&
                type != DataType.DT_DECIMAL);
        }

        //
        // Get default code page for data type
        //
        public static int GetDefaultCodePage(
            DataType type, int localeID)
        {
            // Types without a code page get 0 rather than a locale-based value.
            if (CodePageIgnored(type))
                return 0;

            int codePage = CodePagesDictionary.GetDefaultCodePage(localeID);
            // A 0 from the locale lookup falls back to the parameterless default, so a locale
            // without a mapping still yields a code page.
            if (codePage == 0)
                codePage = CodePagesDictionary.GetDefaultCodePage();
            
            return codePage;
        }

        //
        // Get default length for data type
        //
        public static int GetDefaultDataTypeLength( 
            DataType type)
        {
            if (DataTypeLengthIgnored(type)) 
                return 0;

            // DT_STR, DT_WSTR and DT_BYTES all start at 50; any other type gets 0.
            return 50;
        }

        //
        // Get default precision for data type
        //
        public static int GetDefaultPrecision(
            DataType type)
        {
            // Only DT_NUMERIC gets 18; every other type reports 0.
            return PrecisionIgnored(type) ? 0 : 18;
        }

        //
        // Get default scale for data type
        //
        public static int GetDefaultScale(
            DataType type)
        {
            // Returns 0 for every type, including those where scale applies.
            return 0;
        }

        //
        // Get minimal length for data type
        //
        public static int GetMinimalLength(DataType type)
        {
            return 0;
        }

        //
        // Get maximal length for data type
        //
        public static int GetMaximalLength(DataType type)
        {
            if (DataTypeLengthIgnored(type)) 
                return 0; 
            
            // DT_WSTR stops at 4000 while DT_STR and DT_BYTES stop at 8000; types without a length
            // get 0.
            return (type == DataType.DT_WSTR ? 4000 : 8000);
        }

        //
        // Get minimal precision for data type
        //
        public static int GetMinimalPrecision(DataType type)
        {
            // Paired with GetMaximalPrecision this gives DT_NUMERIC the range 1 to 38 and every
            // other type 0 to 0.
            return PrecisionIgnored(type) ? 0 : 1;
        }

        //
        // Get maximal precision for data type
        //
        public static int GetMaximalPrecision(DataType type)
        {
            return PrecisionIgnored(type) ? 0 : 38;
        }

        //
        // Get minimal scale for data type
        //
        public static int GetMinimalScale(DataType type)
        {
            return 0;
        }

        //
        // Get maximal scale for data type
        //
        public static int GetMaximalScale(DataType type)
        {
            // For a type such as DT_I4 the maximum scale is 0.
            if (ScaleIgnored(type)) 
                return 0;

            if (type == DataType.DT_NUMERIC)
                return 18;

            // DT_DECIMAL allows up to 28; the time types DT_DBTIME2, DT_DBTIMESTAMP2 and
            // DT_DBTIMESTAMPOFFSET all reach this line and get 7.
            return (type == DataType.DT_DECIMAL ? 28 : 7);
        }

        //
        // Check if an object's name is valid
        // return a replacement string if invalid
        //
        public static string GetValidObjectName(
            string objectName, string replacementName)
        {
            return GetValidObjectName(objectName, replacementName, INVALIDOBJECTNAMECHARS);
        }

        /// <summary>
        /// Replaces every character of the set with a space, then uses replacementName if the
        /// result is null, empty or only whitespace. Example: "Sales.Orders" becomes "Sales
        /// Orders", while "..." becomes three spaces and is replaced.
        /// </summary>
        public static string GetValidObjectName(
            string objectName, string replacementName, char[] invalidChars)
        {
            char[] chars = invalidChars ?? INVALIDOBJECTNAMECHARS;
            string validObject = objectName;
            // The StringBuilder is built only when at least one invalid character is present;
            // otherwise the input is kept as is.
            if (objectName != null && 
                objectName.IndexOfAny(chars) != -1)
            {
                StringBuilder str = new StringBuilder(objectName);
                foreach (char c in chars)
                    str.Replace(c, INVALIDCHARREPLACEMENT);
                validObject = str.ToString();
			}

            // Trim is used only for this check; a name that passes keeps its leading and trailing
            // spaces.
            if (validObject == null || 
                validObject.Trim().Length == 0)
                validObject = replacementName;

            return validObject;
        }
        #endregion
    }

    ///
    /// String resources for the controls.
    ///
    internal sealed class ControlsSR
    {
        // Names of the flat file source's custom properties, runtime connection and error column.
        public const string SourceTypeProperty = "SourceType";
        /// <summary>
        /// Property names are const so they can be used in switch labels and attributes.
        /// </summary>
        public const string SourceVariableProperty = "SourceVariable";
        public const string FlatFileConnection = "FlatFileConnection";
        public const string ErrorOutputColumn = "Flat File Source Error Output Column";
        /// <summary>
        /// Formats with the current culture; col1 is the column lacking the row delimiter, col2 the
        /// column being fast-parsed and col3 the column delimiter text.
        /// </summary>
        public static string NoRowDelimiterStop(
            string col1, string col2, string col3)
        {
            return String.Format(CultureInfo.CurrentCulture, "Row delimiter could not be found in column '{0}' while" + 
                                                               " using a fast parser for column '{1}'. This can occur if the" + 
                                                               " column delimiter '{2}' was not found within the flat file on" +
                                                               " rows where a row delimiter was missing.", 
                                                               col1, col2, col3);
        }
        /// <summary>
        /// Same text as NoRowDelimiterStop plus a new line and a yes/no question, so a caller can
        /// choose between stopping and asking.
        /// </summary>
        public static string NoRowDelimiterAskToContinue(
            string col1, string col2, string col3)
        {
            return String.Format(CultureInfo.CurrentCulture, "Row delimiter could not be found in column '{0}' while" + 
                                                               " using a fast parser for column '{1}'. This can occur if the" + 
                                                               " column delimiter '{2}' was not found within the flat file on" +
                                                               " rows where a row delimiter was missing." + "\nDo you want to" + 
                                                               " continue to extend columns to their maximum size?", 
                                                               col1, col2, col3);
        }        
        /// <summary>
        /// Used when fast parse cannot stretch columns because the file has no data rows.
        /// </summary>
        public static string NoDataRows(string col1)
        {
            return String.Format(CultureInfo.CurrentCulture, "Fast parse could not be set on column '{0}' because the" + 
                                                               " columns cannot be extended to the maximum size when there are" + 

                                                               " no rows in the flat file.", 
                                                               col1);
        }
        //
        // Error messages
        //
        public static string CannotReadCharacterFromFile
        {
            get
            {
                return ("file");
            }
        }
        public static string FormatDelimited
        {
            get
            {
                return ("Delimited");
            }
        }
        public static string FormatRaggedRight
        {
            get
            {
                return ("RaggedRight");
            }
        }
        public static string DelimMixed
        {
            get
            {
                return ("Mixed");
            }
        }
        public static string FormatFixedWidth
        {
            get
            {
                return ("FixedWidth");
            }
        }
        public static string NoneQualifier
        {
            get
            {
                return ("none");
            }
        }
        public static string DefaultNameObjectTypeColumn
        {
            get
            {
                return ("Column");
            }
        }        
        /// <summary>
        /// Message uses the file name exactly as passed, inside single quotes.
        /// </summary>
        public static string CannotOpenFileForPreview(string fileName)
        {            
            return String.Format(CultureInfo.CurrentCulture, "Cannot open file '{0}'", fileName);            
        }
        /// <summary>
        /// Joins a base name and an index with one space, e.g. "Column" and "3" give "Column 3".
        /// </summary>
        public static string DefaultNameWithIndex(string name, string index)
        {
            return String.Format(CultureInfo.CurrentCulture, "{0} {1}", name, index);            
        }
    }
}
