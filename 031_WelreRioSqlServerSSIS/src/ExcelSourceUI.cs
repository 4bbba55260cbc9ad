/*
 * Builds the multi-page editor dialog for the Excel source component: a general page, a source
 * columns page, an error disposition page, then whatever pages the base class adds. When the
 * general page refreshes its metadata, the dialog's cached metadata is cleared. Any exception
 * while building the pages is reported through ReportError rather than thrown.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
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

                var generalPage = new ExcelSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Lets the general page drop the cached metadata after it refreshes, so stale
                // column data is discarded.
                generalPage.AfterRefreshMetadata += AfterRefreshMetadata;
                form.AddPage(Res.ExcelSource.GeneralTab, generalPage);

                AddSourceColumnsPageToForm(form, DtsExcel.ErrorRowDisposition);

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                // Add base pages
                base.AddPagesToForm(form);
            }
            catch (Exception exception)
            {
                // Reports the error without rethrowing, so pages added before the failure stay on
                // the form.
                ReportError(exception);
            }
        }

        private void AfterRefreshMetadata(object sender, EventArgs e)
        {
            ClearMetadataCache();
        }
    }
}
