/*
 * Builds the editor dialog for the destination component. It sets the title and description, then
 * adds a general page bound to the pipeline's TaskHost, a column mappings page and an error
 * disposition page, and finally lets the base class add its own pages. Any exception raised while
 * building the form goes to ReportError instead of propagating out of AddPagesToForm.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceDestinationUI : BaseDestinationComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.SforceDestination.Title;
                form.Description = Res.SforceDestination.DescriptionUI;

                // The TaskHost is reached in two steps, each looked up by property name: first the
                // designer from this UI object, then the host from that designer. The general page
                // needs the host for Initialize.
                object pipelineTaskDesigner = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                TaskHost pipelineTaskHost = (TaskHost)UtilsUI.GetProperty(pipelineTaskDesigner, "PipelineTaskHost");

                SforceDestinationGeneralPage generalPage = new SforceDestinationGeneralPage();
                generalPage.Initialize(pipelineTaskHost, ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.SforceDestination.GeneralTab, generalPage);

                AddDestinationMappingsPageToForm(form,"http://www.docs.example/ssis/salesforce-destination");

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                // Runs after this class has added its own pages.
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
