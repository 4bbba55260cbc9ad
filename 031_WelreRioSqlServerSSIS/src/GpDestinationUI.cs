using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Editor of the Dynamics GP destination, named by its UITypeName: the destinations' frame with a general page
    /// (connection, action, destination object), the mappings and the error disposition.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GpDestinationUI : BaseDestinationComponentUI
    {
        public GpDestinationUI() : base()
        { }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;

                form.Text = Res.GpDestination.Title;
                form.Description = Res.GpDestination.DescriptionUI;

                GpDestinationGeneralPage generalPage = new GpDestinationGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.GpDestination.GeneralTab, generalPage);

                AddDestinationMappingsPageToForm(form, "Mapping");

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
