/*
 * Opens a modal editor form carrying the component's icon, and reports the edit as handled only
 * when the user confirms with OK.
 */
using System.ComponentModel.Design;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    public class TemplateUI : DtsComponentUI
	{
		public TemplateUI()
		{
		}

		protected override bool EditImpl(System.Windows.Forms.IWin32Window parentControl)
		{
			bool bHandled = false;

            // The using block disposes the form whatever result the dialog returns.
            using (TemplateForm form = new TemplateForm(this))
			{
				form.Icon = PipelineUtils.GetComponentIcon(this.ComponentObject, this.ServiceProvider);
				if (DesignUtils.ShowDialog(form, parentControl, this.ServiceProvider) == System.Windows.Forms.DialogResult.OK)
				{
					bHandled = true;
				}
			}
			return bHandled;

		}
	}
}
