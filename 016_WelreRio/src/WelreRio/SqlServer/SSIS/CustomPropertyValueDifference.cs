/*
 * Records one custom property whose existing and new values differ, and reports its difference
 * type as CustomProperty[name]. The new Type field hides the base member instead of overriding it.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class CustomPropertyValueDifference : ColumnPropertyDifference
    {
        public string PropertyName;

        public new ColumnDifferenceType Type = ColumnDifferenceType.CustomProperty;

        public CustomPropertyValueDifference(string pn, object ev, object nv)
        {
            this.PropertyName = pn;
            this.ExistingValue = ev;
            this.NewValue = nv;
        }

        public override string DifferenceType
        {
            get
            {
                return "CustomProperty[" + this.PropertyName + "]";
            }
        }
    }
}
