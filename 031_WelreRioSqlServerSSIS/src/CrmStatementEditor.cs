/*
 * Property grid editor that opens a modal FetchXML dialog for a statement value of the CRM source.
 * EditValue finds the component metadata behind the grid selection, hands the source object and
 * variables to the dialog, and holds the component's connections while the dialog is open. It
 * returns the edited statement only when the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	sealed class CrmStatementEditor : UITypeEditor 
	{
		public CrmStatementEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context, an instance or a provider, or when no editor service is
			// available, the value is returned unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService editorService1 = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
				if (editorService1 == null)
					return value;

				UtilsEditor.PipelineComponentNode pipelineComponentNode = (UtilsEditor.PipelineComponentNode) UtilsEditor.GetSpecializedObject(context);
				IDTSComponentMetaData100 metaData = (IDTSComponentMetaData100) UtilsUI.GetProperty(pipelineComponentNode.GetPropertyOwner(null), IM.S.A.a<I>("65692288397556410239179238476800131106175020012712065"));
				// The source object is read from a custom property of the component metadata and
				// passed to the dialog.
				CrmSource crmSource = (CrmSource) metaData.CustomPropertyCollection[I.g116].Value;

				using (WaitCursor cursor = new WaitCursor())
				{
					Connections illegalConnections = ((IDtsConnectionBaseService)pipelineComponentNode.DesignerHost.GetService(typeof(IDtsConnectionService))).GetConnections();

					// Connections are acquired before the dialog opens and released in the finally
					// block, even if the dialog throws.
					UtilsUI.AcquireConnections(metaData, illegalConnections);
					try
					{
						using (FetchXmlDlg fetchDlg = new FetchXmlDlg())
						{
							fetchDlg.Component = crmSource;
							fetchDlg.Statement = (string)value;
							if (pipelineComponentNode.Host != null)
								fetchDlg.Variables = UtilsUI.GetVariables(pipelineComponentNode.Host, true);

							if (editorService1.ShowDialog(fetchDlg) == DialogResult.OK)
								value = fetchDlg.Statement;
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
			// The style is modal only when there is an instance to edit; otherwise the base style
			// applies.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}

	}
}
