/*
 * Shows a JavaScript parameter storage in a property grid through ICustomTypeDescriptor.
 * GetProperties builds descriptors from the storage and caches them, and every other descriptor
 * query falls back to the TypeDescriptor defaults for this object. The constructor checks the
 * storage's configuration and passes the storage's OnValidate on through this node's own
 * OnValidate event, so listeners only need to hold the node. RemoveOldValues prunes stored values
 * against the cached descriptors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The property grid selects this object, but its properties come from the storage rather than
    /// from its own members; GetPropertyOwner returns this node for every descriptor.
    /// </summary>
    internal sealed class JavaScriptSetupParametersNode : ISelectionNode, ICustomTypeDescriptor, IComponentSelectionNode
    {
        public JavaScriptSetupParametersNode(TaskHost host, JavaScriptParametersValuesStorage javaScriptParametersValuesStorage)
        {
            taskHost = host;
            parametersStorage = javaScriptParametersValuesStorage;
            // fakeNode is true for any storage that is not a JavaScriptParametersComponentStorage.
            // It picks the help context in GetAttributes and makes ComponentMetaData return null.
            fakeNode = !(parametersStorage is JavaScriptParametersComponentStorage);
            parametersStorage.CheckParametersConfiguration();
            // ParametersStorage_OnValidate passes storage validation on to this node's listeners
            // and keeps the storage as the sender.
            parametersStorage.OnValidate += ParametersStorage_OnValidate;
        }

        #region ISelectionNode Members

        public AttributeCollection GetAttributes()
        {
            // Returns null, so no extra attributes are added, when there is no setup object or
            // when the storage lists no property names.
            if (!parametersStorage.HasSetupObject) return null;
            AttributeCollection attributeCollection = null;
            // The storage's name order is handed to SortPropertiesAttribute to order the grid's
            // properties.
            String[] propertiesSortOrder = parametersStorage.PropertyNames().ToArray();
            if (propertiesSortOrder.Length > 0)
                attributeCollection = new AttributeCollection(
                    new Microsoft.DataTransformationServices.Controls.SortPropertiesAttribute(propertiesSortOrder),
                    new Microsoft.SqlServer.Dts.Design.HelpContextAttribute(
                        fakeNode ? "Script_Properties" : "Control_Properties"
                    )
                );
            return attributeCollection;
        }

        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public Object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Descriptors are rebuilt from the storage on every call and cached in
            // propertyDescriptorCollection, which RemoveOldValues reads. OnGetProperties is raised
            // after each rebuild, so HasParameters in the view raises it as well.
            var properties = (PropertyDescriptor[])parametersStorage.GetProperties().ToArray(typeof(PropertyDescriptor));
            propertyDescriptorCollection = new PropertyDescriptorCollection(properties);
            
            // invoke event
            onGetProperties?.Invoke(this, new EventArgs());

            return propertyDescriptorCollection;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[] { });
        }

        public Object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        [Browsable(false)]
        public TaskHost Host => taskHost;

        [Browsable(false)]
        public bool HasNonEssential => parametersStorage.HasNonEssential;

        public void RemoveOldValues()
        {
            // Only the first call builds the cache. Later calls reuse whatever the last
            // GetProperties produced.
            if (propertyDescriptorCollection == null) GetProperties(); // build property collection

            List<String> keysToDelete = new List<String>();
            foreach (System.Collections.DictionaryEntry keyValuePair in parametersStorage.ParametersValues)
            {
                var name = keyValuePair.Key as String;
                var property = propertyDescriptorCollection[name];
                // A key is dropped when no property has that name, or when a non-null value's
                // runtime type differs from the property type. For example, a stored String "5"
                // under an Int32 property is removed, while a null value under an existing name is
                // kept.
                if (property == null || (keyValuePair.Value != null && property.PropertyType != keyValuePair.Value.GetType()))
                {
                    keysToDelete.Add(name);
                }
            }
            // Keys are collected first and removed afterwards, so the dictionary is not changed
            // while it is being enumerated.
            foreach (var key in keysToDelete)
            {
                parametersStorage.ParametersValues.Remove(key);
            }
        }

        public List<String> Errors => parametersStorage.Errors;

        public Exception ExceptionOnLoad => parametersStorage.ExceptionOnLoad;

        private void ParametersStorage_OnValidate(object sender, EventArgs e)
        {
            onValidate?.Invoke(sender, e);
        }

        EventHandler onValidate, onGetProperties;

        public event EventHandler OnValidate
        {
            add { onValidate += value; }
            remove { onValidate -= value; }
        }

        public event EventHandler OnGetProperties
        {
            add { onGetProperties += value; }
            remove { onGetProperties -= value; }
        }

        public JavaScriptParametersValuesStorage JavaScriptParametersValuesStorage => parametersStorage;

        /// <summary>
        /// Returns null for a fakeNode; otherwise returns the component storage's metadata.
        /// </summary>
        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 ComponentMetaData 
            => fakeNode ? null : (parametersStorage as JavaScriptParametersComponentStorage).ComponentMetaData;

        TaskHost taskHost;
        JavaScriptParametersValuesStorage parametersStorage;
        readonly bool fakeNode;
        PropertyDescriptorCollection propertyDescriptorCollection;
        #endregion
    }
}
