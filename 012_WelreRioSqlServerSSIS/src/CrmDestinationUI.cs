/*
 * Builds the component's multi-page editor dialog: the general page, then the destination mappings
 * and error disposition pages, then the base pages. Any exception while building is passed to
 * ReportError instead of being thrown.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Design;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using Microsoft.DataTransformationServices.DataFlowUI;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CrmDestinationUI : BaseDestinationComponentUI
	{
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// No error status
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.CrmDestination.Title;
				form.Description = Res.CrmDestination.DescriptionUI;

				// The designer object is read first, then its task host, which the general page
				// needs for Initialize.
				object designer = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
				TaskHost taskHost = (TaskHost)UtilsUI.GetProperty(designer, "PipelineTaskHost");

				// Add specific pages
				CrmDestinationGeneralPage page = new CrmDestinationGeneralPage();
				page.Initialize(taskHost, ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.CrmDestination.GeneralTab, page);

				// Add mappings and error pages
				AddDestinationMappingsPageToForm(form, "http://help.example/ssis/dynamics-crm-destination");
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
