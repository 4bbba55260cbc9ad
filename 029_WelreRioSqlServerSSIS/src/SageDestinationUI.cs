/*
 * Builds the Sage destination editor as a multi-page form. The pages are added in order: General,
 * column mappings, error disposition, then whatever the base class adds.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.DataFlowUI;
using WelreRio.SqlServer.Dts.Design;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SageDestinationUI : BaseDestinationComponentUI
    {
        public SageDestinationUI()
            : base()
        { }

        /// <summary>
        /// Any exception while building the pages goes to ReportError instead of propagating, so
        /// the form can open with only the pages added before the failure.
        /// </summary>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;

                form.Text = Res.SageDestination.Title;
                form.Description = Res.SageDestination.DescriptionUI;

                // general settings

                SageDestinationGeneralPage generalSettingsPage = new SageDestinationGeneralPage();
                // The page receives the task host, component metadata, design-time component and
                // service provider it works through.
                generalSettingsPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.SageDestination.GeneralTab, generalSettingsPage);

                AddDestinationMappingsPageToForm(form, CompMeta.IncomingColumns.Title);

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
