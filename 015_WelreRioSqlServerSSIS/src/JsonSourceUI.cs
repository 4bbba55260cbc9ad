/*
 * Builds the design-time editor dialog for a JSON source data-flow component as a multi-page form
 * with a general settings page, a source columns page and an error disposition page. When the
 * general page refreshes metadata, its event handler clears the metadata cache held by the base
 * class.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using COMRuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Rest;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonSourceUI : BaseSourceComponentUI
    {
        #region Constructor

        public JsonSourceUI()
        {
        }
        #endregion

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            // Resets error state before building, so an error reported below reflects only this
            // attempt.
            ClearError();
            try
            {
                form.SinglePage = false;
                form.Text       = Res.JsonSource.Title;
                form.Description= Res.JsonSource.DescriptionUI;

                JsonSourceGeneralPage generalPage = new JsonSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Wired before the page is added so any metadata refresh on it clears the cache.
                generalPage.AfterRefreshMetadata += new EventHandler(generalPage_AfterRefreshMetadata);
                form.AddPage(Res.JsonSource.GeneralTab, generalPage);

                AddSourceColumnsPageToForm(form, String.Empty);
                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                // Called last, so any base pages follow the ones added here.
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Exceptions are reported rather than thrown, so the form may be left with only
                // the pages added before the failure.
                ReportError(ex);
            }
        }

        private void generalPage_AfterRefreshMetadata(object sender, EventArgs e)
        {
            ClearMetadataCache();
        }
    }
}
