/*
 * Builds the Parquet destination's designer dialog. It enlarges the form, switches it to multiple
 * pages and sets its title. It then adds a general page initialized with the task host, metadata,
 * design-time component and service provider, a mappings page that allows an unattached input, and
 * finally the base pages.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Windows.Forms;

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
      this.ClearError();
      try
      {
        // Height grows by 15% and is truncated to an int, e.g. 400 becomes 460.
        form.Size = new System.Drawing.Size(form.Size.Width, (int) (form.Size.Height * 1.15));
        form.SinglePage = false;
        form.Text = Res.ParquetDestination.Title;
        form.Description = Res.ParquetDestination.Description;
        ParquetDestinationGeneralPage page = new ParquetDestinationGeneralPage();
        page.Initialize(this.GetTaskHost(), this.ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);
        form.AddPage(Res.DataFileSource.GeneralTab, (IDataFlowComponentPage) page);
        this.AddDestinationMappingsPageToForm(form, Res.ParquetDestination.DisplayName).AllowNotAttachedInput = true;
        base.AddPagesToForm(form);
      }
      catch (Exception ex)
      {
        // Any failure while building the pages is reported through ReportError rather than
        // rethrown.
        this.ReportError(ex);
      }
    }
  }
}
