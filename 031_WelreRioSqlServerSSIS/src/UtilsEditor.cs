/*
 * Turns a property editor's context into the object the editor should work on.
 * GetSpecializedObject unwraps a localizable type descriptor's selected object, or wraps a
 * pipeline component in a PipelineComponentNode, which finds the designer host and reads the task
 * host from the component's designer.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    static class UtilsEditor
    {
        public static object GetSpecializedObject(ITypeDescriptorContext context)
        {
            DTSLocalizableTypeDescriptor tdo = context.Instance as DTSLocalizableTypeDescriptor;
            if (tdo != null)
                return tdo.SelectedObject;
            else
            {
                // Any failure in this lookup or cast is swallowed, so the checks below still run.
                try
                {//lookup component
                    var component = Utils.GetProperty(context.Instance, i.S.A.ha(-1439870397));
                    return new PipelineComponentNode(context, (IComponent)component);
                }
                catch
                { }
                // Reached only when the lookup failed; a pipeline design-time object is then
                // wrapped as the component itself.
                if (context.Instance is Microsoft.DataTransformationServices.PipelineDesignTimeObject)
                    return new PipelineComponentNode(context, (IComponent)context.Instance);
                return context.Instance;
            }
        }

        public sealed class PipelineComponentNode : ISelectionNode
        {
            private IComponent m_pc;
            private TaskHost th;
            private IDesignerHost m_dh;
            public PipelineComponentNode(ITypeDescriptorContext context, IComponent pc)
            {
                this.m_pc = pc;
                m_dh = context.Container as IDesignerHost;
                // Falls back to the context's services when the container is not a designer host.
                if (m_dh == null)
                    m_dh = (IDesignerHost)context.GetService(typeof(IDesignerHost));
                var designer = (Microsoft.DataTransformationServices.Design.DtsComponentDesigner)m_dh.GetDesigner(m_pc);
                th = (Microsoft.SqlServer.Dts.Runtime.TaskHost)UtilsUI.GetProperty(designer, i.S.A.ha(-1439870352));
            }
            public TaskHost Host { get => th; }
            /// <summary>
            /// Every descriptor resolves to the wrapped component.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return m_pc;
            }
            public IDesignerHost DesignerHost { get => m_dh; }
        }
    }
}
