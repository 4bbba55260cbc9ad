/*
 * Handles script transforms, whose AddColumn and RemoveColumn do nothing. SetupThunk caches each
 * asynchronous output's existing placeholder column as that output's dynamic column. Setup turns
 * the dynamic columns reaching each input into read-write input columns and refreshes the
 * metadata. It then links those columns to external metadata columns of the same name and records
 * as dynamic only the output columns that the refresh created. Restore removes those input columns
 * and refreshes the metadata again.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Collections;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal abstract class DynamicScriptComponentBase : DynamicTransformComponent
        {
            public DynamicScriptComponentBase(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 logging,
                DynamicComponentProperties componentProperties) : 
                base(mainPipe, connections, varDispenser, events, logging, componentProperties)
            {
            }

            public override void Setup()
            {
                RemoveThunk();

                // rebuild data flow task since all of our members (including metadata) are stale

                // convert dynamic external columns to local metadata columns
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                    // Inputs that receive no dynamic columns are skipped, both here and after the
                    // refresh.
                    if (dynamicColumns.Count == 0)
                        continue;

                    foreach (IDTSOutputColumn100 dynamicColumn in dynamicColumns)
                    {
                        UseDynamicColumn(dynamicColumn, input, DTSUsageType.UT_READWRITE);
                    }
                }

                // grab current non-dynamic output columns
                Hashtable hashCache = new Hashtable();
                // The column IDs of each attached output are noted before the refresh, so the
                // final loop can tell which columns the refresh added.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached)
                        continue;

                    Hashtable hash = new Hashtable();
                    foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                    {
                        // Only the keys are used; the table serves as a set of column IDs.
                        hash[outputColumn.ID] = null;
                    }

                    hashCache[output.ID] = hash;
                }

                // update object model to allow external metadata columns relationships
                ReinitializeMetadata();

                // restore columns to actual metadata columns
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                    if (dynamicColumns.Count == 0)
                        continue;

                    // find corresponding ordinal and convert back to dynamic
                    foreach (IDTSExternalMetadataColumn100 externalMetadataColumn in input.ExternalMetadataColumnCollection)
                    {
                        // Matching is by external column name. External columns without a dynamic
                        // column of that name are left unlinked.
                        IDTSOutputColumn100 dynamicColumn = dynamicColumns.Find(externalMetadataColumn.Name);
                        if (dynamicColumn == null)
                            continue;

                        // UseDynamicColumn runs again after the refresh, and the column it returns
                        // is linked to the external column by ID.
                        IDTSOutputColumn100 actualColumn = UseDynamicColumn(dynamicColumn, input, DTSUsageType.UT_READWRITE);
                        actualColumn.ExternalMetadataColumnID = externalMetadataColumn.ID;
                    }
                }

                // filter so that only outputs that were added are returned
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached)
                        continue;

                    Hashtable hash = (Hashtable) hashCache[output.ID];
                    DynamicComponent.ListColumns dynamicColumns = new DynamicComponent.ListColumns();
                    foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                    {
                        // A cached ID means the column existed before the refresh, so only new IDs
                        // count as dynamic. For example, cached IDs {5, 6} and current IDs {5, 6,
                        // 9} leave column 9 as the output's only dynamic column.
                        if (hash.Contains(outputColumn.ID))
                            continue;

                        dynamicColumns.Add(outputColumn);
                    }

                    DynamicColumns[output.ID] = dynamicColumns;
                }
            }

            protected override void Restore()
            {
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    foreach (IDTSOutputColumn100 dynamicColumn in GetDynamicColumns(input.ID))
                    {
                        // Each dynamic column's ID is used as the lineage ID to find the input
                        // column, which is removed before the metadata refresh.
                        IDTSInputColumn100 actualColumn = input.InputColumnCollection.GetInputColumnByLineageID(dynamicColumn.ID);
                        input.InputColumnCollection.RemoveObjectByID(actualColumn.ID);
                    }
                }

                ReinitializeMetadata();
            }

            public override bool SetupThunk()
            {
                bool updated = false;
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // A nonzero SynchronousInputID marks a synchronous output, which shares its
                    // input's buffer, so only asynchronous outputs are checked.
                    if (output.SynchronousInputID != 0)
                    {
                        continue;
                    }

                    try
                    {
                        // check for existing Dynamic column so that we can set IsDynamicOutput correctly
                        IDTSOutputColumn100 dynamicColumn = output.OutputColumnCollection[Res.Common.Col_Dynamic];
                        updated = true;

                        // cache the column
                        DynamicComponent.ListColumns dynamicColumns = new DynamicComponent.ListColumns();
                        dynamicColumns.Add(dynamicColumn);
                        DynamicColumns[output.ID] = dynamicColumns;
                    }
                    catch { }
                }

                return updated;
            }

            public override void AddColumn(string name)
            {
                // do nothing - we'll let the script figure out the dynamic columns
            }

            public override void RemoveColumn(string name)
            {
                // do nothing - we'll let the script figure out the dynamic columns
            }

        }
    }
}
