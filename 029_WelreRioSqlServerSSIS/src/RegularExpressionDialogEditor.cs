using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Editor for String type.
	/// </summary>
	internal sealed class RegularExpressionDialogEditor : UITypeEditor
	{
		static RegularExpressionDialogEditor()
		{
			// Runs once, the first time this class is touched, and hands this editor type to the
			// attribute.
			RegularExpressionDialogAttribute.TheEditor = new Type[] { typeof(RegularExpressionDialogEditor) };
		}

		/// <summary>
		/// Editor constructor.
		/// </summary>
		public RegularExpressionDialogEditor()
		{
		}

		/// <summary>
		/// Thios function is executed when user selects the edit button.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance or a provider, the value is returned unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				// retrieve edit service
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (edSvc == null)
					// get may fail if we are inside undo/redo operation
					return value;

				// create our editor
				using (RegularExpressionDlg regexEditor = new RegularExpressionDlg())
				{
					// A non-string value throws here; null passes to the dialog as null.
					regexEditor.TextResult = (string)value;

					// run the dialog and get new value
					if (edSvc.ShowDialog(regexEditor) == DialogResult.OK)
					{
						// Any result other than OK keeps the original value.
						value = regexEditor.TextResult;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// This function returns built-in editor type to the UI.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// check if context information is available
			if (context != null && context.Instance != null)
				// a dialog editor is always modal
				return UITypeEditorEditStyle.Modal;

			// With no context instance, the base style (None) applies, so no edit button is
			// offered.
			return base.GetEditStyle(context);
		}
	}
}
