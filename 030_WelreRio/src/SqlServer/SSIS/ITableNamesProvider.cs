/*
 * Lists table names reachable through an SSIS ConnectionManager.
 */
using Microsoft.SqlServer.Dts;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS;

internal interface ITableNamesProvider
{
	string[] GetTables(ConnectionManager connMgr);
}
