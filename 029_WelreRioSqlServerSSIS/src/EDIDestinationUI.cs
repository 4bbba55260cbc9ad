/*
 * Builds the EDI destination editor as a General tab for connection and fileset, then the
 * column-mappings tab, then whatever pages the base class adds.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable( EditorBrowsableState.Never )]
	internal sealed class EDIDestinationUI : BaseDestinationComponentUI
	{
		public EDIDestinationUI()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;

				form.Text = Res.EDIDestination.Title;
				form.Description = Res.EDIDestination.DescriptionUI;

				EDIDestinationGeneralPage generalPage = new EDIDestinationGeneralPage();
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.EDIDestination.GeneralTab, generalPage);

				AddDestinationMappingsPageToForm( form, "Columns" );

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				// Any exception while building the pages is reported through the base UI instead
				// of escaping to the designer.
				ReportError(ex);
			}
		}
	}
}
