/*
 * Offers an exclusive drop-down of the output names on the selected component. Error outputs are
 * left out unless the property's OutputAttribute sets IncludeErrorOutput. Failures are shown to
 * the user and produce an empty list.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using Microsoft.SqlServer.Dts.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

  internal class OutputEditor : StringConverter
  {
    static OutputEditor()
    {
      // The static constructor registers this converter on OutputAttribute the first time the type
      // is used.
      Attributes.OutputAttribute.TheEditor =
        new Type[] { typeof(OutputEditor) };
    }

    public OutputEditor()
    {
    }

    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      ArrayList LocalArrayList = new ArrayList();
      try
      {
        // The list is replaced only if _GetOutputs completes, so a failure partway through yields
        // an empty list, not a partial one.
        LocalArrayList = _GetOutputs(context);
      }
      catch (Exception e)
      {
        UtilsUI.ShowException(new ApplicationException(Res.ScriptComponentPlus.FailedGetOutputs, e));
      }
      return new TypeConverter.StandardValuesCollection(LocalArrayList);
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      // Returning true restricts the property to the listed output names.
      return true;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    private ArrayList _GetOutputs(ITypeDescriptorContext context)
    {
      ArrayList LocalArrayList = new ArrayList();
      ISelectionNode LocalSelectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
      IComponentSelectionNode LocalComponentSelectionNode = LocalSelectionNode as IComponentSelectionNode;

      if (LocalComponentSelectionNode == null)
      {
        throw new ApplicationException(Res.Common.HostIsNotComponent);
      }

      // The property being edited has to carry OutputAttribute, because IncludeErrorOutput is read
      // from it.
      Attributes.OutputAttribute LocalAttribute = (Attributes.OutputAttribute)context.PropertyDescriptor.Attributes[
        typeof(Attributes.OutputAttribute)];

      IDTSOutputCollection90 LocalOutputCollection90 = LocalComponentSelectionNode.ComponentMetaData.OutputCollection;
      foreach (IDTSOutput90 LocalOutput90 in LocalOutputCollection90)
      {
        // Example: with outputs "Main" and an error output "Err", this yields ["Main"] when
        // IncludeErrorOutput is false, and ["Main", "Err"] when it is true.
        if (LocalAttribute.IncludeErrorOutput || !LocalOutput90.IsErrorOut)
        {
          LocalArrayList.Add(LocalOutput90.Name);
        }
      }
      return LocalArrayList;
    }
  }
}
