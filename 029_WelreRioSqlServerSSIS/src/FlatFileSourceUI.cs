/*
 * Assembles the flat file source editor: a general page, an output columns page, a preview page,
 * an error disposition page and then the base class pages. The preview tab gets its content from
 * the general page's LoadPreview handler, so what it shows depends on the connection and reset
 * state that page keeps. A metadata refresh on the general page clears this UI's metadata cache.
 */
using System;

#region Designer Access Requirement Assemblies
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
#endregion
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FlatFileSourceUI : BaseSourceComponentUI
    {
        #region Public methods

        public FlatFileSourceUI() : base()
        {
        }

        #endregion

        #region BaseSourceComponentUI overriden methods

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.FlatFileSource.Title;
                form.Description = Res.FlatFileSource.DescriptionUI;

                FlatFileSourceGeneralPage generalPage = new FlatFileSourceGeneralPage();
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Cached metadata is dropped after a refresh so later pages read the new columns.
                generalPage.AfterRefreshMetadata += (a, b) => ClearMetadataCache();
                form.AddPage(Res.FlatFileSource.GeneralTab, generalPage);
                AddSourceColumnsPageToForm(form, Microsoft.DataTransformationServices.DataFlowUI.ControlsSR.OutputColumns);

                PreviewPage previewPage = new PreviewPage();
                previewPage.LoadPreview += generalPage.LoadPreview;
                form.AddPage(Res.PdfSource.PreviewTab, previewPage);

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Failures are reported, not thrown; pages added before the failure stay on the
                // form.
                ReportError(ex);
            }
        }

        #endregion
    }
}
