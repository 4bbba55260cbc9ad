/*
 * Wraps the designer host's original type-descriptor filter service and changes only the attribute
 * pass; events and properties go straight to the wrapped service. For pipeline component metadata
 * it reads the type name stored in the component's "DtsComponentDesigner" custom property, caches
 * the resolved Type per component CLSID, and adds a DesignerAttribute for it. For connection
 * managers whose inner object type is in the WelreRio.SqlServer.SSIS namespace, it calls a
 * non-public toolbox-icon method on the site's filter service, passing the icon named by the
 * type's DtsConnectionAttribute. UtilsUI._PatchFilterService installs one instance per designer
 * host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	class TypeDescriptorFilterService : ITypeDescriptorFilterService
	{
		/// <summary>
		/// Wrapped service; every filter call runs it first, so this class only adds to its
		/// results.
		/// </summary>
		private ITypeDescriptorFilterService _origService;
		/// <summary>
		/// Maps a component CLSID string to its resolved designer Type, including null for lookups
		/// that failed, so a failed CLSID is not parsed again.
		/// </summary>
		private Hashtable m_cdt = new Hashtable();

		public TypeDescriptorFilterService(ITypeDescriptorFilterService original)
		{
			_origService = original;
		}

		//
		// Replace original designer with our custom one
		//

		public bool FilterAttributes(IComponent component, IDictionary attributes)
		{
			bool bRet =  _origService.FilterAttributes(component, attributes);

			// For the two handled kinds, true is returned whatever the wrapped service said, which
			// reports the filtered attributes as cacheable.
			if (component.GetType().Name == "PipelineComponentMetadata")
			{
				_FixupDesignerAttribute((PipelineDesignTimeObject)component, attributes);
				return true;
			}
			else if (component is ConnectionManager)
			{
				_FixupDesignerAttribute((ConnectionManager)component, attributes);
				return true;
			}

			return bRet;
		}

		//
		// Delegate to original service
		//

		public bool FilterEvents(IComponent component, IDictionary events)
		{
			return _origService.FilterEvents(component, events);
		}

		public bool FilterProperties(IComponent component, IDictionary properties)
		{
			return _origService.FilterProperties(component, properties);
		}

		private void _FixupDesignerAttribute(PipelineDesignTimeObject metadata, IDictionary attributes)
		{
			Type type = null;
			// Read by reflection through UtilsUI.GetProperty, which shows a message box and
			// returns null if the property cannot be read.
			IDTSComponentMetaData90 metadata90 = (IDTSComponentMetaData90) UtilsUI.GetProperty(metadata, "DtsComponentMetadata");

			string clsid = Utils.GetComponentClsid(metadata90);
			// Contains is used rather than a null check on the value because a cached entry can be
			// null.
			if (m_cdt.Contains(clsid))
			{
				type = (Type)m_cdt[clsid];
			}
			else if (!String.IsNullOrEmpty(clsid))
			{
				try
				{
					// A missing property, a null value or a name that does not resolve all leave
					// type null, because the catch discards the exception.
					type = Type.GetType(metadata90.CustomPropertyCollection["DtsComponentDesigner"].Value.ToString());
				}
				catch (Exception) { }

				// Null results are cached too, so a component whose designer could not be resolved
				// keeps its default designer for the life of this filter.
				m_cdt[clsid] = type;
			}

			if (type != null)
			{
				// forceDesigner is false, so a non-default designer already declared for IDesigner
				// is kept.
				_AddDesignerAttribute(metadata, attributes, type, typeof(IDesigner), false);
			}
		}

		private void _FixupDesignerAttribute(ConnectionManager manager, IDictionary attributes)
		{
			Type type = manager.InnerObject.GetType();
			// Connection managers from other libraries keep the attributes the wrapped service
			// produced.
			if (type.Namespace != "WelreRio.SqlServer.SSIS")
				return;
				
			ITypeDescriptorFilterService service = (ITypeDescriptorFilterService) manager.Site.GetService(typeof(ITypeDescriptorFilterService));
			// The inner type must carry DtsConnectionAttribute; indexing [0] throws when it does
			// not.
			DtsConnectionAttribute attribute = (DtsConnectionAttribute) type.GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0];

			// Fixup connection icon
			try
			{
				// If the method cannot be found or fails, the exception is discarded and the
				// attributes stay as they were.
				service.GetType().InvokeMember("AddToolboxIconAttribute",
					BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance,
					null, service, new object[] { manager, attributes, typeof(Res.Connections), attribute.IconResource });
			}
			catch
			{ }
		}

		//
		// Logic to force assosiation of custom designer with component
		// Copied off Microsoft DTS.GUI
		//

		private void _AddDesignerAttribute(IComponent component, IDictionary attributes, Type designer, Type baseDesigner, bool forceDesigner)
		{
			object defaultDesignerAttributeKey = null;
			// The new attribute is added when forced, or when no existing DesignerAttribute for
			// the same base type names a designer that the helper below treats as non-default.
			if (forceDesigner || !this._ComponentDeclaresNonDefaultDesigner(component, baseDesigner, attributes, out defaultDesignerAttributeKey))
			{
				DesignerAttribute designerAttribute = new DesignerAttribute(designer, baseDesigner);
				// When the helper found a default designer entry, its key is reused so that entry
				// is overwritten; otherwise the new attribute's TypeId becomes the key.
				if (defaultDesignerAttributeKey == null)
				{
					defaultDesignerAttributeKey = designerAttribute.TypeId;
				}
				attributes[defaultDesignerAttributeKey] = designerAttribute;
			}
		}

		/// <summary>
		/// Scans for a DesignerAttribute whose base type is designerBaseType. If its designer type
		/// resolves and derives from ComponentDesigner, the entry's key is returned with false, so
		/// the caller replaces it. If that type is unresolvable or not a ComponentDesigner, true is
		/// returned and the entry is kept. With no match the result is false and the key stays
		/// null.
		/// </summary>
		private bool _ComponentDeclaresNonDefaultDesigner(IComponent component, Type designerBaseType, IDictionary attributes, out object defaultDesignerAttributeKey)
		{
			defaultDesignerAttributeKey = null;
			foreach (DictionaryEntry entry in attributes)
			{
				object obj2 = entry.Value;
				if (obj2 is DesignerAttribute)
				{
					DesignerAttribute attribute = (DesignerAttribute)obj2;
					Type type = Type.GetType(attribute.DesignerBaseTypeName);
					if ((type != null) && (type == designerBaseType))
					{
						Type c = Type.GetType(attribute.DesignerTypeName);
						if ((c != null) && typeof(ComponentDesigner).IsAssignableFrom(c))
						{
							defaultDesignerAttributeKey = entry.Key;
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
