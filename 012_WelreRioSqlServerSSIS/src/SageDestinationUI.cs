/*
 * Builds the destination component's editor form. It adds the General page, then the mappings page
 * and the error-disposition page, and finally calls the base implementation. Any exception is
 * passed to ReportError, which stops any pages not yet added.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SageDestinationUI : BaseDestinationComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.SageDestination.Title;
                form.Description = Res.SageDestination.DescriptionUI;

                // create a general tab
                object taskUI = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                // Both the designer and its task host are read by property name, and the cast
                // throws if the object is not a TaskHost.
                Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost = (Microsoft.SqlServer.Dts.Runtime.TaskHost)UtilsUI.GetProperty(taskUI, "PipelineTaskHost");

                SageDestinationGeneralPage generalPage = new SageDestinationGeneralPage();
                // The page is initialized before it is added, so that its property accessors have
                // the metadata they read.
                generalPage.Initialize(taskHost, this.ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);
                form.AddPage(Res.SageDestination.GeneralTab, generalPage);

                AddDestinationMappingsPageToForm(form, "http://help.vendor.example/ssis/sage-destination");

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch(Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
