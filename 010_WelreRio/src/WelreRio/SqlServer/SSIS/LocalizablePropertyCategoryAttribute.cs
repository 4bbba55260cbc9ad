/*
 * Category attribute whose text is read at runtime from a public static property of a given type,
 * so category names can come from a resource class.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [AttributeUsage(AttributeTargets.All)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LocalizablePropertyCategoryAttribute : CategoryAttribute
    {
        private Type type;

        public LocalizablePropertyCategoryAttribute(Type type, string propertyName)
            : base(propertyName)
        {
            if (type == null)
                throw new ArgumentNullException();

            if (propertyName == null)
                throw new ArgumentNullException();

            this.type = type;
        }

        protected override string GetLocalizedString(string value)
        {
            try
            {
                // The stored category value is used as the property name. A missing property, or
                // any exception from reading it, falls back to the base lookup through the catch
                // below, and a non-string value yields null.
                PropertyInfo propInfo = type.GetProperty(value,
                    BindingFlags.Static |
                    BindingFlags.Public);
                if (propInfo == null)
                    throw new ArgumentException(string.Format("Property {0} of type {1} is not found", value, GetType().ToString()));

                return propInfo.GetValue(null, null) as string;
            }
            catch (Exception)
            {
                return base.GetLocalizedString(value);
            }
        }
    }
}
