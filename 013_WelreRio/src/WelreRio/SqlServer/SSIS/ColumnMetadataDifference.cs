/*
 * Records how one column's properties differ between existing and new metadata, with one typed
 * entry per changed property holding its old and new values.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Describes differences for a single column.
    /// </summary>
    [DebuggerDisplay("{ColumnName} with {Differences.Count} differences")]
    internal sealed class ColumnMetadataDifference
    {
        public string ColumnName;
        /// <summary>
        /// Starts empty and never null, so callers can add entries right away.
        /// </summary>
        public List<ColumnPropertyDifference> Differences = new List<ColumnPropertyDifference>();
    }

    [DebuggerDisplay("{Description,nq}")]
    internal class ColumnPropertyDifference
    {
        public ColumnDifferenceType Type;
        public object ExistingValue;
        public object NewValue;

        public ColumnPropertyDifference()
        {
        }

        public ColumnPropertyDifference(ColumnDifferenceType type, object existingValue, object newValue)
        {
            Type = type;
            ExistingValue = existingValue;
            NewValue = newValue;
        }

        public virtual string DifferenceType => $"{Type}";

        /// <summary>
        /// A difference of type T with values 50 and 100 reads "T, Existing: 50, New: 100"; a null
        /// value prints as nothing. Subclasses can override DifferenceType to change the label.
        /// </summary>
        public virtual string Description => $"{DifferenceType}, Existing: {ExistingValue}, New: {NewValue}";
    }
}
