namespace WelreRio.SqlServer.SSIS
{
    /// <summary>Names the EDI editors use: the flat file connection type, the output page's help keyword and the default variable name.</summary>
    internal static class LNames
    {
        public const string FLAT_FILE_CONNECTION_MANAGER = "FLATFILE";
        public const string OUTPUT = "Output";
        public const string SOURCE_TABLE = "SourceTable";
    }
}
