/*
 * Provides property-grid editors that let the user pick variables from the host container through
 * a modal dialog. EditValue looks for a dialog owner window and fills the picker with the
 * container's variables and the current value. It returns the selection only when the picker
 * initializes and is confirmed with OK; otherwise the original value comes back unchanged. The
 * writable subclass differs only by excluding read-only variables.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.DataTransformationServices.Controls;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
    internal class TaskVariablePickerDlg : System.Drawing.Design.UITypeEditor
    {
        public TaskVariablePickerDlg()
        {
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Read-only properties get no edit button, so the modal editor is never offered for
            // them.
            if (context.PropertyDescriptor.IsReadOnly)
                return System.Drawing.Design.UITypeEditorEditStyle.None;
            else
                return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object ret = value;

            // Get a dialog service
            IWin32Window owner = null;
            // With no UI service the owner stays null, and the dialog is shown without an explicit
            // owner window.
            System.Windows.Forms.Design.IUIService srv = provider.GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService;
            if (srv != null)
            {
                owner = srv.GetDialogOwnerWindow();
            }
            
            // Allow read-only variables?
            using (VarPickDialog wnd = new VarPickDialog())
            {
                // Short-circuit evaluation means the dialog is never shown when InitializeForm
                // returns false.
                if (wnd.InitializeForm(GetVariables(context), value as string, provider, IncludeReadOnly) && wnd.ShowDialog(owner) == DialogResult.OK)
                {
                    ret = wnd.SelectedVariables;
                }
            }

            // return the selected variable name
            return ret;
        }

        private Microsoft.SqlServer.Dts.Runtime.Variables GetVariables(ITypeDescriptorContext context)
        {
            DTSLocalizableTypeDescriptor ltd = context.Instance as DTSLocalizableTypeDescriptor;

            // The grid instance may be wrapped in a localizable type descriptor; in that case its
            // selected object is used instead.
            ISelectionNode node = (ltd != null ? ltd.SelectedObject : context.Instance) as ISelectionNode;

            // The node's host must be a DtsContainer, or this cast throws.
            return ((Microsoft.SqlServer.Dts.Runtime.DtsContainer)node.Host).Variables;
        }

        /// <summary>
        /// Overridden by the writable picker to leave read-only variables out of the list.
        /// </summary>
        protected virtual bool IncludeReadOnly { get { return true; } }
    }

    internal sealed class TaskWritableVariablePickerDlg : TaskVariablePickerDlg
    {
        public TaskWritableVariablePickerDlg()
        {
        }

        protected override bool IncludeReadOnly { get { return false; } }
    }
}
