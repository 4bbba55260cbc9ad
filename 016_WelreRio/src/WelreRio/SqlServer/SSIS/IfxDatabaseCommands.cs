/*
 * Builds insert, update, delete and select commands for Informix by passing each request to
 * ReflectionDatabaseCommands with the same database type, label and adapter type name. The methods
 * differ only in which builder they call.
 */
using System.Data.Common;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Utils methods for IBM Informix database commands
    /// </summary>
    public static class IfxDatabaseCommands
    {
        public static DbCommand SetupInsertCommand(DatabaseDestination destination)
        {
            // The adapter type name ends in a comma and a space, which makes it an unfinished
            // assembly-qualified name.
            return ReflectionDatabaseCommands.SetupInsertCommand(destination, DatabaseType.Informix, "Informix Native", "IBM.Data.Informix.IfxDataAdapter, ");
        }

        public static DbCommand SetupUpdateCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupUpdateCommand(destination, DatabaseType.Informix, "Informix Native", "IBM.Data.Informix.IfxDataAdapter, ");
        }

        public static DbCommand SetupDeleteCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupDeleteCommand(destination, DatabaseType.Informix, "Informix Native", "IBM.Data.Informix.IfxDataAdapter, ");
        }

        public static DbCommand SetupSelectCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupSelectCommand(destination, DatabaseType.Informix, "Informix Native", "IBM.Data.Informix.IfxDataAdapter, ");
        }
    }
}
