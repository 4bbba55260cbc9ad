// Stand-in for the SSIS designer: the property grid of the editors and its type descriptor wrapper.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.DataTransformationServices.Controls
{
    /// <summary>Presents an object's properties to the grid; the object's own descriptor does the work.</summary>
    public class DTSLocalizableTypeDescriptor : ICustomTypeDescriptor
    {
        readonly object obj;

        public DTSLocalizableTypeDescriptor(object obj, Attribute[] defaultAttributes)
        {
            this.obj = obj;
        }

        public DTSLocalizableTypeDescriptor(object obj, Attribute[] defaultAttributes, string cultureName, string defaultCultureName)
            : this(obj, defaultAttributes)
        {
        }

        /// <summary>The wrapped object.</summary>
        public object SelectedObject => obj;

        public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(obj);
        public string GetClassName() => TypeDescriptor.GetClassName(obj);
        public string GetComponentName() => TypeDescriptor.GetComponentName(obj);
        public TypeConverter GetConverter() => TypeDescriptor.GetConverter(obj);
        public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(obj);
        public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(obj);
        public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(obj, editorBaseType);
        public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(obj);
        public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(obj, attributes);
        public PropertyDescriptorCollection GetProperties() => GetProperties(null);
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection all = TypeDescriptor.GetProperties(obj, attributes);
            var shown = new PropertyDescriptor[all.Count];
            for (int i = 0; i < all.Count; i++)
                shown[i] = IsEnabled(all[i]) ? all[i] : TypeDescriptor.CreateProperty(obj.GetType(), all[i], ReadOnlyAttribute.Yes);
            return new PropertyDescriptorCollection(shown);
        }

        /// <summary>A property with EnableDisable is editable only while the property it names holds one of its values.</summary>
        bool IsEnabled(PropertyDescriptor pd)
        {
            foreach (Attribute a in pd.Attributes)
                if (a is EnableDisableAttribute ed && TypeDescriptor.GetProperties(obj)[ed.PropertyName] is PropertyDescriptor other
                    && Array.IndexOf(ed.Values, other.GetValue(obj)) < 0)
                    return false;
            return true;
        }
        public object GetPropertyOwner(PropertyDescriptor pd) => obj;
    }

    /// <summary>Property grid that shows an object through DTSLocalizableTypeDescriptor.</summary>
    public class LocalizablePropertyGrid : PropertyGrid
    {
        object localizable;

        public LocalizablePropertyGrid()
        {
            ToolbarVisible = true;
        }

        [Browsable(false)]
        public object LocalizableSelectedObject
        {
            get => localizable;
            set
            {
                localizable = value;
                SelectedObject = value == null ? null : new DTSLocalizableTypeDescriptor(value, null);
            }
        }
    }
}

namespace Microsoft.DataTransformationServices.Controls
{
    /// <summary>The order in which the editors' property grid lists a class's properties.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class SortPropertiesAttribute : Attribute
    {
        public SortPropertiesAttribute(params string[] propertiesOrder)
        {
            PropertiesOrder = propertiesOrder;
        }

        public string[] PropertiesOrder { get; }
    }

    /// <summary>Marks a property as editable only while another property of the object holds one of the given values.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class EnableDisableAttribute : Attribute
    {
        public EnableDisableAttribute(string propertyName, params object[] values)
        {
            PropertyName = propertyName;
            Values = values;
        }

        public string PropertyName { get; }

        public object[] Values { get; }
    }
}
