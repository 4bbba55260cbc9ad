/*
 * Serves lookups over one fixed, ordered list of SSIS data type and XML type pairings used for
 * destination data. GetDistinctByDataType returns one entry per data type, GetByDataType finds an
 * entry by SSIS type, and GetByXmlType finds one by XML name. Each lookup takes the first matching
 * entry in list order and then passes it through ApplyLocaleIfNeeded. As a result, only DT_STR and
 * DT_TEXT entries are copied to carry a locale; every other result is the list's own shared
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds no mutable state besides the static list, but returned shared instances are live.
    /// Setting properties on a result changes what every later lookup returns.
    /// </summary>
    internal static class CommonDataTypesProvider
    {
        /// <summary>
        /// List of DataType + XML data type combinations commonly used for destination data.
        /// </summary>
        private static List<CommonDataType> _types = new List<CommonDataType>
        {
            new CommonDataType {DataType = DataType.DT_BOOL, XmlDataType = "Boolean"},
            new CommonDataType {DataType = DataType.DT_DBDATE, XmlDataType = "DateTime"},
            new CommonDataType {DataType = DataType.DT_DBTIME2, XmlDataType = "DateTime"},
            new CommonDataType {DataType = DataType.DT_DBTIME, XmlDataType = "DateTime"},
            new CommonDataType {DataType = DataType.DT_DBTIMESTAMP2, XmlDataType = "DateTime"},
            new CommonDataType {DataType = DataType.DT_DBTIMESTAMP, XmlDataType = "DateTime"},
            new CommonDataType {DataType = DataType.DT_DATE, XmlDataType = "DateTime"},
            new CommonDataType {DataType = DataType.DT_FILETIME, XmlDataType = "DateTime"},
            new CommonDataType {DataType = DataType.DT_NUMERIC, XmlDataType = "Numeric"},
            new CommonDataType {DataType = DataType.DT_DECIMAL, XmlDataType = "Numeric"},
            new CommonDataType {DataType = DataType.DT_CY, XmlDataType = "Numeric"},
            new CommonDataType {DataType = DataType.DT_R8, XmlDataType = "Double"},
            new CommonDataType {DataType = DataType.DT_I8, XmlDataType = "Integer"},
            new CommonDataType {DataType = DataType.DT_I8, XmlDataType = "Long"},
            new CommonDataType {DataType = DataType.DT_I8, XmlDataType = "Integer"},
            new CommonDataType {DataType = DataType.DT_I8, XmlDataType = "Long"},
            new CommonDataType {DataType = DataType.DT_UI8, XmlDataType = "Integer"},
            new CommonDataType {DataType = DataType.DT_UI8, XmlDataType = "Long"},
            new CommonDataType {DataType = DataType.DT_UI8, XmlDataType = "Integer"},
            new CommonDataType {DataType = DataType.DT_R4, XmlDataType = "Float"},
            new CommonDataType {DataType = DataType.DT_I4, XmlDataType = "Int"},
            new CommonDataType {DataType = DataType.DT_UI4, XmlDataType = "UnsignedLong"},
            new CommonDataType {DataType = DataType.DT_I2, XmlDataType = "Short"},
            new CommonDataType {DataType = DataType.DT_UI2, XmlDataType = "UnsignedShort"},
            new CommonDataType {DataType = DataType.DT_I1, XmlDataType = "ByteSigned"},
            new CommonDataType {DataType = DataType.DT_UI1, XmlDataType = "Byte"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "String"},
            new CommonDataType {DataType = DataType.DT_NTEXT, XmlDataType = "String"},
            new CommonDataType {DataType = DataType.DT_STR, XmlDataType = "String"},
            new CommonDataType {DataType = DataType.DT_TEXT, XmlDataType = "String"},
            new CommonDataType {DataType = DataType.DT_GUID, XmlDataType = "String"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Char"},
            new CommonDataType {DataType = DataType.DT_BYTES, XmlDataType = "Binary"},
            new CommonDataType {DataType = DataType.DT_IMAGE, XmlDataType = "Binary"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "Character"},
            new CommonDataType {DataType = DataType.DT_WSTR, XmlDataType = "String"}
        };

        /// <summary>
        /// Rearranges input list into a list that have one item per each unique data type.
        /// </summary>
        public static List<CommonDataType> GetDistinctByDataType(int localeId = 0) =>
            _types.GroupBy(t => t.DataType)
                .Select(g => g.First().ApplyLocaleIfNeeded(localeId))
                .ToList();

        /// <summary>
        /// Uses First, so a data type absent from the list throws InvalidOperationException instead
        /// of returning null. For example, DT_TEXT with locale 1234 returns a new copy, while
        /// DT_TEXT with locale 0 returns the shared entry.
        /// </summary>
        public static CommonDataType GetByDataType(DataType dataType, int localeId = 0) =>
            _types.First(c => c.DataType == dataType).ApplyLocaleIfNeeded(localeId);

        /// <summary>
        /// Returns null for an unknown XML type. The schema's names ("string", "int") match the list's in any case.
        /// "String" resolves to DT_WSTR, and "Char" and "Character" do too, because they first appear in the list under that type.
        /// </summary>
        public static CommonDataType GetByXmlType(string xmlType, int localeId = 0) =>
            _types.FirstOrDefault(c => string.Equals(c.XmlDataType, xmlType, System.StringComparison.OrdinalIgnoreCase))?.ApplyLocaleIfNeeded(localeId);
    }
}
