/*
 * Builds the destination editor dialog as a multi-page form: the General page, a column mappings
 * page and an error disposition page, followed by whatever the base class adds. Exceptions during
 * setup are reported through ReportError instead of escaping to the caller.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QbDestinationUI : BaseDestinationComponentUI
    {
        public QbDestinationUI() : base()
        { }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            base.ClearError();
            try
            {
                form.SinglePage = false;

                form.Text = Res.QbDestination.Title;
                form.Description = Res.QbDestination.DescriptionUI;

                QbDestinationGeneralPage gp = new QbDestinationGeneralPage();
                // The page is initialized with the task host, component metadata and design-time
                // component before it is added, so its property accessors work on this component.
                gp.Initialize(GetTaskHost(), base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider);
                form.AddPage(Res.QbDestination.GeneralTab, gp);

                AddDestinationMappingsPageToForm(form, Shared.Constants.Cmn_Irt.ColumnMappings);

                base.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                base.ReportError(ex);
            }
        }

    }
}
