/*
 * Builds the designer dialog for the source component: a multi-page form with the general page
 * first, then source column and error disposition pages, then whatever the base class adds. When
 * the general page refreshes metadata, the cached metadata is cleared so later pages read the new
 * columns.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.TaskProviders;
using System;
using System.Data.Common;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OracleLogMinerSourceUI : BaseSourceComponentUI
    {
        public OracleLogMinerSourceUI() 
            : base()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.OracleLogMinerSource.Title;
                form.Description = Res.OracleLogMinerSource.DescriptionUI;

                OracleLogMinerSourceGeneralPage pageGeneral = new OracleLogMinerSourceGeneralPage();
                // The page gets this UI's task host, component metadata, design-time component and
                // services, so its property writes go to this component.
                pageGeneral.Initialize(this.GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                pageGeneral.AfterRefreshMetadata += new EventHandler(pageGeneral_AfterRefreshMetadata);
                form.AddPage(Res.PdfSource.GeneralTab, pageGeneral);

                this.AddSourceColumnsPageToForm(form, UtilsUI.CustomPropSourceColumns);

                this.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Errors while building the form are reported rather than thrown, keeping any
                // pages already added.
                this.ReportError(ex);
            }
        }

        void pageGeneral_AfterRefreshMetadata(object sender, EventArgs e)
        {
            this.ClearMetadataCache();
        }
    }
}
