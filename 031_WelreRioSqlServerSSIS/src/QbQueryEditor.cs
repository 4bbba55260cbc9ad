/*
 * A property-grid editor opens a modal dialog that edits an SSIS pipeline component's query, which
 * is stored as an XML string. EditValue finds the component's source object through its metadata,
 * then acquires and connects the connection manager behind the component's first runtime
 * connection. It then shows either the structured query dialog or, for the HostedQBPOS deployment
 * type, a plain XML text dialog. The connection is released and the wait cursor disposed whether
 * or not a dialog throws. LaunchQueryEditor turns the stored XML into a query object of the type
 * chosen by the source's object name, and turns it back into XML only when the user clicks OK.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.SqlServer.Dts.Design;


namespace WelreRio.SqlServer.SSIS
{
	internal sealed class QbQueryEditor : UITypeEditor
	{
		#region Constructor

		public QbQueryEditor()
		{
		}

		#endregion


		#region Methods

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance, a provider or an editor service, the value is returned
			// exactly as it came in.
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService srv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (srv != null)
				{
                    UtilsEditor.PipelineComponentNode node = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
					QbSource source = (QbSource)((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100)UtilsUI.GetProperty(node.GetPropertyOwner(null), "ComponentMetaData")).CustomPropertyCollection[QbSource.CUSTOM_PROP_QB_SOURCE].Value;
					Microsoft.DataWarehouse.Controls.WaitCursor waitCursor = new Microsoft.DataWarehouse.Controls.WaitCursor();
					// Only the first runtime connection of the component is used.
					Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 con = source.ComponentMetaData.RuntimeConnectionCollection[0];
					Microsoft.SqlServer.Dts.Runtime.ConnectionManager connMgr = ((Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)node.DesignerHost.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService))).GetConnections()[con.ConnectionManagerID];
					WelreRio.Intuit.QuickBooks.Connection qbConn = (WelreRio.Intuit.QuickBooks.Connection)connMgr.AcquireConnection(null);
					// The connection is opened before any dialog is shown, so the designer can
					// work with it.
					qbConn.Connect();
					try
					{
						// Variables are offered to the dialogs only when the node has a host;
						// otherwise null is passed.
						string[] vars = (node.Host != null) ? UtilsUI.GetVariables(node.Host, true) : null;

						if (qbConn.DeploymentType != WelreRio.Intuit.QuickBooks.QbConnectionManager.DeploymentTypes.HostedQBPOS)
						{
							using (QbQueryDlg f = new QbQueryDlg())
							{
								f.Connection = qbConn;
								f.Variables = vars;
								value = LaunchQueryEditor(srv, f, source.Object, (string)value);
							}
						}
						else
						{
							using (TextDlg f = new TextDlg())
							{
								f.TextResult = (string)value;
								f.Format = "XML";
								f.Variables = vars;
								// On Cancel the incoming value is kept.
								if (srv.ShowDialog(f) == DialogResult.OK)
									value = f.TextResult;
							}
						}
					}
					finally
					{
						connMgr.ReleaseConnection(qbConn);
						waitCursor.Dispose();
					}
				}
			}
			return value;
		}


		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style gives the property an ellipsis button, matching the instance check in
			// EditValue.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle(context);
		}


		private string LaunchQueryEditor(IWindowsFormsEditorService srv, QbQueryDlg f, string sObject, string value)
		{
			string res = value;

			// A missing object name throws before any dialog opens, and the exception leaves
			// EditValue after the finally block releases the connection.
			if (String.IsNullOrEmpty(sObject))
				throw new System.ApplicationException(Res.QbSource.ObjectNotSpecified);

			Type qxType = WelreRio.Intuit.QuickBooks.QbxObject.GetQueryType(sObject);
			System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(qxType);

			if (!String.IsNullOrEmpty(value))
			{
				try
				{
					f.Query = xs.Deserialize(new StringReader(value));
				}
				catch (Exception ex)
				{
					// Unreadable stored XML is reported and then ignored; if the dialog's query is
					// still null, a fresh query of the same type is created below.
					UtilsUI.ShowException(ex);
				}
			}

			if (f.Query == null)
				f.Query = WelreRio.Intuit.QuickBooks.QbxObject.CreateQueryObject(qxType);

			if (srv.ShowDialog(f) == DialogResult.OK)
			{
				//	Serialize the result
				StringBuilder sb = new StringBuilder();
				System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces();
				// Empty namespace mapping drops xmlns attributes from the saved XML.
				ns.Add(String.Empty, String.Empty);
				xs.Serialize(System.Xml.XmlWriter.Create(sb), f.Query, ns);
				res = sb.ToString();
			}

			return res;
		}

		#endregion

	}
}
