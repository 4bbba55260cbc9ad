/*
 * Builds the editor form for the source component from three pages: the general settings page, a
 * source columns page and a preview page. The preview page is wired to the general page's
 * LoadPreview so that preview rows come from the general page's query. A metadata refresh on the
 * general page clears the cached metadata, and any error while building the form is reported
 * rather than thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataWarehouse.Interfaces;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.Samples.SqlServer.Ssis.Design;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class SforceSourceUI : BaseSourceComponentUI
	{
		public SforceSourceUI() :
			base()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();
			try
			{
				// Pages are added in order, and the base call comes last after the component's own
				// pages.
				form.SinglePage = false;

				form.Text = Res.SforceSource.Title;
				form.Description = Res.SforceSource.DescriptionUI;

				DataFlowComponentPage generalPage= new SforceSourceGeneralPage();
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				((SforceSourceGeneralPage)generalPage).AfterRefreshMetadata += (sender, e) => ClearMetadataCache();

				form.AddPage(Res.SforceSource.GeneralTab, generalPage);

				AddSourceColumnsPageToForm(form, "GeneralErrorColumnsPage");

				DataFlowComponentPage previewPage = new PreviewPage();
				((PreviewPage)previewPage).LoadPreview += (((SforceSourceGeneralPage)generalPage).LoadPreview);
				form.AddPage(Res.SforceSource.PreviewTab, previewPage);

				base.AddPagesToForm(form);
			}
			catch (Exception exception)
			{
				ReportError(exception);
			}
		}
	}
}
