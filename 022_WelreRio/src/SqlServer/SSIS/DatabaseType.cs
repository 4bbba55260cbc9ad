/*
 * Identifies which database system a component works against.
 */
namespace WelreRio.SqlServer.SSIS
{
    internal enum DatabaseType
    {
        Oracle,
        OracleDb,
        MySql,
        DB2,
        Informix,
        Ase,
        Teradata,
        Postgre
    }
}
