/*
 * Property-grid editor that picks a remote path by browsing an FTP server. EditValue reads the
 * connection manager name from the property that the FtpRemoteBrowserDialogAttribute names, then
 * acquires that connection and builds a client with SftpTask.GetFtpClient. Browsing starts in the
 * current value when that value is a directory, and the dialog's selection is returned on OK. An
 * empty name, a failed acquire or an error while browsing shows a message and returns the value
 * unchanged.
 */
using System;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	class FtpBrowserEditor : UITypeEditor
	{
		/// <summary>
		/// Registers this editor type on the attribute when the class is first used;
		/// ScriptTaskPlusUI forces this at load.
		/// </summary>
		static FtpBrowserEditor()
		{
			FtpRemoteBrowserDialogAttribute.TheEditor = new Type[] { typeof(FtpBrowserEditor) };
		}

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (editorService == null)
					return value;

				// The connection property is read from the owner of the edited property, which the
				// selection node resolves.
				ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				object owner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

				FtpRemoteBrowserDialogAttribute attr = (FtpRemoteBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(FtpRemoteBrowserDialogAttribute)];
				string ftpConnection = (string)UtilsUI.GetProperty(owner, attr.ConnectionProperty);
				
				if (String.IsNullOrEmpty(ftpConnection))
				{
					UtilsUI.ShowException(Res.Sftp.FtpConnectionIsEmpty);
					return value;
				}

				// Connections come from the site of the package host; a null collection throws
				// instead of showing a message.
				Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService cs = 
					(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)((Microsoft.SqlServer.Dts.Runtime.DtsContainer)selectionNode.Host).Site.GetService(
					typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService));
				Microsoft.SqlServer.Dts.Runtime.Connections ces = cs.GetConnections();
				if (ces == null)
					throw new ApplicationException(Res.Sftp.CannotRetrieveConnections);

				using (Microsoft.DataWarehouse.Controls.WaitCursor w = new Microsoft.DataWarehouse.Controls.WaitCursor())
				{
					IFtpClient ftpClient = null;
					try
					{
						object cmConn = ces[ftpConnection].AcquireConnection(null);
						if (cmConn == null)
						{
							UtilsUI.ShowException(Res.Sftp.DTS_E_CANNOT_ACQUIRE_CONNECTION, Microsoft.NetEnterpriseServers.ExceptionMessageBoxSymbol.Warning);
							return value;
						}

						ftpClient = SftpTask.GetFtpClient(cmConn);
						_SetupRemoteFolder(ftpClient, value);
						using (FtpBrowse f = new FtpBrowse(ftpClient, attr.IsFileMode))
						{
							if (editorService.ShowDialog(f) == DialogResult.OK)
								value = f.SelectedLocation;
						}
					}
					catch (Exception ex)
					{
						UtilsUI.ShowException(ex.Message);
					}
					finally
					{
						// The client is disposed after browsing, even when browsing throws.
						if (ftpClient != null)
							((IDisposable)ftpClient).Dispose();
					}
				}
			}

			return value;
		}

		/// <summary>
		/// Modal makes the grid offer an ellipsis button that calls EditValue.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}

		/// <summary>
		/// A null or empty value, or a path that is not a directory, leaves the working directory
		/// unchanged.
		/// </summary>
		void _SetupRemoteFolder(IFtpClient ftpClient, object value)
		{
			if (value == null || String.IsNullOrEmpty((string)value))
				return;

			string remoteFolder = (string)value;
			if (ftpClient.IsDirectory(remoteFolder))
				ftpClient.SetWorkingDirectory(remoteFolder);
		}
	}
}
