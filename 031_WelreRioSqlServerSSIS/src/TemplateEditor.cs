using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Type editor of the Template task's template text: edits it in the text dialog, titled with the property's name.
	/// </summary>
	internal sealed class TemplateEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return context != null && context.Instance != null ? UITypeEditorEditStyle.Modal : base.GetEditStyle(context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (context == null || context.Instance == null || editorService == null)
				return value;

			using (TextDlg dlg = new TextDlg())
			{
				dlg.Text = context.PropertyDescriptor.DisplayName;
				dlg.TextResult = (string)value;
				if (editorService.ShowDialog(dlg) == DialogResult.OK)
					value = dlg.TextResult;
			}
			return value;
		}
	}
}
