/*
 * Builds the designer dialog for the JSON source component by adding a general page, a source
 * columns page and an error disposition page to one form. When the general page refreshes
 * metadata, this UI's metadata cache is cleared.
 */
using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;

// ReSharper disable once CheckNamespace
namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class JsonSourceUI : BaseSourceComponentUI
    {
        public JsonSourceUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            this.ClearError();

            try
            {
                // Several pages are added below, so the form is switched to multi-page mode.
                form.SinglePage = false;
                form.Text = Res.JsonSource.Title;
                form.Description = Res.JsonSource.DescriptionUI;

                // General Info Page
                var generalPage = new JsonSourceGeneralPage();
                generalPage.Initialize(this.GetTaskHost(), this.ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);
                // The event arguments are ignored; any refresh simply drops the cache.
                generalPage.AfterRefreshMetadata += (a, b) => { this.ClearMetadataCache();};
                form.AddPage(Res.JsonSource.GeneralTab, generalPage);

                // Source Columns Page
                this.AddSourceColumnsPageToForm(form, "");

                this.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Exceptions are reported instead of thrown, so pages added before the failure
                // stay on the form.
                this.ReportError(ex);
            }
        }
    }
}
