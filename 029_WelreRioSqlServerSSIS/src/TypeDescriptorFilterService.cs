/*
 * Wraps the designer host's existing type-descriptor filter and passes every call through to it,
 * adjusting the attribute set for only two kinds of component. For pipeline design-time objects,
 * it puts in a DesignerAttribute naming a designer type read from a component custom property,
 * cached per component CLSID. For connection managers whose inner object lives in one specific
 * namespace, it calls a non-public icon-update method on a connection-manager UI service created
 * on first use.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class TypeDescriptorFilterService
        : ITypeDescriptorFilterService
    {
        /// <summary>
        /// The wrapped service; all three Filter methods call it first or only.
        /// </summary>
        private ITypeDescriptorFilterService original;

        private ITypeDescriptorFilterService customUIService;

        /// <summary>
        /// Maps a CLSID to its designer Type, including null for designers that could not be
        /// resolved, so resolution is tried once per CLSID.
        /// </summary>
        private Hashtable designers = new Hashtable();

        internal ITypeDescriptorFilterService Original { get { return original; } }

        public TypeDescriptorFilterService(ITypeDescriptorFilterService original)
        {
            this.original = original;
        }

        public bool FilterAttributes(IComponent component, IDictionary attributes)
        {
            // The wrapped filter always runs first; for the two handled kinds its result is
            // overridden with true, which tells the descriptor machinery that the filtered set may
            // be cached.
            bool ret = original.FilterAttributes(component, attributes);

            // The component is matched by type name before the cast.
            if (component.GetType().Name == "PipelineDesignTimeObject")
            { 
                SwapPipelineDesigner((Microsoft.DataTransformationServices.PipelineDesignTimeObject)component, attributes);
                return true;
            }
            else if (component is Microsoft.SqlServer.Dts.Runtime.ConnectionManager)
            {
                SwapConnectionManagerDesigner((Microsoft.SqlServer.Dts.Runtime.ConnectionManager)component, attributes);
                return true; 
            }

            return ret;
        }

        public bool FilterEvents(IComponent component, IDictionary events)
        {
            return original.FilterEvents(component, events);
        }

        public bool FilterProperties(IComponent component, IDictionary attributes)
        {
            return original.FilterProperties(component, attributes);
        }

        private void SwapPipelineDesigner(Microsoft.DataTransformationServices.PipelineDesignTimeObject dto, IDictionary attributes)
        {
            Type type = null;

            // which designer should we use
            var component = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100)UtilsUI.GetProperty(dto, "PipelineComponentMetaData");
            string clsid = Utils.GetComponentClsid(component);
            // An empty CLSID is never cached and yields no designer.
            if (designers.Contains(clsid))
            {
                // get designer from cache

                type = (Type)designers[clsid];
            }
            else if (!string.IsNullOrEmpty(clsid))
            {
                // create designer instance
                try
                {
                    // A missing property or an unresolvable type name leaves type null; that null
                    // is cached too, so later calls for the same CLSID skip the lookup.
                    type = Type.GetType(component.CustomPropertyCollection[FilterServiceUI.DesignerClsidPropertyName].Value.ToString());
                }
                catch (Exception)
                {
                }
                designers[clsid] = type;
            }

            if (type != null)
            {
                // most of the time designer should NOT inherit connectionmanagerUIbase cause then
                // there will be connection lost when source and destination changed
                SwapDesigner(dto, attributes, type, typeof(IDesigner), false);
            }
        }

        private void SwapConnectionManagerDesigner(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, IDictionary attributes)
        {
            // not our business
            Type type = connectionManager.InnerObject.GetType();
            if (type.Namespace != "WelreRio.SqlServer.SSIS.Plus.ConnectionManager")
                return;

            // create our custom service
            if (customUIService == null)
            {
                // Created once and reused for all later connection managers: the site's own
                // service is used when it is already a TXConnectionManagerUIService; otherwise one
                // is built by reflection around the wrapped filter.
                ITypeDescriptorFilterService uiService = (ITypeDescriptorFilterService)connectionManager.Site.GetService(typeof(ITypeDescriptorFilterService));
                if (uiService.GetType().Name != "TXConnectionManagerUIService")
                    uiService = Activator.CreateInstance(typeof(ConnectionManagerUI).Assembly.GetType("Microsoft.DataTransformationServices.Design.TXConnectionManagerUIService"), new object[] { original, true }) as ITypeDescriptorFilterService;
                customUIService = uiService;
            }

            // set new icon
            Microsoft.SqlServer.Dts.Runtime.DtsConnectionAttribute attribs = (Microsoft.SqlServer.Dts.Runtime.DtsConnectionAttribute)type.GetCustomAttributes(typeof(Microsoft.SqlServer.Dts.Runtime.DtsConnectionAttribute), false)[0];
            try
            {
                // Any failure of the reflective call is swallowed, leaving the icons as the
                // wrapped filter produced them.
                customUIService.GetType().InvokeMember("UpdateConnectionManagerIcons",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                    null, customUIService, new object[] { connectionManager, attributes, typeof(Res.Connections), attribs.IconResource });
            }
            catch
            {
            }
        }

        private void SwapDesigner(IComponent component, IDictionary attributes, Type implDesignerType, Type baseDesignerType, bool fCheckIfAdded)
        {
            object oldId = null;

            // With fCheckIfAdded false, the attribute is written only when FindVIAttribute returns
            // false. When an existing ComponentDesigner entry was found, its key is reused so the
            // new attribute overwrites it; otherwise the attribute is added under its own TypeId.
            if (fCheckIfAdded || !FindVIAttribute(component, baseDesignerType, attributes, out oldId))
            {
                DesignerAttribute attr = new DesignerAttribute(implDesignerType, baseDesignerType);

                if (oldId == null)
                {
                    oldId = attr.TypeId;
                }

                attributes[oldId] = attr;
            }
        }

        /// <summary>
        /// Looks at the first designer attribute with the same base type. It returns true, leaving
        /// the dictionary untouched, when that attribute's designer type cannot be resolved or is
        /// not a ComponentDesigner. It returns false with the entry's key when the designer is a
        /// ComponentDesigner, and false with id null when no matching entry exists.
        /// </summary>
        private bool FindVIAttribute(IComponent component, Type baseDesignerType, IDictionary attributes, out object id)
        {
            id = null;

            foreach (DictionaryEntry de in attributes)
            {
                object obj = de.Value;

                if (obj is DesignerAttribute)
                {
                    DesignerAttribute attr = (DesignerAttribute)obj;

                    Type attrDesignerBaseType = Type.GetType(attr.DesignerBaseTypeName);

                    if (attrDesignerBaseType != null && attrDesignerBaseType == baseDesignerType)
                    {
                        Type attrDesignerType = Type.GetType(attr.DesignerTypeName);
                        
                        if (attrDesignerType != null && typeof(ComponentDesigner).IsAssignableFrom(attrDesignerType))
                        {
                            id = de.Key;

                            return false;
                        }

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
