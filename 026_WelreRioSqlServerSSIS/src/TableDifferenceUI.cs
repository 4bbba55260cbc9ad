/*
 * Design-time editor for the table difference component. EditImpl shows TableDifferenceForm as a
 * modal dialog through DesignUtils.ShowDialog and returns true only when the dialog closes with
 * OK.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System.Xml.Serialization;
	using System.Windows.Forms;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using Microsoft.DataTransformationServices.Design;
	using Microsoft.DataTransformationServices.Controls;

	/// <summary>
	/// Table Difference UI class.
	/// </summary>
	public class TableDifferenceUI : DtsComponentUI
	{
		public TableDifferenceUI()
		{
		}

		protected override bool EditImpl(IWin32Window parentControl)
		{
			bool retVal = false;

			// The form is disposed when the block ends, after its result has been read.
			using(TableDifferenceForm dlgForm = new TableDifferenceForm(this))
			{
				dlgForm.Icon = Res.TableDifference.Icon;

				System.Windows.Forms.DialogResult res = DesignUtils.ShowDialog(
					dlgForm, parentControl, base.ServiceProvider);

				if (res == DialogResult.OK)
				{
					retVal = true;
				}
			}
			return retVal;
		}
	}
}
