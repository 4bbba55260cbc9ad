/*
 * Builds the editor dialog for the PDF source: a general settings page, the advanced columns page,
 * a preview page fed by the general page and the error disposition page, then lets the base class
 * add its own pages. Any exception while building is passed to ReportError instead of propagating.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfSourceUI : BaseSourceComponentUI
    {
        public PdfSourceUI()
        {
        }

        protected override void AddPagesToForm(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.PdfSource.Title;
                form.Description = Res.PdfSource.DescriptionUI;

                PdfSourceGeneralPage generalPage = new PdfSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata,
                    DesigntimeComponent, ServiceProvider);
                // After the general page refreshes metadata, the cached metadata is cleared.
                generalPage.AfterRefreshMetadata += generalPage_AfterRefreshMetadata_;
                form.AddPage(Res.PdfSource.GeneralTab, generalPage);

                // Advanced
                AddSourceColumnsPageToForm(form, "advanced");

                // Preview
                PreviewPage preview = new PreviewPage();
                // The preview page gets its data through this event, which reads the current table
                // from the PDF.
                preview.LoadPreview += generalPage.LoadPreview;
                form.AddPage(Res.PdfSource.PreviewTab, preview);

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        private void generalPage_AfterRefreshMetadata_(object sender, EventArgs e)
        {
            ClearMetadataCache();
        }
    }
}
