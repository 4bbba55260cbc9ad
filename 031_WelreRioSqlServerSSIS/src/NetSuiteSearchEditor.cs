/*
 * A modal property-grid editor for a NetSuite search held as an XML string. EditValue deserializes
 * the current string into a search object and acquires the connection manager behind the
 * component's first runtime connection. It then connects and shows NetSuiteSearchDlg with the
 * connection, the search and the package variables. On OK it serializes the dialog's search back
 * into XML. The connection is released after the dialog closes or throws. GetEditStyle reports
 * Modal whenever there is an instance to edit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using System.Xml.Serialization;

namespace WelreRio.SqlServer.SSIS
{
    sealed class NetSuiteSearchEditor : UITypeEditor 
    {
        public NetSuiteSearchEditor()
        {

        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, an instance or a service provider, nothing can be edited, so the
            // incoming value is returned unchanged.
            if (context != null && 
                context.Instance != null && 
                provider != null)
            {
                IWindowsFormsEditorService fs3 = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                // Without an editor service the dialog cannot be shown, so the value is returned
                // as it came in.
                if (fs3 == null)
                {
                    return value;
                }

                UtilsEditor.PipelineComponentNode n2 = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
                // The NetSuiteSource is read from the component metadata's custom property whose
                // name is Runtime.PropertyNames.
                NetSuiteSource metaData = (NetSuiteSource)((IDTSComponentMetaData100)UtilsUI.GetProperty(
                    (IComponent)n2.GetPropertyOwner(null), "ComponentMetaData")).CustomPropertyCollection[Runtime.PropertyNames].Value;

                // runtime stays null when the string is empty or fails to deserialize, so the
                // dialog then starts with a null Search.
                object runtime = null;
                if (!string.IsNullOrEmpty((string)value))
                {
                    try
                    {
                        runtime = WelreRio.NetSuite.Connection.DeserializeObject((string)value);
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is shown to the user but does not stop the editor, so
                        // the user can still build a new search.
                        UtilsUI.ShowException(ex);
                    }
                }

                using (WaitCursor wc = new WaitCursor())
                {
                    // <-- start of aquire connection, this code might be better placed in the derived designer, certainly is not to be shared
                    IDTSRuntimeConnection100 conn = ((PipelineComponent)metaData).ComponentMetaData.RuntimeConnectionCollection[0];
                    // The manager is looked up by the ID of runtime connection 0, so the component
                    // needs at least one runtime connection.
                    ConnectionManager cm = ((IDtsConnectionBaseService)((IDtsConnectionService)n2.DesignerHost.GetService(typeof(IDtsConnectionService)))).GetConnections()[(object)conn.ConnectionManagerID];
                    WelreRio.NetSuite.IConnection connection = (WelreRio.NetSuite.IConnection)cm.AcquireConnection(null);
                    // <--- end of aquire connection, this code might be better placed in the derived designer, certainly is not to be shared

                    connection.Connect();

                    try
                    {
                        using (NetSuiteSearchDlg ff = new NetSuiteSearchDlg())
                        {
                            ff.Connection = connection;
                            ff.Search = runtime;

                            // pull the variables
                            if (n2.Host != null)
                            {
                                ff.Variables = UtilsUI.GetVariables(n2.Host, true, null);
                            }

                            // Only OK replaces value, and cancelling keeps the original XML
                            // string.
                            if (fs3.ShowDialog(ff) == DialogResult.OK)
                            {
                                StringBuilder sb = new StringBuilder();
                                // The serializer is built from the search's runtime type, so
                                // whatever concrete type the dialog returns is written out, and a
                                // null Search would throw here.
                                XmlSerializer xsr = new XmlSerializer(ff.Search.GetType());
                                xsr.Serialize(System.Xml.XmlWriter.Create(sb), ff.Search);
                                value = sb.ToString();
                            }
                        }
                    }
                    finally
                    {
                        // The acquired connection goes back to its manager even when the dialog
                        // throws.
                        cm.ReleaseConnection((object)connection);
                    }
                }        
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
