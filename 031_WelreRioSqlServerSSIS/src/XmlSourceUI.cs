/*
 * Builds the XML source's editor as a multi-page form: the general page, a source columns page set
 * to show sub-lists in structure, and an error disposition page, then the base class's pages.
 * Exceptions are reported through ReportError instead of being thrown.
 */
using System;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class XmlSourceUI : BaseSourceComponentUI
	{
		#region Constructors
		public XmlSourceUI()
		{
		}
		#endregion

		#region Form stuff
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.XmlSource.Title;
				form.Description = Res.XmlSource.DescriptionUI;

				XmlSourceGeneralPage generalPage = new XmlSourceGeneralPage();
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				// Clears the cached metadata whenever the general page refreshes metadata, so
				// later pages read current columns.
				generalPage.AfterRefreshMetadata += delegate(object sender, System.EventArgs e) { ClearMetadataCache(); };
				form.AddPage(Res.XmlSource.GeneralTab, generalPage);

                ((DataFlowSourceColumnsPageEx)AddSourceColumnsPageToForm(form , "outPutTabPage")).SubListInStructure = true;

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				base.AddPagesToForm(form);
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}
		#endregion
	}
}
