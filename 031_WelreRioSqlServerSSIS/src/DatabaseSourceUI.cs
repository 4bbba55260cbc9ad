/*
 * Builds the source component's editor dialog: general page, columns page, preview page and
 * error-disposition page. The preview tab fetches data through the general page's LoadPreview
 * handler, so both pages share one set of component properties. Exceptions while building pages
 * are reported, not thrown.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DatabaseSourceUI : BaseSourceComponentUI
	{
		public DatabaseSourceUI()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;

				form.Text = Res.DatabaseSource.Title;
				form.Description = Res.DatabaseSource.DescriptionUI;

				var general_tab = new DatabaseSourceGeneralPage();
				general_tab.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				general_tab.AfterRefreshMetadata += new EventHandler(general_tab_AfterRefreshMetadata);
				form.AddPage(Res.PdfSource.GeneralTab, general_tab);

				AddSourceColumnsPageToForm(form, TabNames.Columns);

				var preview_tab = new PreviewPage();
				preview_tab.LoadPreview += new System.EventHandler(general_tab.LoadPreview);
				form.AddPage(Res.PdfSource.PreviewTab, preview_tab);

				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				base.AddPagesToForm(form);
			}
			catch(Exception ex)
			{
				ReportError(ex);
			}
		}

		/// <summary>
		/// Clears the cached metadata after the general page refreshes it, so later pages do not
		/// show stale columns.
		/// </summary>
		void general_tab_AfterRefreshMetadata(object sender, EventArgs e)
		{
			ClearMetadataCache();
		}
	}
}
