using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Lists the tables reachable through a connection manager.
    /// </summary>
    internal interface ITableNamesProvider
    {
        /// <summary>
        /// Get table names from this data source
        /// </summary>
        string[] GetTables(ConnectionManager connection);
    }
}
