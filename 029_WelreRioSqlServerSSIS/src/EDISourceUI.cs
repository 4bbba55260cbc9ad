/*
 * Builds the EDI source editor by choosing one of two General tabs, then adding the source-columns
 * tab and the base pages.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class EDISourceUI : BaseSourceComponentUI
	{
		public EDISourceUI()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;

				form.Text = Res.EDISource.Title;
				form.Description = Res.EDISource.DescriptionUI;

				// When the component metadata has no runtime connections, EDISourceUpgradePage
				// replaces the regular General page, and that page gets no Initialize call.
				if ( Is2005Source() )
					Add2005SourcePage( form );
				else
					AddSourcePage( form );

				AddSourceColumnsPageToForm( form, "Columns" );

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				// Exceptions while building the pages are reported through the base UI.
				ReportError(ex);
			}
		}

		private static void Add2005SourcePage(DataFlowComponentForm form)
		{
			EDISourceUpgradePage generalPage = new EDISourceUpgradePage();
			form.AddPage(Res.EDISource.GeneralTab, generalPage);
		}

		private void AddSourcePage(DataFlowComponentForm form)
		{
			EDISourceGeneralPage generalPage = new EDISourceGeneralPage();
			generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
			// After the General page refreshes metadata, the cached metadata is cleared so the
			// editor does not keep what it read before the refresh.
			generalPage.AfterRefreshMetadata += GeneralPage_AfterRefreshMetadata;
			form.AddPage(Res.EDISource.GeneralTab, generalPage);
		}

		private bool Is2005Source()
		{
			return ComponentMetadata.RuntimeConnectionCollection.Count == 0;
		}

		private void GeneralPage_AfterRefreshMetadata(object sender, EventArgs e)
		{
			ClearMetadataCache();
		}
	}
}
