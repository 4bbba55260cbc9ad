/*
 * Lets a property grid show an object-valued property as an expandable node with no text of its
 * own, and trims its child list when the owning grid is collapsed. The value always renders as an
 * empty string and typed text is refused. Sub-properties come from TypeDescriptor for the value. A
 * BasePropertyGrid found in the context decides whether properties marked NonEssentialAttribute
 * are listed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
  internal class BaseComplexConverter : TypeConverter
  {
    public BaseComplexConverter()
    {
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                     object value, Type destinationType)
    {
      if (destinationType == typeof (string))
      {
        return string.Empty;
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Returning false for string keeps the node's text from being typed into; every other source
    /// type is reported as convertible.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof (string))
      {
        return false;
      }

      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
                                                               Attribute[] attributes)
    {
      PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);

      bool expanderVisible = true;

      // With no context, or when the "OwnerGrid" lookup yields no BasePropertyGrid, the full
      // collection is returned unfiltered.
      if (context != null)
      {
        var grid = UtilsUI.GetProperty(context, "OwnerGrid") as BasePropertyGrid;
        if (grid != null)
          expanderVisible = grid.IsExpanded;
      }
      if (expanderVisible)
        return pdc;

      ArrayList list = new ArrayList();

      Type nonEssentialAttributeType = typeof (Attributes.NonEssentialAttribute);
      foreach (PropertyDescriptor pd in pdc)
      {
        if (pd.Attributes[nonEssentialAttributeType] == null)
          list.Add(pd);
      }

      PropertyDescriptor[] props = (PropertyDescriptor[]) list.ToArray(typeof (PropertyDescriptor));
      return new PropertyDescriptorCollection(props);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
      return true;
    }
  }
}
