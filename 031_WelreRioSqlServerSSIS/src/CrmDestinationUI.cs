/*
 * Builds the destination component's editor form as a multi-page dialog: the General page, a
 * column mapping page and an error disposition page, followed by whatever pages the base class
 * adds. The General page is initialized with the same task host, metadata, design-time component
 * and service provider the UI holds. Any exception during setup is reported through ReportError
 * rather than thrown, after earlier errors are cleared.
 */
using System;

using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CrmDestinationUI : BaseDestinationComponentUI
    {
        public CrmDestinationUI() : base() 
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            this.ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.CrmDestination.Title;
                form.Description = Res.CrmDestination.DescriptionUI;

                {
                    // The page must be initialized before it is added, so it can read and write
                    // the component's properties when the form loads it.
                    CrmDestinationGeneralPage page = new CrmDestinationGeneralPage();
                    page.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                    form.AddPage(Res.CrmDestination.GeneralTab, page);
                }

                AddDestinationMappingsPageToForm(form, i.S.A.ha(-1439915692));

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                // The base class adds its pages last, after the component-specific ones.
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
