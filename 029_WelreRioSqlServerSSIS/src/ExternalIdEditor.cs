/*
 * Property-grid converter that offers a fixed drop-down of the external fields reported by the
 * destination component. StandardValues finds the component metadata behind the edited property
 * and acquires its connections. It then asks the SforceDestination for its fields and releases the
 * connections again. Any failure is shown to the user and leaves the list null.
 */
using System;
using System.Globalization;

using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class ExternalIdEditor : TypeConverter
  {
    public ExternalIdEditor() : base ()
    {
    }

    /// <summary>
    /// Every source type is accepted. Conversion failures come from ChangeType in ConvertFrom.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context , System.Type sourceType)
    {
      return true;
    }

    public override object ConvertFrom(ITypeDescriptorContext context , CultureInfo info , object value)
    {
      // Converts to the edited property's own type, so for example the string "5" becomes 5 for an
      // int property, using the given culture.
      return System.Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, info);
    }

    public override StandardValuesCollection
    GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(StandardValues(context));
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    private object[] StandardValues(ITypeDescriptorContext context)
    {
      object[] externalFields = null;
      var waitCursor = new Microsoft.DataWarehouse.Controls.WaitCursor();
      try
      {
        var pipelineComponentNode = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
        var metaData = (IDTSComponentMetaData100)UtilsUI.GetProperty(pipelineComponentNode.GetPropertyOwner(null), "ComponentMetaData");
        SforceDestination sforceDestination = (SforceDestination)metaData.CustomPropertyCollection[ComponentHelper.Consts.ComponentObject].Value;
        // The exception lands in the catch below, so the message is shown and no list is returned.
        if (string.IsNullOrEmpty(sforceDestination.Object))
          throw new Exception(Res.SforceDestination.ObjectNotSpecified);

        // The discard only evaluates the indexer, so a component with no runtime connection fails
        // here, before any connection is acquired.
        _ = sforceDestination.ComponentMetaData.RuntimeConnectionCollection[0];

        Connections connections = ((Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)((Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionBaseService)pipelineComponentNode.DesignerHost.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)))).GetConnections();
        // Tells ReleaseConnections whether the destination's own acquire succeeded.
        var destinationAcquired = false;
        UtilsUI.AcquireConnections(metaData, connections);
        try
        {
          sforceDestination.AcquireConnections(null);
          destinationAcquired = true;
          externalFields = sforceDestination.GetExternalFields();
        }
        finally
        {
          UtilsUI.ReleaseConnections(destinationAcquired, metaData);
        }
      }
      catch (Exception ex)
      {
        UtilsUI.ShowException(ex);
      }
      finally
      {
        // The wait cursor is disposed on every path, including failures.
        waitCursor.Dispose();
      }
      return externalFields;
    }
  }
}
