/*
 * Lists table names available through an SSIS ConnectionManager.
 */
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal interface ITableNamesProvider
	{
		string[] GetTables(ConnectionManager cm);
	}
}
