using System;
using System.ComponentModel;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    // Extends the CategoryAttribute class to specify where the properties will be sorted in the propertygrid
    public class SortedLocalizablePropertyCategoryAttribute : CategoryAttribute
    {
        private readonly ushort categoryPos, totalCategories;
        private readonly Type type;

        public SortedLocalizablePropertyCategoryAttribute(Type type, string propertyName, ushort categoryPos, ushort totalCategories)
            : base(propertyName)
        {
            if (propertyName == null)
                throw new ArgumentNullException();

            this.categoryPos = categoryPos;
            this.totalCategories = totalCategories;
            this.type = type ?? throw new ArgumentNullException();
        }

        protected override string GetLocalizedString(string value)
        {
            try
            {
                var resProp = type.GetProperty(value, BindingFlags.Static | BindingFlags.NonPublic);
                if (resProp == null)
                    throw new ArgumentException(
                        $"Property {value} cannot be converted to localizable property via class {GetType()}");

                var cat = resProp.GetValue(null, null) as string;
                // The property grid orders categories alphabetically. Leading carriage returns,
                // one more for each earlier position, put them in the given order: with 3
                // categories, position 1 gets 2 and position 3 gets none.
                return cat.PadLeft(cat.Length + (totalCategories - categoryPos), '\r');
            }
            catch (Exception)
            {
                // An unknown property name falls back to the plain category text.
                return base.GetLocalizedString(value);
			}
        }
    }
}
