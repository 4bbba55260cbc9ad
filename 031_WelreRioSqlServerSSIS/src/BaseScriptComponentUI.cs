/*
 * Base class for script component editors in the data flow designer. It uses reflection helpers to
 * swap the component metadata held by the designer's pipeline object. It asks the user whether the
 * component is a source, destination or transformation, and prunes inputs or outputs to match. It
 * also wires a mapping page so external metadata columns of the first input can be mapped onto its
 * virtual input columns. Every handler shares ComponentMetadata and the error state: each clears
 * the error first and reports any exception rather than letting it escape.
 */
using System;
using SQLServer2025 = Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Base class for script component UI.
    /// </summary>
    public abstract class BaseScriptComponentUI : BaseComponentUI
    {
        /// <summary>
        /// Protected because the class is abstract; only derived editor classes construct it.
        /// </summary>
        protected BaseScriptComponentUI()
        {
        }

        // custom patch for SQL bug
        protected SQLServer2025.IDTSComponentMetaData100 _PatchComponentMetadata(SQLServer2025.IDTSComponentMetaData100 componentMetadata)
        {
            // we need to reload the cached partial component metadata
            SQLServer2025.IDTSComponentMetaData100 oldComponentMetadata = null;

            // With a null argument nothing is touched and null is returned. Otherwise the pipeline
            // object's private field is overwritten and the previous metadata is returned, so a
            // caller can restore it by passing the returned value back in.
            if (componentMetadata != null)
            {
                // get original SQL component metadata object
                Microsoft.DataTransformationServices.PipelineDesignTimeObject pipelineObject = (Microsoft.DataTransformationServices.PipelineDesignTimeObject)GetPipelinePropertiesWrapper();
                // Read through the public property before the field is replaced, so the value
                // returned is the object that was in use before the swap.
                oldComponentMetadata = (SQLServer2025.IDTSComponentMetaData100)UtilsUI.GetProperty(pipelineObject, "ComponentMetaData");

                // just replace it with the passed in componentMetadata (just overwrites reference)
                UtilsUI.SetField(pipelineObject, "_componentMetadata", componentMetadata);
            }

            return oldComponentMetadata;
        }

        protected void _AskSourceDestTrans()
        {
            // The undo manager is looked up for the pipeline task that owns this component.
            var um = Microsoft.DataTransformationServices.Design.Undo.VsUndoTransactionManager.GetInstance(((Microsoft.DataTransformationServices.PipelineDesignTimeObject)GetPipelinePropertiesWrapper()).PipelineTask);
            // While undo or redo is replaying changes, the dialog and the pruning below are
            // skipped, so the replayed metadata is not altered a second time.
            if (um != null && um.IsExecutingUndoOrRedo)
                return;

            Common.SelectScriptComponentTypeDlg dlg = new Common.SelectScriptComponentTypeDlg();
            dlg.Icon = Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentIcon(
                ComponentMetadata, 
                ServiceProvider
                );
            // Shown modally, and ComponentType is read afterwards however the dialog was closed.
            dlg.ShowDialog();

            Common.SelectScriptComponentTypeDlg.ScriptComponentType componentType = dlg.ComponentType;
            // Only Source and Destination change the metadata; any other choice leaves inputs and
            // outputs as they are.
            if (componentType == Common.SelectScriptComponentTypeDlg.ScriptComponentType.Source)
            {
                // The counter only sets how many passes run, while index 0 is always removed. With
                // 2 inputs, the first pass removes input A, the second removes B, and the
                // collection ends empty.
                for (int i = ComponentMetadata.InputCollection.Count; i > 0; i--)
                    ComponentMetadata.InputCollection.RemoveObjectByIndex(0);

                // With no input left, output 0 is made asynchronous by clearing its synchronous
                // input ID. This line needs at least one output to exist.
                ComponentMetadata.OutputCollection[0].SynchronousInputID = 0;
            }
            else if (componentType == Common.SelectScriptComponentTypeDlg.ScriptComponentType.Destination)
            {
                // A destination keeps its inputs and loses every output, using the same
                // remove-first loop.
                for (int i = ComponentMetadata.OutputCollection.Count; i > 0; i--)
                    ComponentMetadata.OutputCollection.RemoveObjectByIndex(0);
            }
        }

        protected void _AddMappingPage(Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentForm form)
        {
            // The cast requires the form to be a BaseScriptComponentForm and throws for any other
            // form type.
            DataFlowMappingControl control = ((BaseScriptComponentForm)form).MappingsPage;

            // Gives the page one object per input, labelled with the input's name and tagged with
            // the input itself.
            control.GetInputs += delegate(object sender, Microsoft.DataTransformationServices.DataFlowUI.GetInputsOutputsEventArgs args)
            {
                ClearError();
                try
                {
                    int count = ComponentMetadata.InputCollection.Count;
                    args.Items = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject[count];
                    for (int i = 0; i < count; i++)
                    {
                        SQLServer2025.IDTSInput100 input = ComponentMetadata.InputCollection[i];
                        args.Items[i] = new
                            Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject(
                            input.Name, input);
                    }
                }
                catch (Exception exc)
                {
                    ReportError(exc);
                }
            };

            // External columns are always taken from the first input. When there are no inputs,
            // args.Columns is left unset.
            control.GetExternalColumns += delegate(object sender, Microsoft.DataTransformationServices.DataFlowUI.GetColumnsEventArgs args)
            {
                ClearError();
                try
                {
                    if (ComponentMetadata.InputCollection.Count == 0)
                        return;
                    SQLServer2025.IDTSInput100 input = GetInputByIndex(0);
                    int count = input.ExternalMetadataColumnCollection.Count;
                    args.Columns = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject[count];
                    for (int i = 0; i < count; i++)
                    {
                        SQLServer2025.IDTSExternalMetadataColumn100 column = input.ExternalMetadataColumnCollection[i];
                        args.Columns[i] = new
                            Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject(
                            column.Name, column);
                    }
                }
                catch (Exception exc)
                {
                    ReportError(exc);
                }
            };
            // Internal and mapped column lookups use the named methods below, so derived classes
            // can also call them.
            control.GetInternalColumns += page_GetAvailableInputColumns;
            control.GetMappedColumns += page_GetMappedColumns;

            // Only a pair whose source is an external metadata column and whose destination is a
            // virtual input column is mapped. Every other pair, and any exception, returns false.
            control.MapColumns += delegate(object a, Microsoft.DataTransformationServices.DataFlowUI.MapColumnsEventArgs b)
            {
                ClearError();
                try
                {
                    if (ComponentMetadata.InputCollection.Count == 0)
                        return false;
                    SQLServer2025.IDTSInput100 input = GetInputByIndex(0);

                    if (b.SourceColumn.Tag is SQLServer2025.IDTSExternalMetadataColumn100 &&
                        b.DestinationColumn.Tag is SQLServer2025.IDTSVirtualInputColumn100)
                    {
                        SQLServer2025.IDTSExternalMetadataColumn100 sourcecol = b.SourceColumn.Tag as SQLServer2025.IDTSExternalMetadataColumn100;
                        SQLServer2025.IDTSVirtualInputColumn100 vcol = b.DestinationColumn.Tag as SQLServer2025.IDTSVirtualInputColumn100;

                        SQLServer2025.IDTSInputColumn100 inputcol = null;
                        // An ignored virtual column is not yet an input column, so it is first
                        // added as read-only. A column already in use is found by its lineage ID
                        // instead.
                        if (vcol.UsageType == SQLServer2025.DTSUsageType.UT_IGNORED)
                            // Add vcol into collection
                            inputcol = UseInputColumn(b.DestinationColumn, SQLServer2025.DTSUsageType.UT_READONLY);
                        else
                            // Update existing vcol
                            inputcol = GetInputColumnByLineageId(vcol.LineageID, input);

                        if (inputcol != null)
                            // Connects a source column to an input.
                            DesigntimeComponent.MapInputColumn(input.ID, inputcol.ID, sourcecol.ID);

                        // True is returned even when no input column was found, so the page treats
                        // the pair as handled.
                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception exc) { ReportError(exc); return false; }
            };

            // The column is first unlinked by mapping it to external ID 0, and only then is its
            // usage set to ignored.
            control.UnmapColumns += delegate(object a, Microsoft.DataTransformationServices.DataFlowUI.MapColumnsEventArgs b)
            {
                ClearError();
                try
                {
                    if (ComponentMetadata.InputCollection.Count == 0)
                        return;
                    SQLServer2025.IDTSInput100 input = GetInputByIndex(0);
                    if (b.DestinationColumn.Tag is SQLServer2025.IDTSVirtualInputColumn100)
                    {
                        SQLServer2025.IDTSVirtualInputColumn100 vcol = b.DestinationColumn.Tag as SQLServer2025.IDTSVirtualInputColumn100;
                        SQLServer2025.IDTSInputColumn100 inputcol = GetInputColumnByLineageId(vcol.LineageID, input);
                        if (inputcol != null)
                            // Disconnects a source column from an input.
                            DesigntimeComponent.MapInputColumn(input.ID, inputcol.ID, 0); // disconnect
                        UseInputColumn(b.DestinationColumn, SQLServer2025.DTSUsageType.UT_IGNORED);
                    }
                }
                catch (Exception exc)
                {
                    ReportError(exc);
                }
            };

            // Because && binds tighter than ||, this accepts an external source paired with either
            // an empty destination or a virtual input column.
            control.CanMapColumns += delegate(object a, Microsoft.DataTransformationServices.DataFlowUI.MapColumnsEventArgs b)
            {
                return (b.SourceColumn.Tag is SQLServer2025.IDTSExternalMetadataColumn100) && (b.DestinationColumn.Tag == null) ||
                    (b.SourceColumn.Tag is SQLServer2025.IDTSExternalMetadataColumn100) && (b.DestinationColumn.Tag is SQLServer2025.IDTSVirtualInputColumn100);
            };

            control.GridColumnTooltipDataNeeded += GridColumnTooltipDataNeeded;

            // Saving is always accepted, since each map and unmap event has already written its
            // change to the metadata.
            control.SavePageState += delegate { return true; };
        }

        /// <summary>
        /// Unlike the external-column handler, this one uses the page's requested index rather than
        /// always using the first input.
        /// </summary>
        protected void page_GetAvailableInputColumns(object sender, Microsoft.DataTransformationServices.DataFlowUI.GetColumnsEventArgs args)
        {
            ClearError();
            try
            {
                if (ComponentMetadata.InputCollection.Count > 0)
                {
                    SQLServer2025.IDTSInput100 input = GetInputByIndex(args.Index);
                    // Available columns are loaded before being read for this input's ID, so the
                    // list reflects usage changes made by earlier mapping events.
                    LoadAvailableInputColumns();
                    args.Columns = GetAvailableInputColumns(input.ID);
                }
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        protected void page_GetMappedColumns(object sender, Microsoft.DataTransformationServices.DataFlowUI.GetMappedColumnsEventArgs args)
        {
            ClearError();
            try
            {
                if (ComponentMetadata.InputCollection.Count == 0)
                    return;
                SQLServer2025.IDTSInput100 input = GetInputByIndex(args.InputIndex);

                // The result array runs parallel to SourceColumns: entry i answers source i.
                args.MappedColumns = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject[args.SourceColumns.Length];
                // Input columns are indexed by the external column ID they are linked to. If two
                // columns share an ID, the later one overwrites the earlier.
                System.Collections.Hashtable htExtColIDs = new System.Collections.Hashtable();
                foreach (SQLServer2025.IDTSInputColumn100 column in input.InputColumnCollection)
                    htExtColIDs[column.ExternalMetadataColumnID] = column;
                for (int i = 0; i < args.SourceColumns.Length; i++)
                {
                    Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject sourceObject = args.SourceColumns[i];
                    SQLServer2025.IDTSInputColumn100 inputColumn = sourceObject.Tag as SQLServer2025.IDTSInputColumn100;
                    SQLServer2025.IDTSExternalMetadataColumn100 extCol = sourceObject.Tag as SQLServer2025.IDTSExternalMetadataColumn100;
                    // A source tag may already be an input column, or it may be an external
                    // column. For example, external column 7 matches an input column whose
                    // ExternalMetadataColumnID is 7.
                    if (inputColumn == null && extCol != null && htExtColIDs.Contains(extCol.ID))
                        inputColumn = (SQLServer2025.IDTSInputColumn100)htExtColIDs[extCol.ID];
                    // The match is shown as the virtual column with the same lineage ID. Unmatched
                    // sources get an empty object, so the array holds no nulls.
                    if (inputColumn != null)
                        args.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
                    else
                        args.MappedColumns[i] = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject();
                }
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }
    }
}
