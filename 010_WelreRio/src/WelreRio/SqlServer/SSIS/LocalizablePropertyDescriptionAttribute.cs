/*
 * Description attribute that reads its text from a public static property of a supplied type,
 * named by the string given to the constructor.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [AttributeUsage(AttributeTargets.All)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LocalizablePropertyDescriptionAttribute : DescriptionAttribute
    {
        private Type type;

        public LocalizablePropertyDescriptionAttribute(Type type, string propertyName)
            : base(propertyName)
        {
            if (type == null)
                throw new ArgumentNullException();

            if (propertyName == null)
                throw new ArgumentNullException();

            this.type = type;
        }

        /// <summary>
        /// DescriptionValue still holds the raw property name passed to the base constructor.
        /// Unlike the category attribute, any failure, including a missing property, returns null
        /// instead of a default text.
        /// </summary>
        public string GetLocalizedValue()
        {
            try
            {
                PropertyInfo propInfo = type.GetProperty(DescriptionValue,
                    BindingFlags.Static | 
                    BindingFlags.Public);
                if (propInfo == null)
                    throw new ArgumentException(string.Format("Property {0} of type {1} is not found", DescriptionValue, GetType().ToString()));

                return propInfo.GetValue(null, null) as string;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Every read repeats the reflection lookup; nothing is cached.
        /// </summary>
        public override string Description
        {
            get
            {
                return GetLocalizedValue();
            }
        }
    }
}
