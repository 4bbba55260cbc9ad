/*
 * Records one changed column property as a difference type plus old and new values, and renders it
 * as localized text for display.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{Description,nq}")]
    internal class ColumnPropertyDifference
    {
        public ColumnDifferenceType Type;
        public object ExistingValue;
        public object NewValue;

        public ColumnPropertyDifference() { }

        public ColumnPropertyDifference(ColumnDifferenceType type, object existingValue, object newValue)
        {
            Type = type;
            ExistingValue = existingValue;
            NewValue = newValue;
        }

        public virtual string DifferenceType { get { return string.Format(Res.ColumnDynamic.MetaDataDiffType, Type); } }
        /// <summary>
        /// Fills the description format with DifferenceType, so overriding DifferenceType also
        /// changes this text.
        /// </summary>
        public virtual string Description { get { return string.Format(Res.ColumnDynamic.MetaDataDescription, DifferenceType, ExistingValue, NewValue); } }
    }
}
