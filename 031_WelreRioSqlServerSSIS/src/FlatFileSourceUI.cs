/*
 * Builds the flat file source editor with four pages in order: general settings, source columns, a
 * preview and error disposition. The preview page's LoadPreview event is handled by the general
 * page, which reads rows through the connection selected there. A metadata refresh raised by the
 * general page clears the cached metadata.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FlatFileSourceUI : BaseSourceComponentUI
	{
		public FlatFileSourceUI()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;

				form.Text = Res.FlatFileSource.Title;
				form.Description = Res.FlatFileSource.DescriptionUI;

				var generalPage = new FlatFileSourceGeneralPage();
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				generalPage.AfterRefreshMetadata += SourceUI_AfterRefreshMetadata;
				form.AddPage(Res.FlatFileSource.GeneralTab, generalPage);

				AddSourceColumnsPageToForm(form, "{77D257FE-8D61-411A-A30A-CA488D792026}");

				var previewPage = new PreviewPage();
				previewPage.LoadPreview += generalPage.LoadPreview;
				form.AddPage(Res.PdfSource.PreviewTab, previewPage);

				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				base.AddPagesToForm(form);
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}

		private void SourceUI_AfterRefreshMetadata(object sender, EventArgs e)
		{
			ClearMetadataCache();
		}
	}
}
