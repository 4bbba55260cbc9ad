/*
 * Property-grid editor that opens LinkedTaskDlg so a property can hold the path of a task inside
 * another package. EditValue reads the property's LinkedTaskDialogAttribute for the dialog texts,
 * the task filter, the skip and check hooks, and the name of the property that holds a connection.
 * It resolves that connection through the designer's connection service, loads the connection's
 * package and passes it to the dialog with the current value. The chosen path replaces the value
 * only when the dialog closes with OK.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.Drawing.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Interfaces.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System.Drawing.Imaging;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using ManRes = Microsoft.DataWarehouse.Interfaces.Design.ManagerResources;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Description of LinkedTaskEditor.
    /// </summary>
    sealed class LinkedTaskEditor : UITypeEditor
    {
        // Private methods
        static LinkedTaskEditor()
        {
            // Runs when the type is first initialized and registers this editor in the attribute's
            // TheEditor list.
            WelreRio.SqlServer.SSIS.Attributes.LinkedTaskDialogAttribute.TheEditor = new Type[] { typeof(LinkedTaskEditor) };
        }

        public LinkedTaskEditor()
        {
        }

        #region Public override methods

        /// <summary>
        /// Returns inValue unchanged when the context, instance or service provider is missing,
        /// when no editor service is available, when the connection is not found, or when the
        /// dialog is cancelled.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider isp, object inValue)
        {
            if (context != null && context.Instance != null && isp != null)
            {
                IWindowsFormsEditorService iwfes = (IWindowsFormsEditorService)isp.GetService(typeof(IWindowsFormsEditorService));
                if (iwfes == null)
                    return inValue;

                ISelectionNode owner = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

                Attributes.LinkedTaskDialogAttribute linkedTaskDialogAttribute = (Attributes.LinkedTaskDialogAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.LinkedTaskDialogAttribute)];

                using (LinkedTaskDlg dialog = new LinkedTaskDlg(owner))
                {
                    object propertyOwner = owner.GetPropertyOwner(context.PropertyDescriptor);

                    // With no ResourceType the texts come from the attribute itself; otherwise
                    // they come from the static DialogTitle and DialogSubTitle properties of that
                    // type, and a value that is not a string gives null.
                    if (linkedTaskDialogAttribute.ResourceType == null)
                    {
                        dialog.Title = linkedTaskDialogAttribute.Title;
                        dialog.SubTitle = linkedTaskDialogAttribute.SubTitle;
                    }
                    else
                    {
                        dialog.Title = Utils.GetStaticProperty(linkedTaskDialogAttribute.ResourceType, "DialogTitle") as String;
                        dialog.SubTitle = Utils.GetStaticProperty(linkedTaskDialogAttribute.ResourceType, "DialogSubTitle") as String;
                    }
                    // The object to exclude is read from the property owner through the property
                    // whose name the attribute gives.
                    if (!string.IsNullOrEmpty(linkedTaskDialogAttribute.SkipContentProperty))
                        dialog.SkipContent = UtilsUI.GetPropertyDynamic(propertyOwner, linkedTaskDialogAttribute.SkipContentProperty);
                    dialog.TaskType = linkedTaskDialogAttribute.TaskType;

                    // CheckMethod names a public method of the property owner that is bound as a
                    // CheckCandidate handler; its signature must fit bool(object), or
                    // CreateDelegate throws.
                    if (!string.IsNullOrEmpty(linkedTaskDialogAttribute.CheckMethod))
                    {
                        MethodInfo MI = propertyOwner.GetType().GetMethod(linkedTaskDialogAttribute.CheckMethod);
                        if (MI == null)
                            throw new Exception(string.Format("Not found method '{0}'.", linkedTaskDialogAttribute.CheckMethod));
                        EventInfo EI = dialog.GetType().GetEvent("CheckCandidate");
                        Delegate method = Delegate.CreateDelegate(EI.EventHandlerType, propertyOwner, MI);
                        EI.AddEventHandler(dialog, method);
                    }

                    Package package = null;

                    // The connection name comes from the owner's property named by
                    // ConnectionProperty; the connection list comes from the IDtsConnectionService
                    // of the host container's site.
                    string connectionName = (string)UtilsUI.GetPropertyDynamic(propertyOwner, linkedTaskDialogAttribute.ConnectionProperty);
                    Connections connections = ((IDtsConnectionService)((DtsContainer)owner.Host).Site.GetService(typeof(IDtsConnectionService))).GetConnections();
                    // Acquiring the connection yields an IPackageConnection, and the package it
                    // returns is handed to the dialog.
                    if (connections.Contains(connectionName))
                    {
                        package = (Package)((IPackageConnection)connections[connectionName].AcquireConnection(null)).GetPackage();
                    }
                    else
                    {
                        // The message is read from ResourceType when it is set; otherwise a literal
                        // message naming the connection is shown.
                        UtilsUI.ShowException(linkedTaskDialogAttribute.ResourceType != null
                            ? Utils.GetStaticProperty(linkedTaskDialogAttribute.ResourceType, "ValidationPackageName") as string
                            : string.Format("Not found connection '{0}'.", connectionName));
                    }
                    if (package != null)
                    {
                        dialog.Package = package;
                        dialog.ContentPath = (string)inValue;
                    }

                    // The dialog is shown only when a package was loaded; on OK its ContentPath
                    // becomes the new value.
                    if (dialog.Package != null && iwfes.ShowDialog(dialog) == DialogResult.OK)
                        inValue = dialog.ContentPath;
                }
            }

            return inValue;
        }

        /// <summary>
        /// Modal style makes the grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;

            return base.GetEditStyle(context);
        }

        #endregion
    }
}
