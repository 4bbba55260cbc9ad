/*
 * Builds the SharePoint source editor dialog as a multi-page form: a General page tied to the task
 * host and component metadata, then the output columns page, then whatever the base class adds.
 * Errors during setup are reported instead of thrown.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SharePointSourceUI : BaseSourceComponentUI
	{
		#region Constructor

		public SharePointSourceUI()
			: base() { }

		#endregion

		#region Implementation

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;

				form.Text = Res.SpSource.Title;
				form.Description = Res.SpSource.DescriptionUI;

				var page = new SharePointSourceGeneralPage();
				page.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				// A metadata refresh on the General page clears the cached metadata.
				page.AfterRefreshMetadata += delegate(Object sender, EventArgs e)
				{
					ClearMetadataCache();
				};

				form.AddPage(Res.SpSource.GeneralTab, page);

				AddSourceColumnsPageToForm(form, "outputColumns");

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		#endregion
	}
}
