/*
 * A property-grid editor that opens the variable-picker dialog on the variables of the container
 * behind the selected item and returns the variables picked there. The container comes from the
 * grid instance, which is unwrapped first if it is a localizable type descriptor. The
 * IncludeReadOnly flag is passed to the dialog. It is true here and false in the writable
 * subclass, so one editor serves both kinds of variable property.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal class TaskVariablePickerDlg : UITypeEditor
	{
		/// <summary>
		/// Initializes a new instance of the TaskVariablePickerDlg class.
		/// </summary>
		public TaskVariablePickerDlg()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Read-only properties get no edit button.
			if (context.PropertyDescriptor.IsReadOnly)
				return UITypeEditorEditStyle.None;
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The incoming value is returned unchanged if the dialog cannot initialise or is
			// cancelled.
			object val = value;
			IWin32Window win32Window1 = (IWin32Window) null;
			// The dialog owner comes from IUIService when the provider has one; otherwise the
			// dialog is shown with a null owner.
			IUIService service = provider.GetService(typeof (IUIService)) as IUIService;
			if (service != null)
				win32Window1 = service.GetDialogOwnerWindow();
			using (VarPickDialog varPickDialog = new VarPickDialog())
			{
				// If InitializeForm returns false, the dialog is not shown at all.
				if (varPickDialog.InitializeForm(GetVariables(context), value as string, provider, IncludeReadOnly))
				{
					IWin32Window win32Window2 = win32Window1;
					if (varPickDialog.ShowDialog(win32Window2) == DialogResult.OK)
						val = (object) varPickDialog.SelectedVariables;
				}
			}
			return val;
		}

		Variables GetVariables(ITypeDescriptorContext context)
		{
			DTSLocalizableTypeDescriptor typeDescriptor = context.Instance as DTSLocalizableTypeDescriptor;
			// The selection node is either the object wrapped by the localizable descriptor or the
			// grid instance itself.
			ISelectionNode selectionNode = (typeDescriptor != null ? (object)typeDescriptor.SelectedObject : context.Instance) as ISelectionNode;
			// The node's Host is cast to DtsContainer, and its Variables collection is what the
			// dialog lists.
			return ((DtsContainer)selectionNode.Host).Variables;
		}

		protected virtual bool IncludeReadOnly
		{
			get
			{
				return true;
			}
		}
	}

	internal sealed class TaskWritableVariablePickerDlg : TaskVariablePickerDlg
	{
		/// <summary>
		/// Initializes a new instance of the TaskWritableVariablePickerDlg class.
		/// </summary>
		public TaskWritableVariablePickerDlg()
		{
		}

		protected override bool IncludeReadOnly
		{
			get
			{
				// Read-only variables are left out, so only writable ones can be picked.
				return false;
			}
		}
	}
}
