/*
 * Builds the editor dialog for the SforceDestination component. It sets the form's title and
 * description, then adds a general page, a column mappings page and an error disposition page, and
 * finally lets the base class add its own pages. Any exception thrown while building the pages is
 * passed to ReportError instead of escaping.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.ComponentModel;

	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.DataTransformationServices.Designer;
	using Microsoft.DataTransformationServices.ControlUtil;
	using Microsoft.DataTransformationServices.DataFlowUI;

	using WelreRio.SqlServer.SSIS.Attributes;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SforceDestinationUI : BaseDestinationComponentUI
	{
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();
			try
			{
				form.SinglePage = false;

				form.Text = Res.SforceDestination.Title;
				form.Description = Res.SforceDestination.DescriptionUI;

				object designer	= UtilsUI.GetProperty(this, "PipelineTaskDesigner");
				// The task host is reached in two steps: first the designer object from this UI,
				// then that object's PipelineTaskHost. If the value is not a TaskHost, the cast
				// throws and control goes to the catch block.
				Microsoft.SqlServer.Dts.Runtime.TaskHost th		= (Microsoft.SqlServer.Dts.Runtime.TaskHost)UtilsUI.GetProperty(designer, "PipelineTaskHost");

				SforceDestinationGeneralPage generalPage	= new SforceDestinationGeneralPage();
				// The general page gets the task host along with the component metadata, the
				// design-time component and the service provider.
				generalPage.Initialize(th, ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.SforceDestination.GeneralTab, generalPage);

				AddDestinationMappingsPageToForm(form, "http://docs.vendor.example/ssis/salesforce-destination");

				//Page: Error Handling
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				// The base pages are added last, after the custom pages.
				base.AddPagesToForm(form);
			}
			catch (Exception e)
			{
				ReportError(e);
			}
		}
	}
}
