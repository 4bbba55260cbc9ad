/*
 * Converts enum values to and from the text of their Description attributes, for use as a
 * TypeConverter; members without a description convert by their name.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace WelreRio.SqlServer.SSIS
{
    public class EnumDescriptionConverter : EnumConverter
    {
        Type _enumType;

        public EnumDescriptionConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        /// <summary>
        /// Enum.GetName returns null for a value with no named member, for example on combined
        /// flag values; such a value is shown by its ToString text.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            string name = Enum.GetName(_enumType, value);
            if (name == null)
                return value.ToString();
            // Reads the description from the field of that member name, so a member Low with
            // Description "Low priority" converts to "Low priority", and one without the attribute
            // converts to "Low".
            DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(
                _enumType.GetField(name), typeof(DescriptionAttribute));
            return da != null ? da.Description : value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Description matches win over names and are compared exactly, with the first matching
            // field taken. If none match, the string is parsed as a member name, which throws when
            // it names no member; a non-string value fails the cast.
            foreach (System.Reflection.FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                if ((da != null) && ((string)value == da.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }
            return Enum.Parse(_enumType, (string)value);
        }
    }
}
