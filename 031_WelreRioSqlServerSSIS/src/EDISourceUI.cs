/*
 * Builds the EDI source editor form: title, description, a General tab, the columns page for the
 * output named by LNames.OUTPUT, then the base class pages. The General tab is an upgrade
 * instruction page when the component has no runtime connections, and the configuration page
 * otherwise. Errors during construction go to ReportError after earlier errors are cleared. The
 * configuration page's AfterRefreshMetadata event clears the metadata cache.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class EDISourceUI : BaseSourceComponentUI
	{
		public EDISourceUI()
			:base()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			//	this will clear old errors and will not clear some critical errors like failure to retrieve TaskHost
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.EDISource.Title;
				form.Description = Res.EDISource.DescriptionUI;

				//	General tab
				if (isUpgradeRequired())
					AddInstructionPageToForm(form);
				else
					AddConfigurationPageToForm(form);

				//	Column Mappings Tab
				AddSourceColumnsPageToForm(form, LNames.OUTPUT);

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

        private static void AddInstructionPageToForm(DataFlowComponentForm form)
		{
			EDISourceUpgradePage generalPage = new EDISourceUpgradePage();
			form.AddPage(Res.EDISource.GeneralTab, generalPage);
		}

		private void AddConfigurationPageToForm(DataFlowComponentForm form)
		{
			EDISourceGeneralPage generalPage = new EDISourceGeneralPage();
			generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
			// After the General page refreshes metadata, the cache is cleared so later pages read
			// the rebuilt metadata.
			generalPage.AfterRefreshMetadata += new EventHandler(OnGeneralPage_AfterRefreshMetadata);
			form.AddPage(Res.EDISource.GeneralTab, generalPage);
		}

		bool isUpgradeRequired()
		{
			// Example: a component with zero runtime connections gets the upgrade page; one with a
			// single connection gets the configuration page.
			return ComponentMetadata.RuntimeConnectionCollection.Count == 0;
		}

		void OnGeneralPage_AfterRefreshMetadata(object sender, EventArgs e)
		{
			ClearMetadataCache();
		}
	}
}
