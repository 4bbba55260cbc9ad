/*
 * Builds the destination's multi-page editor. It adds the General page, set up with the task host,
 * component metadata, design-time component and service provider. Then it adds the destination
 * mappings page, the error disposition page and finally the base class pages.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;


namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceDestinationUI : BaseDestinationComponentUI
    {
        public SforceDestinationUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            // Any exception while building is reported through ReportError, and the pages not yet
            // added are left out.
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.SforceDestination.Title;
                form.Description = Res.SforceDestination.DescriptionUI;

                var pageGeneral = new SforceDestinationGeneralPage();
                pageGeneral.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);

                form.AddPage(Res.SforceDestination.GeneralTab, pageGeneral);

                AddDestinationMappingsPageToForm(form, Res.SforceDestination.DestinationTab);

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
