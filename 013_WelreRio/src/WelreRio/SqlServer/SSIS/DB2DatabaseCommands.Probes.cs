// The server probes of DB2DatabaseCommands, moved unchanged out of DB2DatabaseCommands.cs (which needs DatabaseDestination) so DatabaseDetermine can use them.
using System.Data.OleDb;

namespace WelreRio.SqlServer.SSIS
{
	public static partial class DB2DatabaseCommands
	{
		/// <summary>
		/// The probe runs a query against a catalog view. An OleDbException makes it return false;
		/// any other exception propagates to the caller.
		/// </summary>
		public static bool IsWinDatabase(OleDbConnection connection)
		{
			try
			{
				using (var cmd = connection.CreateCommand())
				{
					cmd.CommandText = "select * from qsys2.sysdummy1";
					cmd.ExecuteScalar();
				}
			}
			catch (OleDbException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// This is the same probe as IsWinDatabase but against a different dummy view; only
		/// OleDbException maps to false.
		/// </summary>
		public static bool IsIBMiDatabase(OleDbConnection connection)
		{
			try
			{
				using (var cmd = connection.CreateCommand())
				{
					cmd.CommandText = "select * from sysibm.dummy1";
					cmd.ExecuteScalar();
				}
			}
			catch (OleDbException)
			{
				return false;			}
			return true;
		}
	}
}
