/*
 * Maps pipeline data types to type names and back through one fixed list in which several data
 * types share a name and some entries repeat. Every lookup scans the list in order, takes the
 * first match and passes it through ApplyLocaleIfNeeded with the caller's locale id, 0 by default.
 * List order therefore decides results: adding an entry above an existing one can change what a
 * lookup returns.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal static class CommonDataTypesProvider
    {
        /// <summary>
        /// Groups by data type and keeps the first entry of each group, in order of first
        /// appearance; DT_WSTR comes out with "String", not "AnsiString", because its "String"
        /// entry appears first, and the repeated DT_I8 and DT_UI8 entries collapse to one each.
        /// </summary>
        public static List<CommonDataType> GetDistinctByDataType(int localeId = 0)
        {
            return commonDataTypes
                .GroupBy(c => c.DataType)
                .Select(c => c.First().ApplyLocaleIfNeeded(localeId))
                .ToList();
        }

        /// <summary>
        /// First throws InvalidOperationException when no entry has the data type, so only listed
        /// types may be passed; repeated types resolve to the earliest entry.
        /// </summary>
        public static CommonDataType GetByDataType(DataType dataType, int localeId = 0)
        {
            return commonDataTypes
                .First(c => c.DataType == dataType)
                .ApplyLocaleIfNeeded(localeId);
        }

        /// <summary>
        /// Returns null for an unknown name, since the null-conditional skips ApplyLocaleIfNeeded;
        /// the string comparison is ordinal and case-sensitive, so "boolean" finds nothing. For a
        /// shared name the earliest entry wins: "DateTime" gives DT_DBDATE, "Currency" gives
        /// DT_NUMERIC and both "String" and "AnsiString" give DT_WSTR.
        /// </summary>
        public static CommonDataType GetByXmlType(string xmlType, int localeId = 0)
        {
            return commonDataTypes
                .FirstOrDefault(c => c.XmlDataType == xmlType)
                ?.ApplyLocaleIfNeeded(localeId);
        }

        /// <summary>
        /// Order matters: name lookups return the first entry with that name and type lookups the
        /// first with that type. E.g. DT_BYTES precedes DT_IMAGE, so "VarNumeric" resolves to
        /// DT_BYTES; DT_GUID maps to "String", but "String" resolves to DT_WSTR, so that round trip
        /// does not return DT_GUID.
        /// </summary>
        private static List<CommonDataType> commonDataTypes = new List<CommonDataType>
        {
            new CommonDataType { DataType = DataType.DT_BOOL, XmlDataType = "Boolean" },
            new CommonDataType { DataType = DataType.DT_DBDATE, XmlDataType = "DateTime" },
            new CommonDataType { DataType = DataType.DT_DBTIME2, XmlDataType = "DateTime" },
            new CommonDataType { DataType = DataType.DT_DBTIME, XmlDataType = "DateTime" },
            new CommonDataType { DataType = DataType.DT_DBTIMESTAMP2, XmlDataType = "DateTime" },
            new CommonDataType { DataType = DataType.DT_DBTIMESTAMP, XmlDataType = "DateTime" },
            new CommonDataType { DataType = DataType.DT_DATE, XmlDataType = "DateTime" },
            new CommonDataType { DataType = DataType.DT_FILETIME, XmlDataType = "DateTime" },
            new CommonDataType { DataType = DataType.DT_NUMERIC, XmlDataType = "Currency" },
            new CommonDataType { DataType = DataType.DT_DECIMAL, XmlDataType = "Currency" },
            new CommonDataType { DataType = DataType.DT_CY, XmlDataType = "Currency" },
            new CommonDataType { DataType = DataType.DT_R8, XmlDataType = "Double" },
            new CommonDataType { DataType = DataType.DT_I8, XmlDataType = "Int64" },
            new CommonDataType { DataType = DataType.DT_I8, XmlDataType = "Int64" },
            new CommonDataType { DataType = DataType.DT_I8, XmlDataType = "Int64" },
            new CommonDataType { DataType = DataType.DT_I8, XmlDataType = "Int64" },
            new CommonDataType { DataType = DataType.DT_UI8, XmlDataType = "UInt64" },
            new CommonDataType { DataType = DataType.DT_UI8, XmlDataType = "UInt64" },
            new CommonDataType { DataType = DataType.DT_UI8, XmlDataType = "UInt64" },
            new CommonDataType { DataType = DataType.DT_R4, XmlDataType = "Single" },
            new CommonDataType { DataType = DataType.DT_I4, XmlDataType = "Int32" },
            new CommonDataType { DataType = DataType.DT_UI4, XmlDataType = "UInt32" },
            new CommonDataType { DataType = DataType.DT_I2, XmlDataType = "Int16" },
            new CommonDataType { DataType = DataType.DT_UI2, XmlDataType = "UInt16" },
            new CommonDataType { DataType = DataType.DT_I1, XmlDataType = "SByte" },
            new CommonDataType { DataType = DataType.DT_UI1, XmlDataType = "Byte" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "String" },
            new CommonDataType { DataType = DataType.DT_NTEXT, XmlDataType = "String" },
            new CommonDataType { DataType = DataType.DT_STR, XmlDataType = "String" },
            new CommonDataType { DataType = DataType.DT_TEXT, XmlDataType = "String" },
            new CommonDataType { DataType = DataType.DT_GUID, XmlDataType = "String" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiString" },
            new CommonDataType { DataType = DataType.DT_BYTES, XmlDataType = "VarNumeric" },
            new CommonDataType { DataType = DataType.DT_IMAGE, XmlDataType = "VarNumeric" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiStringFixedLength" },
            new CommonDataType { DataType = DataType.DT_WSTR, XmlDataType = "AnsiStringFixedLength" },
        };
    }
}
