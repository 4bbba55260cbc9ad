/*
 * A property-grid editor that lets the user pick a remote FTP location for a property through a
 * modal browse dialog. The property's FtpRemoteBrowserDialogAttribute names sibling properties on
 * the same owner that hold the connection name, the browse mode and a warning flag. The named
 * connection is resolved from the package's connection service and acquired, and an FTP client
 * obtained from it drives the dialog. The chosen location replaces the value only when the dialog
 * returns OK. An empty connection name, a failed acquire or an exception while browsing is shown
 * to the user, and the original value is returned.
 */
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class FtpBrowserEditor : System.Drawing.Design.UITypeEditor
	{
		/// <summary>
		/// Runs once before first use of the class and publishes this editor type through the
		/// attribute's static TheEditor field.
		/// </summary>
		static FtpBrowserEditor()
		{
			Attributes.FtpRemoteBrowserDialogAttribute.TheEditor = new[] {typeof (FtpBrowserEditor)};
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.Instance != null && provider != null)
			{
				var editorService = (IWindowsFormsEditorService) provider.GetService(typeof (IWindowsFormsEditorService));
				if (editorService == null)
				{
					return value;
				}
				var selectionNode = (ISelectionNode) UtilsEditor.GetSpecializedObject(context);
				var propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);
				var ftpBrowserDialogAttribute = (Attributes.FtpRemoteBrowserDialogAttribute) context.PropertyDescriptor.Attributes[typeof (Attributes.FtpRemoteBrowserDialogAttribute)];
				var connection = (string) UtilsUI.GetPropertyDynamic(propertyOwner, ftpBrowserDialogAttribute.ConnectionProperty);
				if (string.IsNullOrEmpty(connection))
				{
					UtilsUI.ShowException(Res.FileTransferUI.ConnectionIsEmpty);
					return value;
				}
				// The attribute's fixed Mode is used unless ModeProperty names a property, in
				// which case the owner's current value of that property wins.
				var ftpBrowseMode = string.IsNullOrWhiteSpace(ftpBrowserDialogAttribute.ModeProperty)
					? ftpBrowserDialogAttribute.Mode
					: (Attributes.FtpBrowseMode) UtilsUI.GetPropertyDynamic(propertyOwner, ftpBrowserDialogAttribute.ModeProperty);
				var warnNonRealFtp = !string.IsNullOrWhiteSpace(ftpBrowserDialogAttribute.WarnForNonWindowsPathsPropertyProperty) && (bool) UtilsUI.GetPropertyDynamic(propertyOwner, ftpBrowserDialogAttribute.WarnForNonWindowsPathsPropertyProperty);
				var connections = ((IDtsConnectionService) ((DtsContainer) selectionNode.Host).Site.GetService(typeof (IDtsConnectionService))).GetConnections();
				var waitCursor = new WaitCursor();
				IFtpClient ftpClient = null;
				try
				{
					object conn = connections[connection].AcquireConnection(null);
					if (conn == null)
					{
						UtilsUI.ShowException(Res.FileTransferUI.DTS_E_CANNOT_ACQUIRE_CONNECTION);
						return value;
					}
					// Calls a public parameterless instance method on the acquired connection
					// object by reflection and treats its result as the FTP client.
					ftpClient = (IFtpClient) conn.GetType().InvokeMember(i.S.A.ha(-1439891460), BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, conn, new object[0]);
					using (var folderBrowser = new FtpBrowse(ftpClient, ftpBrowseMode, warnNonRealFtp))
					{
						// Convert.ToString turns a null value into an empty string, so the dialog
						// starts with no preselected directory.
						folderBrowser.SetSelectedDirectory(Convert.ToString(value));
						if (editorService.ShowDialog(folderBrowser) == System.Windows.Forms.DialogResult.OK)
						{
							value = folderBrowser.SelectedLocation;
						}
					}
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
					return value;
				}
				finally
				{
					// Runs on every exit from the try, including the early return after a failed
					// acquire, so the client is closed when one was created and the wait cursor is
					// always released.
					ftpClient?.Close();
					waitCursor.Dispose();
				}
			}
			return value;
		}

		/// <summary>
		/// Reports Modal only when there is an instance to edit, matching the condition EditValue
		/// needs before it opens the dialog.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
