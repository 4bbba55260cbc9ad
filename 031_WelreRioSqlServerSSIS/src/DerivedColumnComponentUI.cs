/*
 * Opens the derived-column dialog for the designer. EditImpl gets the managed component behind the
 * design-time wrapper and sets the splash form to call the form's OnSplashClosed. It then builds
 * the form, adds its pages and shows it modally, returning true only for OK. AddPagesToForm
 * patches the component metadata, and EditImpl patches it again whether the dialog succeeds, is
 * cancelled or throws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	public class DerivedColumnComponentUI : BaseScriptComponentUI
	{
		/// <summary>
		/// Kept in a field so the splash callback lambda can reach the form once it exists.
		/// </summary>
		DerivedColumnComponentForm form;
		/// <summary>
		/// The patched metadata from AddPagesToForm, reused in EditImpl's finally block.
		/// </summary>
		IDTSComponentMetaData100 wrapper;

		public DerivedColumnComponentUI()
			:
			base()
		{
		}

		protected override bool EditImpl(IWin32Window parentControl)
		{
			if (!this.CanEditComponent()) 
			{ 
				return false;
			}

			DerivedColumnComponent component = (DerivedColumnComponent)((Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSManagedComponent100)this.DesigntimeComponent).InnerObject;
			Icon icon = PipelineUtils.GetComponentIcon(this.ComponentMetadata, base.ServiceProvider);

			SplashForm.LoadingVSEditor = true;
			// The null-conditional call does nothing if the splash closes while form is still
			// null.
			SplashForm.OnSplashClosed = () => form?.OnSplashClosed();

			form = new DerivedColumnComponentForm(this, component);
			using (form)
			{
				form.Icon = icon;
				try
				{
					this.AddPagesToForm(form);
					
					// Show the JavaScript form.
					if (DesignUtils.ShowDialog(form, parentControl, ServiceProvider) != DialogResult.OK)
					{
						return false;
					}	
				}
				finally
				{
					// In finally, so the metadata is patched on OK, cancel and exceptions alike.
					_PatchComponentMetadata(wrapper);
				}
			}
			return true;
		}

		/// <summary>
		/// Creates the importer and the metadata and error-disposition pages before calling the
		/// base, so the form's tab handlers have them. Any failure goes to ReportError rather than
		/// the caller.
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// Clear the Error property if there is an error from a previous invocation:
			base.ClearError();
			try
			{
				form.SinglePage = false;
				form.Text = Res.DerivedColumnComponent.DerivedColumnsTitle;
				form.Description = Res.DerivedColumnComponent.DescriptionUI;
				ComponentMetadataWrapper wrapperTemp = new ComponentMetadataWrapper(this.ComponentMetadata);
				wrapper = _PatchComponentMetadata(wrapperTemp);
				// Add the pages to the form.

				DerivedColumnComponentForm jsform = form as DerivedColumnComponentForm;

				this.AddScriptImporter(jsform);
				
				this.AddMetadataReport(jsform);
				
				this.AddErrorDispositionPage(jsform);

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void AddScriptImporter(DerivedColumnComponentForm jsform)
		{
			jsform.CreateScriptImporter();
		}

		private void AddMetadataReport(DerivedColumnComponentForm jsform)
		{
			JavaScriptComponentMetadataPage page = new JavaScriptComponentMetadataPage();
			jsform.AddPage(Res.JavaScriptComponent.MetadataPageName, page);

			jsform.AddMetadataReportPage(page);
		}


		/// <summary>
		/// The base call adds the page as the last control of m_container inside the parameters
		/// view. That control is fetched and passed to the form.
		/// </summary>
		private void AddErrorDispositionPage(DerivedColumnComponentForm jsform)
		{
			base.AddErrorDispositionPage(jsform, UtilsUI.GetErrorDispositionPageHelp());

			Panel pnlParameters = jsform.Controls["m_pnlParametersView"].Controls["m_container"] as Panel;
			RedirectErrorDispositionPage page = pnlParameters.Controls[pnlParameters.Controls.Count - 1] as RedirectErrorDispositionPage;
			jsform.AddErrorDispositionPage(page);
		}
	}
}
