/*
 * Text box cell that stores and draws text as usual, but edits through
 * DataGridViewEllipsisControl, a read-only box with a "..." button.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DataGridViewEllipsisCell : DataGridViewTextBoxCell
	{
		private static Button ellipsisButton;

		public DataGridViewEllipsisCell()
		{
			ellipsisButton = new Button();
			ellipsisButton.Text = "...";
			ellipsisButton.Font = new Font("Tahoma", 6.25f);			
			ellipsisButton.Size = new Size(24, 20);
		}

		public override Type EditType
		{
			get { return typeof(DataGridViewEllipsisControl); }
		}
	}
}
