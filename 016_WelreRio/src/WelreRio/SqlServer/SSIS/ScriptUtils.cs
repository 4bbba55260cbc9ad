/*
 * Helpers for the script task: a flat text format for script parameters, and a modal error dialog.
 * Parameters are stored as key=value entries joined by Consts.PropertySeparator.
 * SerializeScriptParameters writes that form and DeserializeScriptParameters reads it back,
 * returning every value as a string.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
namespace WelreRio.SqlServer.SSIS
{
  public class ScriptUtils
  {
    internal static class Consts
    {
      public const string PropertySeparator = "$property$\n";
    }

    /// <summary>
    /// Splits on the separator, skips empty entries, and splits each entry at its first '=' only,
    /// so values may contain '='. For example, "a=1$property$\nb=x=y" gives a→"1" and b→"x=y". A
    /// repeated key keeps its last value, an entry without '=' makes keyAndValue[1] throw
    /// IndexOutOfRangeException, and empty input gives an empty table.
    /// </summary>
    public static Hashtable DeserializeScriptParameters(string serializedParameters)
    {
      Hashtable scriptParameters = new Hashtable();
      foreach (string entry in serializedParameters.Split(new string[1]
      {
        "$property$\n"
      }, StringSplitOptions.None))
      {
        if (!string.IsNullOrEmpty(entry))
        {
          string[] keyAndValue = entry.Split(new char[1]
          {
            '='
          }, 2);
          scriptParameters[(object) keyAndValue[0]] = (object) keyAndValue[1];
        }
      }
      return scriptParameters;
    }

    /// <summary>
    /// Writes entries in Hashtable enumeration order, with the separator only between entries. A
    /// null value becomes empty text, so {a:null} gives "a=". Keys containing '=' or the separator
    /// text are not read back unchanged.
    /// </summary>
    public static string SerializeScriptParameters(Hashtable parameters)
    {
      string text = string.Empty;
      foreach (DictionaryEntry parameter in parameters)
      {
        if (!string.IsNullOrEmpty(text))
          text += "$property$\n";
        string value = string.Empty;
        if (parameter.Value != null)
          value = parameter.Value.ToString();
        text = text + parameter.Key.ToString() + "=" + value;
      }
      return text;
    }

    /// <summary>
    /// Finds the dialog type by name through Utils.GetTypes, takes the first result and builds it
    /// with its public (Exception, string) constructor. isTask picks the task or destination form,
    /// customTitle replaces the caption, and ShowDialog blocks until the dialog closes.
    /// </summary>
    public static void ShowErrorForm(
      Exception e,
      string projectName,
      string customTitle = null,
      bool isTask = true)
    {
      Form form = (Form) Utils.GetTypes(isTask ? "ScriptTaskPlus.Dialogs.NewASPerformancePlusTaskFailForm" : "ScriptTaskPlus.Dialogs.NewASDestinationPerformancePlusTaskFailForm")[0].GetConstructor(BindingFlags.Instance | BindingFlags.Public, (Binder) null, new Type[2]
      {
        typeof (Exception),
        typeof (string)
      }, (ParameterModifier[]) null).Invoke(new object[2]
      {
        (object) e,
        (object) projectName
      });
      if (customTitle != null)
        form.Text = customTitle;
      form.ShowDialog();
    }
  }
}
