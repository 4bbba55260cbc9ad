/*
 * Builds the multi-page design-time editor for the JSON source component: a general page tied to
 * the component's metadata, followed by column, error-disposition and base pages. When the general
 * page refreshes metadata, the handler below clears the metadata cache.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonSourceUI : BaseSourceComponentUI
	{
		public JsonSourceUI()
		{
        }

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();
			try
			{
				// Set to false so the form can show several pages instead of one.
				form.SinglePage = false;
                ((Control)form).Text = Res.JsonSource.Title;
                form.Description = Res.JsonSource.DescriptionUI;
                JsonSourceGeneralPage jsonSourceGeneralPage = new JsonSourceGeneralPage();
				jsonSourceGeneralPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				// Subscribed before the page is added, so each refresh it raises clears the cache.
				jsonSourceGeneralPage.AfterRefreshMetadata += jsonSourceGeneralPage_AfterRefreshMetadata;
				form.AddPage(Res.JsonSource.GeneralTab, (IDataFlowComponentPage)jsonSourceGeneralPage);
                AddSourceColumnsPageToForm(form);
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
                base.AddPagesToForm(form);
			}
			catch (Exception error)
			{
				// Any failure while building pages is reported here instead of being thrown.
				ReportError(error);
			}
		}

		private void jsonSourceGeneralPage_AfterRefreshMetadata(object sender, EventArgs e)
		{
			ClearMetadataCache();
		}
	}
}
