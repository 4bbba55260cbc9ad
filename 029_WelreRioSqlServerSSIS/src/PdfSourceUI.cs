/*
 * Builds the component editor as a multi-page dialog: the general PDF settings page, the source
 * columns page, a preview page and the error disposition page. The preview page's load event is
 * handled by the general page, and a metadata refresh on the general page clears this UI's
 * metadata cache. Exceptions while building are passed to ReportError instead of escaping.
 */
using System;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfSourceUI : BaseSourceComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage         = false;
                form.Text               = Res.PdfSource.Title;
                form.Description        = Res.PdfSource.DescriptionUI;

                PdfSourceGeneralPage pgsPage = new PdfSourceGeneralPage();
                pgsPage.Initialize(GetTaskHost(),
                                ComponentMetadata,
                                DesigntimeComponent,
                                ServiceProvider);
                // A metadata rebuild invalidates this UI's cached metadata, so later pages do not
                // reuse the old columns.
                pgsPage.AfterRefreshMetadata += delegate { ClearMetadataCache(); };

                form.AddPage(Res.PdfSource.GeneralTab, pgsPage);
                AddSourceColumnsPageToForm(form, Constants.SourceColumnsPageHelpUrl);

                PreviewPage preview = new PreviewPage();
                // The preview is filled by the general page, which uses the saved component
                // properties.
                preview.LoadPreview += pgsPage.LoadPreview;
                form.AddPage(Res.PdfSource.PreviewTab, preview);

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }
    }
}
