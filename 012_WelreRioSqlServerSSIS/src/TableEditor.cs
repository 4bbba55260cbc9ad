/*
 * Lists table names that the pipeline component itself supplies. _GetTables goes from the selected
 * node to the component's metadata and takes the component object stored in its "ComponentObject"
 * custom property. It then finds the connection manager behind the first runtime connection and
 * calls the component's non-public GetTables method with it. ConvertFrom turns the picked entry
 * into the property's own type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Reflection;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    class TableEditor : TypeConverter
    {
        public TableEditor()
            : base()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Any source type is accepted; a value that cannot become the property's type fails
            // later in ConvertFrom.
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Convert.ChangeType turns the picked value into the property's underlying type, e.g.
            // the text "5" becomes the integer 5 for an Int32 property, and throws when no
            // conversion exists.
            return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_GetTables(context));
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        private object[] _GetTables(ITypeDescriptorContext context)
        {
            ArrayList list = new ArrayList();

            WaitCursor waitCursor = new WaitCursor();

            try
            {
                // Get the selection object
                UtilsEditor.PipelineComponentNode selectionNode = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);

                // Get the property owner
                IComponent propertyOwner = (IComponent)selectionNode.GetPropertyOwner(null);
                IDTSComponentMetaData90 metaData = (IDTSComponentMetaData90)UtilsUI.GetProperty(propertyOwner, "DtsComponentMetadata");
                PipelineComponent component = (PipelineComponent)metaData.CustomPropertyCollection["ComponentObject"].Value;

                // Only the first runtime connection is used; a component without one throws here,
                // and the outer catch shows the error.
                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection90 runtimeConnection = component.ComponentMetaData.RuntimeConnectionCollection[0];

                IDtsConnectionService ConnectionService = (IDtsConnectionService)selectionNode.DesignerHost.GetService(typeof(IDtsConnectionService));
                Connections connections = ConnectionService.GetConnections();
                ConnectionManager creator = connections[runtimeConnection.ConnectionManagerID];
                try
                {
                    // GetTables must be a non-public instance method of the component that takes
                    // the connection manager and returns an ArrayList.
                    list = (ArrayList)component.GetType().InvokeMember("GetTables",
                                                                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                                                                        null,
                                                                        component,
                                                                        new object[] { creator });
                }
                catch(Exception ex)
                {
                    // The exception from InvokeMember wraps the method's own error, which is
                    // rethrown so the outer handler shows it.
                    throw ex.InnerException;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user, and an empty array is returned because list is
                // replaced only on success.
                UtilsUI.ShowException(ex);
            }
            finally
            {
                waitCursor.Dispose();
            }

            return list.ToArray();
        }

    }
}
