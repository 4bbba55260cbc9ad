/*
 * Wraps an existing ITypeDescriptorFilterService and forwards every call to it. In
 * FilterAttributes it also edits the attribute dictionary for two kinds of component. Pipeline
 * design-time objects get a DesignerAttribute for a type named in their metadata, with lookups
 * cached per component CLSID. Connection managers whose inner object is in this namespace get
 * their icon through a ConnectionManagerUI filter service reached by reflection.
 */
using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class TypeDescriptorFilterService : ITypeDescriptorFilterService
	{
		private ITypeDescriptorFilterService tdfs;
		private ITypeDescriptorFilterService tdfsCms;
		
		/// <summary>
		/// Maps a CLSID to its resolved designer type; failed lookups are stored as null so they
		/// are not retried.
		/// </summary>
		private Hashtable clsidTypeRepo = new Hashtable();

		public TypeDescriptorFilterService(ITypeDescriptorFilterService tdfs)
		{
			this.tdfs = tdfs;
		}

		internal ITypeDescriptorFilterService Original
		{
			get
			{
				return tdfs;
			}
		}

		#region Implementation of ITypeDescriptorFilterService
		
		public bool FilterAttributes(IComponent c, IDictionary a)
		{
			// The wrapped service always runs first. For the two handled kinds the method returns
			// true, telling the type descriptor the filtered attributes may be cached, instead of
			// returning the wrapped result.
			bool r = tdfs.FilterAttributes(c, a);
			
			if (c.GetType().Name == "PipelineDesignTimeObject")
			{
				UpdateDesigner((PipelineDesignTimeObject)c, a);
				return true;
			}
			else if (c is ConnectionManager)
			{
				UpdateDesigner((ConnectionManager)c, a);
				return true;
			}

			return r;
		}

		public bool FilterEvents(IComponent c, IDictionary a)
		{
			return tdfs.FilterEvents(c, a);
		}

		public bool FilterProperties(IComponent c, IDictionary a)
		{
			return tdfs.FilterProperties(c, a);
		}
		
		#endregion		

		private void UpdateDesigner(PipelineDesignTimeObject c, IDictionary a)
		{
			Type componentType = null;

			Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 cmp = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100)UtilsUI.GetProperty(c, "ComponentMetaDataInternal");

			string clsid = Utils.GetComponentClsid(cmp);

			// An empty CLSID skips both the lookup and the cache.
			if (clsidTypeRepo.Contains(clsid))
			{
				componentType = (Type)clsidTypeRepo[clsid];
			}
			else if (!string.IsNullOrEmpty(clsid))
			{
				try 
				{
						// The designer type comes from a custom property of the component. A
						// missing property or an unloadable type leaves componentType null.
						componentType = Type.GetType(cmp.CustomPropertyCollection["SSISPlusTypeFullName"].Value.ToString());
				}
				catch (Exception)
				{}
				finally
				{
					clsidTypeRepo[clsid] = componentType;
				}
			}

			if (componentType != null)
			{
				UpdateDesigner(c, a, componentType, typeof(IDesigner), false);
			}
		}

        private void UpdateDesigner(ConnectionManager c, IDictionary a)
        {
            Type t = c.InnerObject.GetType();

            if (t.Namespace != "WelreRio.SqlServer.SSIS")
            {
                return;
            }

            DtsConnectionAttribute x;

            if (tdfsCms == null)
            {
                // Built once and reused: the site's filter service is used if it is a
                // ConnectionManagerUI; otherwise one is constructed by reflection around the
                // wrapped service.
                ITypeDescriptorFilterService x1 = (ITypeDescriptorFilterService)c.Site.GetService(typeof(ITypeDescriptorFilterService));

                if (x1.GetType().Name != "ConnectionManagerUI")
                {
                    x1 = Activator.CreateInstance(typeof(ConnectionManagerUI).Assembly.GetType("Microsoft.DataTransformationServices.Design.ConnectionManagerUI"), new object[] { tdfs, true }) as ITypeDescriptorFilterService;
                }

                tdfsCms = x1;
            }

            // Takes the first DtsConnectionAttribute on the inner type; its IconResource names the
            // icon within Res.Connections.
            x = (DtsConnectionAttribute)t.GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0];

            try
            {
                // Calls the non-public ParseImage method; any exception it throws is discarded.
                tdfsCms.GetType().InvokeMember(
                "ParseImage",
                System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null,
                tdfsCms,
                new object[] {c, a,  typeof(Res.Connections), x.IconResource}
            );
            }
            catch { }
        }

		private void UpdateDesigner(IComponent component, IDictionary attributes, Type designer, Type baseType, bool overwrite)
		{
			object key = null;

			// Unless overwrite is set, an existing designer entry is kept when ReplaceDesigner
			// returns true. Otherwise the new DesignerAttribute is written under the key
			// ReplaceDesigner found, replacing that entry, or under its own TypeId.
			if (overwrite || !ReplaceDesigner(component, baseType, attributes, out key))
			{
				DesignerAttribute da = new DesignerAttribute(designer, baseType);

				if (key == null)
				{
					key = da.TypeId;
				}

				attributes[key] = da;
			}
		}

		/// <summary>
		/// Scans for a DesignerAttribute whose base type resolves to runtimeType. If its designer
		/// type resolves and derives from ComponentDesigner, returns false with that entry's key so
		/// the caller replaces it; otherwise returns true so the entry is kept. Returns false with
		/// a null key when no entry matches.
		/// </summary>
		private bool ReplaceDesigner(IComponent component, Type runtimeType, IDictionary attributes, out object key)
		{
			key = null;
			
			foreach (DictionaryEntry attr in attributes)
			{
				object attrObj = attr.Value;

				if (attrObj is DesignerAttribute)
				{
                    DesignerAttribute da = (DesignerAttribute)attrObj;
                    
                    Type designerBaseType = Type.GetType(da.DesignerBaseTypeName);

                    if (designerBaseType != null && designerBaseType == runtimeType)
					{
                        Type designerType = Type.GetType(da.DesignerTypeName);

                        if (designerType != null && typeof(ComponentDesigner).IsAssignableFrom(designerType))
                        {
                            key = attr.Key;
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
