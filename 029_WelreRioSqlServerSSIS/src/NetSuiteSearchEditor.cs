/*
 * Provides a modal property editor that lets a user edit a component's search definition, which is
 * stored as an XML string. EditValue turns the current string back into an object with
 * Connection.DeserializeObject. It then finds the connection manager behind the component's first
 * runtime connection through the designer's connection service, then acquires and connects a
 * connection from it. That connection, the existing search and the host variables are passed to
 * NetSuiteSearchDlg. When the dialog returns OK, the dialog's Search object is serialized back to
 * XML with XmlSerializer. The connection is released afterwards whatever the dialog outcome.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.NetSuite;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// NetSuite search editor for custom components.
    /// </summary>
    internal sealed class NetSuiteSearchEditor : UITypeEditor
    {
        public NetSuiteSearchEditor()
        {
        }

        #region Overrides

        public override object EditValue(ITypeDescriptorContext context,
            IServiceProvider provider,
            object value)
        {
            // With no context, instance or service provider there is nothing to edit, so the
            // incoming value is returned unchanged.
            if ((context != null) &&
                (context.Instance != null) && (provider != null))
            {
                IWindowsFormsEditorService edSvc =
                    (IWindowsFormsEditorService)provider.GetService(
                    typeof(IWindowsFormsEditorService));

                if (edSvc == null)
                {
                    // Without the editor service no dialog can be shown, so the original value is
                    // kept.
                    return value;
                }

                UtilsEditor.PipelineComponentNode node = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);

                // The component object comes from the "ComponentObject" custom property of the
                // metadata returned as "ComponentWrapper". A different type there makes the cast
                // throw.
                NetSuiteSource pipelineComponent = (NetSuiteSource)((IDTSComponentMetaData100)UtilsUI.GetProperty(
                    (IComponent)node.GetPropertyOwner(null), "ComponentWrapper")).
                    CustomPropertyCollection["ComponentObject"].Value;

                // s stays null when the value is null or empty, or when deserialization fails. In
                // that case the error is shown and the dialog still opens with no search.
                object s = null;
                if (!String.IsNullOrEmpty((string)value))
                {
                    try
                    {
                        s = Connection.DeserializeObject((string)value);
                    }
                    catch (Exception ex)
                    {
                        UtilsUI.ShowException(ex);
                    }
                }

                using (WaitCursor wr = new WaitCursor())
                {
                    // Only index 0 is read, so the component must have at least one runtime
                    // connection.
                    IDTSRuntimeConnection100 cm = pipelineComponent.ComponentMetaData.
                        RuntimeConnectionCollection[0];

                    ConnectionManager connectionManager =
                        ((IDtsConnectionService)node.DesignerHost.GetService(
                            typeof(IDtsConnectionService))).GetConnections()[cm.ConnectionManagerID];

                    IConnection pipelineConnection =
                        (IConnection)connectionManager.AcquireConnection(null);

                    pipelineConnection.Connect();

                    // The try starts after Connect, so the finally releases the connection on OK,
                    // on cancel and when the dialog throws.
                    try
                    {
                        using (NetSuiteSearchDlg dlgSearch = new NetSuiteSearchDlg())
                        {
                            dlgSearch.Connection = pipelineConnection;
                            dlgSearch.Search = s;

                            if (node.Host != null)
                            {
                                dlgSearch.Variables = UtilsUI.GetVariables(node.Host, true, null);
                            }

                            // On cancel, value keeps the string that was passed in.
                            if (edSvc.ShowDialog(dlgSearch) == DialogResult.OK)
                            {
                                StringBuilder sb = new StringBuilder();

                                // The serializer is built from the runtime type of Search, so the
                                // XML matches the concrete search class the dialog returned.
                                XmlSerializer serializer =
                                    new XmlSerializer(dlgSearch.Search.GetType());

                                serializer.Serialize(System.Xml.XmlWriter.Create(sb), dlgSearch.Search);

                                value = sb.ToString();
                            }
                        }
                    }
                    finally
                    {
                        connectionManager.ReleaseConnection(pipelineConnection);
                    }
                }
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal editing, meaning an ellipsis button that opens a dialog, is offered only when
            // there is an instance to edit. Otherwise the base class decides.
            return ((context != null) && (context.Instance != null))
                ? UITypeEditorEditStyle.Modal
                : base.GetEditStyle(context);
        }

        #endregion
    }
}
