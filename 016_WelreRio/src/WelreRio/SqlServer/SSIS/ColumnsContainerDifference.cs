/*
 * Collects column changes for one named container: modified columns with their property
 * differences, plus added and removed columns, with a flag telling whether it is an output.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ColumnsContainerDifference
    {
        public enum ChangeType
        {
            Modified,
            Added,
            Removed
        }

        public string Name;
        public bool IsOutput = true;
        public ChangeType Change;
        public readonly List<ColumnMetadataDifference> ModifiedColumns = new List<ColumnMetadataDifference>();
        public readonly List<RefreshColumn> AddedColumns = new List<RefreshColumn>();
        public readonly List<RefreshColumn> RemovedColumns = new List<RefreshColumn>();

        public ColumnsContainerDifference(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Looks only at the three lists; Change, Name and IsOutput do not affect the result.
        /// </summary>
        public bool HasAnyChanges
        {
            get
            {
                return ModifiedColumns.Any()
                    || AddedColumns.Any()
                    || RemovedColumns.Any();
            }
        }
    }
}
