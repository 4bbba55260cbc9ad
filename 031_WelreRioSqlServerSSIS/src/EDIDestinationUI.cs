using System;
using System.ComponentModel;

using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class EDIDestinationUI : BaseDestinationComponentUI
	{
		public EDIDestinationUI()
			:base()
		{
		}

		/// <summary>
		/// Adds the general page, the input column mapping page and the base pages, in that order.
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			//	this will clear old errors and will not clear some critical errors like failure to retrieve TaskHost
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.EDIDestination.Title;
				form.Description = Res.EDIDestination.DescriptionUI;

				//	General Tab
				EDIDestinationGeneralPage generalPage = new EDIDestinationGeneralPage();
				// Initialize must run before AddPage so the page has metadata and services when it
				// loads.
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.EDIDestination.GeneralTab, generalPage);

                //	Mappings Tab
                AddDestinationMappingsPageToForm(form, "Input");

                base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				// Errors are reported and not rethrown, so the designer still opens with whatever
				// pages were already added.
				ReportError(ex);
			}
		}
	}
}
