using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    ///   Extends the <see cref="CategoryAttribute"/> to enable localizable categories for properties
    /// using a resource manager.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LocalizablePropertyCategoryAttribute : CategoryAttribute
    {
        readonly Type resourceManagerType;

        /// <summary>
        ///   Initializes a new instance of the <see cref="LocalizablePropertyCategoryAttribute"/> class.
        /// </summary>
        /// <param name="type">Type using the resource manager to look up category names.</param>
        /// <param name="propertyName">Static get-property name for getting resource manager.</param>
        public LocalizablePropertyCategoryAttribute(Type type, string propertyName)
            : base(propertyName)
        {
            // The base constructor receives propertyName before this check runs.
            if (propertyName == null)
                throw new ArgumentNullException();
            this.resourceManagerType = type ?? throw new ArgumentNullException();
        }

        /// <summary>
        ///   Looks up the localized name of the specified category.
        /// </summary>
        /// <param name="value">The identifer for the category to look up.</param>
        /// <returns>The localized name of the category, or null if a localized name does not exist.</returns>
        protected override string GetLocalizedString(string value)
        {
            try
            {
                // Only non-public static properties of the given type are found; the property name
                // is the category key.
                PropertyInfo prop = resourceManagerType.GetProperty(value, BindingFlags.NonPublic | BindingFlags.Static);
                if (prop == null)
                    throw new ArgumentException(string.Format(null, "{0} property of the {1} is not found.", value, this.GetType().ToString()));
                return prop.GetValue(null, null) as string;
            }
            catch (System.Exception)
            {
                // Any failure, including a missing property, falls back to the standard category
                // lookup.
                return base.GetLocalizedString(value);
            }
        }
    }
}
