/*
 * Property-grid editor that opens a multi-select file dialog and returns the chosen paths joined
 * with '|'. Cancelling returns the incoming value unchanged. The modal button appears only when
 * the grid supplies a context with an instance.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class MultipleFilesEditor : UITypeEditor
	{
		public MultipleFilesEditor() : base()
		{
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (var d = new OpenFileDialog())
			{
				d.Multiselect = true;
				if (d.ShowDialog() == DialogResult.OK)
					value = string.Join("|", d.FileNames);
			}

			return value;
		}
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
