/*
 * Builds the editor dialog for a JSON source data-flow component. It turns the form into a
 * multi-page dialog and adds a general page set up with the task host, component metadata,
 * design-time component and service provider. It then adds a source-columns page, an
 * error-disposition page and the base class pages, in that order. Any exception while building is
 * reported, not thrown.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Windows.Forms;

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
            // Clears any earlier error, so only failures from this build are reported by the catch
            // below.
            base.ClearError();

            try
            {
                // Several pages are added below, so the form must not be limited to a single page.
                form.SinglePage = false;
                form.Text = Res.JsonSource.Title;
                form.Description = Res.JsonSource.DescriptionUI;

                var generalPage = new JsonSourceGeneralPage();

                generalPage.Initialize(
                    this.GetTaskHost(),
                    this.ComponentMetadata,
                    this.DesigntimeComponent,
                    this.ServiceProvider);

                // When the general page refreshes metadata, the cached metadata is cleared so
                // later pages do not use stale column data.
                generalPage.AfterRefreshMetadata += (a, b) =>
                {
                    ClearMetadataCache();
                };

                form.AddPage(
                    Res.JsonSource.GeneralTab,
                    generalPage);

                AddSourceColumnsPageToForm(form, StringResources.Decode(184466717));
                base.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                // The base class pages are added last, after the component's own pages.
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
