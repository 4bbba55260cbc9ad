/*
 * Property-grid editor that lets the user pick a folder. GetEditStyle asks for a modal editor when
 * there is a component instance, and EditValue then shows a folder browser and returns the chosen
 * path.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    internal sealed class FolderNameEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The browser opens only when a context with an instance and an editor service are
            // available. Otherwise the incoming value is returned unchanged.
            if (((context != null) && (context.Instance != null)) && ((provider != null) && (((IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService))) != null)))
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    // If the user cancels the browser, the original value is kept.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        value = dialog.SelectedPath;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Without a context instance the base style is used, so no folder browser button is
        /// offered.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) && (context.Instance != null))
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }
    }
}
