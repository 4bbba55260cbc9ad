using System;
using System.ComponentModel;	
using System.Windows.Forms;
using System.Design;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Encapsulates the base UI-side class, which is loaded when a user
	/// edits a data flow component.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)] 
	public class CrmSourceUI : BaseSourceComponentUI
	{
		public CrmSourceUI() : base() {}

		/// <summary>
		/// Adds the properties page to the component property page. 
		/// </summary>
		/// <param name="form">Contains and displays DataFlowUI objects as part of the component editor.</param>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// Clears errors from an earlier opening so a fresh failure is not mixed with old ones.
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.CrmSource.Title;
				form.Description = Res.CrmSource.DescriptionUI;

				CrmSourceGeneralPage page = new CrmSourceGeneralPage();
				page.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				// After a metadata refresh the cached metadata is dropped so other pages read the
				// new columns.
				page.AfterRefreshMetadata += new EventHandler(OnAfterRefreshMetadata);

				form.AddPage(Res.CrmSource.GeneralTab, page);
				AddSourceColumnsPageToForm(form, IM.S.A.a<I>("yD3242hmPD4NTRsvf8VXvBFVTgycO2ew2LIV22"));

				PreviewPage previewPage = new PreviewPage();
				// The general page fills the preview, because it owns the connection and the query
				// properties.
				previewPage.LoadPreview += new EventHandler(page.LoadPreview);
				form.AddPage(Res.CrmSource.PreviewTab, previewPage);

				// Base pages are added last so they come after the general, columns and preview
				// tabs.
				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		void OnAfterRefreshMetadata(object sender, EventArgs e)
		{
			ClearMetadataCache();
		}		
	}
}
