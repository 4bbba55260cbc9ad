/*
 * Gives a string property a button that opens RegularExpressionDlg with the current text and
 * returns the dialog's text only after OK; cancelling, or a call without context, instance,
 * provider or editor service, hands back the original value. The static constructor registers the
 * type for RegularExpressionDialogAttribute.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    class RegularExpressionDialogEditor : UITypeEditor
    {
        static RegularExpressionDialogEditor()
        {
            // register
            RegularExpressionDialogAttribute.TheEditor = new Type[] { typeof(RegularExpressionDialogEditor) };
        }

        public RegularExpressionDialogEditor()
            : base()
        {
        }

        public override object EditValue(ITypeDescriptorContext context,
                                         IServiceProvider provider,
                                         object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService == null)
                {
                    return value;
                }

                // Let the user edit the expression in a dialog.
                using (RegularExpressionDlg dlg = new RegularExpressionDlg())
                {
                    dlg.TextResult = (string)value;

                    // Show the dialog.
                    if (editorService.ShowDialog(dlg) == DialogResult.OK)
                    {
                        value = dlg.TextResult;
                    }
                }
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Indicates that this editor can display a Form-based interface.
            if (context != null && context.Instance != null)
            {
                // Modal makes the grid call EditValue from a button; without an instance the base
                // class answers, which for UITypeEditor is None, so no button appears.
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
