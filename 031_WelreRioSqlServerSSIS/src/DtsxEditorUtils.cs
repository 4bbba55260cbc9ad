/*
 * Provides commands for the SSIS package designer inside Visual Studio. Each command reaches the
 * active package editor from the shell's current navigation item, mostly through reflection on the
 * designer's non-public members. GetDtsxPackageEditor, GetLastLayout and GetAllSelectedComponents
 * find the components selected in the data flow view. HasRemoveStaticColumnsCandidates loads the
 * components hashtable, and RemoveStaticColumns reuses it, so the check must run before the
 * removal. The removal makes all its edits inside one undo transaction and reports each edit to
 * the change service. The remaining commands list output columns in message boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Design.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.VsIntegration.Designer.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.IntegrationServices.Designer.Model;
using Microsoft.SqlServer.Graph.Extended;
using Microsoft.SqlServer.IntegrationServices.Designer.Undo;
using System.ComponentModel.Design;

namespace WelreRio.SqlServer.SSIS
{
	public class DtsxEditorUtils
	{
		IServiceProvider serviceProvider;
		IVsUIShell uiShell;
		/// <summary>
		/// Filled by HasRemoveStaticColumnsCandidates and keyed by component name. It stays null
		/// until that call, and RemoveStaticColumns iterates it.
		/// </summary>
		Hashtable components;

		public DtsxEditorUtils(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			this.uiShell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell));
		}

		public void SelectDataFlowTask(TaskHost taskHost)
		{
			var designWindow = GetDtsxPackageEditor();

			var designWindowType = designWindow.GetType();

			// Interrupt and GetLastLayout are invoked by name on the editor's runtime type.
			designWindowType.GetMethod("Interrupt").Invoke(designWindow, null);

			var lastLayout = (Control)designWindowType.GetMethod("GetLastLayout").Invoke(designWindow, null);

			// The pipeline combo box comes from the layout's non-public "Pipeline" property and is
			// asked to select the given task host.
			var lastDesignSurface = ReflectionHelper.GetPrivProp<PipelineComboBox>(lastLayout.GetType(), lastLayout, "Pipeline");

			lastDesignSurface.SelectPipelineTask(taskHost);
		}

		public bool HasRemoveStaticColumnsCandidates()
		{
			TaskHost taskHost;
			var components = GetAllSelectedComponents(out taskHost);

			// Continues only when something is selected and its task host's inner object has the
			// type name "Pipeline". With no selected component, taskHost is null and the result is
			// false.
			if (taskHost == null || taskHost.InnerObject.GetType().Name != "Pipeline") return false;

			this.components = DataFlowDynamicView.LoadComponentsList(taskHost, components);

			foreach (var component in components)
			{
				// The lookup is by name, and the cast expects every selected component to have an
				// entry in the loaded table.
				var dynamicComponent = (DataFlowDynamicView.DynamicComponent)this.components[component.Name];

				if (dynamicComponent.IsSupported)
				{
					// A source qualifies only through static output columns. A destination
					// qualifies through static input or output columns, and the first match
					// returns true.
					if (dynamicComponent is DataFlowDynamicView.DynamicSourceComponent && dynamicComponent.HasStaticColumnsInOutputs())
						return true;

					if (dynamicComponent is DataFlowDynamicView.DynamicDestinationComponent)
						if (dynamicComponent.HasStaticColumnsInInputs() || dynamicComponent.HasStaticColumnsInOutputs())
							return true;
				}
			}

			return false;
		}

		public void RemoveStaticColumns()
		{
			var designWindow = GetDtsxPackageEditor();
			var lastLayout = GetLastLayout(designWindow);
			IUndoTransactionManager undoManager;
			IComponentChangeService changeService;
			GetServices(designWindow, out undoManager, out changeService);

			// AllComponents maps metadata IDs to the designer's PipelineComponentMetadata objects.
			// These objects are named in the change notifications. This local shadows the field,
			// so the loop below reads this.components explicitly.
			var designSurface = lastLayout.GetType().GetProperty("DesignSurface").GetValue(lastLayout, null);
			var components = designSurface.GetType().GetProperty("AllComponents").GetValue(designSurface, null) as IDictionary;
			// Every edit belongs to one transaction, which is committed at the end, so the whole
			// removal is one undo step.
			using (var trn = undoManager.CreateUndoTransaction(TransactionMode.TxDefault, "Remove static columns"))
			{
				var destinationsToMap = new List<DataFlowDynamicView.DynamicDestinationComponent>();
				// Walks the entries loaded by the most recent HasRemoveStaticColumnsCandidates
				// call, not a fresh selection.
				foreach (DictionaryEntry i in this.components)
				{
					var dynamicComponent = (DataFlowDynamicView.DynamicComponent)i.Value;
					if (dynamicComponent.IsSupported)
					{
						try
						{
							if (dynamicComponent is DataFlowDynamicView.DynamicSourceComponent && dynamicComponent.HasStaticColumnsInOutputs())
							{
								var pipelineComponentMetadata = (Microsoft.DataTransformationServices.PipelineComponentMetadata)(components[dynamicComponent.Metadata.ID]);
								// Changing is announced before the edit and Changed after it, so
								// the designer records it. Flat file sources also announce the
								// change on their connection manager.
								changeService.OnComponentChanging(pipelineComponentMetadata, null);
								if (dynamicComponent is DataFlowDynamicView.DynamicFlatFileSourceBase)
									changeService.OnComponentChanging(dynamicComponent.ConnectionManager, null);
								dynamicComponent.ReplaceStaticColumnsWithThunkInOutputs();
								// Turned off so the edited component no longer validates its
								// columns against external metadata.
								pipelineComponentMetadata.DtsComponentMetadata.ValidateExternalMetadata = false;
								changeService.OnComponentChanged(pipelineComponentMetadata, null, null, null);
								if (dynamicComponent is DataFlowDynamicView.DynamicFlatFileSourceBase)
									changeService.OnComponentChanged(dynamicComponent.ConnectionManager, null, null, null);
							}
							else if (dynamicComponent is DataFlowDynamicView.DynamicDestinationComponent)
							{
								var destinationComponent = (DataFlowDynamicView.DynamicDestinationComponent)dynamicComponent;
								var hasInputs = dynamicComponent.HasStaticColumnsInInputs();
								var hasOutputs = dynamicComponent.HasStaticColumnsInOutputs();
								if (hasInputs || hasOutputs)
								{
									if (hasInputs)
										destinationsToMap.Add(destinationComponent);
									var pipelineComponentMetadata = (Microsoft.DataTransformationServices.PipelineComponentMetadata)(components[dynamicComponent.Metadata.ID]);
									changeService.OnComponentChanging(pipelineComponentMetadata, null);
									if (dynamicComponent is DataFlowDynamicView.DynamicFlatFileDestinationBase)
										changeService.OnComponentChanging(dynamicComponent.ConnectionManager, null);
									if (hasInputs)
										dynamicComponent.UnmapNonThunkDestinationColumns();
									if (hasOutputs)
										dynamicComponent.ReplaceStaticColumnsWithThunkInOutputs();
									pipelineComponentMetadata.DtsComponentMetadata.ValidateExternalMetadata = false;
									changeService.OnComponentChanged(pipelineComponentMetadata, null, null, null);
									if (dynamicComponent is DataFlowDynamicView.DynamicFlatFileDestinationBase)
										changeService.OnComponentChanged(dynamicComponent.ConnectionManager, null, null, null);
								}
							}
						}
						catch (Exception ex)
						{
							// A failure is reported and the loop moves on. Changes already made to
							// other components stay and are committed.
							UtilsUI.ShowException("Failed updating '" + dynamicComponent.Name + "'", ex);
						}
					}
				}
				// Second pass: replaces input columns on the destinations collected above, with
				// the same change notifications.
				foreach (var dynamicComponent in destinationsToMap)
				{
					try
					{
						var pipelineComponentMetadata = (Microsoft.DataTransformationServices.PipelineComponentMetadata)(components[dynamicComponent.Metadata.ID]);
						changeService.OnComponentChanging(pipelineComponentMetadata, null);
						if (dynamicComponent is DataFlowDynamicView.DynamicFlatFileDestinationBase)
							changeService.OnComponentChanging(dynamicComponent.ConnectionManager, null);
						dynamicComponent.ReplaceStaticColumnsWithThunkInInputs();
						changeService.OnComponentChanged(pipelineComponentMetadata, null, null, null);
						if (dynamicComponent is DataFlowDynamicView.DynamicFlatFileDestinationBase)
							changeService.OnComponentChanged(dynamicComponent.ConnectionManager, null, null, null);
					}
					catch (Exception ex)
					{
						UtilsUI.ShowException("Failed updating '" + dynamicComponent.Name + "'", ex);
					}
				}

				trn.Commit();
			}
		}

		/// <summary>True when a selected data flow component has an output whose columns can be shown.</summary>
		public bool CanShowSSISOutputInfo()
		{
			TaskHost taskHost;
			// True as soon as any selected component has at least one output; an empty selection
			// gives false.
			foreach (var component in GetAllSelectedComponents(out taskHost))
				if (component.OutputCollection.Count > 0)
					return true;
			return false;
		}

		/// <summary>Shows the output columns of the selected data flow components, with their data types.</summary>
		public void ShowOutputInfo()
		{
			TaskHost taskHost;
			var text = new System.Text.StringBuilder();
			foreach (var component in GetAllSelectedComponents(out taskHost))
				foreach (IDTSOutput100 output in component.OutputCollection)
				{
					text.AppendLine(component.Name + " / " + output.Name + ":");
					foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
						text.AppendLine(string.Format("  {0} {1}({2}, {3}, {4}) code page {5}", column.Name, column.DataType, column.Length, column.Precision, column.Scale, column.CodePage));
				}
			MessageBox.Show(text.ToString(), "Output columns");
		}

		/// <summary>
		/// Shows the columns of the selected flat file sources as their flat file connection reads them (type,
		/// width, delimiter), each beside the output column it feeds.
		/// </summary>
		public void OutputColumns()
		{
			TaskHost taskHost;
			var text = new System.Text.StringBuilder();
			foreach (var component in GetAllSelectedComponents(out taskHost))
			{
				// The Parent chain is followed to its root, which is cast to Package, because the
				// connection managers are looked up there by ID.
				DtsContainer package = taskHost;
				while (package.Parent != null)
					package = package.Parent;
				foreach (IDTSRuntimeConnection100 runtimeConnection in component.RuntimeConnectionCollection)
				{
					var connections = ((Microsoft.SqlServer.Dts.Runtime.Package)package).Connections;
					// Runtime connections without a manager ID, or with an ID the package lacks,
					// are skipped. Non-flat-file managers are skipped below.
					if (string.IsNullOrEmpty(runtimeConnection.ConnectionManagerID) || !connections.Contains(runtimeConnection.ConnectionManagerID))
						continue;
					var flatFile = connections[runtimeConnection.ConnectionManagerID].InnerObject as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFile100;
					if (flatFile == null)
						continue;
					text.AppendLine(component.Name + " (" + connections[runtimeConnection.ConnectionManagerID].Name + "):");
					foreach (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100 column in flatFile.Columns)
					{
						string output = null;
						// The first output column with the same name across all outputs is used;
						// the null check keeps later matches from overwriting it.
						foreach (IDTSOutput100 o in component.OutputCollection)
							foreach (IDTSOutputColumn100 c in o.OutputColumnCollection)
								if (output == null && c.Name == column.Name)
									output = o.Name + "." + c.Name + " " + c.DataType;
						// Fixed-width columns show ColumnWidth, others MaximumWidth. Delimiter
						// control characters print escaped, so CR LF appears as \r\n, and a null
						// delimiter prints empty.
						text.AppendLine(string.Format("  {0} {1} width {2} delimiter {3} -> {4}", column.Name, column.DataType, column.ColumnType == "FixedWidth" ? column.ColumnWidth : column.MaximumWidth,
							(column.ColumnDelimiter ?? "").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t"), output ?? "(no output column)"));
					}
				}
			}
			// If no selected component yielded a flat file connection, a hint is shown instead of
			// an empty box.
			MessageBox.Show(text.Length == 0 ? "Select a flat file source." : text.ToString(), "Output columns (flat file)");
		}

		#region Private

		IDTSComponentMetaData100[] GetAllSelectedComponents(out TaskHost dataFlowTaskHost)
		{
			var lastLayout = GetLastLayout(GetDtsxPackageEditor());

			var retVal = new List<IDTSComponentMetaData100>();
			// The data flow graph model comes from the layout's "CurrentView" field. Selected
			// items whose LogicalObject is not a PipelineComponentMetadata are ignored.
			var model = ReflectionHelper.GetField<DataFlowGraphModelElement>(lastLayout.GetType(), lastLayout, "CurrentView");
			TaskHost dataFlowTaskHost1 = null;
			foreach (IModelElementEx element in model.SelectedItems)
			{
				var componentMetadata = element.LogicalObject as Microsoft.DataTransformationServices.PipelineComponentMetadata;
				if (componentMetadata != null)
				{
					retVal.Add(componentMetadata.DtsComponentMetadata);
					// The task host is taken from the first selected component only.
					if (dataFlowTaskHost1 == null)
						dataFlowTaskHost1 = componentMetadata.PipelineTask;
				}
			}

			dataFlowTaskHost = dataFlowTaskHost1;
			return retVal.ToArray();
		}

		Control GetDtsxPackageEditor()
		{
			IVsWindowFrame pWinFrame = null;
			string pbstrName = null;
			object pvar = null;
			this.uiShell.GetCurrentBFNavigationItem(out pWinFrame, out pbstrName, out pvar);
			object pvar2 = null;
			// The frame property with this id is expected to be a DocumentWindowPane; otherwise
			// the as-cast yields null.
			pWinFrame.GetProperty(-3001, out pvar2);
			var documentWindowPane = pvar2 as DataWarehouseDocumentWindow.DocumentWindowPane;
			var designWindow = ReflectionHelper.CallPriv<DataWarehouseDocumentWindow>(typeof(DataWarehouseDocumentWindow.DocumentWindowPane), documentWindowPane, "GetDesignWindow");
			return ReflectionHelper.GetPrivProp<Control>(typeof(DataWarehouseDocumentWindow), designWindow, "ActiveView");
		}

		static Control GetLastLayout(Control designWindow)
		{
			var lastLayout = designWindow.GetType().GetMethod("GetLastLayout").Invoke(designWindow, null) as Control;
			// Returns the first visible child of the "Layout" field's control, or null when none
			// is visible.
			var controls = ReflectionHelper.GetField<Control>(lastLayout.GetType(), lastLayout, "Layout").Controls;
			Control activeChild = null;
			foreach (Control child in controls)
				if (child.Visible)
				{
					activeChild = child;
					break;
				}
			return activeChild;
		}

		static void GetServices(Control designWindow, out IUndoTransactionManager undoManager, out IComponentChangeService componentChangeService)
		{
			// The undo manager and change service are read from the package designer held in the
			// window's "m_packageDesigner" field.
			var dtrPackageDesigner = ReflectionHelper.GetField<DtrPackageDesigner>(designWindow.GetType(), designWindow, "m_packageDesigner");
			undoManager = ReflectionHelper.GetPrivProp<IUndoTransactionManager>(typeof(DtsBasePackageDesigner), dtrPackageDesigner, "UndoManager");
			componentChangeService = ReflectionHelper.GetPrivProp<IComponentChangeService>(typeof(BaseDesigner), dtrPackageDesigner, "ComponentChangeService");
		}

		#endregion
	}
}
