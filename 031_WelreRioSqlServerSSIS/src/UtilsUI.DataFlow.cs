namespace WelreRio.SqlServer.SSIS
{
    // Help keywords of the source editors' columns pages (ParquetSourceUI, OracleLogMinerSourceUI).
    internal static partial class UtilsUI
    {
        public const string SourceColumnsCustomPropertyShowOnlyUsed = "SourceColumns.ShowOnlyUsed";
        public const string CustomPropSourceColumns = "SourceColumns";
    }
}
