using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using ex = Microsoft.NetEnterpriseServers.ExceptionMessageBox;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UI for the SharePoint destination component.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class SharePointDestinationUI : BaseDestinationComponentUI
	{
		/// <summary>
		/// Creates new UI for the SharePoint destination component.
		/// </summary>
		public SharePointDestinationUI()
		{
		}

		/// <summary>
		/// Called when the UI is to be shown.
		/// </summary>
		/// <param name="form"></param>
		protected override void AddPagesToForm( DataFlowComponentForm form )
		{
			// Earlier errors are cleared so that ReportError only shows failures from building
			// this form.
			base.ClearError();

			try
			{
				form.SinglePage				= false;
				form.Text					= Res.SpDestination.Title;
				form.Description			= Res.SpDestination.DescriptionUI;

				// The general page is added first, so it opens before the mapping and error pages.
				SharePointDestinationGeneralPage page0 = new SharePointDestinationGeneralPage();
				page0.Initialize( GetTaskHost(), base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider );
				form.AddPage( Res.SpDestination.GeneralTab, page0 );

				AddDestinationMappingsPageToForm( form, i.S.A.ha( 1031345806 ) );

				AddErrorDispositionPage( form, UtilsUI.GetErrorDispositionPageHelp() );

				// The base call comes last, after this component's own pages are in place; any
				// failure while building the pages is reported rather than thrown to the designer.
				base.AddPagesToForm( form );
			}
			catch( Exception ex )
			{
				ReportError( ex );
			}
		}
	}
}
