/*
 * Builds the multi-tab editor for the destination component: a general page bound to the pipeline
 * task host, a mappings page and an error disposition page. Any exception during setup is reported
 * rather than thrown.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QbDestinationUI : BaseDestinationComponentUI
	{
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.QbDestination.Title;
				form.Description = Res.QbDestination.DescriptionUI;

				// The task host is reached by property name through UtilsUI.GetProperty, from the
				// designer object to its host.
				object pipelineTask = WelreRio.SqlServer.SSIS.UtilsUI.GetProperty(this, "PipelineTaskDesigner");
				Microsoft.SqlServer.Dts.Runtime.TaskHost pipelineTaskHost = (Microsoft.SqlServer.Dts.Runtime.TaskHost)WelreRio.SqlServer.SSIS.UtilsUI.GetProperty(pipelineTask, "PipelineTaskHost");

				QbDestinationGeneralPage qbGeneralPage = new QbDestinationGeneralPage();
				qbGeneralPage.Initialize(pipelineTaskHost, this.ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);

				form.AddPage(Res.QbDestination.GeneralTab, qbGeneralPage);

				AddDestinationMappingsPageToForm(form, "http://www.vendor.example/ssis/quickbooks-destination");
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				// The base pages are added after this component's own tabs.
				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}
	}
}
