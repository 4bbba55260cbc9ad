/*
 * Shows the component's edit dialog modally over the designer's window and reports whether the
 * user confirmed it.
 */
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
	public class TableDifferenceUI : DtsComponentUI
	{
		#region Implementation
		protected override bool EditImpl(IWin32Window parentControl)
		{
			var isDirty = false;
			using (var form = new TableDifferenceForm(this))
			{
				form.Icon = Res.TableDifference.Icon;

				// Only an OK result marks the component as changed; Cancel or closing the dialog
				// leaves isDirty false.
				if (DesignUtils.ShowDialog(form
						, parentControl
						, ServiceProvider) == DialogResult.OK)
					isDirty = true;
			}
			return isDirty;
		}
		#endregion
	}
}
