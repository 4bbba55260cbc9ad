/*
 * Resolves which object a property editor should work on, given a type descriptor context from the
 * designer. GetSpecializedObject unwraps a localizable descriptor's selection, or wraps a pipeline
 * component in PipelineComponentNode, which finds the designer host and, through the component's
 * designer, its TaskHost.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.SqlServer.Dts.Runtime;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    internal static class UtilsEditor
    {
        public static object GetSpecializedObject(ITypeDescriptorContext context)
        {
            DTSLocalizableTypeDescriptor instance = context.Instance as DTSLocalizableTypeDescriptor;
            if (instance != null)
            {
                return instance.SelectedObject;
            }
            // Any exception from the Component lookup, the cast or the node constructor is
            // swallowed, so control falls through to the type check below.
            try
            {
                IComponent component = (IComponent) Utils.GetProperty(context.Instance, "Component");
                return new PipelineComponentNode(context, component);
            }
            catch
            {
            }
            if (context.Instance is Microsoft.DataTransformationServices.PipelineDesignTimeObject)
            {
                return new PipelineComponentNode(context, (IComponent) context.Instance);
            }
            // Fallback when no earlier branch applies: the context instance is returned unchanged.
            return context.Instance;
        }

        public sealed class PipelineComponentNode : ISelectionNode
        {
            private IComponent component;
            private TaskHost host;
            private IDesignerHost idh;

            public PipelineComponentNode(ITypeDescriptorContext context, IComponent component)
            {
                this.component = component;
                this.idh = context.Container as IDesignerHost;
                // The designer host comes from the context's container when it is one, otherwise
                // from the service lookup.
                if (this.idh == null)
                {
                    this.idh = (IDesignerHost) context.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
                }
                Microsoft.DataTransformationServices.Design.DtsComponentDesigner designer = (Microsoft.DataTransformationServices.Design.DtsComponentDesigner) this.idh.GetDesigner(this.component);
                // The host is read from the designer by property name, and the cast fails if that
                // value is not a TaskHost.
                this.host = (TaskHost) UtilsUI.GetProperty(designer, "Host");
            }

            /// <summary>
            /// Every property descriptor resolves to the wrapped component, whichever property is
            /// asked for.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor propertyDescriptor)
            {
                return this.component;
            }

            public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
            {
                get
                {
                    return this.host;
                }
            }

            public System.ComponentModel.Design.IDesignerHost DesignerHost
            {
                get
                {
                    return this.idh;
                }
            }
        }
    }
}
