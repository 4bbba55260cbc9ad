/*
 * Assembles the CRM source editor dialog from a General page, the standard source columns page and
 * a Preview page. The parent TaskHost is read by property name from the pipeline task designer and
 * passed to the General page along with the component metadata. The Preview page's LoadPreview
 * event is handled by the General page, so previews use that page's connection and its flag for
 * changed queries.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CrmSourceUI : BaseSourceComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();
            // Any failure while building the form is passed to ReportError rather than thrown.
            try
			{
				form.SinglePage = false;
                form.Text = Res.CrmSource.Title;
                form.Description = Res.CrmSource.DescriptionUI;

                var designer = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                var parentTask = (TaskHost)UtilsUI.GetProperty(designer, "PipelineTaskHost");

                var generalPage = new CrmSourceGeneralPage();
                generalPage.Initialize(parentTask, base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider);
                form.AddPage(Res.CrmSource.GeneralTab, generalPage);

                AddSourceColumnsPageToForm(form, "http://www.vendor-site.example/ssis/dynamics-crm-source");
				
                var previewPage = new PreviewPage();
                previewPage.LoadPreview += new System.EventHandler(generalPage.LoadPreview);
                form.AddPage(Res.CrmSource.PreviewTab, previewPage);

                base.AddPagesToForm(form);
            }
            catch (System.Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
