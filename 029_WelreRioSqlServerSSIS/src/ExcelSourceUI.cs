/*
 * Builds the multi-page editor for the Excel source component inside the data-flow designer. The
 * general page, then the source-columns page, then the error-disposition page are added in that
 * order, followed by whatever the base class adds; any failure is reported rather than thrown.
 */
using System;
using System.ComponentModel;

using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelSourceUI : BaseSourceComponentUI {
        public ExcelSourceUI() {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form) {
            // Drops any error left over from an earlier attempt, so only a failure from this build
            // gets reported.
            base.ClearError();

            try {
                form.SinglePage = false;
                form.Text = Res.ExcelSource.Title;
                form.Description = Res.ExcelSource.DescriptionUI;

                var generalPage = new ExcelSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Refreshing metadata on the general page clears the cached metadata, so the later
                // pages do not show stale columns.
                generalPage.AfterRefreshMetadata += (sender, e) => ClearMetadataCache();

                form.AddPage(Res.ExcelSource.GeneralTab, generalPage);

                AddSourceColumnsPageToForm(form, i.S.A.ha(1031323680));

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);

            } catch (Exception ex) {
                ReportError(ex);
            }
        }
    }
}
