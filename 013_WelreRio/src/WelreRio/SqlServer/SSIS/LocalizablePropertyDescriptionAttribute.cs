using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    ///   Extends the <see cref="DescriptionAttribute"/> to enable localizable descriptions
    /// for properties using a resource manager.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LocalizablePropertyDescriptionAttribute : DescriptionAttribute
    {
        readonly Type resourceManagerType;
        
        /// <summary>
        ///   Initializes a new instance of the <see cref="LocalizablePropertyDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="type">System.Type using the resource manager to look up description text.</param>
        /// <param name="propertyName">Static get-property name for getting resource manager.</param>
        public LocalizablePropertyDescriptionAttribute(Type type, string propertyName)
            : base(propertyName)
        {
            if (propertyName == null)
                throw new ArgumentNullException();
            this.resourceManagerType = type ?? throw new ArgumentNullException();
        }

        /// <summary>
        ///   Gets the localized description text for the specified attribute using the resource manager.
        /// </summary>
        /// <returns>
        ///   Localized description text, or null if the resource cannot be located.
        /// </returns>
        public string GetLocalizedValue()
        {
            try
            {
                // The description key is the name of a non-public static property on the given
                // type.
                PropertyInfo prop = resourceManagerType.GetProperty(DescriptionValue, BindingFlags.NonPublic | BindingFlags.Static);
                if (prop == null)
                    throw new ArgumentException(string.Format(null, "{0} property of the {1} is not found.", DescriptionValue, this.GetType().ToString()));
                return prop.GetValue(null, null) as string;
            }
            catch (Exception)
            {
                // Every lookup failure yields null, so Description is null instead of the key
                // text.
                return null;
            }
        }

        /// <summary>
        ///   Overrides DescriptionAttribute's <see cref="DescriptionAttribute.Description"/> property to return
        ///   a localized description.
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
