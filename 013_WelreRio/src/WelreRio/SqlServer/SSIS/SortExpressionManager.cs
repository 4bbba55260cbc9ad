namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Query wrappers for reference data read by the lookups.
    /// </summary>
    internal static class SortExpressionManager
    {
        /// <summary>
        /// Wraps a query ({0}) so that it returns its distinct rows, sorted by the first column.
        /// </summary>
        public const string DistinctPrefixSorted = "SELECT DISTINCT * FROM ({0}) AS DistinctRows ORDER BY 1";
    }
}
