/*
 * Design-time editor for a Parquet destination component. AddPagesToForm builds a multi-page
 * dialog with a general page and a destination column-mapping page, then hands the form to the
 * base class. Any exception during setup is reported rather than thrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ParquetDestinationUI : BaseDestinationComponentUI
    {
        public ParquetDestinationUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            try
            {
                // Height grows by 15% with width unchanged, e.g. 400 pixels becomes 460.
                form.Size = new Size(form.Size.Width, (int)(form.Size.Height * 1.15));
                form.SinglePage = false;
                form.Text = Res.ParquetDestination.Title;
                form.Description = Res.ParquetDestination.Description;
                var generalPage = new ParquetDestinationGeneralPage();
                // The general page needs the task host, component metadata, design-time component
                // and service provider before it is added.
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.DataFileSource.GeneralTab, generalPage);
                // AllowNotAttachedInput is set to true so mappings can be shown even when no input
                // is attached yet.
                AddDestinationMappingsPageToForm(form, Res.Common.DestinationColumnsPageDescription).AllowNotAttachedInput = true;
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // Errors go to the UI's error reporting instead of escaping AddPagesToForm.
                ReportError(ex);
            }
        }
    }
}
