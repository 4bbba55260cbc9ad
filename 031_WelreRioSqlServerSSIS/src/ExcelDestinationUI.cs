/*
 * Builds the multi-page editor for the Excel destination. A General page is initialised with the
 * task host, metadata, design-time component and service provider, then come the column mapping
 * tab, the error disposition page and finally the base class pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.NetEnterpriseServers;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	using ConnectionTypeField = System.Collections.Generic.KeyValuePair<string, string>;

	/// <summary>
	/// User Interface for the Excel destination
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ExcelDestinationUI : BaseDestinationComponentUI
	{
		/// <summary>
		/// initialize a new instance of the ExcelDestinationUI class
		/// </summary>
		public ExcelDestinationUI()
			: base()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// Any previous error is cleared first, and a failure while building pages is reported
			// through ReportError rather than thrown.
			ClearError();
			try
			{
				form.SinglePage = false;

				form.Text = Res.ExcelDestination.Title;
				form.Description = Res.ExcelDestination.DescriptionUI;

				ExcelDestinationGeneralPage generalPage = new ExcelDestinationGeneralPage();
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.ExcelDestination.GeneralTab, generalPage);

				// Column mapping is added as a separate tab, under the name taken from
				// Constants.ExcelMapTab.
				this.AddDestinationColumnsPageToForm(form, Constants.ExcelMapTab);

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
