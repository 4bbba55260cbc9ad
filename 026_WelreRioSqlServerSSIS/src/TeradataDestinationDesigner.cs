#if ! GAC_WelreRio_SSISPlus_UI_2008
using System.ComponentModel.Design;
using System.Collections;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Design;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
#endif

namespace WelreRio.SqlServer.SSIS
{
  internal class TeradataDestinationDesigner : BaseComponentDesigner
  {
    TeradataDestination.OperatorTypes m_operType;

    protected override void Initialize(
      IDTSComponentMetaData100 dtsComponentObject)
    {
      base.Initialize(dtsComponentObject);

      ArrayList attributes = new ArrayList(1);
      attributes.Add(
        RefreshPropertiesAttribute.All);

      base.CustomAttributes["OperatorType"] =
        attributes;

      m_operType = (TeradataDestination.OperatorTypes)
        GetProperty(dtsComponentObject, "OperatorType");
    }

    protected override void OnComponentChanged(
      object sender,
      System.ComponentModel.Design.ComponentChangedEventArgs e)
    {
      base.OnComponentChanged(
        sender, e);

      if (e.Component == this.Component)
      {
        TeradataDestination.OperatorTypes newValue =
          (TeradataDestination.OperatorTypes)
          GetProperty(this.DtsComponentObject, "OperatorType");

        if (newValue != m_operType)
        {
          m_operType = newValue;
        }
      }
    }

    protected override void PreFilterProperties(IDictionary properties)
    {
      TeradataDestination.OperatorTypes newValue =
        (TeradataDestination.OperatorTypes)
        GetProperty(this.DtsComponentObject, "OperatorType");

      if (newValue != m_operType)
      {
        m_operType = newValue;
      }

      ShowProperies();

      base.PreFilterProperties(properties);
    }

    protected virtual void ShowProperies()
    {
      ShowProperty("AppendErrorTable",
        m_operType == TeradataDestination.OperatorTypes.Update);
    }
  }
}
