/*
 * Builds the CDC source editor as a multi-page form: a general page for connection and
 * change-capture settings, a source columns page and an error disposition page. Whenever the
 * general page refreshes output metadata, the editor's cached metadata is cleared, so the later
 * pages read the new columns.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// UI editor for CDC Source Plus.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CDCSourcePlusUI : BaseSourceComponentUI
    {
        public CDCSourcePlusUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            this.ClearError();
            try
            {
                form.SinglePage = false;
                form.Text = Res.CDCSourcePlus.Title;
                form.Description = Res.CDCSourcePlus.DescriptionUI;

                CDCSourcePlusGeneralPage generalPage = new CDCSourcePlusGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, this.ServiceProvider);
                generalPage.AfterRefreshMetadata += GeneralPage_AfterRefreshMetadata;
                form.AddPage(Res.PdfSource.GeneralTab, generalPage);

                this.AddSourceColumnsPageToForm(form, "Columns");
                this.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                base.AddPagesToForm(form);
            }
            catch (Exception e)
            {
                // A failure while building the pages is reported instead of thrown. The form may
                // then lack pages added after the failure.
                ReportError(e);
            }
        }

        private void GeneralPage_AfterRefreshMetadata(object sender, EventArgs e)
        {
            this.ClearMetadataCache();
        }
    }
}
