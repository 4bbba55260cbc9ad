/*
 * Gives a string property a drop-down list of the component's output names, for properties marked
 * with OutputAttribute; the static constructor points that attribute at this converter.
 * GetStandardValues builds the list through GetOutputs and, after showing any error, falls back to
 * an empty list.
 */
using System;
using System.Collections;
using System.ComponentModel;

using WelreRio.SqlServer.SSIS.Attributes;
using GenericResources.WelreRio.SqlServer.SSIS;

using IWin32Window = System.Windows.Forms.IWin32Window;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class OutputEditor : System.ComponentModel.StringConverter
  {
    static OutputEditor()
    {
      OutputAttribute.TheEditor = new Type[] { typeof(OutputEditor) };
    }

    public OutputEditor()
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      ArrayList outputs = new ArrayList();

      try
      {
        outputs = GetOutputs(context);
      }
      catch (Exception se)
      {
        UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputs, se);
      }

      return new StandardValuesCollection(outputs);
    }

    /// <summary>
    /// Exclusive standard values mean only names from the list are accepted, not free text.
    /// </summary>
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    /// <summary>
    /// Throws when the selected object is not a component; GetStandardValues catches this and shows
    /// it.
    /// </summary>
    private ArrayList GetOutputs(ITypeDescriptorContext context)
    {
      ArrayList outputArray = new ArrayList();

      ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
      IComponentSelectionNode comp = node as IComponentSelectionNode;
      if (comp == null)
      {
        throw new ApplicationException(Res.Common.HostIsNotComponent);
      }

      OutputAttribute att = (OutputAttribute)context.PropertyDescriptor.Attributes[typeof(OutputAttribute)];

      foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output in comp.ComponentMetaData.OutputCollection)
      {
        // Error outputs are listed only when the attribute's IncludeErrorOutput is set.
        if (att.IncludeErrorOutput || !output.IsErrorOut)
        {
          outputArray.Add(output.Name);
        }
      }

      return outputArray;
    }
  }
}
