/*
 * Resolves the object behind a property-grid context into something the list editor can query.
 * GetSpecializedObject tries these cases in order: the selected object of a localizable type
 * descriptor, a PipelineComponentNode around the instance's BrowsableObject, a
 * PipelineComponentNode around a pipeline design-time object, and finally the instance itself.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace WelreRio.SqlServer.SSIS
{
  internal static class UtilsEditor
  {
    public static object GetSpecializedObject(ITypeDescriptorContext context)
    {
      // Are we dealing with a component ?
      Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor td1 = context.Instance as Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor;
      if (td1 != null)
        // This is the case of editing _NotManagedProperties from dialog (not grid)
        return td1.SelectedObject;


      // Any failure while reading BrowsableObject or building the node, such as a missing property
      // or a failed cast, is swallowed and the next case is tried.
      try {
        // In 2008 pipeline component nodes always understand the BrowsableObject
        // property, pointing to the wrapped metadata or manged component.
        object bo = Utils.GetProperty(context.Instance, "BrowsableObject");

        return new PipelineComponentNode(context, (IComponent)bo);
      }
      catch {}

      Microsoft.DataTransformationServices.PipelineDesignTimeObject td2 = context.Instance as Microsoft.DataTransformationServices.PipelineDesignTimeObject;
      if (td2 != null)
        return new PipelineComponentNode(context, (IComponent)context.Instance);

      return context.Instance;
    }

    /// <summary>
    /// Wraps a pipeline component so that GetPropertyOwner returns that component for every
    /// property, ignoring the descriptor passed in.
    /// </summary>
    public class PipelineComponentNode : ISelectionNode
    {
      private IComponent m_component;
      private Microsoft.SqlServer.Dts.Runtime.TaskHost m_host;
      private IDesignerHost m_designerHost;

      public PipelineComponentNode(ITypeDescriptorContext context, IComponent component)
      {
        m_component = component;
        // The designer host comes from the context's container, or from its services when the
        // container is null; the component's designer then supplies the PipelineTask task host
        // exposed as Host.
        m_designerHost = (IDesignerHost)context.Container;
        if (m_designerHost == null)
          m_designerHost = (IDesignerHost)context.GetService(typeof(IDesignerHost));

        Microsoft.DataTransformationServices.Design.DtsComponentDesigner designer = 
          (Microsoft.DataTransformationServices.Design.DtsComponentDesigner)m_designerHost.GetDesigner(m_component);
        
        m_host = (Microsoft.SqlServer.Dts.Runtime.TaskHost)UtilsUI.GetProperty(designer, "PipelineTask");
      }

      public Microsoft.SqlServer.Dts.Runtime.TaskHost Host
      {
        get { return m_host ; }
      }

      #region ISelectionNode Members

      public object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
      {
        return m_component;
      }

      public IDesignerHost DesignerHost {
        get {
          return m_designerHost;
        }
      }

      #endregion
    }
  }
}
