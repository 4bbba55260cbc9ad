/*
 * Builds the editor dialog for the source component. It sets the title and description, then adds
 * a general page bound to the pipeline's TaskHost, a source columns page and a preview page, and
 * finally lets the base class add its pages. Any exception raised while building the form goes to
 * ReportError.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceSourceUI : BaseSourceComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.SforceSource.Title;
                form.Description = Res.SforceSource.DescriptionUI;

                object pipelineTaskDesigner = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                // The host is found in two steps by property name: first the designer from this UI
                // object, then the host from that designer.
                TaskHost pipelineTaskHost = (TaskHost)UtilsUI.GetProperty(pipelineTaskDesigner, "PipelineTaskHost");

                SforceSourceGeneralPage generalPage = new SforceSourceGeneralPage();
                generalPage.Initialize(pipelineTaskHost, ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.SforceSource.GeneralTab, generalPage);

                AddSourceColumnsPageToForm(form, "http://www.docs.example/ssis/salesforce-source");

                PreviewPage previewPage = new PreviewPage();
                // The preview page's LoadPreview event is handled by the general page, so the
                // preview uses the settings that page last saved, and that page's m_reset decides
                // whether the grid is rebuilt.
                previewPage.LoadPreview += new EventHandler(generalPage.LoadPreview);
                form.AddPage(Res.SforceSource.PreviewTab, previewPage);

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
