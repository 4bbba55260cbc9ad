/*
 * Property-grid drop-down editor for an int code page. It lists the encodings, preselects the
 * current code page and returns the code page of the entry clicked. The list is built once in the
 * static constructor, where names shared by several code pages get a suffix built from the code
 * page. Clicking in the list closes the drop-down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class EncodingEditor : UITypeEditor
	{
		private IWindowsFormsEditorService editorService;

		private static readonly List<KeyValuePair<int, string>> encodingList;

		static EncodingEditor()
		{
			Dictionary<int, string> sortedEncodings = Encoding.GetEncodings().OrderBy((EncodingInfo info) => info.DisplayName).ToDictionary((EncodingInfo info) => info.CodePage, (EncodingInfo info) => info.DisplayName);
			// The duplicated pairs are collected with ToList before any write, so the dictionary
			// is not changed while it is still being enumerated.
			Enumerable.ToList(from grp in sortedEncodings.GroupBy((KeyValuePair<int, string> pair) => pair.Value)
			where grp.Count() > 1
			from item in grp
			select item).ForEach(delegate(KeyValuePair<int, string> pair)
			{
				sortedEncodings[pair.Key] += string.Format(i.S.A.ha(-1439913031), pair.Key);
			});
			encodingList = sortedEncodings.Select((KeyValuePair<int, string> pair) => new KeyValuePair<int, string>(pair.Key, pair.Value)).ToList();
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a property context, a service provider or an editor service there is no
			// drop-down to show, so the value comes back unchanged.
			if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
			{
				return value;
			}
			// The service is kept in a field so the MouseUp handler below can close the drop-down.
			editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null)
			{
				return value;
			}
			ListBox listBox = new ListBox();
			listBox.BorderStyle = BorderStyle.None;
			listBox.DisplayMember = i.S.A.ha(-1439900566);
			listBox.ValueMember = i.S.A.ha(-1439913070);
			foreach (KeyValuePair<int, string> encoding in encodingList)
			{
				listBox.Items.Add(encoding);
			}
			// A value that is not an int, or has no matching code page, leaves nothing
			// preselected.
			if (value is int codePage)
			{
				KeyValuePair<int, string> keyValuePair = encodingList.FirstOrDefault((KeyValuePair<int, string> pair) => pair.Key == codePage);
				if (!keyValuePair.Equals(default(KeyValuePair<int, string>)))
				{
					listBox.SelectedItem = keyValuePair;
				}
			}
			listBox.MouseUp += delegate(object sender, MouseEventArgs e)
			{
				editorService.CloseDropDown();
			};
			// This call blocks until the drop-down closes. The selection at that moment becomes
			// the result; if nothing is selected, the original value is returned.
			editorService.DropDownControl(listBox);
			if (listBox.SelectedItem is KeyValuePair<int, string> keyValuePair2)
			{
				return keyValuePair2.Key;
			}
			return value;
		}
	}
}
