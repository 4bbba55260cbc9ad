/*
 * Property editor that opens the criteria dialog from a component's property grid. EditValue finds
 * the source component behind the edited node and connects through the connection manager of its
 * first runtime connection. It then loads the field names for the component's input type into the
 * dialog, and it replaces the value only when the dialog returns OK. The connection is released in
 * a finally block, so it is returned even if the dialog throws.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class OpenAirCriteriaEditor : UITypeEditor
	{
		public OpenAirCriteriaEditor()
		{
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// If context, instance or provider is missing, the value is returned unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc == null)
				{
					return value;
				}

				UtilsEditor.PipelineComponentNode node = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
				IDTSComponentMetaData100 mdComponent = (IDTSComponentMetaData100)UtilsUI.GetProperty(node.GetPropertyOwner(null), "Component");
				OpenAirSource comp = (OpenAirSource)mdComponent.CustomPropertyCollection["ComponentObject"].Value;

				// An input type must be chosen first, because the fields are fetched per type.
				if (string.IsNullOrEmpty(comp.InputType))
					throw new ApplicationException(Res.OpenAirSource.TypeNotSpecified);

				using (WaitCursor wslWaitCursor = new WaitCursor())
				{
					IDTSRuntimeConnection100 rc = comp.ComponentMetaData.RuntimeConnectionCollection[0];
					ConnectionManager cm = ((IDtsConnectionService)node.DesignerHost.GetService(typeof(IDtsConnectionService))).GetConnections()[rc.ConnectionManagerID];
					WelreRio.NetSuite.OpenAir.Connection cnn = (WelreRio.NetSuite.OpenAir.Connection)cm.AcquireConnection(null);
					cnn.Connect();

					try
					{
                        using (OpenAirCriteriaDlg cwCreateWizard = new OpenAirCriteriaDlg(node.Host))
						{
                            cwCreateWizard.FieldsList = cnn.GetTypeFields(comp.InputType);
							cwCreateWizard.Criteria = (string)value;

							if (edSvc.ShowDialog(cwCreateWizard) == DialogResult.OK)
								value = cwCreateWizard.Criteria;
						}
					}
					finally
					{
						// close connnection cnn
						cm.ReleaseConnection(cnn);
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Modal makes the property grid show a button that opens the dialog; without an instance
		/// the base style applies.
		/// </summary>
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
