/*
 * Fills a property-grid drop-down with the column names of one component output, for properties
 * marked with OutputColumnAttribute. The static constructor registers this editor and
 * ListConverter on that attribute. GetList finds the component behind the grid selection, picks an
 * output and lists its column names.
 */
using System;
using System.Collections;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;
using GenericResources.WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class OutputColumnEditor : ListEditor
  {
    static OutputColumnEditor()
    {
      OutputColumnAttribute.TheEditor = new Type[] { typeof(OutputColumnEditor), typeof(ListConverter) };
    }

    public OutputColumnEditor()
    {
    }

    protected override object[] GetList(ITypeDescriptorContext context)
    {
      ArrayList columns = new ArrayList();

      try
      {
        ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
        IComponentSelectionNode comp = node as IComponentSelectionNode;
        if (comp == null)
        {
          throw new ApplicationException(Res.Common.HostIsNotComponent);
        }

        OutputColumnAttribute att = (OutputColumnAttribute)context.PropertyDescriptor.Attributes[typeof(OutputColumnAttribute)];

        // The first output is the default; when the attribute names a property, that property's
        // value on the owning object selects the output by name instead.
        IDTSOutput100 output = comp.ComponentMetaData.OutputCollection[(object)0];
        if (!string.IsNullOrEmpty(att.OutputProperty))
        {
          string property = (string)UtilsUI.GetPropertyDynamic(node.GetPropertyOwner(context.PropertyDescriptor), att.OutputProperty);
          output = comp.ComponentMetaData.OutputCollection[property];
        }

        foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
        {
          columns.Add(outputColumn.Name);
        }
      }
      catch (Exception ex)
      {
        // After showing the error, the method returns the names gathered so far, which may be
        // none.
        UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputColumns, ex);
      }

      return columns.ToArray();
    }
  }
}
