namespace WelreRio.SqlServer.SSIS;

using Microsoft.SqlServer.Dts.Runtime;

/// <summary>
/// Lists table names for a database picker.
/// </summary>
interface ITableNamesProvider
{
    /// <summary>
    /// Provides the list of table names in the given Sql Server database
    /// </summary>
    /// <param name="connectionManager">Connection manager which provides connection to a Sql Server database</param>
    /// <returns>Returns list of table names</returns>
    string[] GetTables(ConnectionManager connectionManager);
}
