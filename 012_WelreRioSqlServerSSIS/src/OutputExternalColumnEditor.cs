/*
 * Lists the external metadata column names of one output on the selected component. The first
 * output is used unless the attribute's OutputProperty names a sibling property that holds an
 * output name. Errors are shown to the user, and the names collected until then are returned.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

  internal class OutputExternalColumnEditor : ListEditor
  {
    static OutputExternalColumnEditor()
    {
      // The static constructor pairs this editor with ListConverter on the attribute when the type
      // is first used.
      Attributes.OutputExternalColumnAttribute.TheEditor =
        new Type[] { typeof(OutputExternalColumnEditor), typeof(ListConverter) };
    }

    public OutputExternalColumnEditor()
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
          // This is caught in the same method, shown to the user, and turns into an empty list.
          throw new ApplicationException(Res.Common.HostIsNotComponent);
        }

        Attributes.OutputExternalColumnAttribute LocalAttribute = (Attributes.OutputExternalColumnAttribute)context.PropertyDescriptor.Attributes[
          typeof(Attributes.OutputExternalColumnAttribute)];

        IDTSOutput90 LocalOutput90 = LocalComponentSelectionNode.ComponentMetaData.OutputCollection[0];
        // An empty OutputProperty keeps OutputCollection[0]. Otherwise the owner's property value
        // chooses the output by name.
        if (!string.IsNullOrEmpty(LocalAttribute.OutputProperty))
        {
          string output = (string)UtilsUI.GetProperty(
            LocalSelectionNode.GetPropertyOwner(context.PropertyDescriptor), LocalAttribute.OutputProperty);
          LocalOutput90 = LocalComponentSelectionNode.ComponentMetaData.OutputCollection[output];
        }

        // These are the output's external metadata columns, which are kept apart from its output
        // columns.
        foreach (IDTSExternalMetadataColumn90 LocalExternalMetadataColumn90 in
          LocalOutput90.ExternalMetadataColumnCollection)
        {
          LocalArrayList.Add(LocalExternalMetadataColumn90.Name);
        }
      }
      catch (Exception e)
      {
        // Whatever was added before the exception is still returned.
        UtilsUI.ShowException(new ApplicationException(Res.ScriptComponentPlus.FailedGetOutputExternalColumns, e));
      }

      return LocalArrayList.ToArray();
    }
  }
}
