/*
 * Builds the editor dialog for the MongoDB source component by adding a general settings page, an
 * output columns page and an error disposition page, in that order, and then letting the base
 * class add its pages.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using IServiceProvider = System.IServiceProvider;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MongoDbSourceUI : BaseSourceComponentUI
	{
        public MongoDbSourceUI()
        {
        }

        protected override void AddPagesToForm(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
        {
            ClearError();
            try
            {
                form.SinglePage = false;
                form.Text = Res.MongoDbSource.Title;
                form.Description = Res.MongoDbSource.DescriptionUI;

                MongoDbSourceGeneralPage generalPage = new MongoDbSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // A metadata refresh on the general page clears the cached metadata.
                generalPage.AfterRefreshMetadata += new EventHandler(OnAfterRefreshMetadata);
                form.AddPage(Res.MongoDbSource.GeneralTab, generalPage);

                AddSourceColumnsPageToForm(form, Res.MongoDbSource.OutputTab);

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Errors are reported instead of thrown, so the form keeps whichever pages were
                // added before the failure.
                ReportError(ex);
            }
        }

		#region Private methods
		void OnAfterRefreshMetadata(object sender, EventArgs e)
        {
            ClearMetadataCache();
        }
		#endregion
    }
}
