/*
 * Builds insert, update, delete and select commands for an Informix destination by delegating to
 * ReflectionDatabaseCommands. Every call passes the Informix database type and the same two fixed
 * strings, so all four commands share one provider configuration.
 */
namespace WelreRio.SqlServer.SSIS
{
	public static class IfxDatabaseCommands
	{
		public static System.Data.Common.DbCommand SetupInsertCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupInsertCommand(destination, DatabaseType.Informix, af.S.A.bme(-516247187), af.S.A.bme(-516247266));
		}

		public static System.Data.Common.DbCommand SetupUpdateCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupUpdateCommand(destination, DatabaseType.Informix, af.S.A.bme(-516247187), af.S.A.bme(-516247266));
		}

		public static System.Data.Common.DbCommand SetupDeleteCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupDeleteCommand(destination, DatabaseType.Informix, af.S.A.bme(-516247187), af.S.A.bme(-516247266));
		}

		public static System.Data.Common.DbCommand SetupSelectCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupSelectCommand(destination, DatabaseType.Informix, af.S.A.bme(-516247187), af.S.A.bme(-516247266));
		}
	}
}
