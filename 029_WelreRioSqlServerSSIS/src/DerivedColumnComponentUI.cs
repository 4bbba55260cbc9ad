/*
 * Opens the derived-column dialog from the designer and builds its extra pages. EditImpl points
 * the splash-close callback at the form, then shows the dialog. AddPagesToForm creates the script
 * importer, a metadata report page and an error-disposition page, and patches the metadata through
 * a wrapper. The metadata is patched again after the dialog closes, whatever the result.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Windows.Forms;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	public class DerivedColumnComponentUI : BaseScriptComponentUI
	{
		/// <summary>
		/// Kept in a field so the splash-close callback can reach the form that is currently open.
		/// </summary>
		DerivedColumnComponentForm _derivedColumnForm;
		IDTSComponentMetaData100 m_metaDataWrapper;

		public DerivedColumnComponentUI()
		{
		}

		protected override bool EditImpl(IWin32Window parentControl)
		{
			// Returns false without showing anything when the component cannot be edited.
			if (CanEditComponent())
			{
				DerivedColumnComponent component = (DerivedColumnComponent)((IDTSManagedComponent100)DesigntimeComponent).InnerObject;
				System.Drawing.Icon icon = PipelineUtils.GetComponentIcon(ComponentMetadata, ServiceProvider);

				SplashForm.LoadingVSEditor = true;
				// The splash calls back once it closes, and the form then checks whether the
				// columns can be saved.
				SplashForm.OnSplashClosed = _LateOnSplashClosed;

				using (DerivedColumnComponentForm componentForm = _derivedColumnForm = new DerivedColumnComponentForm(this, component))
				{
					componentForm.Icon = icon;

					try
					{
						AddPagesToForm(componentForm);

						// A result other than OK returns false, but the finally block still
						// patches the metadata.
						if (DesignUtils.ShowDialog(componentForm, parentControl, ServiceProvider) != DialogResult.OK)
							return false;
					}
					finally
					{
						_PatchComponentMetadata(m_metaDataWrapper);
					}
				}
				return true;
			}
			else
			{
				return false;
			}
		}

		private void _LateOnSplashClosed()
		{
			if (_derivedColumnForm != null)
				_derivedColumnForm.OnSplashClosed();
		}

		#region AddPagesToForm
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.DerivedColumnComponent.DerivedColumnsTitle;
				form.Description = Res.DerivedColumnComponent.DescriptionUI;

				ComponentMetadataWrapper metadataWrapper = new ComponentMetadataWrapper(ComponentMetadata);
				// The patched wrapper is kept for the second patch that runs after the dialog
				// closes.
				m_metaDataWrapper = _PatchComponentMetadata(metadataWrapper);

				DerivedColumnComponentForm scriptForm = form as DerivedColumnComponentForm;

				// Add default controls
				_AddDefaultControls2Page(scriptForm);

				// Adds the tab with metadata reporting
				_AddTabMetadataReport(scriptForm);

				// Set up redirect error disposition option
				_AddTabErrorReporter(scriptForm);

				// Continue
				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				// Errors are reported, not rethrown, so the dialog can still open with the pages
				// that were added.
				ReportError(ex);
			}
		}

		/// <summary>
		/// Add defult controls to the form
		/// </summary>
		private void _AddDefaultControls2Page(DerivedColumnComponentForm form)
		{
			form.CreateScriptImporter();
		}

		/// <summary>
		/// Create and add a tab that reports any errors which arise as a result of validating the component's metadata
		/// </summary>
		private void _AddTabMetadataReport(DerivedColumnComponentForm form)
		{
			JavaScriptComponentMetadataPage metadataPageControl = new JavaScriptComponentMetadataPage();
			form.AddPage(Res.JavaScriptComponent.MetadataPageName, metadataPageControl);
			form.AddMetadataReportPage(metadataPageControl);
		}

		private void _AddTabErrorReporter(DerivedColumnComponentForm form)
		{
			base.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

			// The error-disposition page is taken as the last control in the help shell panel, so
			// it must be the control just added by base.AddErrorDispositionPage.
			Panel mainPanel = form.Controls["scriptImportTreeView"].Controls["panelHelpShell"] as Panel;
			RedirectErrorDispositionPage errDispoPage = mainPanel.Controls[mainPanel.Controls.Count - 1] as RedirectErrorDispositionPage;

			form.AddErrorDispositionPage(errDispoPage);
		}
		#endregion // AddPagesToForm
	}
}
