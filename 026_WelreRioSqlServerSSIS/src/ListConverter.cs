/*
 * Lets list properties accept typed-in values unless their ListAttribute marks them exclusive,
 * converting the value to the property's type.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using WelreRio.SqlServer.SSIS.Attributes;

    internal class ListConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            ListAttribute attr = (ListAttribute) context.PropertyDescriptor.Attributes[typeof (ListAttribute)];
            return !attr.Exclusive;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Convert.ChangeType uses the given culture, so number and date text is parsed by that
            // culture's rules.
            return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
        }
    }
}
