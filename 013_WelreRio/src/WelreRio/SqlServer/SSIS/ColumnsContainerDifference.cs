/*
 * Collects column-level changes for one input or output: modified columns with their property
 * differences, plus lists of added and removed columns.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Describes differences between existing output or input and new metadata.
    /// </summary>
    internal sealed class ColumnsContainerDifference
    {
        public string Name;
        public ChangeType Change;
        /// <summary>
        /// Defaults to describing an output; set it to false for an input.
        /// </summary>
        public bool IsOutput = true;
        public readonly List<ColumnMetadataDifference> ModifiedColumns = new List<ColumnMetadataDifference>();
        public readonly List<RefreshColumn> AddedColumns = new List<RefreshColumn>();
        public readonly List<RefreshColumn> RemovedColumns = new List<RefreshColumn>();

        public enum ChangeType
        {
            Modified,
            Added,
            Removed
        }

        public ColumnsContainerDifference(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Looks only at the three column lists, so a container marked Added or Removed with empty
        /// lists still reports false.
        /// </summary>
        public bool HasAnyChanges => ModifiedColumns.Any() || AddedColumns.Any() || RemovedColumns.Any();
    }
}
