// Stand-in for the SSIS designer: the property-window designer of a data-flow component.
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>
    /// Designer of a data-flow component in the property window: subclasses add attributes per custom property
    /// (CustomAttributes: property name -> list of attributes) and react to component changes.
    /// </summary>
    public class DtsComponentDesigner : ComponentDesigner
    {
        /// <summary>Per custom property, the extra attributes (e.g. BrowsableAttribute.No) to show it with.</summary>
        protected Hashtable CustomAttributes { get; } = new Hashtable();

        /// <summary>The component's metadata.</summary>
        protected IDTSComponentMetaData100 DtsComponentObject { get; private set; }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            if (component is IDTSComponentMetaData100 md)
                Initialize(md);
            if (GetService(typeof(IComponentChangeService)) is IComponentChangeService changes)
                changes.ComponentChanged += (s, e) => OnComponentChanged(s, e);
        }

        protected virtual void Initialize(IDTSComponentMetaData100 dtsComponentMetadata)
        {
            DtsComponentObject = dtsComponentMetadata;
        }

        protected virtual void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
        }

        /// <summary>Applies the custom attributes to the properties the window shows.</summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            foreach (DictionaryEntry entry in CustomAttributes)
            {
                if (!(properties[entry.Key] is PropertyDescriptor pd) || !(entry.Value is ArrayList list))
                    continue;
                Attribute[] attrs = new Attribute[list.Count];
                list.CopyTo(attrs);
                properties[entry.Key] = TypeDescriptor.CreateProperty(pd.ComponentType, pd, attrs);
            }
        }
    }
}
