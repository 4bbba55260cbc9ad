/*
 * Lists the names of the virtual input columns for one input on the selected component. These are
 * the columns that upstream components make available to the input, whether selected or not. The
 * input is the first one unless the attribute's InputProperty names a sibling property holding an
 * input name.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

  internal class InputVirtualColumnEditor : ListEditor
  {
    static InputVirtualColumnEditor()
    {
      // The static constructor registers this editor and ListConverter on the attribute once, when
      // the type is first used.
      Attributes.InputVirtualColumnAttribute.TheEditor =
        new Type[] { typeof(InputVirtualColumnEditor), typeof(ListConverter) };
    }

    public InputVirtualColumnEditor()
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
          // If the host is not a component, this is caught below and the list comes back empty.
          throw new ApplicationException(Res.Common.HostIsNotComponent);
        }

        Attributes.InputVirtualColumnAttribute LocalAttribute = (Attributes.InputVirtualColumnAttribute)context.PropertyDescriptor.Attributes[
          typeof(Attributes.InputVirtualColumnAttribute)];

        IDTSInput90 LocalInput90 = LocalComponentSelectionNode.ComponentMetaData.InputCollection[0];
        // An empty or null InputProperty keeps the first input.
        if (!string.IsNullOrEmpty(LocalAttribute.InputProperty))
        {
          string input = (string)UtilsUI.GetProperty(
            LocalSelectionNode.GetPropertyOwner(context.PropertyDescriptor), LocalAttribute.InputProperty);
          LocalInput90 = LocalComponentSelectionNode.ComponentMetaData.InputCollection[input];
        }

        // The virtual input is built from the input's upstream path, so it can list columns that
        // the input has not selected.
        IDTSVirtualInput90 LocalVirtualInput90 = LocalInput90.GetVirtualInput();
        foreach (IDTSVirtualInputColumn90 LocalVirtualInputColumn90 in
          LocalVirtualInput90.VirtualInputColumnCollection)
        {
          LocalArrayList.Add(LocalVirtualInputColumn90.Name);
        }
      }
      catch (Exception e)
      {
        // The error is shown to the user instead of being rethrown, and the partial list is
        // returned.
        UtilsUI.ShowException(new ApplicationException(Res.ScriptComponentPlus.FailedGetInputVirtualColumns, e));
      }

      return LocalArrayList.ToArray();
    }
  }
}
