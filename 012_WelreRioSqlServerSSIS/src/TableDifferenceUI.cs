/*
 * Opens a modal TableDifferenceForm, with the TableDifference resource icon, from the SSIS
 * designer and reports whether the user confirmed the dialog.
 */
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    public class TableDifferenceUI : DtsComponentUI
    {
        public TableDifferenceUI()
        {
        }

        protected override bool EditImpl(System.Windows.Forms.IWin32Window parentControl)
        {
            bool result = false;
            using (TableDifferenceForm form = new TableDifferenceForm(this))
            {
                form.Icon = Res.TableDifference.Icon;
                // Only an OK result sets result to true; Cancel or any other result returns false.
                if (DesignUtils.ShowDialog(form, parentControl, this.ServiceProvider) == System.Windows.Forms.DialogResult.OK)
                {
                    result = true;
                }
            }
            return result;
        }
    }

}
