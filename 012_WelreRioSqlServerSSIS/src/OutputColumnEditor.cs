/*
 * Lists the output column names of one output on the selected component. By default the first
 * output is used. If the attribute's OutputProperty is set, the sibling property it names supplies
 * the output name. Errors are shown to the user, and the names gathered so far are returned.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

  internal class OutputColumnEditor : ListEditor
  {
    static OutputColumnEditor()
    {
      // The static constructor sets the attribute's editor pair when this type is first used.
      Attributes.OutputColumnAttribute.TheEditor =
        new Type[] { typeof(OutputColumnEditor), typeof(ListConverter) };
    }

    public OutputColumnEditor()
    {
    }

    protected override object[] GetList(ITypeDescriptorContext context)
    {
      ArrayList LocalArrayList = new ArrayList();

      try
      {
        ISelectionNode LocalSelectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
        IComponentSelectionNode LocalComponentSelectionNode = LocalSelectionNode as IComponentSelectionNode;

        if (LocalComponentSelectionNode == null)
        {
          // This is thrown inside the try block, so the message below wraps it and an empty list
          // results.
          throw new ApplicationException(Res.Common.HostIsNotComponent);
        }

        Attributes.OutputColumnAttribute LocalAttribute = (Attributes.OutputColumnAttribute)context.PropertyDescriptor.Attributes[
          typeof(Attributes.OutputColumnAttribute)];

        IDTSOutput90 LocalOutput90 = LocalComponentSelectionNode.ComponentMetaData.OutputCollection[0];
        // Example: with OutputProperty "Target", the owner's "Target" value selects
        // OutputCollection by that name.
        if (!string.IsNullOrEmpty(LocalAttribute.OutputProperty))
        {
          string output = (string)UtilsUI.GetProperty(
            LocalSelectionNode.GetPropertyOwner(context.PropertyDescriptor), LocalAttribute.OutputProperty);
          LocalOutput90 = LocalComponentSelectionNode.ComponentMetaData.OutputCollection[output];
        }

        foreach (IDTSOutputColumn90 LocalOutputColumn90 in LocalOutput90.OutputColumnCollection)
        {
          LocalArrayList.Add(LocalOutputColumn90.Name);
        }
      }
      catch (Exception e)
      {
        // The column names read before the failure are still returned.
        UtilsUI.ShowException(new ApplicationException(Res.ScriptComponentPlus.FailedGetOutputColumns, e));
      }

      return LocalArrayList.ToArray();
    }
  }
}
