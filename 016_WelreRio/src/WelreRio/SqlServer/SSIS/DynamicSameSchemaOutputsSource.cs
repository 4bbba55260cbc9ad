/*
 * Base for database sources whose attached non-error outputs share one dynamic column set, with
 * the error output kept in step. SetupThunk gives each empty attached output a boolean placeholder
 * column, and gives one to the error output as well. Setup removes the placeholder and calls
 * AssignSourceColumns, which caches the column names, refreshes the metadata and records the new
 * names for each output. Adding, removing and retyping a column applies to each attached output
 * and then to the error output, updating linked external metadata columns too. Restore removes and
 * logs all recorded columns.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal abstract class DynamicSameSchemaOutputsSource : DynamicDbSource
        {
            protected DynamicSameSchemaOutputsSource(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 logging,
                DynamicComponentProperties componentProperties) :
                base(mainPipe, connections, varDispenser, events, logging, componentProperties)
            {
            }

            public override void Setup()
            {
                RemoveThunk();

                AssignSourceColumns();
            }

            public override bool SetupThunk()
            {
                bool updated = false;

                // add thunk columns to any outputs with no columns
                foreach (IDTSOutput100 output in GetAttachedOutputs())
                {
                    // Outputs that already have columns are skipped, so a repeat call adds nothing
                    // and returns false.
                    if (output.OutputColumnCollection.Count > 0)
                        continue;

                    updated = true;

                    AddOutputColumn(output, Res.Common.Col_Dynamic);
                    SetOutputColumnType(output, Res.Common.Col_Dynamic, DataType.DT_BOOL, 0, 0, 0, 0);
                }

                // The error output gets a placeholder only when some attached output needed one.
                // TryGetOutputColumn prevents a second copy if it already exists, and the type is
                // set in either case.
                if (updated)
                {
                    // set default column for error output
                    IDTSOutput100 errorOutput = GetErrorOutput();
                    if (errorOutput != null)
                    {
                        if (TryGetOutputColumn(errorOutput, Res.Common.Col_Dynamic) == null)
                        {
                            AddOutputColumn(errorOutput, Res.Common.Col_Dynamic);
                        }
                        SetOutputColumnType(errorOutput, Res.Common.Col_Dynamic, DataType.DT_BOOL, 0, 0, 0, 0);
                    }
                }

                return updated;
            }

            public override void SetColumnType(string name, DataType datatype, int length,
                int precision, int scale, int codepage)
            {
                // SetOutputColumnType finds the column by name on each output and also retypes any
                // external metadata column linked to it.
                foreach (IDTSOutput100 output in GetAttachedOutputs())
                {
                    SetOutputColumnType(output, name, datatype, length, precision, scale, codepage);
                }

                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null)
                {
                    SetOutputColumnType(errorOutput, name, datatype, length, precision, scale, codepage);
                }
            }

            public override void AddColumn(string name)
            {
                foreach (IDTSOutput100 output in GetAttachedOutputs())
                {
                    AddOutputColumn(output, name);
                }

                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null)
                {
                    AddOutputColumn(errorOutput, name);
                }
            }

            public override void RemoveColumn(string name)
            {
                // RemoveOutputColumn returns quietly for outputs that lack the column, so a name
                // present on only some outputs is still removed wherever it exists.
                foreach (IDTSOutput100 output in GetAttachedOutputs())
                {
                    RemoveOutputColumn(output, name);
                }

                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null)
                {
                    RemoveOutputColumn(errorOutput, name);
                }
            }

            protected override void Restore()
            {
                List<IDTSOutput100> outputs = GetAttachedOutputs();
                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null)
                {
                    outputs.Add(errorOutput);
                }

                // Names recorded on several outputs are merged case-insensitively. Each one is
                // then removed and logged only once, while RemoveColumn clears it from every
                // output.
                HashSet<string> dynamicColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var output in outputs)
                {
                    string[] columnNames = GetSourceColumns(output.ID);
                    if (columnNames == null)
                        continue;

                    foreach (string columnName in columnNames)
                    {
                        dynamicColumns.Add(columnName);
                    }
                }

                foreach (string dynamic in dynamicColumns)
                {
                    RemoveColumn(dynamic);
                    WriteLog(String.Format(
                        Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P,
                        ComponentMetaData.Name,
                        dynamic));
                }
                // After the removals, each output's record is reset to an empty array.
                foreach (var output in outputs)
                {
                    SetSourceColumns(output.ID, new string[0]);
                }
            }

            /// <summary>
            /// Records, per output, which columns appeared after the metadata refresh. Names from
            /// before LogAndReinitialize are cached by output ID. Afterwards, each output's current
            /// names are compared with that cache by GetDifference, passed through FilterSource,
            /// and stored with SetSourceColumns.
            /// </summary>
            private void AssignSourceColumns()
            {
                // cache existing output column names
                Hashtable existingColumns = new Hashtable();
                // The cache must be taken before LogAndReinitialize, because after it the outputs
                // already hold the refreshed columns.
                foreach (IDTSOutput100 output in GetAttachedOutputs())
                {
                    existingColumns[output.ID] = GetExistingColumns(output.OutputColumnCollection);
                }

                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null)
                {
                    existingColumns[errorOutput.ID] = GetExistingColumns(errorOutput.OutputColumnCollection);
                }

                // update object model
                LogAndReinitialize();

                foreach (IDTSOutput100 output in GetAttachedOutputs())
                {
                    int n = output.OutputColumnCollection.Count;
                    string[] columnNames = new string[n];

                    for (int i = 0; i < n; i++)
                    {
                        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
                        columnNames[i] = outputColumn.Name;

                        // Every column present after the refresh gets its row disposition set and
                        // an OnColumnAdded notice, including columns that existed before.
                        SetOutputColumnRowDisposition(outputColumn);

                        OnColumnAdded(output.Name, outputColumn);
                    }

                    Hashtable hashColumns = (Hashtable) existingColumns[output.ID];
                    // An output that was not cached is compared against an empty case-insensitive
                    // table.
                    if (hashColumns == null)
                        hashColumns = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    string[] dynamicColumns = FilterSource(GetDifference(columnNames, hashColumns));
                    SetSourceColumns(output.ID, dynamicColumns);
                }

                if (errorOutput != null)
                {
                    ArrayList columns = new ArrayList();
                    foreach (IDTSOutputColumn100 outputColumn in errorOutput.OutputColumnCollection)
                    {
                        // On the error output, only columns whose SpecialFlags is 0 are compared,
                        // which leaves out its flagged special columns.
                        if (outputColumn.SpecialFlags == 0)
                            columns.Add(outputColumn.Name);
                    }

                    Hashtable hashColumns = (Hashtable) existingColumns[errorOutput.ID];
                    if (hashColumns == null)
                        hashColumns = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    string[] dynamicColumns = FilterSource(
                        GetDifference( (string[]) columns.ToArray(typeof(string)), hashColumns));
                    SetSourceColumns(errorOutput.ID, dynamicColumns);
                }
            }

            private void LogAndReinitialize()
            {
                // Each custom property is logged with its current value before
                // ReinitializeMetadata rebuilds the columns.
                foreach (IDTSCustomProperty100 cp in ComponentMetaData.CustomPropertyCollection)
                {
                    WriteLog(String.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P,
                        ComponentMetaData.Name, cp.Name, cp.Value));
                }

                ReinitializeMetadata();
            }

            private List<IDTSOutput100> GetAttachedOutputs()
            {
                List<IDTSOutput100> outputs = new List<IDTSOutput100>();

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // Error outputs and outputs with no attached path are excluded, which is why
                    // every caller handles the error output separately.
                    if (output.IsErrorOut || !output.IsAttached)
                        continue;

                    outputs.Add(output);
                }

                return outputs;
            }

            private void AddOutputColumn(IDTSOutput100 output, string name)
            {
                IDTSExternalMetadataColumn100 externalMetadataColumn = null;
                // An external metadata column is created and linked only when the output's
                // external collection is in use.
                if (output.ExternalMetadataColumnCollection.IsUsed)
                {
                    externalMetadataColumn = output.ExternalMetadataColumnCollection.New();
                    externalMetadataColumn.Name = name;
                }

                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                outputColumn.Name = name;

                if (externalMetadataColumn != null)
                {
                    outputColumn.ExternalMetadataColumnID = externalMetadataColumn.ID;
                }

                // Error output columns get neither the row disposition nor the OnColumnAdded
                // notice.
                if (!output.IsErrorOut)
                {
                    SetOutputColumnRowDisposition(outputColumn);

                    OnColumnAdded(output.Name, outputColumn);
                }
            }

            private void SetOutputColumnType(IDTSOutput100 output, string name, DataType datatype,
                int length, int precision, int scale, int codepage)
            {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[name];
                outputColumn.SetDataTypeProperties(datatype, length, precision, scale, codepage);

                // An ExternalMetadataColumnID of 0 means no external column is linked, so only the
                // output column is retyped.
                if (outputColumn.ExternalMetadataColumnID != 0)
                {
                    IDTSExternalMetadataColumn100 externalMetadataColumn =
                        output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
                    externalMetadataColumn.DataType = datatype;
                    externalMetadataColumn.Length = length;
                    externalMetadataColumn.Precision = precision;
                    externalMetadataColumn.Scale = scale;
                    externalMetadataColumn.CodePage = codepage;
                }
            }

            private IDTSOutputColumn100 TryGetOutputColumn(IDTSOutput100 output, string name)
            {
                // Any exception from the name lookup, such as for an absent column, is turned into
                // null.
                try
                {
                    return output.OutputColumnCollection[name];
                }
                catch
                {
                    return null;
                }
            }

            private void RemoveOutputColumn(IDTSOutput100 output, string name)
            {
                IDTSOutputColumn100 outputColumn = TryGetOutputColumn(output, name);

                if (outputColumn == null)
                    return;

                // A linked external column is removed by its ID. Without a link, a non-error
                // output whose external collection is in use has its external column removed by
                // name.
                if (outputColumn.ExternalMetadataColumnID != 0)
                {
                    output.ExternalMetadataColumnCollection.RemoveObjectByID(
                        outputColumn.ExternalMetadataColumnID);
                }
                else if (!output.IsErrorOut && output.ExternalMetadataColumnCollection.IsUsed)
                {
                    // remove by index on non-error output because we can have duplicate mananed external metadata column names
                    output.ExternalMetadataColumnCollection.RemoveObjectByIndex(name);
                }

                output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
            }
        }
    }
}
