namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    using Microsoft.DataTransformationServices;
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

	/// <summary>
	/// Wraps the designer's filter service and replaces the designer attribute of pipeline
	/// components that name their own designer.
	/// </summary>
	internal class TypeDescriptorFilterService : ITypeDescriptorFilterService
	{
	    private ITypeDescriptorFilterService m_original;
        private Hashtable m_cdt = new Hashtable();

        public TypeDescriptorFilterService(ITypeDescriptorFilterService original)
		{
		    // In SQL Server 2008, the DtsDesignTimeComponentWrapper gives us the
		    // PipelineComponentMetadata object, which is not supported by the publicly
		    // available Microsoft Designer assembly.  For our UIs, we need to extend
		    // the Microsoft Designer.  To do that, we need another private property from
		    // PipelineComponentMetadata -- we can do that with a custom type descriptor.
		    // PipelineComponentMetata does not let us set a unique PipelineComponentUI,
		    // so to do this we use the TypeDescriptorFilterService.
		    m_original = original;
		}

        #region ITypeDescriptorService interface

		public bool FilterAttributes(IComponent component, IDictionary attributes)
		{
		    bool result = m_original.FilterAttributes(component, attributes);

		    // The match is on the type name only; for these components true is returned whatever
		    // the wrapped service returned.
		    if( component.GetType().Name == "PipelineComponentMetadata")
        {
            FixupDesignerAttribute((PipelineDesignTimeObject)component, attributes);
            return true;
            }

        return result;
        }

        public bool FilterEvents(IComponent component, IDictionary events)
		{
			return m_original.FilterEvents(component, events);
		}

        public bool FilterProperties(IComponent component, IDictionary properties)
		{
			return m_original.FilterProperties(component, properties);
        }

        #endregion

        #region Implementation helpers

        private void FixupDesignerAttribute(
			PipelineDesignTimeObject metadata, 
            IDictionary attributes)
		{
            Type cdtType = null;
		    // The private DtsComponentMetadata property is read by reflection to reach the
		    // component's metadata.
		    IDTSComponentMetaData100 cmf = (IDTSComponentMetaData100) UtilsUI.GetProperty(metadata, "DtsComponentMetadata");
            string id = UtilsUI.GetComponentClsid(cmf);

		    // If we've seen this component before, return the cached component designer type.  This can
		    // save starting a new AppDomain and looking through the filesystem for matches (the code
		    // below) -- it's a significant performance hit.   That said, caching this value might become
		    // stale in a real world situation (upgrade to the component, for instance) but generally
		    // speaking this should not be a problem.
			if (m_cdt.Contains(id))
			{
                cdtType = (Type) m_cdt[id];
			}
			else
			{
                try
                {
                    // If the component has a custom property DtsComponentDesigner that provides a type this SSIS 2008
                    // component overload can use, 
                    cdtType = Type.GetType(cmf.CustomPropertyCollection["DtsComponentDesigner"].Value.ToString());
                }
                catch (Exception)
                {
                    // There was no known component UI for this style of component.  Use the base
                }

                m_cdt[id] = cdtType;
            }

            if ( cdtType != null )
            {
                AddDesignerAttribute( metadata, attributes, cdtType, typeof( IDesigner ),
                                     false );
            }
        }

        private void AddDesignerAttribute( IComponent component, IDictionary attributes, Type designer, Type baseDesigner,
                                   bool forceDesigner )
        {
            object forKey = null;

            // The designer is not replaced when the component already declares a designer other
            // than plain ComponentDesigner.
            if ( forceDesigner ||
                                            !( ComponentDeclaresNonDefaultDesigner( component, baseDesigner,
                                                              attributes, out forKey ) ) )
            {
                DesignerAttribute dAttr = new DesignerAttribute( designer, baseDesigner );
                // Reusing the key of an existing default designer attribute overwrites that entry
                // rather than adding a second one.
                if ( forKey == null )
                    forKey = dAttr.TypeId;

                attributes[ forKey ] = dAttr;
            }
        }

        private bool ComponentDeclaresNonDefaultDesigner( IComponent component, Type designerBaseType,
                                                          IDictionary attributes, out object defaultDesignerAttributeKey )
        {
            defaultDesignerAttributeKey = null;

            foreach ( DictionaryEntry de in attributes )
            {
                object val = de.Value;
                if ( !( val is DesignerAttribute ) )
                {
                    continue;
                }
                DesignerAttribute dAttr = (DesignerAttribute) val;
                Type baseType = Type.GetType( dAttr.DesignerBaseTypeName );
                // Only designer attributes with the same base designer type are considered.
                if ( baseType == null || baseType != designerBaseType )
                {
                    continue;
                }
                Type designerType = Type.GetType( dAttr.DesignerTypeName );
                if ( designerType == null || designerType != typeof( ComponentDesigner ) )
                {
                    // component already associated w/ non-trivial designer
                    return true;
                }
                // The first default ComponentDesigner match decides the result and supplies its
                // key for replacement.
                defaultDesignerAttributeKey = de.Key;
                return false;
            }

            return false;
        }

        #endregion
    }
}
