/*
 * Builds the Avro source's multi-page editor. It adds the general page, a source columns page and
 * an error disposition page, then the base class's pages. When the general page refreshes
 * metadata, this UI's metadata cache is cleared. Exceptions are reported through ReportError
 * instead of thrown.
 */
using System.ComponentModel;
using System;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public class AvroSourceUI : BaseSourceComponentUI
    {
        public AvroSourceUI() { }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            base.ClearError();
            try
            {
                form.SinglePage = false;
                form.Text = Res.AvroSource.Title;
                form.Description = Res.AvroSource.DescriptionUI;
                
                var PropertiesPage = new AvroSourceGeneralPage();
                // The page gets the task host, metadata, design-time component and service
                // provider that its property calls use.
                PropertiesPage.Initialize(GetTaskHost(), this.ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);
                PropertiesPage.AfterRefreshMetadata += new EventHandler(ClearCachedMetadataEvent);
                form.AddPage(Res.DataFileSource.GeneralTab, PropertiesPage);

          
                AddSourceColumnsPageToForm(form, Res.AvroSource.ColumnsPage_HeaderMessage);
                this.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                // The F1 keyword reuses the columns page header message string.
                form.AssociateF1Keyword(PropertiesPage, Res.AvroSource.ColumnsPage_HeaderMessage);

                base.AddPagesToForm(form);
            }
            catch (Exception e)
            {
                this.ReportError(e);
            }
        }

        void ClearCachedMetadataEvent(object sender, EventArgs e)
        {
            this.ClearMetadataCache();  
        }
    }
}
