/*
 * Entry point the designer calls to edit the component. It shows a FlowSyncForm bound to this UI
 * and reports whether the user accepted it.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.DataTransformationServices.Design;
    using System.Windows.Forms;

    public class FlowSyncUI : DtsComponentUI
    {
        protected override bool EditImpl(IWin32Window parentControl)
        {
            bool flag = false;
            using (FlowSyncForm form = new FlowSyncForm(this))
            {
                form.Icon = Res.FlowSync.Icon;
                // Returns true only on OK; Cancel or closing the window leaves false. The using
                // block disposes the form either way.
                if (DesignUtils.ShowDialog(form, parentControl, base.ServiceProvider) == DialogResult.OK)
                {
                    flag = true;
                }
            }
            return flag;
        }
    }
}
