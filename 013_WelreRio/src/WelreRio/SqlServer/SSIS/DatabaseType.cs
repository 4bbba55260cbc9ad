namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Identifies the kind of database; Oracle and OracleDb are distinct values.
    /// </summary>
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
