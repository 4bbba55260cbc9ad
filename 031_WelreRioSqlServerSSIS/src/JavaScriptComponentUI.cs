/*
 * Provides the designer editor for a JavaScript data-flow component. EditImpl may first offer a
 * script chooser and load the chosen script into the component's storage, then opens the main
 * editor form. AddPagesToForm wraps the component metadata, patches it and keeps the result in
 * _metaData, then adds the mapping, script and metadata pages before the base pages. After the
 * editor closes, whether confirmed or cancelled, _metaData is patched again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.StreamUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Localization;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	public class JavaScriptComponentUI : BaseScriptComponentUI
	{
		/// <summary>
		/// Patched metadata wrapper set in AddPagesToForm and patched again once the editor closes.
		/// </summary>
		private IDTSComponentMetaData100 _metaData;

		public JavaScriptComponentUI()
		{
		}

		protected override bool EditImpl(IWin32Window parentControl)
		{
			if(CanEditComponent())
			{
				// new component?			
				var managedComponent = (JavaScriptComponent)DesigntimeComponent.InnerObject;
				var icon1 = PipelineUtils.GetComponentIcon(ComponentMetadata, ServiceProvider);
				// The chooser appears only for a component judged new; if it is cancelled, the
				// storage keeps its content and the editor still opens.
				if (ResolveIsNewComponent(managedComponent))
				{
					var scriptsDownloader = JavaScriptComponentForm.GetScriptsDownloaderFromComponentType(managedComponent);					

					using (var settingsDialog = new JsScriptChooserForm())
					{
						settingsDialog.Text = string.Format(Res.JavaScriptComponent.NewComponentPopupTitle_1P, scriptsDownloader.ScriptType);
						settingsDialog.Icon = icon1;
						settingsDialog.JsDownloader = scriptsDownloader;
						settingsDialog.Template = Res.JavaScriptComponent.Template;

						if (settingsDialog.ShowDialog() == DialogResult.OK)
						{
							managedComponent.Storage.LoadUnlinkedProperties(settingsDialog.SelectedScriptContent);
						}
					}					
				}				

				SplashForm.LoadingVSEditor = true;

				using (var frm = new JavaScriptComponentForm(this, managedComponent))
				{
					frm.Icon = icon1;
					try
					{
						AddPagesToForm(frm);

						// A cancelled editor makes EditImpl return false, but the finally block
						// still re-patches the metadata.
						if (DialogResult.OK != DesignUtils.ShowDialog(frm, parentControl, ServiceProvider))
						{
							return false;
						}
					}
					finally
					{
						_PatchComponentMetadata(_metaData);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Linked storage never counts as new; unlinked storage counts as new when its code is
		/// null, empty or exactly the resource template.
		/// </summary>
		private bool ResolveIsNewComponent(JavaScriptComponent managedComponent)
		{
			if (managedComponent.Storage.IsLinkedToComponent)
				return false;

			if (string.IsNullOrEmpty(managedComponent.Storage.JavaScriptCode))
				return true;

			if (managedComponent.Storage.JavaScriptCode == Res.JavaScriptComponent.Template)
				return true;

			return false;
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.JavaScriptComponent.Title;
				form.Description = Res.JavaScriptComponent.DescriptionUI;

				// before showing editor make sure custom metadata writer is in place.
				var wrapper = new ComponentMetadataWrapper(ComponentMetadata);
				_metaData = _PatchComponentMetadata(wrapper);
							
				_AddMappingPage(form); // input/output columns						

				AddScriptPropertiesPage(form);

				AddScriptMetadataPage(form);				

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				// Setup errors are reported instead of thrown, so the form can open with only the
				// pages added before the failure.
				ReportError(ex);
			}
		}	

		protected override void OnComponentAdded()
		{
			base.OnComponentAdded();

			// Pasted components skip the source/destination/transformation prompt.
			if (!UtilsUI.IsPasteActive(ServiceProvider))
				_AskSourceDestTrans();
		}

		private void AddScriptPropertiesPage(DataFlowComponentForm form)
		{
			var mappingPage = new JavaScriptComponentPropertiesPage();
			// The page is registered with the generic form and also passed to
			// JavaScriptComponentForm's own tracking below.
			form.AddPage(Res.JavaScriptComponent.ScriptPageName, mappingPage);

			(form as JavaScriptComponentForm).AddScriptPropertiesPage(mappingPage);
		}

		private void AddScriptMetadataPage(DataFlowComponentForm form)
		{
			var page = new JavaScriptComponentMetadataPage();
			form.AddPage(Res.JavaScriptComponent.MetadataPageName, page);

			(form as JavaScriptComponentForm).AddMetadataReportPage(page);
		}
	}
}
