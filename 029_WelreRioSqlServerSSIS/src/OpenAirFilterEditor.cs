/*
 * A design-time property editor for the OpenAir source component that opens a modal filter dialog
 * and returns the filter text the user confirms. It reads the OpenAirSource object from the
 * component's "Source" custom property and requires its input type to be set. It then connects
 * through the component's first runtime connection to list that type's fields for the dialog, adds
 * host variables when a host exists, and releases the connection afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using WelreRio.NetSuite.OpenAir;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class OpenAirFilterEditor : UITypeEditor
	{
		public OpenAirFilterEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without an instance, a provider or an editor service, the incoming value is returned
			// unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (windowsFormsEditorService != null)
				{
					UtilsEditor.PipelineComponentNode pipelineComponentNode = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
					OpenAirSource openAirSource = (OpenAirSource)((IDTSComponentMetaData100)UtilsUI.GetProperty((IComponent)pipelineComponentNode.GetPropertyOwner(null), "ComponentMetaData")).CustomPropertyCollection["Source"].Value;
					// Field lookup depends on the input type, so an empty type stops the edit with
					// an exception before any connection is opened.
					if (string.IsNullOrEmpty(openAirSource.InputType))
					{
						throw new ApplicationException(Res.OpenAirSource.TypeNotSpecified);
					}
					using (new WaitCursor())
					{
						// Only the first runtime connection is used; its manager ID selects the
						// connection manager from the designer's connection service.
						IDTSRuntimeConnection100 item = openAirSource.ComponentMetaData.RuntimeConnectionCollection[0];
						ConnectionManager connectionManager = ((IDtsConnectionService)pipelineComponentNode.DesignerHost.GetService(typeof(IDtsConnectionService))).GetConnections()[item.ConnectionManagerID];
						Connection connection = (Connection)connectionManager.AcquireConnection(null);
						connection.Connect();
						// The finally block hands the connection back to its manager even when the
						// field lookup or the dialog throws.
						try
						{
							using (var openAirFilterDlg = new OpenAirFilterDlg())
							{
								openAirFilterDlg.FieldsList = connection.GetTypeFields(openAirSource.InputType);
								openAirFilterDlg.Filter = (string)value;
								if (pipelineComponentNode.Host != null)
								{
									openAirFilterDlg.Variables = UtilsUI.GetVariables(pipelineComponentNode.Host, true, null);
								}
								// On Cancel or any result other than OK, the original value passed
								// in is returned.
								if (windowsFormsEditorService.ShowDialog(openAirFilterDlg) == System.Windows.Forms.DialogResult.OK)
								{
									value = openAirFilterDlg.Filter;
								}
							}
						}
						finally
						{
							connectionManager.ReleaseConnection(connection);
						}
					}
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style applies only when an instance is being edited; otherwise the base style
			// is used.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
