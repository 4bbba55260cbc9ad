/*
 * Supplies the SharePoint list's view display names as a fixed drop-down for a property grid, and
 * exposes the same lookup statically for the general page. The instance path resolves the pipeline
 * component from the grid context, reads the SharePointSource stored in a custom property, gets
 * the connections from the designer host and calls the static GetViews. The static method acquires
 * the component's first runtime connection, connects, asks for the views service and collects each
 * view's DisplayName attribute. Errors are shown to the user and whatever was collected is
 * returned, and the connection is closed in finally.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SharePoint;
using WelreRio.SharePoint.Views;

namespace WelreRio.SqlServer.SSIS
{
    sealed class SharePointViewsEditor : StringConverter
    {
        public SharePointViewsEditor()
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(GetViews(context));
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive, so the grid accepts only names from the returned list.
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Converts the entered value to the described property's underlying type, using the
            // given culture.
            return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
        }

        ArrayList GetViews(ITypeDescriptorContext context)
        {
            var values = new ArrayList();

            var waitCursor = new WaitCursor();

            try
            {
                var pipelineComponentNode = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
                var pipelineComponent = (IDTSComponentMetaData100)UtilsUI.GetProperty((IComponent)pipelineComponentNode.GetPropertyOwner(null), PerfMarkers.RuntimeComponentUsesDataTaskMeta);

                var sharePointSource = (SharePointSource)pipelineComponent.CustomPropertyCollection[SharePointSource.Consts.ParamComponent].Value;
                // Throwing before any connection attempt sends the missing-list case to the catch
                // below, which shows it and returns an empty list.
                if (String.IsNullOrEmpty(sharePointSource.List))
                {
                    throw new ApplicationException(Resources.Resources.SpSource.ListNotSpecified);
                }

                var runtimeConnection = pipelineComponent.RuntimeConnectionCollection[0];
                var connections = ((IDtsConnectionService)pipelineComponentNode.DesignerHost.GetService(typeof(IDtsConnectionService))).GetConnections();

                return GetViews(sharePointSource, pipelineComponent, connections);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                waitCursor.Dispose();
            }
            return values;           
        }

        public static ArrayList GetViews(SharePointSource component, IDTSComponentMetaData100 componentMetadata, Connections connections)
        {
            var values = new ArrayList();

            var waitCursor = new WaitCursor();
            IConnection connection = null;

            try
            {
                // Only the first runtime connection is used; the component's list name selects
                // whose views are read.
                var runtimeConnection = componentMetadata.RuntimeConnectionCollection[0];
                connection = (IConnection)connections[runtimeConnection.ConnectionManagerID].AcquireConnection(null);
                connection.Connect();

                var interfaceViews = (Views)connection.GetService(InterfaceType.Views);
                foreach (XmlElement view in interfaceViews.GetViewCollection(component.List).ChildNodes)
                {
                    // If reading fails partway, the names added so far are still returned after
                    // the error is shown.
                    values.Add(view.Attributes["DisplayName"].Value);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                // The connection is null if acquiring it failed, so there is nothing to close.
                if (connection != null)
                {
                    connection.Close();
                }
                waitCursor.Dispose();
            }
            return values;           
        }
    }
}
