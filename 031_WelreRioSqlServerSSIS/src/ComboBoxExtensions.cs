/*
 * Extension methods that set up WinForms combo boxes: measuring the pixel width that fits every
 * item, binding an enum through Utils, and listing the system text encodings keyed by code page.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
	public static class ComboBoxExtensions
	{
		public static int WidthToFitAllItems(this ComboBox myCombo, Graphics graphics)
		{
			int maxWidth = 0;
			foreach( object item in myCombo.Items )
			{
				int itemWidth = System.Windows.Forms.TextRenderer.MeasureText(graphics, myCombo.GetItemText(item), myCombo.Font).Width;
				if( itemWidth > maxWidth ) maxWidth = itemWidth;
			}
			// The scrollbar width is added so the widest item still fits when the drop-down shows
			// a scrollbar; an empty combo returns just that width.
			return maxWidth + System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
		}

		public static void BindEnumToCombobox<TEnum>(this ComboBox comboBox) where TEnum : struct, IConvertible
		{
			comboBox.DisplayMember = "Key";
			comboBox.ValueMember = "Value";
			comboBox.DataSource = Utils.GetEnumsWithDescriptionNames(typeof(TEnum));
		}

		public static void BindEncodingCodePages(this ComboBox comboEncoding)
		{
			comboEncoding.DataSource = null;

			Dictionary<int, string> sortedEncodings = Encoding.GetEncodings()
				.OrderBy(a => a.DisplayName)
				.ToDictionary(a => a.CodePage, a => a.DisplayName);

			// Only display names shared by several code pages get a suffix; two entries named "X"
			// for pages 1 and 2 become "X (1)" and "X (2)". ToList takes a snapshot so the
			// dictionary is not written to while it is being enumerated.
			sortedEncodings.GroupBy(a => a.Value).Where(a => a.Count() > 1).SelectMany(a => a).ToList()
				.ForEach(delegate (KeyValuePair<int, string> a) 
				{
					sortedEncodings[a.Key] +=  " (" + a.Key + ")";
				});

			// The BindingSource lists the dictionary's KeyValuePair entries, which is why the
			// members are "Key" and "Value".
			comboEncoding.DataSource = new BindingSource(sortedEncodings, null);
			comboEncoding.ValueMember = "Key";
			comboEncoding.DisplayMember = "Value";
		}
	}
}
