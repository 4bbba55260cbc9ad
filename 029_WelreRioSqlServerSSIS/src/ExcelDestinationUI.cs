using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The UI portion of the pipeline component.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelDestinationUI : BaseDestinationComponentUI
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of the UI. This class uses the ComponentMetadata
        /// property to make some UI decisions, such as adding additional pages.
        /// </summary>
        public ExcelDestinationUI()
            :
            base()
        { }

        #endregion

        #region Protected Methods
        
        /// <summary>
        /// Creates the TabUI forms for this pipeline component; generally
        /// these forms will directly correspond to a property you allow
        /// the user to edit.
        /// </summary>
        /// <param name="form">
        /// The TabUI form that would like the wizard pages.
        /// </param>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            // Clears any earlier error so that only failures from this build are reported.
            ClearError();

            try
            {
                // Several pages are added, so the form cannot use its single-page layout.
                form.SinglePage = false;
                form.Text       = Res.ExcelDestination.Title;
                form.Description= Res.ExcelDestination.DescriptionUI;
                
                //
                // Add General Page
                //
                var generalPage = new ExcelDestinationGeneralPage();
                // The page must be initialized before AddPage so it has metadata and services when
                // it loads.
                generalPage.Initialize(GetTaskHost(), base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider);
                form.AddPage(Res.ExcelDestination.GeneralTab, generalPage);

                //
                // Add column mapping page
                //
                AddDestinationColumnsPageToForm(form, @"Column Mappings");

                //
                // Add error disposition page
                //
                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                
                //add manager predefined pages
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // A failure part-way leaves only the pages added so far on the form; the error is
                // reported, not thrown.
                ReportError(ex);
            }
        }
        #endregion
    }
}
