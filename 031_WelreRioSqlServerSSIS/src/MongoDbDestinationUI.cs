/*
 * Assembles the MongoDB destination editor as a multi-page form with the General page, a Mapping
 * page and an error-disposition page, in that order, and then adds the base class's pages. Any
 * exception during assembly is reported through ReportError rather than thrown.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class MongoDbDestinationUI : BaseDestinationComponentUI
    {
        public MongoDbDestinationUI()
        { }

        #region IDtsComponentUI implementation

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;
                form.Text = Res.MongoDbDestination.Title;
                form.Description = Res.MongoDbDestination.DescriptionUI;

                MongoDbDestinationGeneralPage generalPage = new MongoDbDestinationGeneralPage();
                // The page has to be initialized with the task host, component metadata,
                // design-time component and service provider before it is added, because its
                // property reads and writes go through these objects.
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.MongoDbDestination.GeneralTab, generalPage);

                AddDestinationMappingsPageToForm(form, "Mapping");

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        #endregion
    }
}
