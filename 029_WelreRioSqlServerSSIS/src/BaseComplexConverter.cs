/*
 * Acts as a type converter for nested properties in a property grid. It shows no text for the
 * value and refuses conversion from strings. It lists the value's sub-properties, and when the
 * owning BasePropertyGrid is not expanded it drops those marked NonEssential.
 */
using System.ComponentModel;
using System;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Reflection;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	sealed class BaseComplexConverter : TypeConverter
	{
		public BaseComplexConverter()
		{
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			object value,
			Type targetType)
		{
			// Any conversion to string gives an empty string; other target types go to the base
			// converter.
			if (targetType == typeof(string))
				return string.Empty;

			return base.ConvertTo(context, culture, value, targetType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context,
			Type sourceType)
		{
			// Reports false only for string sources, so typed text is not converted into the
			// value.
			if (sourceType == typeof(string))
				return false;

			return true;
		}

		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = null;
			try
			{
				// On failure the exception is shown and null is returned, so the grid lists no
				// sub-properties.
				properties = TypeDescriptor.GetProperties(value, attributes);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
				return null;
			}

			// With no context, or no BasePropertyGrid found, the value stays expanded and every
			// property is returned.
			bool expanded = true;
			if (context != null)
			{
				BasePropertyGrid ctrl = UtilsUI.GetProperty(context, i.S.A.ha(1031294728)) as BasePropertyGrid;
				if (ctrl != null)
					expanded = ctrl.IsExpanded;
			}

			if (expanded)
				return properties;

			var propertiesEnum = new System.Collections.ArrayList();

			Type nonEssentialType = typeof(NonEssentialAttribute);
			foreach (PropertyDescriptor property in properties)
			{
				if (property.Attributes[nonEssentialType] != null)
					continue;

				propertiesEnum.Add(property);
			}

			return new PropertyDescriptorCollection(
					(PropertyDescriptor[])propertiesEnum.ToArray(typeof(PropertyDescriptor)));
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
