/*
 * Builds the component's editor form from a general settings page and a destination mappings page
 * for input columns.
 */
using System;
using System.ComponentModel;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Implements the design-time infrastructure for the JsonDestination.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonDestinationUI : BaseDestinationComponentUI
    {
        #region Public Methods

        public JsonDestinationUI()
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Any exception is passed to ReportError instead of propagating to the designer.
        /// </summary>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                form.SinglePage = false;

                form.Text = Res.JsonDestination.Title;
                form.Description = Res.JsonDestination.DescriptionUI;

                var generalPage = new JsonDestinationGeneralPage();
                // The page needs the task host, metadata, design-time component and service
                // provider before it is added.
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.JsonDestination.GeneralTab, generalPage);

                // add Input columns tab
                var mappingsControl = AddDestinationMappingsPageToForm(form, "Drop input columns here");
                // Lets the mappings page work without an attached input and with no mandatory main
                // input.
                mappingsControl.AllowNotAttachedInput = true;
                mappingsControl.MandatoryMainInput = false;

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
