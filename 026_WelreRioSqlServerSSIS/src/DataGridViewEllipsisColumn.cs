/*
 * The template cell makes every cell of this column edit through the ellipsis control.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DataGridViewEllipsisColumn : DataGridViewColumn
	{
		public DataGridViewEllipsisColumn()
			: base(new DataGridViewEllipsisCell())
		{
		}
	}
}
