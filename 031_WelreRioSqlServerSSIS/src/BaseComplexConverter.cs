namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.SqlServer.SSIS.Attributes;
    using Microsoft.DataTransformationServices.Controls;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// If default type converter used, inner properties of NameValueCollection show as action buttons.
    /// So just make the whole container a string.
    /// </summary>
    sealed internal class BaseComplexConverter : TypeConverter
    {
        /// <summary>
        /// Convert from source objec to destination class
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // The collapsed row always shows as empty text, whatever the value holds.
            if (destinationType == typeof(string))
                return string.Empty;

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Flag whether can convert from source class
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // String input is refused so the row cannot be typed into. Any other source type is
            // reported as convertible to the base converter.
            if (sourceType == typeof(string))
                return false;

            return true;
        }

        /// <summary>
        /// show non essential properties only when expanded
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            // Hides NonEssential-marked children while the owning grid is collapsed. Without a
            // BasePropertyGrid owner, everything is shown.
            PropertyDescriptorCollection propCollection = null;

            try
            {
                propCollection = TypeDescriptor.GetProperties(value, attributes);
            }
            catch (System.Exception ex)
            {
                UtilsUI.ShowException(ex);
                // After the error is shown, null is returned, so the grid shows no children.
                return null;
            }

            bool expanded = true;
            if (context != null)
            {
                var pg = UtilsUI.GetProperty(context, "OwnerGrid") as BasePropertyGrid;
                if (pg != null)
                {
                    expanded = pg.IsExpanded;
                }
            }

            if (expanded)
                return propCollection;

            ArrayList properties = new ArrayList();
            System.Type type = typeof(NonEssentialAttribute);
            foreach (PropertyDescriptor prop in propCollection)
            {
                if (prop.Attributes[type] != null)
                    continue;

                properties.Add(prop);
            }

            // Typed array conversion is needed because the collection constructor takes a
            // PropertyDescriptor[].
            return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
        }

        /// <summary>
        /// Show properties in property grid
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
