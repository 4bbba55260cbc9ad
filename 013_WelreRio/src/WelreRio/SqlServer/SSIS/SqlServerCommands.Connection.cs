// The connection-kind test of SqlServerCommands, moved unchanged out of SqlServerCommands.cs (which needs DatabaseDestination) so DatabaseDetermine can use it.
using System.Data.Common;
using System.Data.SqlClient;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed partial class SqlServerCommands
    {
        public static bool IsSqlServerConnection(DbConnection connection)
        {
            return connection is SqlConnection;
        }
    }
}
