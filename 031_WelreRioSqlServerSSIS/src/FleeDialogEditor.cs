using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Editor of a filter or value expression property: the expression is edited in the text
	/// dialog, with the package variables listed when the property's FleeDialogAttribute asks for them.
	/// </summary>
	internal sealed class FleeDialogEditor : UITypeEditor
	{
		static FleeDialogEditor()
		{
			// Hands this editor type to the attribute the first time the class is touched.
			FleeDialogAttribute.TheEditor = new Type[] { typeof(FleeDialogEditor) };
		}

		/// <summary>
		/// Set by the mail views to the kind of the mail connection last chosen.
		/// </summary>
		public static bool IsCurrentMailConnectionPop3 { get; set; }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance or a provider, the value is returned unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (editorService == null)
					return value;

				FleeDialogAttribute attribute = (FleeDialogAttribute)context.PropertyDescriptor.Attributes[typeof(FleeDialogAttribute)];

				using (TextDlg dlg = new TextDlg())
				{
					dlg.TextResult = value as string;
					dlg.Text = context.PropertyDescriptor.DisplayName;
					dlg.PropertyName = context.PropertyDescriptor.Name;

					ISelectionNode node = UtilsEditor.GetSpecializedObject(context) as ISelectionNode;
					if ((attribute == null || attribute.ShowVariables) && node != null && node.Host != null)
						dlg.Variables = UtilsUI.GetVariables(node.Host, true, null);

					// Any result other than OK keeps the original value.
					if (editorService.ShowDialog(dlg) == DialogResult.OK)
						value = dlg.TextResult;
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;

			return base.GetEditStyle(context);
		}
	}
}
