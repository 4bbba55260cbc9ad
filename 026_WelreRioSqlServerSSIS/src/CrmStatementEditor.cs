/*
 * Provides a modal property-grid editor for the CRM source's FetchXML statement. EditValue walks
 * from the grid context to the pipeline component node, its DtsComponentMetadata and the CrmSource
 * object held in the ComponentObject custom property. It then acquires the package's connections
 * for that metadata and shows FetchXmlDlg seeded with the current value. The edited statement is
 * returned on OK; on cancel, or when the context, instance, provider or editor service is missing,
 * the incoming value comes back unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.Dynamics.Crm;
using Microsoft.DataWarehouse.Controls;


namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class CrmStatementEditor : UITypeEditor
    {
        public CrmStatementEditor()
            : base()
        {
        }


        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService == null) return value;

                var node = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
                var component = (IComponent)node.GetPropertyOwner(null);

                var metaData = (IDTSComponentMetaData100)UtilsUI.GetProperty(component, "DtsComponentMetadata");
                var crmObj = (CrmSource)metaData.CustomPropertyCollection["ComponentObject"].Value;

                using (new WaitCursor())
                {
                    var cs = (IDtsConnectionService)node.DesignerHost.GetService(
                        typeof(IDtsConnectionService));
                    var connections = cs.GetConnections();

                    // Connections are released in the finally block, so they are let go even if
                    // the dialog throws.
                    UtilsUI.AcquireConnections(metaData, connections);
                    try
                    {
                        using (var dlg = new FetchXmlDlg())
                        {
                            dlg.Component = crmObj;
                            dlg.Statement = (string)value;

                            // Shown through the editor service so the dialog is modal to the
                            // property grid.
                            if (editorService.ShowDialog(dlg) == DialogResult.OK)
                            {
                              value = dlg.Statement;
                            }
                        }
                    }
                    finally
                    {
                        UtilsUI.ReleaseConnections(false, metaData);
                    }
                }
            }

            return value;
        }


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without an instance the base style applies, which for UITypeEditor is None, so no
            // ellipsis button appears.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }

    }
}
