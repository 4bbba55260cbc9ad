/*
 * Supplies the designer dialog for a Parquet source component. AddPagesToForm builds a multi-page
 * form with a general page, a source columns page and an error disposition page, and any exception
 * during setup goes to ReportError instead of escaping. When the general page raises
 * AfterRefreshMetadata, RefreshMetadata clears the cached metadata so the other pages see current
 * columns.
 */
using System;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.CSharp;

namespace WelreRio.SqlServer.SSIS
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ParquetSourceUI : BaseSourceComponentUI
    {
        public ParquetSourceUI()
		{
		}

		protected override void AddPagesToForm(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
		{
			// Clears any earlier error so that only a failure from this setup is reported.
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.ParquetSource.Title;
				form.Description = Res.ParquetSource.DescriptionUI;

				ParquetSourceGeneralPage page = new ParquetSourceGeneralPage();
				page.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				page.AfterRefreshMetadata += new System.EventHandler(RefreshMetadata);
				form.AddPage(Res.DataFileSource.GeneralTab, page);

				AddSourceColumnsPageToForm(form, UtilsUI.SourceColumnsCustomPropertyShowOnlyUsed);
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
				form.AssociateF1Keyword(page, UtilsUI.SourceColumnsCustomPropertyShowOnlyUsed);
				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void RefreshMetadata(object sender, System.EventArgs e)
		{
			ClearMetadataCache();
		}
	}
}
