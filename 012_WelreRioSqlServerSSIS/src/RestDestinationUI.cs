/*
 * Builds the multi-page editor form for the REST destination component: a general page set up with
 * the data flow task host and component metadata, then the mapping, error disposition and
 * base-class pages, with any exception passed to ReportError instead of thrown.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RestDestinationUI : BaseDestinationComponentUI
	{
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.RestDestination.Title;
                form.Description = Res.RestDestination.DescriptionUI;

                var designer = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                // The task host is read from the designer object fetched above; a value that is
                // not a TaskHost makes this cast throw, which the catch below reports.
                var dataFlowTaskHost = (TaskHost)UtilsUI.GetProperty(designer, "PipelineTaskHost");

                RestDestinationGeneralPage page1 = new RestDestinationGeneralPage();
                page1.Initialize(dataFlowTaskHost, ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.RestDestination.GeneralTab, page1);

                AddDestinationMappingsPageToForm(form, "http://www.vendor.example/ssis/rest-destination");
                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                // The base class adds its pages only after the component's own pages.
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
