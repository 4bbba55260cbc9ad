/*
 * Helpers for component designers that read and write a data flow component's custom properties by
 * name, and hide or show properties in the designer's property window. Visibility is kept per
 * property name in CustomAttributes as a list holding at most one BrowsableAttribute.No.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.ComponentModel;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
  internal class BaseComponentDesigner : DtsComponentDesigner
  {
    protected void SetProperty(IDTSComponentMetaData90 componentMetadata, string propertyName, object value)
    {
      IDTSCustomProperty90 property = PipelineUtils.GetCustomProperty(componentMetadata.CustomPropertyCollection, propertyName);
      property.Value = value;
    }

    protected object GetProperty(IDTSComponentMetaData90 componentMetadata, string propertyName)
    {
      object value = null;
      IDTSCustomProperty90 property = PipelineUtils.GetCustomProperty(componentMetadata.CustomPropertyCollection, propertyName);
      if (property != null)
      {
        value = property.Value;
      }
      return value;
    }

    /// <summary>
    /// A missing property and a property whose value is null both yield defaultValue.
    /// </summary>
    protected object GetProperty(IDTSComponentMetaData90 componentMetadata, string propertyName, object defaultValue)
    {
      object value = GetProperty(componentMetadata, propertyName);
      if (value == null)
        value = defaultValue;
      return value;
    }

    protected void ShowProperty(string propertyName, bool show)
    {
      if (CustomAttributes[propertyName] == null)
        CustomAttributes[propertyName] = new ArrayList();

      ArrayList arr = (ArrayList)CustomAttributes[propertyName];

      // Checking the index first makes repeated calls idempotent: hiding twice adds the attribute
      // once, and showing a property that is already visible changes nothing.
      int index = arr.IndexOf(BrowsableAttribute.No);
      if (show)
      {
        if (index != -1)
          arr.RemoveAt(index);
      }
      else
      {
        if (index == -1)
          arr.Add(BrowsableAttribute.No);
      }
    }
  }
}
