/*
 * Builds the editor form for the Oracle LogMiner source. It sets the title and description, then
 * adds the general page, a source-columns page and an error-disposition page before the base class
 * adds its own pages. Any exception is passed to ReportError instead of escaping.
 */
using System;
using System.ComponentModel;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class OracleLogMinerSourceUI : BaseSourceComponentUI
  {
    //
    // Constructors
    //
    public OracleLogMinerSourceUI()
    {
    }

    protected override void AddPagesToForm(DataFlowComponentForm form)
    {
      ClearError();
      try
      {
        form.SinglePage = false;
        form.Text = Res.OracleLogMinerSource.Title;
        form.Description = Res.OracleLogMinerSource.DescriptionUI;

        OracleLogMinerSourceGeneralPage pageGeneral = new OracleLogMinerSourceGeneralPage();
        pageGeneral.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
        // Whenever the general page refreshes metadata, this UI drops its cached metadata.
        pageGeneral.AfterRefreshMetadata += delegate {
          this.ClearMetadataCache();
        };

        form.AddPage(Res.PdfSource.GeneralTab, pageGeneral);

        AddSourceColumnsPageToForm(form, "Output Columns");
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
