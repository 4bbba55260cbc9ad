/*
 * Builds the editor dialog for the destination component from the general page above, followed by
 * the base class's mappings and error-disposition pages.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using Microsoft.DataTransformationServices.DataFlowUI;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CrmDestinationUI : BaseDestinationComponentUI
    {
        public CrmDestinationUI() { }

        /// <summary>
        /// The pages appear in the order of these calls. An exception is reported rather than
        /// thrown, and any pages already added stay on the form.
        /// </summary>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;

                form.Text = Res.CrmDestination.Title;

                form.Description = Res.CrmDestination.DescriptionUI;

                CrmDestinationGeneralPage generalPage = new CrmDestinationGeneralPage();

                // The page receives the task host, metadata, design-time component and services it
                // reads and writes its properties through.
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);

                form.AddPage(Res.CrmDestination.GeneralTab, generalPage);

                AddDestinationMappingsPageToForm(form, UtilsUI.MappingsPageHelp);

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception exception)
            {
                ReportError(exception);
            }
        }
    }
}
