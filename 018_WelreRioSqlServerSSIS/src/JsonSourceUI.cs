/*
 * Sets up the multi-page design-time editor for the JSON source component: general, source-column
 * and error-disposition pages are added in that order before the base class adds its own. An
 * exception while building the editor is reported instead of thrown.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Windows.Forms;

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
            // Resets any earlier error state before the form is built.
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.JsonSource.Title;
                form.Description = Res.JsonSource.DescriptionUI;

                var generalPage = new JsonSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Each metadata refresh from the general page discards the cached metadata.
                generalPage.AfterRefreshMetadata += (a, b) => ClearMetadataCache();
                form.AddPage(Res.JsonSource.GeneralTab, generalPage);

                // Source columns page
                AddSourceColumnsPageToForm(
                    form,
                    EncryptedStrings.Get(-1681841663)
                    );

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (System.Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
