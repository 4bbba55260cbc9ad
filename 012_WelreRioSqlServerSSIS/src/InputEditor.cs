/*
 * Supplies a drop-down of the names of every input on the selected component through the
 * TypeConverter standard-values mechanism. The list is exclusive, so free-typed values are not
 * offered. A failure is shown to the user and leaves the list empty.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

  internal class InputEditor : StringConverter
  {
    static InputEditor()
    {
      // The static constructor registers this converter on the attribute the first time the type
      // is used.
      Attributes.InputAttribute.TheEditor =
        new Type[] {typeof(InputEditor)};
    }

    public InputEditor()
    {
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      ArrayList LocalArrayList = new ArrayList();
      try
      {
        // The list is replaced only if _GetInputs succeeds, so any failure leaves the empty list.
        LocalArrayList = _GetInputs(context);
      }
      catch (Exception e)
      {
        UtilsUI.ShowException(new ApplicationException(Res.ScriptComponentPlus.FailedGetInputs, e));
      }
      return new TypeConverter.StandardValuesCollection(LocalArrayList);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      // Returning true limits the property to the listed input names.
      return true;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    private ArrayList _GetInputs(ITypeDescriptorContext context)
    {
      ArrayList LocalArrayList = new ArrayList();
      ISelectionNode LocalSelectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
      IComponentSelectionNode LocalComponentSelectionNode = LocalSelectionNode as IComponentSelectionNode;

      if (LocalComponentSelectionNode == null)
      {
        // GetStandardValues catches this and shows it.
        throw new ApplicationException(Res.Common.HostIsNotComponent);
      }

      IDTSInputCollection90 LocalInputCollection90 = LocalComponentSelectionNode.ComponentMetaData.InputCollection;
      foreach (IDTSInput90 LocalInput90 in LocalInputCollection90)
      {
        LocalArrayList.Add(LocalInput90.Name);
      }
      return LocalArrayList;
    }
  }
}
