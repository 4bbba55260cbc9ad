/*
 * Presents a JavaScriptParametersValuesStorage to a property grid as one selectable object. Its
 * property descriptors and grid attributes come from the storage, and every other descriptor query
 * falls back to default TypeDescriptor behaviour. Validation events raised by the storage are
 * relayed through OnValidate. Each GetProperties call rebuilds a cached descriptor collection and
 * raises OnGetProperties, and RemoveOldValues uses that cache to drop stored values that no longer
 * match a parameter. Whether the storage is a component storage decides the help context and
 * whether ComponentMetaData is available.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class JavaScriptSetupParametersNode : ISelectionNode, ICustomTypeDescriptor, IComponentSelectionNode
    {
        private EventHandler _onValidate;
        private EventHandler _onGetProperties;
        /// <summary>
        /// True for any storage that is not a JavaScriptParametersComponentStorage; it picks the
        /// task help context in GetAttributes and makes ComponentMetaData return null.
        /// </summary>
        private readonly bool _useTaskManager;
        private readonly TaskHost _taskHost;
        private readonly JavaScriptParametersValuesStorage _storage;

        /// <summary>
        /// Set by the most recent GetProperties call; RemoveOldValues reads it, so it reflects the
        /// storage as of that call.
        /// </summary>
        private PropertyDescriptorCollection _propertyDescriptorCollection;

        public JavaScriptSetupParametersNode(TaskHost taskHost, JavaScriptParametersValuesStorage storage)
        {
            _taskHost = taskHost;
            _storage = storage;
            _useTaskManager = !(_storage is JavaScriptParametersComponentStorage);
            // This runs before the relay below is attached, so any OnValidate the storage raises
            // during it is not passed on to this node's handlers.
            _storage.CheckParametersConfiguration();

            // The relay reads _onValidate when the event fires, so handlers added later through
            // OnValidate still receive storage validations.
            _storage.OnValidate += (sender, e) =>
                {
                    if (_onValidate != null)
                        _onValidate(sender, e);
                };
        }

        public AttributeCollection GetAttributes()
        {
            // With no setup object the grid gets no attribute collection at all.
            if (!_storage.HasSetupObject)
                return null;

            AttributeCollection attributes = null;

            var propertyNames = _storage.PropertyNames().ToArray();
            // When the storage has no property names, attributes stays null, so no sort order or
            // help context is supplied.
            if (propertyNames.Length > 0)
            {
                var sortProperties = new SortPropertiesAttribute(propertyNames);
                var helpContext = new Microsoft.SqlServer.Dts.Design.HelpContextAttribute(_useTaskManager ? Strings.JavaScriptHelpContextTaskAndSetup : Strings.JavaScriptHelpContextComponentAndSetup);
                attributes = new AttributeCollection(new Attribute[] { sortProperties, helpContext });
            }

            return attributes;
        }

        public string GetClassName()
        {
            // Passing true makes TypeDescriptor skip this class's ICustomTypeDescriptor
            // implementation; without it these pass-through methods would call back into
            // themselves.
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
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

        public object GetEditor(Type editorBaseType)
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
            // The attribute filter is ignored: the collection is rebuilt from all storage
            // properties on every call, and the cache is replaced before OnGetProperties fires, so
            // handlers see the new set.
            PropertyDescriptor[] arr = (PropertyDescriptor[])_storage.GetProperties().ToArray(typeof(PropertyDescriptor));
            _propertyDescriptorCollection = new PropertyDescriptorCollection(arr);

            if (_onGetProperties != null)
                _onGetProperties(this, new EventArgs());
            return _propertyDescriptorCollection;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(new Attribute[0]);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor is owned by this node, so the grid reads and writes values through
            // it.
            return this;
        }

        public event EventHandler OnValidate
        {
            add
            {
                // Lock-free subscribe: re-reads and retries whenever another thread changed the
                // delegate between the read and the CompareExchange, so no concurrent add or
                // remove is lost. The other three accessors follow the same pattern.
                var prev = _onValidate;
                EventHandler current;
                do
                {
                    current = prev;
                    var newValue = (EventHandler)Delegate.Combine(current, value);
                    prev = System.Threading.Interlocked.CompareExchange(ref _onValidate, newValue, current);
                } while (prev != current);
            }
            remove
            {
                var prev = _onValidate;
                EventHandler current;
                do
                {
                    current = prev;
                    var newValue = (EventHandler)Delegate.Remove(current, value);
                    prev = System.Threading.Interlocked.CompareExchange(ref _onValidate, newValue, current);
                } while (prev != current);
            }
        }

        public event EventHandler OnGetProperties
        {
            add
            {
                var prev = _onGetProperties;
                EventHandler current;
                do
                {
                    current = prev;
                    var newValue = (EventHandler)Delegate.Combine(current, value);
                    prev = System.Threading.Interlocked.CompareExchange(ref _onGetProperties, newValue, current);
                } while (prev != current);
            }
            remove
            {
                var prev = _onGetProperties;
                EventHandler current;
                do
                {
                    current = prev;
                    var newValue = (EventHandler)Delegate.Remove(current, value);
                    prev = System.Threading.Interlocked.CompareExchange(ref _onGetProperties, newValue, current);
                } while (prev != current);
            }
        }

        /// <summary>
        /// Hidden from the property grid so only parameter descriptors appear.
        /// </summary>
        [Browsable(false)]
        public TaskHost Host
        {
            get { return _taskHost; }
        }

        [Browsable(false)]
        public bool HasNonEssential
        {
            get { return _storage.HasNonEssential; }
        }

        public void RemoveOldValues()
        {
            // Without a cached collection the name lookups below would run on null.
            if (_propertyDescriptorCollection == null)
                GetProperties(); // populate empty collection

            List<string> removable = new List<string>();
            foreach (System.Collections.DictionaryEntry parameterValue in _storage.ParametersValues)
            {
                string parameterName = parameterValue.Key as string;
                // A value is dropped when its name has no descriptor, or when it is non-null and
                // its runtime type differs, e.g. a stored string "5" for a parameter whose
                // descriptor is now Int32. A null value is kept as long as the name still exists.
                if (_propertyDescriptorCollection[parameterName] == null || parameterValue.Value != null && _propertyDescriptorCollection[parameterName].PropertyType != parameterValue.Value.GetType())
                    removable.Add(parameterName);
            }
            // Keys are collected first so the dictionary is not changed while it is being
            // enumerated.
            foreach (var key in removable)
                _storage.ParametersValues.Remove(key);
        }

        public List<string> Errors
        {
            get { return _storage.Errors; }
        }

        public Exception ExceptionOnLoad
        {
            get { return _storage.ExceptionOnLoad; }
        }

        public JavaScriptParametersValuesStorage JavaScriptParametersValuesStorage
        {
            get { return _storage; }
        }

        public Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 ComponentMetaData
        {
            get
            {
                // Returns null for task storages; otherwise it exposes the metadata held by the
                // component storage.
                return _useTaskManager ? null : (_storage as JavaScriptParametersComponentStorage).ComponentMetaData;
            }
        }
    }
}
