/*
 * Builds the designer editor form for a JSON source component by adding, in order, a general page,
 * a source columns page, an error disposition page and then whatever the base class adds. Any
 * exception thrown while building the form is reported rather than thrown to the caller.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.ControlUtil;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Localization;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonSourceUI : BaseSourceComponentUI
    {
        public JsonSourceUI()
        {

        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                // Set to false because several pages are added below.
                form.SinglePage = false;

                form.Text = Res.JsonSource.Title;
                form.Description = Res.JsonSource.DescriptionUI;

                JsonSourceGeneralPage generalPage = new JsonSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Clears the cached metadata each time the general page refreshes it, so the stale
                // cache is not reused.
                generalPage.AfterRefreshMetadata += (o, e) => ClearMetadataCache();
                form.AddPage(Res.JsonSource.GeneralTab, generalPage);

                AddSourceColumnsPageToForm(form, SchemaModeEnum.Reference);
                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Pages added before the failure stay on the form.
                ReportError(ex);
            }
        }
    }
}
