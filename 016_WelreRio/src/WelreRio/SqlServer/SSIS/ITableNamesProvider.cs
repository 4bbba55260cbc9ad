/*
 * Lists the table names reachable through an SSIS connection manager.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal interface ITableNamesProvider
	{
		string[] GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm);
	}
}
