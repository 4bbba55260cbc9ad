/*
 * Opens the SharePoint source editor as a multi-page form: a general page bound to this component,
 * then a source columns page, then the pages the base class adds.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Design;
using Res = WelreRio.SqlServer.SSIS.Resources.Resources;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SharePointSourceUI : BaseSourceComponentUI
    {
        public SharePointSourceUI() { }

        protected override void AddPagesToForm(Microsoft.DataTransformationServices.DataFlowUI.
            DataFlowComponentForm form)
        {
            // clear the error props
            ClearError();

            try
            {
                form.SinglePage = false;

                form.Text = Res.SpSource.Title;
                form.Description = Res.SpSource.DescriptionUI;

                // general page
                var generalPage = new SharePointSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Clears this editor's metadata cache each time the general page reports a
                // metadata refresh.
                generalPage.AfterRefreshMetadata += (sender, e) => ClearMetadataCache();
                form.AddPage(Res.SpSource.GeneralTab, generalPage);

                // output columns page
                AddSourceColumnsPageToForm(form, Res.Common.Columns);

                // add final pages
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Setup errors are reported rather than thrown, so the form may open with only the
                // pages added before the failure.
                ReportError(ex);
            }
        }
    }
}
