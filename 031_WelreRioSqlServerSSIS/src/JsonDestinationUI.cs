/*
 * Builds the editor form for the JSON destination: a multi-page form with a title and description,
 * a general page set up with the task host, metadata, design-time component and service provider,
 * and a "Mappings" page. Errors while building are passed to ReportError instead of being thrown.
 */
using System.ComponentModel;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonDestinationUI : BaseDestinationComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.JsonDestination.Title;
                form.Description = Res.JsonDestination.DescriptionUI;
                var generalPage = new JsonDestinationGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.JsonDestination.GeneralTab, generalPage);
                var destinationMappingsPage = AddDestinationMappingsPageToForm(form, "Mappings");
                // The mappings page accepts an input that is not attached and does not require a
                // main input.
                destinationMappingsPage.AllowNotAttachedInput = true;
                destinationMappingsPage.MandatoryMainInput = false;

                base.AddPagesToForm(form);
            }
            catch (System.Exception e)
            {
                ReportError(e);
            }
        }
    }
}
