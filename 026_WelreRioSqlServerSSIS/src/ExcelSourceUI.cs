/*
 * Builds the Excel source's multi-page editor dialog: it sets the title and description, obtains
 * the pipeline TaskHost through two UtilsUI.GetProperty lookups, and adds the General page
 * initialised with the component's metadata, design-time component and service provider. The
 * columns and error-disposition pages follow, then the base class's pages. ClearError runs first,
 * and any exception is passed to ReportError.
 */
using System;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Keeps the class out of editor IntelliSense listings.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExcelSourceUI : BaseSourceComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.ExcelSource.Title;
                form.Description = Res.ExcelSource.DescriptionUI;

                object pipelineTaskDesigner = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                TaskHost pipelineHost = (TaskHost)UtilsUI.GetProperty(pipelineTaskDesigner, "PipelineTaskHost");

                ExcelSourceGeneralPage genpage = new ExcelSourceGeneralPage();
                genpage.Initialize(pipelineHost as TaskHost, ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.ExcelSource.GeneralTab, genpage);

                AddSourceColumnsPageToForm(form, "http://docs.example/ssis/excel-source");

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
