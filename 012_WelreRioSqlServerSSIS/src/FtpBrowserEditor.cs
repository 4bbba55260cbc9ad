/*
 * Supplies a modal property-grid editor for picking a remote path over FTP. EditValue reads a
 * connection manager name from the property that the edited property's
 * FtpRemoteBrowserDialogAttribute points to. It acquires that connection and gets a client by
 * calling Connect through reflection. It opens the browser in the current folder when the value is
 * a directory and returns the chosen location on OK. Otherwise, or on error, the original value
 * comes back.
 */
using System;
using System.Drawing.Design;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms.Design;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;

using WelreRio.SqlServer.SSIS.Res;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    class FtpBrowserEditor : UITypeEditor
    {
        static FtpBrowserEditor()
        {
            // Runs once, before the class is first used, and publishes this editor type to the
            // attribute.
            FtpRemoteBrowserDialogAttribute.TheEditor = new Type[] { typeof(FtpBrowserEditor) };
        }

        public FtpBrowserEditor()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService == null)
                    return value;

                ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                object propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

                FtpRemoteBrowserDialogAttribute ftpRemoteBrowserDialogAttribute = (FtpRemoteBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(FtpRemoteBrowserDialogAttribute)];

                string connectionName = (string)UtilsUI.GetProperty(propertyOwner, ftpRemoteBrowserDialogAttribute.ConnectionProperty);
                if (string.IsNullOrEmpty(connectionName))
                {
                    UtilsUI.ShowException(FileTransfer.ConnectionIsEmpty);
                    return value;
                }

                IDtsConnectionService connectionService = (IDtsConnectionService)((DtsContainer)selectionNode.Host).Site.GetService(typeof(IDtsConnectionService));
                Connections connections = connectionService.GetConnections();

                WaitCursor waitCursor = new WaitCursor();
                IFtpClient ftpClient = null;
                try
                {
                    ConnectionManager cm = connections[connectionName];
                    object connection = cm.AcquireConnection(null);
                    if (connection == null)
                    {
                        UtilsUI.ShowException(FileTransfer.DTS_E_CANNOT_ACQUIRE_CONNECTION);
                        return value;
                    }

                    // Connect is invoked by name because the connection object's type is not known
                    // here. A result that does not implement IFtpClient makes the cast throw,
                    // which the catch below reports.
                    ftpClient = (IFtpClient)connection.GetType().InvokeMember("Connect", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, connection, new object[] { });

                    // A value that is not a directory, such as a file path, leaves the client in
                    // its default directory.
                    _SetupRemoteFolder(ftpClient, value);

                    using (FtpBrowse form = new FtpBrowse(ftpClient, ftpRemoteBrowserDialogAttribute.IsFileMode))
                    {
                        // Cancel leaves value untouched, so the property keeps its old text.
                        if (editorService.ShowDialog(form) == System.Windows.Forms.DialogResult.OK)
                        {
                            value = form.SelectedLocation;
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
                    // ftpClient stays null if acquisition or Connect fails, so only a created
                    // client is disposed. The wait cursor is disposed on every path, including the
                    // early return.
                    if (ftpClient != null)
                        ftpClient.Dispose();
                    waitCursor.Dispose();
                }
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context instance the base style applies, and the base UITypeEditor style
            // shows no button.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }

        void _SetupRemoteFolder(IFtpClient ftpClient, object value)
        {
            if (value == null || string.IsNullOrEmpty((string)value))
                return;

            string remoteFolder = (string)value;
            if (ftpClient.IsDirectory(remoteFolder))
            {
                ftpClient.SetWorkingDirectory(remoteFolder);
            }
        }
    }
}
