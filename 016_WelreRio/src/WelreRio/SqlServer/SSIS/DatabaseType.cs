/*
 * Identifies the kind of external database a component works with.
 */
namespace WelreRio.SqlServer.SSIS
{
    enum DatabaseType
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
