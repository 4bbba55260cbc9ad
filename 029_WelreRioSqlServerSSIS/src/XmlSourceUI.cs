/*
 * Builds the multi-page editor form for the XML source. It sets the title and description, then
 * adds the general page, the source columns page, the error disposition page and finally the base
 * class pages, in that order. The general page clears the metadata cache after each metadata
 * refresh. Any exception raised while building is passed to ReportError instead of being thrown.
 */
using System;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class XmlSourceUI : BaseSourceComponentUI
    {
        public XmlSourceUI()
        {
        }

        /// <summary>
        /// Initializes and add pages to the dataFlowComponentForm. 
        /// </summary>
        /// <param name="form">IDataFlowComponentUIForm</param>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();
            try
               {

               form.SinglePage = false;
               form.Text = Res.XmlSource.Title;
               form.Description = Res.XmlSource.DescriptionUI;

                var generalTab = new XmlSourceGeneralPage();
            generalTab.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                // Clearing the cache after a refresh keeps later pages from reading metadata built
                // for the previous model.
                generalTab.AfterRefreshMetadata += (sender, e) => { ClearMetadataCache(); };
            form.AddPage(Res.XmlSource.GeneralTab, generalTab);

            var columnsTab = AddSourceColumnsPageToForm(form, Res.Common.Source) as DataFlowSourceColumnsPageEx;
            columnsTab.SubListInStructure = true;

               AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
               base.AddPagesToForm(form);
                }
            catch (Exception ex)
                {
                ReportError(ex);
                }
        }
    }
}
