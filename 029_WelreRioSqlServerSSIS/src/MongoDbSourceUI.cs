/*
 * Builds the editor form for the MongoDB source. The General page comes first, then the
 * source-columns and error-disposition pages, before the base class adds its own. Rebuilding
 * metadata on the General page clears the cached metadata, and any exception while building is
 * reported instead of thrown.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.ComponentModel;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MongoDbSourceUI : BaseSourceComponentUI
	{
		public MongoDbSourceUI()
		{
		}
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			base.ClearError();

			try
			{
				// Allows the form to show several tabs.
				form.SinglePage = false;

				form.Text = Res.MongoDbSource.Title;
				form.Description = Res.MongoDbSource.DescriptionUI;

				MongoDbSourceGeneralPage pageGeneral = new MongoDbSourceGeneralPage();
				pageGeneral.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				pageGeneral.AfterRefreshMetadata += delegate { ClearMetadataCache(); };

				form.AddPage(Res.MongoDbSource.GeneralTab, pageGeneral);

				this.AddSourceColumnsPageToForm(form, Res.MongoDbSource.Columns);
				this.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				base.AddPagesToForm(form);
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}
	}
}
