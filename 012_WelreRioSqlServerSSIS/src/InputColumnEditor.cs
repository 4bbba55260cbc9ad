/*
 * Fills a list editor with the names of the input columns of one input on the selected component.
 * The attribute's InputProperty names a sibling property that holds the input's name. When
 * InputProperty is empty, the first input is used.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

  internal class InputColumnEditor : ListEditor
  {
    /// <summary>
    /// A static constructor runs once, before the type is first used. The attribute's editor types
    /// stay unset until then.
    /// </summary>
    static InputColumnEditor()
    {
      Attributes.InputColumnAttribute.TheEditor =
        new Type[] { typeof(InputColumnEditor), typeof(ListConverter) };
    }

    public InputColumnEditor()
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
          // This is caught in the same method, so the user sees the error and gets an empty list.
          throw new ApplicationException(Res.Common.HostIsNotComponent);
        }

        Attributes.InputColumnAttribute LocalAttribute = (Attributes.InputColumnAttribute)context.PropertyDescriptor.Attributes[
          typeof(Attributes.InputColumnAttribute)];

        IDTSInput90 LocalInput90 = LocalComponentSelectionNode.ComponentMetaData.InputCollection[0];
        // Example: if InputProperty is "Source", the value of the property "Source" on the same
        // owner selects the input by name.
        if (!string.IsNullOrEmpty(LocalAttribute.InputProperty))
        {
          string input = (string)UtilsUI.GetProperty(
            LocalSelectionNode.GetPropertyOwner(context.PropertyDescriptor), LocalAttribute.InputProperty);
          LocalInput90 = LocalComponentSelectionNode.ComponentMetaData.InputCollection[input];
        }

        foreach (IDTSInputColumn90 LocalInputColumn90 in LocalInput90.InputColumnCollection)
        {
          LocalArrayList.Add(LocalInputColumn90.Name);
        }
      }
      catch (Exception e)
      {
        // The names collected before the failure are still returned.
        UtilsUI.ShowException(new ApplicationException(Res.ScriptComponentPlus.FailedGetInputColumns, e));
      }

      return LocalArrayList.ToArray();
    }
  }
}
