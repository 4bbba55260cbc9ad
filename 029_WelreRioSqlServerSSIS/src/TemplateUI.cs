namespace WelreRio.SqlServer.SSIS
{
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.DataTransformationServices.Design;

    /// <summary>
    /// This is a user interface type editor class which provides access to the TaskUIForm class.
    /// </summary>
    public class TemplateUI : DtsComponentUI
    {

        #region Methods

        /// <summary>
        /// Returns true only when the dialog closes with OK; the designer treats false as no change
        /// to the component.
        /// </summary>
        protected override bool EditImpl(IWin32Window comIWin32Window)
        {

            bool bRes = false;

            // Use passed form.
            using (TemplateForm oForm = new TemplateForm(this))
            {
                //The service provider is returned by the Visual Studio Integration Services Designer.
                oForm.Icon = PipelineUtils.GetComponentIcon(base.ComponentObject, ServiceProvider);
                // DesignUtils.ShowDialog parents the form to the designer window from the service
                // provider instead of showing it unowned.
                if (DesignUtils.ShowDialog(oForm, comIWin32Window, ServiceProvider) == DialogResult.OK)
                {
                    bRes = true;
                }
            }

            return bRes;
        }

        #endregion

    }

}
