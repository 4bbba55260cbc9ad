using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    ///     Represents what columns have been changed/added/removed for given object (for instance, external
    ///     data column).
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ColumnName} with {Differences.Count} differences")]
    internal sealed class ColumnMetadataDifference
    {
        /// <summary>
        /// Each entry holds one changed property with its old and new value.
        /// </summary>
        public string ColumnName;
        public List<ColumnPropertyDifference> Differences = new List<ColumnPropertyDifference>();
    }
}
