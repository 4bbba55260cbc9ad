/*
 * Component designer for the Teradata destination that keeps a cached copy of the component's
 * OperatorType property. Initialize marks that property so a change refreshes the whole property
 * grid and reads its first value. Both the component-changed handler and the property pre-filter
 * re-read the value before the grid rebuilds.
 */
namespace WelreRio.SqlServer.SSIS
{
  using System.Collections;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using Microsoft.SqlServer.Dts.Pipeline.Design;

  internal sealed class TeradataDestinationDesigner : BaseComponentDesigner
  {
    private TeradataDestination.OperatorTypes _operatorType;

    public TeradataDestinationDesigner()
    {
    }

    protected override void Initialize(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 dtsObject)
    {
      base.Initialize(dtsObject);

      //
      //-- Need to set the property attribute
      //
      ArrayList attrList = new ArrayList(1);
      // RefreshProperties.All makes the property grid re-query every property after OperatorType
      // changes, so PreFilterProperties runs again with the new value.
      attrList.Add(RefreshPropertiesAttribute.All);
      CustomAttributes["OperatorType"] = attrList;

      // GetProperty returns object, so the cast throws if the stored value is not an OperatorTypes
      // value.
      _operatorType = (TeradataDestination.OperatorTypes)GetProperty(dtsObject, "OperatorType");
    }

    protected override void OnComponentChanged(object sender, ComponentChangedEventArgs args)
    {
      base.OnComponentChanged(sender, args);
      // Change notifications from other components are ignored; only this designer's own component
      // refreshes the cached value.
      if (args.Component == Component)
      {
        TeradataDestination.OperatorTypes operatorType = (TeradataDestination.OperatorTypes)GetProperty(DtsComponentObject, "OperatorType");
        if (operatorType != _operatorType)
        {
          _operatorType = operatorType;
        }
      }
    }

    protected override void PreFilterProperties(IDictionary properties)
    {
      // The value is re-read here because the grid can rebuild its property list without a
      // component-changed event.
      TeradataDestination.OperatorTypes operatorType = (TeradataDestination.OperatorTypes)GetProperty(DtsComponentObject, "OperatorType");
      if (operatorType != _operatorType)
      {
        _operatorType = operatorType;
      }


      ShowProperties();

      base.PreFilterProperties(properties);
    }

    protected void ShowProperties()
    {
    }
  }
}
