// Stand-in for the names the Oracle destination reads from SSIS's DTSBackCompatibility library (not served): the column
// of the connection's column schema that holds a column's name, and the table schema's collection and view type.
namespace DTSBackCompatibility
{
    internal static class Res
    {
        public const string ColumnName = "COLUMN_NAME";
    }

    internal static class DBSchema
    {
        public const string Tables = "Tables";
        public const string View = "VIEW";
    }
}
