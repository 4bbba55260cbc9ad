namespace WelreRio.SqlServer.SSIS
{
    using System.ComponentModel;
    using System.ComponentModel.Design;

    using Microsoft.DataTransformationServices;
    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using Microsoft.DataWarehouse.VsIntegration.Designer;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

    internal static class UtilsEditor
    {
        // A wrapper over a pipeline component, used as the owner of its
        // properties when they are edited from the property grid.
        public class PipelineComponentNode : ISelectionNode
        {
            private IComponent m_component;
            TaskHost m_host;
            private IDesignerHost m_designerHost;

            // Context comes directly from a TypeConverter as it is invoked from property grid.
            public PipelineComponentNode(ITypeDescriptorContext context, IComponent component)
            {
                m_component = component;

                // Falls back to the context service when the container is not itself a designer
                // host.
                m_designerHost = context.Container as IDesignerHost;
                if (m_designerHost == null)
                    m_designerHost = (IDesignerHost) context.GetService(typeof (IDesignerHost));

                // If you have a component, you're definitely in the pipeline.
                var dtscd = (DtsComponentDesigner)m_designerHost.GetDesigner(m_component);
                // The pipeline task host is read from the component designer's private
                // PipelineTask property.
                m_host = (TaskHost)UtilsUI.GetProperty(dtscd, "PipelineTask");
            }

            // Returns the owner of the property, which is the component itself.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return m_component;
            }

            // Get the edited task from which one can get everything.
            public TaskHost Host
			{
				get
				{
					return m_host;
				}
			}

            public IDesignerHost DesignerHost
            {
                get { return m_designerHost; }
            }
        }

        /// <summary>
        /// Unwraps the property-grid instance so that pipeline components become
        /// PipelineComponentNode objects; other instances are returned as they are.
        /// </summary>
        public static object GetSpecializedObject(ITypeDescriptorContext context)
        {
            if (context.Instance is DTSLocalizableTypeDescriptor)
            {
                return (context.Instance as DTSLocalizableTypeDescriptor).SelectedObject;
            }

            if (context.Instance is NamedCustomTypeDescriptor)
            {
                var wrapper = context.Instance as NamedCustomTypeDescriptor;
                return new PipelineComponentNode(context, (IComponent) wrapper.BrowsableObject);
            }

            if (context.Instance is PipelineDesignTimeObject)
            {
                return new PipelineComponentNode(context, (IComponent) context.Instance);
            }

            return context.Instance;
        }
    }
}
