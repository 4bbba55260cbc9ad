/*
 * Builds the destination's editor dialog as a multi-page form. It adds the General page, then a
 * column mapping page and an error disposition page, then the base class pages. Any exception
 * raised while building is reported through ReportError instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SharePointDestinationUI : BaseDestinationComponentUI
    {
        public SharePointDestinationUI() { }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.SpDestination.Title;
                form.Description = Res.SpDestination.DescriptionUI;

                SharePointDestinationGeneralPage page1 = new SharePointDestinationGeneralPage();
                // The page must be initialized with the task host, metadata, design-time component
                // and service provider before it is added, because its property accessors and
                // connection lookups rely on them.
                page1.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.SpDestination.GeneralTab, page1);

                AddDestinationMappingsPageToForm(form, "SharePoint List");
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
