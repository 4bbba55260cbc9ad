/*
 * Design-time editor for a Parquet source component. AddPagesToForm builds a dialog with the
 * Parquet general page, a columns page and an error-disposition page, then defers to the base
 * class. Setup exceptions are reported rather than thrown.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ParquetSourceUI : BaseSourceComponentUI
    {
        public ParquetSourceUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.ParquetSource.Title;
                form.Description = Res.ParquetSource.DescriptionUI;

                var generalPage = new ParquetSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), this.ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);
                // When the general page refreshes metadata, the cached metadata is cleared so the
                // columns page does not show stale columns.
                generalPage.AfterRefreshMetadata += (sender, e) => { ClearMetadataCache(); };
                form.AddPage(Res.DataFileSource.GeneralTab, generalPage);
                AddSourceColumnsPageToForm(form, "Columns Page");

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                // Pressing F1 on the general page opens the same "Columns Page" help keyword used
                // for the columns page.
                form.AssociateF1Keyword(generalPage, "Columns Page");

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Errors go to the UI's error reporting instead of escaping AddPagesToForm.
                ReportError(ex);
            }
        }
    }
}
