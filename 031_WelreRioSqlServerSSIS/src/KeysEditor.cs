/*
 * Provides a drop-down editor for a PGP node's key property. In export mode it lets the user check
 * several keys and stores them as one '\n'-joined string. In every other mode it lets the user
 * pick one key from a plain list. The keys come from the node's GetKeys(true) table.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using static WelreRio.SqlServer.SSIS.PgpView;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class KeysEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _editorService;

		public KeysEditor()
		{
		}

		/// <summary>
		/// Returns the incoming value unchanged when the context, its instance, the property
		/// descriptor or the provider is missing.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
				return value;

			_editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			// The grid's selected instance is a DTSLocalizableTypeDescriptor that wraps the
			// PgpNode being edited.
			PgpNode node = (PgpNode)((DTSLocalizableTypeDescriptor)context.Instance).SelectedObject;
			DualHashtable ht = node.GetKeys(true);

			string s = string.Empty;

			if (node.GetAction() == PgpTask.ActionTypes.Export)
			{
				// For example, "A\nB" marks keys A and B as checked when the list opens.
				string[] items = ((string)value).Split(new char[] { '\n' });

				CheckedListBox clb = new CheckedListBox();
				clb.CheckOnClick = true;
				clb.BorderStyle = BorderStyle.None;

				foreach (System.Collections.DictionaryEntry pair in ht)
				{
					bool isChecked = Array.Exists(items, k => pair.Key.ToString() == k);
					clb.Items.Add(pair.Key, isChecked);
				}

				// DropDownControl blocks until the drop-down closes, so CheckedItems is read after
				// the user is done.
				_editorService.DropDownControl(clb);

				foreach (string item in clb.CheckedItems)
				{
					// The checked keys are joined with '\n', the separator split on above and in
					// StoreProps, and no trailing separator.
					if (!string.IsNullOrEmpty(s))
						s += '\n';

					s += item;
				}
			}
			else
			{
				ListBox lb = new ListBox();
				lb.BorderStyle = BorderStyle.None;
				// Closing on mouse-up makes a single click both select a key and close the list.
				lb.MouseUp += Lb_MouseUp;

				foreach (System.Collections.DictionaryEntry pair in ht)
				{
					lb.Items.Add(pair.Key);
				}
				lb.SelectedItem = value;

				_editorService.DropDownControl(lb);

				if (lb.SelectedItem != null)
					s = lb.SelectedItem.ToString();
			}

			// An empty result keeps the old value. Unchecking every key in export mode, or closing
			// with nothing selected, therefore leaves the property as it was.
			if (!string.IsNullOrEmpty(s))
				value = s;

			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The drop-down style applies only when there is an instance to edit.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
		}

		private void Lb_MouseUp(object sender, MouseEventArgs e)
		{
			_editorService.CloseDropDown();
		}
	}
}
