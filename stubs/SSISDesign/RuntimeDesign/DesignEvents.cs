// Stand-in for the SSIS designer: what the designer hands the editors' text boxes for SQL.
namespace Microsoft.SqlServer.Dts.Runtime
{
    /// <summary>The designer's text-editor settings for statements.</summary>
    public static class DesignEvents
    {
        /// <summary>The editor format of an SQL statement box ("SQL"); read-only and parameters are kept by the box itself, not by its format.</summary>
        public static string CreateSqlEditEvents(bool readOnly, bool allowParameters)
        {
            return "SQL";
        }
    }
}
