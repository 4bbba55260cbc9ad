/*
 * Keeps a component's inputs and output in step with the dynamic columns of each attached input.
 * Setup creates, for every dynamic column, a read-only input column that holds the ID of the
 * output column it feeds. Only the first input may create new output columns. Restore and
 * RemoveColumn remove those input columns and, for the first input only, the linked output
 * columns. Dangling inputs are skipped everywhere, and SetupThunk adds the LogRowsProcessed column
 * to any attached input that has no columns.
 */
using Microsoft.VisualBasic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ADODB;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        /// <summary>
        /// Union-All transformation component
        /// </summary>
        // ---------------------------------------------------------------------
        internal sealed class DynamicUnionAll : DynamicTransformComponent
        {
            public const string Clsid = "{074239CC-EBF1-47E5-B8CA-0E0250A5E189}";

            // -----------------------------------------------------------------
            public DynamicUnionAll(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 variables, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipeline, connections, variables, componentEvents, log, properties)
            {
            }

            // -----------------------------------------------------------------
            public override void Setup()
            {
                // need to remove the transform if any
                RemoveThunk();

                // Inputs are visited in collection order, so the first input creates the output
                // columns before the later inputs link to them.
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    // recreate dynamic columns
                    if (!input.Dangling)
                        CreateDynamicColumns(input);
                }
            }

            // -----------------------------------------------------------------
            public override bool SetupThunk()
            {
                bool added = false;

                base.SetupThunk();

                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (input.Dangling)
                        continue;
                    // The result is true if at least one attached input received the
                    // LogRowsProcessed column.
                    if (SetupThunk(input))
                        added = true;
                }
                return added;
            }

            // -----------------------------------------------------------------
            protected override void Restore()
            {
                // remove dynamic columns
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                    if (!input.Dangling)
                        RestoreDynamicColumns(input);
            }

            // -----------------------------------------------------------------
            public override void AddColumn(string name)
            {
                // invalid action for union all component
                // do nothing
            }

            // -----------------------------------------------------------------
            public override void RemoveColumn(string name)
            {
                // clear the column in every input
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                    if (!input.Dangling)
                        RemoveInputColumn(input, name);
            }

            // -----------------------------------------------------------------
            private void CreateDynamicColumns(IDTSInput100 input)
            {
                // get dynamic columns
                ListColumns evColumns = GetDynamicColumns(input.ID);
                if (evColumns.Count == 0)
                    return;

                // create them in the output collection
                foreach (IDTSOutputColumn100 evColumn in evColumns)
                {
                    CreateDynamicColumn(input, evColumn);
                }
            }

            // -----------------------------------------------------------------
            private bool SetupThunk(IDTSInput100 input)
            {
                bool added = false;

                // add extra column for setting up thunk
                if (input.InputColumnCollection.Count == 0)
                {
                    // Only an input with no columns at all gets the LogRowsProcessed column, taken
                    // from that input's own dynamic columns.
                    added = true;

                    // add extra column
                    IDTSOutputColumn100 column = GetDynamicColumns(input.ID).Get(DynamicComponentNames.LogRowsProcessed);

                    // create it in the output collection
                    CreateDynamicColumn(input, column);
                }
                return added;
            }

            // -----------------------------------------------------------------
            private void RestoreDynamicColumns(IDTSInput100 input)
            {
                ListColumns evColumns = GetDynamicColumns(input.ID);
                if (evColumns.Count == 0)
                    return;

                // foreach input column, the we need to remote the one in the output
                // collection that we added
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    // The loop runs backwards because RemoveInputColumn deletes from this
                    // collection; a forward walk would skip the column after each removal.
                    IDTSInputColumn100 column = input.InputColumnCollection[i];
                    if (evColumns.Exists(column.Name))
                        RemoveInputColumn(input, column.Name);
                }
            }

            // -----------------------------------------------------------------
            private void CreateDynamicColumn(IDTSInput100 input, IDTSOutputColumn100 evColumn)
            {
                IDTSOutput100 output = GetOutput();
                // Without an output nothing is created, not even the input column.
                if (output == null)
                    return;

                // find exists/new column type in the output collection
                IDTSOutputColumn100 ocColumn = null;
                // An existing output column of this name is reused, so the same dynamic column on
                // several inputs feeds one output column. When the lookup fails, only the first
                // input may create the output column, and a later input returns without an input
                // column. For example, with inputs A and B, a column X on both gets one output X
                // linked from both inputs, while a column Y on B alone is ignored.
                try
                {
                    ocColumn = output.OutputColumnCollection[evColumn.Name];
                }
                catch
                {
                    // not found, create if column is new so we can copy its metadata
                    if (input.ID != ComponentMetaData.InputCollection[0].ID)
                        return; // ignore the additional columns

                    ocColumn = output.OutputColumnCollection.New();
                    ocColumn.Name = evColumn.Name;
                    // The new output column copies the dynamic column's type, length, precision,
                    // scale and code page.
                    ocColumn.SetDataTypeProperties(evColumn.DataType,
                        evColumn.Length,
                        evColumn.Precision,
                        evColumn.Scale,
                        evColumn.CodePage);

                    // create list for output info.
                    ListColumns evColumns = (ListColumns)DynamicColumns[output.ID];
                    // The list for this output in DynamicColumns is created on first use and is
                    // keyed by the output's ID.
                    if (evColumns == null)
                    {
                        evColumns = new ListColumns();
                        DynamicColumns[output.ID] = evColumns;
                    }
                    evColumns.Add(ocColumn);

                    OnColumnAdded(output.Name, ocColumn);
                }

                // create in the input collection
                IDTSInputColumn100 icColumn = UseDynamicColumn(evColumn,
                    input, DTSUsageType.UT_READONLY);
                IDTSCustomProperty100 icProperty = icColumn.CustomPropertyCollection.New();
                icProperty.Name = DynamicComponentNames.OutputID;
                // The OutputID property links the input column to its output column, and
                // RemoveInputColumn reads it back to find which output column to delete.
                icProperty.Value = ocColumn.ID;
            }

            // -----------------------------------------------------------------
            private void RemoveInputColumn(IDTSInput100 input, string name)
            {
                // Any exception during lookup or removal is swallowed, so RemoveColumn can be
                // called with a name that is absent from some inputs.
                try
                {
                    IDTSInputColumn100 icColumn = input.InputColumnCollection[name];
                    // The stored output ID is read before the input column is removed, because the
                    // property lives on that column.
                    int column = (int)icColumn.CustomPropertyCollection[DynamicComponentNames.OutputID].Value;
                    input.InputColumnCollection.RemoveObjectByID(icColumn.ID);

                    // remove output column too
                    // but only for the first input
                    if (input.ID == ComponentMetaData.InputCollection[0].ID)
                    {
                        // Only the first input removes the linked output column, matching
                        // CreateDynamicColumn, where only the first input creates output columns.
                        // Removal from the other inputs leaves the shared output column in place.
                        IDTSOutput100 output = GetOutput();
                        if (output != null || column != 0)
                            output.OutputColumnCollection.RemoveObjectByID(column);
                    }
                }
                catch
                {
                    // ignore
                }
            }
        }
    }
}
