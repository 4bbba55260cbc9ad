/*
 * Opens the table-difference editor form as a modal dialog for this component and reports whether
 * the user confirmed it.
 */
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using WelreRio.SqlServer.SSIS;

#pragma warning disable 618
namespace WelreRio.SqlServer.SSIS
{
	public class TableDifferenceUI : DtsComponentUI
	{
		public TableDifferenceUI() {}

		protected override bool EditImpl(IWin32Window parentControl)
		{
			bool bRet = false;

			using(TableDifferenceForm form = new TableDifferenceForm(this))
			{
				form.Icon = Res.TableDifference.Icon;

				// Only an OK result counts as a completed edit; any other dialog result leaves the
				// method returning false.
				if(DesignUtils.ShowDialog(form, parentControl, ServiceProvider) == DialogResult.OK)
				{
					bRet = true;
				}
			}

			return bRet;
		}
	}
}
