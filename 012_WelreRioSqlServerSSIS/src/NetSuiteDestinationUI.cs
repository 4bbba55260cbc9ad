/*
 * Builds the multi-page editor dialog for the NetSuite destination: the general page defined
 * alongside, then a column mappings page and an error disposition page, followed by whatever the
 * base class adds.
 */
#region Namespaces

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.DataTransformationServices.DataFlowUI;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// SSIS Destination UI implementation
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class NetSuiteDestinationUI : BaseDestinationComponentUI
	{
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();
			try
			{
				form.SinglePage = false;
				form.Text = global::Res.NetSuiteDestination.Title;
				form.Description = global::Res.NetSuiteDestination.DescriptionUI;

				// The task host is reached through the designer's PipelineTaskDesigner and its
				// PipelineTaskHost property, because the general page needs it for Initialize.
				object pipelineTaskDesigner = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
				TaskHost th = (TaskHost)UtilsUI.GetProperty(pipelineTaskDesigner, "PipelineTaskHost");

				NetSuiteDestinationGeneralPage pg = new NetSuiteDestinationGeneralPage();
				pg.Initialize(th, ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(global::Res.NetSuiteDestination.GeneralTab, pg);

				AddDestinationMappingsPageToForm(form, "http://help.example/ssis/netsuite-destination");
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				// Any failure while building pages goes to ReportError instead of propagating to
				// the caller.
				ReportError(ex);
			}
		}
	}
}
