/*
 * Property-grid editor that lets the user pick several files and stores them as one string joined
 * by "; ", for example "a.csv; b.csv".
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class MultipleFilesEditor : UITypeEditor
    {
        public MultipleFilesEditor() { }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
                // On cancel, the incoming value is returned unchanged.
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    value = string.Join("; ", ofd.FileNames);
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal style (an ellipsis button) applies only when an actual object is being edited;
            // otherwise the base style is used.
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;

            return base.GetEditStyle(context);
        }
    }
}
