/*
 * Drives the SSIS package designer in Visual Studio through reflection on non-public members in
 * order to find and replace static columns in data flow components. The current editor is reached
 * from the shell's current navigation item, and the data flow surface is the first visible child
 * of the active designer's surface container. HasRemoveStaticColumnsCandidates reads the selection
 * and fills the components map. RemoveStaticColumns then works from that map, so the check has to
 * run first. All edits go into one undo transaction, and each edit is bracketed by change-service
 * notifications.
 */
using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Design.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.VsIntegration.Designer.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Graph.Extended;
using Microsoft.SqlServer.IntegrationServices.Designer.Model;
using Microsoft.SqlServer.IntegrationServices.Designer.Undo;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class DtsxEditorUtils
    {
        private IServiceProvider package;
        private IVsUIShell vsUIShell;
        /// <summary>
        /// This holds the component map, looked up by component name, that the last
        /// HasRemoveStaticColumnsCandidates call built. It stays null until that method gets past
        /// its early return.
        /// </summary>
        private Hashtable components;

        public DtsxEditorUtils(IServiceProvider serviceProvider)
        {
            this.package = serviceProvider;
            // The shell service is kept for GetCurrentEditor, which asks it for the current
            // navigation item.
            this.vsUIShell = (IVsUIShell)serviceProvider.GetService(typeof(SVsUIShell));
        }

        /// <summary>
        /// The editor first switches to the data flow view. The designer fetched next is then the
        /// one whose private pipelineComboBox selects the given task.
        /// </summary>
        public void SelectDataFlowTask(TaskHost taskHost)
        {
            Control editor = this.GetCurrentEditor();
            System.Type type = ((object)editor).GetType();
            type.GetMethod("ShowDataFlowDesigner").Invoke(editor, (object[])null);
            Control c = (Control)type.GetMethod("GetActiveDesigner").Invoke(editor, (object[])null);
            ReflectionHelper.GetPrivProp<PipelineComboBox>(c.GetType(), c, "pipelineComboBox").SelectPipelineTask(taskHost);
        }

        public bool HasRemoveStaticColumnsCandidates()
        {
            TaskHost innerObject;
            IDTSComponentMetaData100[] comps = this.GetSelectedDataFlowComponents(out innerObject);
            // With nothing selected, innerObject is null and there are no candidates. The type-name check
            // limits the work to data flow tasks.
            if (innerObject == null || ((object)innerObject.InnerObject).GetType().Name != "DtsDataFlowController")
                return false;
            // The map is rebuilt on every check and left in the field for RemoveStaticColumns to
            // use.
            this.components = DataFlowDynamicView.LoadComponentsList(innerObject, comps);
            foreach (IDTSComponentMetaData100 componentMetadata in comps)
            {
                DataFlowDynamicView.DynamicComponent component = (DataFlowDynamicView.DynamicComponent)this.components[(object)componentMetadata.Name];
                if (component.IsSupported)
                {
                    // Sources qualify only through static output columns, and the first qualifying
                    // component returns true.
                    if (component as DataFlowDynamicView.DynamicSourceComponent != null && component.HasStaticColumnsInOutputs())
                        return true;
                    // Destinations qualify through static columns on either their inputs or their
                    // outputs.
                    if (component as DataFlowDynamicView.DynamicDestinationComponent != null && (component.HasStaticColumnsInInputs() || component.HasStaticColumnsInOutputs()))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces static columns in two passes inside one undo transaction. The first pass fixes
        /// source outputs and destination outputs, and it unmaps destination inputs. The second
        /// pass replaces the inputs of the queued destinations only after every component from the
        /// first pass has been handled.
        /// </summary>
        public void RemoveStaticColumns()
        {
            Control current = this.GetCurrentEditor();
            Control editor = DtsxEditorUtils.GetCurrentDataFlowEditor(current);
            IUndoTransactionManager undoManager;
            IComponentChangeService changeService;
            DtsxEditorUtils.GetDesignerServices(current, out undoManager, out changeService);
            // This dictionary maps a component's metadata ID to its designer model element, which
            // is the object that change notifications are raised for.
            object dataFlowModel = editor.GetType().GetProperty("DataFlowModel").GetValue((object)editor, (object[])null);
            IDictionary dataFlowModelElements = dataFlowModel.GetType().GetProperty("DataFlowModelElements").GetValue(dataFlowModel, (object[])null) as IDictionary;
            // NoMerge keeps every edit below as one separate undo step named "Remove Static
            // Columns".
            using (IUndoTransaction undoTransaction = undoManager.CreateUndoTransaction(TransactionMode.NoMerge, "Remove Static Columns"))
            {
                // Destinations with static input columns are queued here for the second pass.
                List<DataFlowDynamicView.DynamicDestinationComponent> destinationComponentList = new List<DataFlowDynamicView.DynamicDestinationComponent>();
                // The loop covers every entry in the map from the last check, not only the current
                // selection.
                foreach (DictionaryEntry entry in this.components)
                {
                    DataFlowDynamicView.DynamicComponent component = (DataFlowDynamicView.DynamicComponent)entry.Value;
                    if (component.IsSupported)
                    {
                        // Each component has its own try block, so one failure is reported and the
                        // rest are still processed before the commit.
                        try
                        {
                            if (component as DataFlowDynamicView.DynamicSourceComponent != null && component.HasStaticColumnsInOutputs())
                            {
                                PipelineComponentMetadata element = (PipelineComponentMetadata)dataFlowModelElements[(object)component.Metadata.ID];
                                // OnComponentChanging comes before and OnComponentChanged after
                                // each edit so that the designer and the undo manager record it.
                                // Flat-file sources also bracket their connection manager.
                                changeService.OnComponentChanging((object)element, (MemberDescriptor)null);
                                if (component as DataFlowDynamicView.DynamicFlatFileSourceBase != null)
                                    changeService.OnComponentChanging((object)component.ConnectionManager, (MemberDescriptor)null);
                                component.ReplaceStaticColumnsWithThunkInOutputs();
                                // Validation against external metadata is turned off after the
                                // columns are replaced.
                                element.DtsComponentMetadata.ValidateExternalMetadata = false;
                                changeService.OnComponentChanged((object)element, (MemberDescriptor)null, (object)null, (object)null);
                                if (component as DataFlowDynamicView.DynamicFlatFileSourceBase != null)
                                    changeService.OnComponentChanged((object)component.ConnectionManager, (MemberDescriptor)null, (object)null, (object)null);
                            }
                            else
                            {
                                DataFlowDynamicView.DynamicDestinationComponent destinationComponent;
                                if ((destinationComponent = component as DataFlowDynamicView.DynamicDestinationComponent) != null)
                                {
                                    // Both flags are read before any edit. For example, with
                                    // staticInputs true and staticOutputs false, the destination
                                    // is queued, its non-thunk columns are unmapped, and its
                                    // outputs are left untouched.
                                    bool staticInputs = component.HasStaticColumnsInInputs();
                                    bool staticOutputs = component.HasStaticColumnsInOutputs();
                                    if (staticInputs | staticOutputs)
                                    {
                                        if (staticInputs)
                                            destinationComponentList.Add(destinationComponent);
                                        PipelineComponentMetadata element = (PipelineComponentMetadata)dataFlowModelElements[(object)component.Metadata.ID];
                                        changeService.OnComponentChanging((object)element, (MemberDescriptor)null);
                                        if (component as DataFlowDynamicView.DynamicFlatFileDestinationBase != null)
                                            changeService.OnComponentChanging((object)component.ConnectionManager, (MemberDescriptor)null);
                                        if (staticInputs)
                                            component.UnmapNonThunkDestinationColumns();
                                        if (staticOutputs)
                                            component.ReplaceStaticColumnsWithThunkInOutputs();
                                        element.DtsComponentMetadata.ValidateExternalMetadata = false;
                                        changeService.OnComponentChanged((object)element, (MemberDescriptor)null, (object)null, (object)null);
                                        if (component as DataFlowDynamicView.DynamicFlatFileDestinationBase != null)
                                            changeService.OnComponentChanged((object)component.ConnectionManager, (MemberDescriptor)null, (object)null, (object)null);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            UtilsUI.ShowException("Failed to remove static columns for " + component.Name + ".", ex);
                        }
                    }
                }
                // For the destinations in this pass, ValidateExternalMetadata was already cleared
                // in the first pass, because each of them had static inputs.
                foreach (DataFlowDynamicView.DynamicDestinationComponent destinationComponent in destinationComponentList)
                {
                    try
                    {
                        PipelineComponentMetadata element = (PipelineComponentMetadata)dataFlowModelElements[(object)destinationComponent.Metadata.ID];
                        changeService.OnComponentChanging((object)element, (MemberDescriptor)null);
                        if (destinationComponent as DataFlowDynamicView.DynamicFlatFileDestinationBase != null)
                            changeService.OnComponentChanging((object)destinationComponent.ConnectionManager, (MemberDescriptor)null);
                        destinationComponent.ReplaceStaticColumnsWithThunkInInputs();
                        changeService.OnComponentChanged((object)element, (MemberDescriptor)null, (object)null, (object)null);
                        if (destinationComponent as DataFlowDynamicView.DynamicFlatFileDestinationBase != null)
                            changeService.OnComponentChanged((object)destinationComponent.ConnectionManager, (MemberDescriptor)null, (object)null, (object)null);
                    }
                    catch (Exception ex)
                    {
                        UtilsUI.ShowException("Failed to remove static columns for " + destinationComponent.Name + ".", ex);
                    }
                }
                undoTransaction.Commit();
            }
        }

        /// <summary>
        /// Collects the metadata of each selected item whose logical object is a pipeline
        /// component, skipping any other selected items. It reports the pipeline task of the first
        /// such component, or null when there are none.
        /// </summary>
        private IDTSComponentMetaData100[] GetSelectedDataFlowComponents(out TaskHost taskHost)
        {
            Control currentDataFlowEditor = DtsxEditorUtils.GetCurrentDataFlowEditor(this.GetCurrentEditor());
            List<IDTSComponentMetaData100> metadataList = new List<IDTSComponentMetaData100>();
            DataFlowGraphModelElement model = ReflectionHelper.GetField<DataFlowGraphModelElement>(((object)currentDataFlowEditor).GetType(), (object)currentDataFlowEditor, "m_model");
            TaskHost selectedTask = (TaskHost)null;
            foreach (object selectedItem in ((GraphModelElementEx)model).SelectedItems)
            {
                if (((IModelElementEx)selectedItem).LogicalObject is PipelineComponentMetadata logicalObject)
                {
                    metadataList.Add(logicalObject.DtsComponentMetadata);
                    // Only the first component's task is kept, and later components do not replace
                    // it.
                    if ((DtsObject)selectedTask == (DtsObject)null)
                        selectedTask = ((PipelineDesignTimeObject)logicalObject).PipelineTask;
                }
            }
            taskHost = selectedTask;
            return metadataList.ToArray();
        }

        /// <summary>
        /// Gets the current navigation item's window frame and reads a pane from it. The pane's
        /// private Content getter yields the document window, and that window's private CurrentView
        /// property is the editor control.
        /// </summary>
        private Control GetCurrentEditor()
        {
            IVsWindowFrame ppWindowFrame;
            string pbstrNewMoniker;
            object pvarOldElement;
            this.vsUIShell.GetCurrentBFNavigationItem(out ppWindowFrame, out pbstrNewMoniker, out pvarOldElement);
            object pvar;
            ppWindowFrame.GetProperty(-3001, out pvar);
            DataWarehouseDocumentWindow.DocumentWindowPane documentWindowPane = pvar as DataWarehouseDocumentWindow.DocumentWindowPane;
            DataWarehouseDocumentWindow documentWindow = ReflectionHelper.CallPriv<DataWarehouseDocumentWindow>(typeof(DataWarehouseDocumentWindow.DocumentWindowPane), (object)documentWindowPane, "get_Content", new object[0]);
            return ReflectionHelper.GetPrivProp<Control>(typeof(DataWarehouseDocumentWindow), (object)documentWindow, "CurrentView");
        }

        /// <summary>
        /// Returns the first visible child of the active designer's private designSurfaceContainer,
        /// or null if no child is visible.
        /// </summary>
        private static Control GetCurrentDataFlowEditor(Control editor)
        {
            Control designer = editor.GetType().GetMethod("GetActiveDesigner").Invoke((object)editor, (object[])null) as Control;
            Control container = ReflectionHelper.GetField<Control>(((object)designer).GetType(), (object)designer, "designSurfaceContainer");
            Control control = (Control)null;
            foreach (Control child in container.Controls)
            {
                if (child.Visible)
                {
                    control = child;
                    break;
                }
            }
            return control;
        }

        /// <summary>
        /// Reads the editor's private packageDesigner field, then reads the undo manager and change
        /// service from private properties. Each property is looked up on the type that declares
        /// it.
        /// </summary>
        private static void GetDesignerServices(
          Control editor,
          out IUndoTransactionManager undoManager,
          out IComponentChangeService changeService)
        {
            DtrPackageDesigner packageDesigner = ReflectionHelper.GetField<DtrPackageDesigner>(editor.GetType(), editor, "packageDesigner");
            undoManager = ReflectionHelper.GetPrivProp<IUndoTransactionManager>(typeof(DtsBasePackageDesigner), (object)packageDesigner, "m_undoTransactionManager");
            changeService = ReflectionHelper.GetPrivProp<IComponentChangeService>(typeof(BaseDesigner), (object)packageDesigner, "ChangeService");
        }
    }
}
