/*
 * Builds the Salesforce source's editor form from three tabs in a fixed order: General, the source
 * columns page and Preview. The preview tab's LoadPreview event is handled by the General page,
 * and each metadata refresh on that page clears the cached metadata.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceSourceUI : BaseSourceComponentUI
	{
        public SforceSourceUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            // clear error cache
            ClearError();

            // Errors while building the form are reported through ReportError and not thrown.
            try
            {
                form.SinglePage = false;
                form.Text = Res.SforceSource.Title;
                form.Description = Res.SforceSource.DescriptionUI;

                // instantinate pages
                SforceSourceGeneralPage generalPage = new SforceSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider);
                // A refresh on the General page makes the cached metadata out of date, so it is
                // dropped.
                generalPage.AfterRefreshMetadata += GeneralPage_AfterRefreshMetadata;

                // add pages to form
                form.AddPage(Res.SforceSource.GeneralTab, generalPage);
                base.AddSourceColumnsPageToForm(form, SforceSource.PROP_COLUMNS);
                PreviewPage previewPage = new PreviewPage();
                // Preview data comes from the General page's current connection and settings.
                previewPage.LoadPreview += new EventHandler(generalPage.LoadPreview);
                form.AddPage(Res.SforceSource.PreviewTab, previewPage);

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        private void GeneralPage_AfterRefreshMetadata(object sender, EventArgs e)
        {
            ClearMetadataCache();
        }
	}
}
