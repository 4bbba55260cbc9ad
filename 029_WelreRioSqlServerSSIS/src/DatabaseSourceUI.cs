/*
 * Builds the editor dialog for the database source. It adds the General page, an output-columns
 * page, a preview page whose rows are loaded by the General page, and the error disposition page.
 * Any exception while building the pages is reported through ReportError.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Main UI entry point.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DatabaseSourceUI : BaseSourceComponentUI
    {
        public DatabaseSourceUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.DatabaseSource.Title;

                form.Description = Res.DatabaseSource.DescriptionUI;

                DatabaseSourceGeneralPage gs = new DatabaseSourceGeneralPage();
                gs.Initialize(this.GetTaskHost(), base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider);
                // Clears the cached metadata each time the General page refreshes the component
                // metadata.
                gs.AfterRefreshMetadata += delegate
                {
                    ClearMetadataCache();
                };

                form.AddPage(Res.PdfSource.GeneralTab, gs);
                AddSourceColumnsPageToForm(form, "Output columns");

                PreviewPage pp = new PreviewPage();
                // The preview page gets its rows from the General page's LoadPreview, which uses
                // that page's connection and query.
                pp.LoadPreview += new EventHandler(gs.LoadPreview);

                form.AddPage(Res.PdfSource.PreviewTab, pp);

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
