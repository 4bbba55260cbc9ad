/*
 * Fills a property-grid drop-down with the external metadata column names of one output, for
 * properties marked with OutputExternalColumnAttribute. It works like OutputColumnEditor but reads
 * ExternalMetadataColumnCollection instead of the output columns. The static constructor registers
 * this editor and ListConverter on the attribute.
 */
using System;
using System.Collections;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;
using GenericResources.WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class OutputExternalColumnEditor : ListEditor
  {
    static OutputExternalColumnEditor()
    {
      OutputExternalColumnAttribute.TheEditor = new Type[] { typeof(OutputExternalColumnEditor), typeof(ListConverter) };
    }

    public OutputExternalColumnEditor()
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

        OutputExternalColumnAttribute att = (OutputExternalColumnAttribute)context.PropertyDescriptor.Attributes[typeof(OutputExternalColumnAttribute)];

        // Output 0 is used unless the attribute names a property, whose value on the owning object
        // is then used as the output name.
        IDTSOutput100 output = comp.ComponentMetaData.OutputCollection[(object)0];
        if (!string.IsNullOrEmpty(att.OutputProperty))
        {
          string property = (string)UtilsUI.GetPropertyDynamic(node.GetPropertyOwner(context.PropertyDescriptor), att.OutputProperty);
          output = comp.ComponentMetaData.OutputCollection[property];
        }

        foreach (IDTSExternalMetadataColumn100 outputExternalColumn in output.ExternalMetadataColumnCollection)
        {
          columns.Add(outputExternalColumn.Name);
        }
      }
      catch (Exception ex)
      {
        // On any failure, the error is shown and the names gathered so far, possibly none, are
        // returned.
        UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputExternalColumns, ex);
      }

      return columns.ToArray();
    }
  }
}
