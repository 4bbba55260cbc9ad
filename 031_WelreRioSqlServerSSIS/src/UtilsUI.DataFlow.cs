namespace WelreRio.SqlServer.SSIS
{
    // Help keywords of the source editors' columns pages (ParquetSourceUI, OracleLogMinerSourceUI).
    internal static partial class UtilsUI
    {
        public const string SourceColumnsCustomPropertyShowOnlyUsed = "SourceColumns.ShowOnlyUsed";
        public const string CustomPropSourceColumns = "SourceColumns";

        // The connection kinds the CDC source editor lists and creates: OLE DB (SQL Server) and the runtime's PostgreSQL manager.
        public const string OLEDBConnString = "OLEDB";
        public const string OLEDBConnStringPostgres = "POSTGRESQL";
    }
}
