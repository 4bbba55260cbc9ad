/*
 * Lists the external metadata column names of one input on the selected component. The input is
 * the first one, or the input whose name is stored in the sibling property named by the
 * attribute's InputProperty. Any error is shown to the user, and the names gathered so far are
 * returned.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

  internal class InputExternalColumnEditor : ListEditor
  {
    static InputExternalColumnEditor()
    {
      // The static constructor pairs this editor with ListConverter on the attribute when the type
      // is first used.
      Attributes.InputExternalColumnAttribute.TheEditor =
        new Type[] { typeof(InputExternalColumnEditor), typeof(ListConverter) };
    }

    public InputExternalColumnEditor()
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
          // This is thrown inside the try block, so it ends up in the message shown below.
          throw new ApplicationException(Res.Common.HostIsNotComponent);
        }

        Attributes.InputExternalColumnAttribute LocalAttribute = (Attributes.InputExternalColumnAttribute)context.PropertyDescriptor.Attributes[
          typeof(Attributes.InputExternalColumnAttribute)];

        IDTSInput90 LocalInput90 = LocalComponentSelectionNode.ComponentMetaData.InputCollection[0];
        // Example: with InputProperty "In", the owner's "In" value picks the input by name. With
        // an empty InputProperty, InputCollection[0] is kept.
        if (!string.IsNullOrEmpty(LocalAttribute.InputProperty))
        {
          string input = (string)UtilsUI.GetProperty(
            LocalSelectionNode.GetPropertyOwner(context.PropertyDescriptor), LocalAttribute.InputProperty);
          LocalInput90 = LocalComponentSelectionNode.ComponentMetaData.InputCollection[input];
        }

        // External metadata columns can differ from the input columns, so this list is not the
        // same as the one the input column editor returns.
        foreach (IDTSExternalMetadataColumn90 LocalExternalMetadataColumn90 in
          LocalInput90.ExternalMetadataColumnCollection)
        {
          LocalArrayList.Add(LocalExternalMetadataColumn90.Name);
        }
      }
      catch (Exception e)
      {
        UtilsUI.ShowException(new ApplicationException(Res.ScriptComponentPlus.FailedGetInputExternalColumns, e));
      }

      return LocalArrayList.ToArray();
    }
  }
}
