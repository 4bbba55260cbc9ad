/*
 * Edits the filter string of an OpenAir source component through a modal dialog opened from the
 * property grid. It gets the component object from the grid context and requires an input type. It
 * then acquires the connection behind the component's first runtime connection and loads the
 * dialog with that type's fields and the package variables. The edited filter is returned only
 * when the dialog closes with OK. The finally block releases the connection and disposes the wait
 * cursor.
 */
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.NetSuite.OpenAir;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class OpenAirFilterEditor : UITypeEditor
	{
		public OpenAirFilterEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (windowsFormsEditorService == null)
				{
					// With no editor service no dialog can be shown, so the incoming value is
					// returned unchanged.
					return value;
				}
				UtilsEditor.PipelineComponentNode pipelineComponentNode = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
				OpenAirSource openAirSource = (OpenAirSource)((IDTSComponentMetaData100)UtilsUI.GetProperty((IComponent)pipelineComponentNode.GetPropertyOwner(null), "Component")).CustomPropertyCollection["ComponentObject"].Value;
				// The dialog's field list comes from the input type, so editing stops with an
				// exception when none is set.
				if (string.IsNullOrEmpty(openAirSource.InputType))
				{
					throw new ApplicationException(Res.OpenAirSource.TypeNotSpecified);
				}
				WaitCursor waitCursor = new WaitCursor();
				IDTSRuntimeConnection100 dtsruntimeConnection = openAirSource.ComponentMetaData.RuntimeConnectionCollection[0];
				IDtsConnectionService dtsConnectionService = (IDtsConnectionService)pipelineComponentNode.DesignerHost.GetService(typeof(IDtsConnectionService));
				// The runtime connection only holds an ID, which is looked up among the package's
				// connection managers.
				ConnectionManager connectionManager = dtsConnectionService.GetConnections()[dtsruntimeConnection.ConnectionManagerID];
				Connection connection = (Connection)connectionManager.AcquireConnection(null);
				connection.Connect();
				try
				{
					using (OpenAirFilterDlg openAirFilterDlg = new OpenAirFilterDlg())
					{
						openAirFilterDlg.FieldsList = connection.GetTypeFields(openAirSource.InputType);
						// The dialog opens with the current filter, so existing text can be edited
						// rather than retyped.
						openAirFilterDlg.Filter = (string)value;
						if (pipelineComponentNode.Host != null)
						{
							// Variables are offered only when a host is available; otherwise the
							// dialog gets none.
							openAirFilterDlg.Variables = UtilsUI.GetVariables(pipelineComponentNode.Host, true, null);
						}
						// Cancel or any result other than OK leaves the value as it was passed in.
						if (windowsFormsEditorService.ShowDialog(openAirFilterDlg) == DialogResult.OK)
						{
							value = openAirFilterDlg.Filter;
						}
					}
				}
				finally
				{
					connectionManager.ReleaseConnection(connection);
					waitCursor.Dispose();
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal editing needs a component instance; without one the base class decides the
			// style.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
