/*
 * Supplies the column-mapping rules for a dynamic destination and the per-component wrappers that
 * rebuild merge, merge join, OLE DB command and Parquet destination metadata from dynamic column
 * lists. On the destination side, GetMappedColumn resolves a name against the external columns.
 * MapColumn uses it to bind one input column to one external column, CheckMandatoryMapping
 * enforces the chosen completeness rule, and GetMandatoryMappingList turns a variable into a list
 * of names. The merge wrappers repeat the Setup, SetupThunk and Restore steps over both inputs,
 * linking each input column to an output column through a custom property. The remaining classes
 * add only a Clsid and a constructor that forwards to their base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Wrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus, Wrap.IDTSTaskInit100, Wrap.IDTSComponentPersist100, Wrap.IDTSTask100, Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSPipeline100, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSObjectModel100, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSHasInternalProperties100, ISupportErrorInfo
    {
        internal abstract partial class DynamicMappingsDestination : DataFlowTaskPlus.DynamicDestinationComponent
        {
            /// <summary>
            /// String keys for the mandatory-mapping settings; none of the methods shown here read
            /// them directly.
            /// </summary>
            public static class Consts
            {
                public const string MissingColumnFail = "MissingColumnFail";
                public const string MandatoryMapping = "MandatoryMapping";
                public const string MandatoryMappingList = "MandatoryMappingList";
                // the older boolean the editor still converts (true: every column mapped)
                public const string ForceMandatoryMappingsBool = "CheckMandatoryMapping";
            }

            /// <summary>
            /// Chooses the branch taken in CheckMandatoryMapping. None has no case there, so it
            /// never raises an error.
            /// </summary>
            public enum MandatoryMappingTypes
            {
                None,
                Source,
                Destination,
                List
            }

            /// <summary>
            /// Resolves a column name in three steps. One reserved name is returned untouched.
            /// Otherwise the base mapping is applied, and an empty result means the column is
            /// unmapped. When external metadata is in use, that result is matched
            /// case-insensitively to an external column and the external column's own spelling is
            /// returned. Example: the base gives "customerid" and the external column is
            /// "CustomerId", so the method returns "CustomerId". If no external column matches, it
            /// returns an empty string.
            /// </summary>
            protected override string GetMappedColumn(string destinationAdapterColumn)
            {
                string mappedColumn = destinationAdapterColumn;
                // The same reserved key is what DynamicMerge and DynamicMergeJoin fetch from the
                // dynamic columns as their placeholder in SetupThunk.
                if (mappedColumn.Equals(af.S.A.bme(-516239382), StringComparison.OrdinalIgnoreCase))
                {
                    return mappedColumn;
                }
                mappedColumn = base.GetMappedColumn(mappedColumn);
                if (string.IsNullOrEmpty(mappedColumn))
                {
                    return mappedColumn;
                }
                IDTSInput100 input = GetInput();
                // With no external metadata there is nothing to check against, so the base mapping
                // result is used as it stands.
                if (!input.ExternalMetadataColumnCollection.IsUsed)
                {
                    return mappedColumn;
                }
                string result = string.Empty;
                foreach (IDTSExternalMetadataColumn100 externalColumn in input.ExternalMetadataColumnCollection)
                {
                    if (externalColumn.Name.Equals(mappedColumn, StringComparison.OrdinalIgnoreCase))
                    {
                        result = externalColumn.Name;
                        break;
                    }
                }
                return result;
            }

            /// <summary>
            /// Binds one dynamic column to its destination column. Columns that resolve to an empty
            /// name are skipped without error. The input column is renamed to the resolved name so
            /// it carries the destination's spelling.
            /// </summary>
            private void MapColumn(string destinationAdapterColumnName)
            {
                string mappedColumn = GetMappedColumn(destinationAdapterColumnName);
                if (string.IsNullOrEmpty(mappedColumn))
                {
                    return;
                }
                IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Get(destinationAdapterColumnName);
                IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicColumn);
                inputColumn.Name = mappedColumn;
                IDTSInput100 input = GetInput();
                if (!input.ExternalMetadataColumnCollection.IsUsed)
                {
                    return;
                }
                IDTSExternalMetadataColumn100 externalMetadataColumn = input.ExternalMetadataColumnCollection[mappedColumn];
                // A nonzero MappedColumnID means this external column is already bound, so two
                // source columns mapping to the same destination raise an error instead of
                // overwriting the first binding.
                if (externalMetadataColumn.MappedColumnID != 0)
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.DestinationColumnMapped_2P, input.Name, mappedColumn));
                }
                // The ID is set on both sides, so the link can be followed from either collection.
                externalMetadataColumn.MappedColumnID = inputColumn.ID;
                inputColumn.ExternalMetadataColumnID = externalMetadataColumn.ID;
                AdjustAndLogColumn(input.Name, dynamicColumn, externalMetadataColumn);
            }

            /// <summary>
            /// Runs only when external metadata is in use. At most one missing column is reported:
            /// the first one found ends the search and is thrown in the error message.
            /// </summary>
            private void CheckMandatoryMapping()
            {
                IDTSInput100 input = GetInput();
                if (!input.ExternalMetadataColumnCollection.IsUsed)
                {
                    return;
                }
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                string missingColumn = string.Empty;
                switch (forceMandatoryMappings)
                {
                    case MandatoryMappingTypes.Source:
                        foreach (IDTSOutputColumn100 column in dynamicColumns)
                        {
                            // In Source mode a column counts as missing only when the base mapping
                            // names a target but no external column has that name. Columns the
                            // base leaves unmapped are ignored. Example: the base maps "Qty" to
                            // "Quantity" and the destination has no "Quantity", so the error names
                            // "Qty".
                            if (!string.IsNullOrEmpty(base.GetMappedColumn(column.Name)) && string.IsNullOrEmpty(GetMappedColumn(column.Name)))
                            {
                                missingColumn = column.Name;
                                break;
                            }
                        }
                        break;
                    case MandatoryMappingTypes.Destination:
                        {
                            // The Hashtable serves as a set of the external IDs referenced by
                            // input columns. Each external column whose ID is not in that set is
                            // reported by its own name.
                            Hashtable mappedExternalIds = new Hashtable();
                            foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
                            {
                                mappedExternalIds[inputColumn.ExternalMetadataColumnID] = null;
                            }
                            foreach (IDTSExternalMetadataColumn100 externalColumn in input.ExternalMetadataColumnCollection)
                            {
                                if (!mappedExternalIds.Contains(externalColumn.ID))
                                {
                                    missingColumn = externalColumn.Name;
                                    break;
                                }
                            }
                            break;
                        }
                    case MandatoryMappingTypes.List:
                        // In List mode each required name must equal, ignoring case, the resolved
                        // target of some dynamic column. Because resolution goes through
                        // GetMappedColumn, a target missing from the external metadata resolves to
                        // empty and cannot satisfy the list.
                        foreach (string mandatoryMapping in destinationColumns)
                        {
                            bool found = false;
                            foreach (IDTSOutputColumn100 column in dynamicColumns)
                            {
                                if (string.Equals(GetMappedColumn(column.Name), mandatoryMapping, StringComparison.OrdinalIgnoreCase))
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (!found)
                            {
                                missingColumn = mandatoryMapping;
                                break;
                            }
                        }
                        break;
                }
                // An empty missingColumn means every check passed. This includes None mode, where
                // no branch ran.
                if (!string.IsNullOrEmpty(missingColumn))
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.MandatoryColumnMapping_1P, missingColumn));
                }
            }

            /// <summary>
            /// Reads a variable whose name comes from a component property. A null variable yields
            /// an empty list. A string is unescaped and split on a separator, with empty pieces
            /// dropped. Any enumerable contributes the ToString of each item, and an ADODB
            /// recordset contributes the first field of every row.
            /// </summary>
            private ArrayList GetMandatoryMappingList()
            {
                ArrayList mappings = new ArrayList();
                string expression = (string)GetProperty(af.S.A.bme(-516227148));
                object variable = GetVariable(expression);
                if (variable == null)
                {
                    return mappings;
                }
                // A string is itself an IEnumerable of characters. Without this conversion, the
                // enumerable branch would add each character as a separate name.
                if (variable is string)
                {
                    variable = Regex.Unescape((string)variable).Split(new string[1]
                    {
                        af.S.A.bme(-516169431)
                    }, StringSplitOptions.RemoveEmptyEntries);
                }
                if (variable is IEnumerable)
                {
                    // The enumerator is walked by hand and disposed when it supports IDisposable,
                    // which matches what foreach does over a non-generic IEnumerable.
                    IEnumerator enumerator = ((IEnumerable)variable).GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            object current = enumerator.Current;
                            mappings.Add(current.ToString());
                        }
                    }
                    finally
                    {
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                else if (variable is ADODB.Recordset)
                {
                    ADODB.Recordset recordset = (ADODB.Recordset)variable;
                    // MoveFirst is called only when the recordset is not empty; an empty one has
                    // both BOF and EOF set. After the loop the recordset is left at EOF.
                    if (!recordset.BOF || !recordset.EOF)
                    {
                        recordset.MoveFirst();
                    }
                    while (!recordset.EOF)
                    {
                        // Only the first field of each row is read; any other fields are ignored.
                        string item = recordset.Fields[0].Value.ToString();
                        mappings.Add(item);
                        recordset.MoveNext();
                    }
                }
                return mappings;
            }
        }

        /// <summary>
        /// Two inputs feed one output. Each dynamic column in either input is used read-only and
        /// paired with the output column of the same name, which is created only once and shared
        /// when both inputs carry that name. Each input column stores its output column's ID in a
        /// custom property, and RemoveColumn relies on that property.
        /// </summary>
        internal sealed class DynamicMerge : DataFlowTaskPlus.DynamicTransformComponent
        {
            public const string Clsid = "{FF3FEC06-FAA6-4874-B061-7BEB17A0C215}";

            public DynamicMerge(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }

            /// <summary>
            /// RemoveThunk runs before the inputs are rebuilt, so the placeholder added by
            /// SetupThunk is removed before the real dynamic columns are added.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();
                Setup(ComponentMetaData.InputCollection[0]);
                Setup(ComponentMetaData.InputCollection[1]);
            }

            /// <summary>
            /// Returns true when either input received the placeholder. Both inputs are always
            /// checked, because the result is accumulated rather than short-circuited.
            /// </summary>
            public override bool SetupThunk()
            {
                bool result = false;
                base.SetupThunk();
                if (SetupThunk(ComponentMetaData.InputCollection[0]))
                {
                    result = true;
                }
                if (SetupThunk(ComponentMetaData.InputCollection[1]))
                {
                    result = true;
                }
                return result;
            }

            protected override void Restore()
            {
                Restore(ComponentMetaData.InputCollection[0]);
                Restore(ComponentMetaData.InputCollection[1]);
            }

            /// <summary>
            /// Adding by name does nothing here; columns enter per input through Setup and
            /// SetupThunk.
            /// </summary>
            public override void AddColumn(string inputColumnName)
            {
            }

            /// <summary>
            /// Applied to both inputs. The helper swallows errors, so a name present in only one
            /// input causes no failure.
            /// </summary>
            public override void RemoveColumn(string inputColumnName)
            {
                RemoveColumn(ComponentMetaData.InputCollection[0], inputColumnName);
                RemoveColumn(ComponentMetaData.InputCollection[1], inputColumnName);
            }

            private void Setup(IDTSInput100 input)
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                if (dynamicColumns.Count != 0)
                {
                    foreach (IDTSOutputColumn100 item in dynamicColumns)
                    {
                        AddColumn(input, item);
                    }
                }
            }

            /// <summary>
            /// A placeholder is added only to an input that has no columns yet, so a configured
            /// input is left as it is.
            /// </summary>
            private bool SetupThunk(IDTSInput100 input)
            {
                bool result = false;
                if (input.InputColumnCollection.Count == 0)
                {
                    result = true;
                    IDTSOutputColumn100 dynamicColumn = GetDynamicColumns(input.ID).Get(af.S.A.bme(-516239382));
                    AddColumn(input, dynamicColumn);
                }
                return result;
            }

            /// <summary>
            /// Removes only the input columns whose names match dynamic columns; statically
            /// configured columns stay. The loop runs backward because RemoveColumn deletes from
            /// the collection being indexed, and a forward loop would skip the entry after each
            /// deletion.
            /// </summary>
            private void Restore(IDTSInput100 input)
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                for (int index = input.InputColumnCollection.Count - 1; index >= 0; index--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[index];
                    if (dynamicColumns.Exists(inputColumn.Name))
                    {
                        RemoveColumn(input, inputColumn.Name);
                    }
                }
            }

            /// <summary>
            /// The output collection's indexer fails when the name is absent, and the catch block
            /// then creates the output column. That column copies the input column's type and the
            /// dynamic column's sort key position, is recorded in DynamicColumns under the output
            /// ID, and is announced through OnColumnAdded. Example: the first input adds "Id" and a
            /// new output column with ID 42 is created. The second input's "Id" finds that column,
            /// so both input columns get 42 in their custom property.
            /// </summary>
            private void AddColumn(IDTSInput100 input, IDTSOutputColumn100 dynamicColumn)
            {
                IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicColumn, input, DTSUsageType.UT_READONLY);
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 outCol = null;
                try
                {
                    outCol = output.OutputColumnCollection[dynamicColumn.Name];
                }
                catch
                {
                    outCol = output.OutputColumnCollection.New();
                    outCol.Name = dynamicColumn.Name;
                    outCol.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                    outCol.SortKeyPosition = dynamicColumn.SortKeyPosition;
                    // The per-output list is created on first use, so an output with no dynamic
                    // columns yet has no entry.
                    DynamicComponent.ListColumns listColumns = (DynamicComponent.ListColumns)base.DynamicColumns[output.ID];
                    if (listColumns == null)
                    {
                        listColumns = new DynamicComponent.ListColumns();
                        base.DynamicColumns[output.ID] = listColumns;
                    }
                    listColumns.Add(outCol);
                    OnColumnAdded(output.Name, outCol);
                }
                IDTSCustomProperty100 property = inputColumn.CustomPropertyCollection.New();
                property.Name = af.S.A.bme(-516231087);
                property.Value = outCol.ID;
            }

            /// <summary>
            /// Looks up the linked output column ID from the input column's custom property,
            /// removes the input column, then removes the output column. Any failure along the way,
            /// such as a missing name or property, is swallowed and nothing further happens.
            /// </summary>
            private void RemoveColumn(IDTSInput100 input, string inputColumnName)
            {
                try
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[inputColumnName];
                    int outputColumnId = (int)inputColumn.CustomPropertyCollection[af.S.A.bme(-516231087)].Value;
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                    GetOutput().OutputColumnCollection.RemoveObjectByID(outputColumnId);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Works like DynamicMerge, with three differences. Sort-key columns are used from every
        /// input, while other columns are used only when they create a new output column. The link
        /// is stored on the output column as the input column's ID. FixupJoinKeys recounts the key
        /// columns after each setup.
        /// </summary>
        internal sealed class DynamicMergeJoin : DataFlowTaskPlus.DynamicTransformComponent
        {
            public const string Clsid = "{C6811950-DD25-48CF-A846-9856185FCB8E}";

            public DynamicMergeJoin(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }

            public override void Setup()
            {
                RemoveThunk();
                Setup(ComponentMetaData.InputCollection[0]);
                Setup(ComponentMetaData.InputCollection[1]);
                // Runs after both inputs are processed so the count covers every output column.
                FixupJoinKeys();
            }

            public override bool SetupThunk()
            {
                bool result = false;
                base.SetupThunk();
                if (SetupThunk(ComponentMetaData.InputCollection[0]))
                {
                    result = true;
                }
                if (SetupThunk(ComponentMetaData.InputCollection[1]))
                {
                    result = true;
                }
                FixupJoinKeys();
                return result;
            }

            protected override void Restore()
            {
                Restore(ComponentMetaData.InputCollection[0]);
                Restore(ComponentMetaData.InputCollection[1]);
            }

            public override void AddColumn(string inputColumnName)
            {
            }

            public override void RemoveColumn(string inputColumnName)
            {
                RemoveColumn(ComponentMetaData.InputCollection[0], inputColumnName);
                RemoveColumn(ComponentMetaData.InputCollection[1], inputColumnName);
            }

            private void Setup(IDTSInput100 input)
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                if (dynamicColumns.Count != 0)
                {
                    foreach (IDTSOutputColumn100 item in dynamicColumns)
                    {
                        AddColumn(input, item);
                    }
                }
            }

            private bool SetupThunk(IDTSInput100 input)
            {
                bool result = false;
                if (input.InputColumnCollection.Count == 0)
                {
                    result = true;
                    IDTSOutputColumn100 dynamicColumn = GetDynamicColumns(input.ID).Get(af.S.A.bme(-516239382));
                    AddColumn(input, dynamicColumn);
                }
                return result;
            }

            private void Restore(IDTSInput100 input)
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                for (int index = input.InputColumnCollection.Count - 1; index >= 0; index--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[index];
                    if (dynamicColumns.Exists(inputColumn.Name))
                    {
                        RemoveColumn(input, inputColumn.Name);
                    }
                }
            }

            /// <summary>
            /// A column with a nonzero SortKeyPosition is used from each input. A non-key column is
            /// used only from the input that first creates its output column. Example: key "Id" at
            /// position 1 is used in both inputs. "Name", present in both, is used only from the
            /// first input, and the output column records that input column's ID.
            /// </summary>
            private void AddColumn(IDTSInput100 input, IDTSOutputColumn100 dynamicColumn)
            {
                IDTSInputColumn100 inputColumn = null;
                if (dynamicColumn.SortKeyPosition != 0)
                {
                    inputColumn = UseDynamicColumn(dynamicColumn, input, DTSUsageType.UT_READONLY);
                }
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 outCol = null;
                try
                {
                    outCol = output.OutputColumnCollection[dynamicColumn.Name];
                }
                catch
                {
                    if (inputColumn == null)
                    {
                        inputColumn = UseDynamicColumn(dynamicColumn, input, DTSUsageType.UT_READONLY);
                    }
                    outCol = output.OutputColumnCollection.New();
                    outCol.Name = dynamicColumn.Name;
                    outCol.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                    outCol.SortKeyPosition = dynamicColumn.SortKeyPosition;
                    IDTSCustomProperty100 property = outCol.CustomPropertyCollection.New();
                    property.Name = af.S.A.bme(-516231043);
                    property.Value = inputColumn.ID;
                    DynamicComponent.ListColumns listColumns = (DynamicComponent.ListColumns)base.DynamicColumns[output.ID];
                    if (listColumns == null)
                    {
                        listColumns = new DynamicComponent.ListColumns();
                        base.DynamicColumns[output.ID] = listColumns;
                    }
                    listColumns.Add(outCol);
                    OnColumnAdded(output.Name, outCol);
                }
            }

            /// <summary>
            /// Deletes the output column whose stored input ID matches, then the input column. For
            /// a key column used from both inputs, the output column records only the first input's
            /// ID, so removal from the other input deletes just its input column.
            /// </summary>
            private void RemoveColumn(IDTSInput100 input, string inputColumnName)
            {
                IDTSInputColumn100 inputColumn = input.InputColumnCollection.FindByName(inputColumnName);
                // A non-key column exists in only one input, so the other input has nothing to remove.
                if (inputColumn == null)
                    return;
                IDTSOutput100 output = GetOutput();
                foreach (IDTSOutputColumn100 item in output.OutputColumnCollection)
                {
                    if ((int)item.CustomPropertyCollection[af.S.A.bme(-516231043)].Value == inputColumn.ID)
                    {
                        output.OutputColumnCollection.RemoveObjectByID(item.ID);
                        break;
                    }
                }
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            /// <summary>
            /// Counts output columns with a positive SortKeyPosition and writes the count to a
            /// component property. Example: positions 1, 2 and 0 give a count of 2; zero and
            /// negative positions are not counted.
            /// </summary>
            private void FixupJoinKeys()
            {
                int sortKeyCount = 0;
                foreach (IDTSOutputColumn100 item in GetOutput().OutputColumnCollection)
                {
                    if (item.SortKeyPosition > 0)
                    {
                        sortKeyCount++;
                    }
                }
                ComponentMetaData.CustomPropertyCollection[af.S.A.bme(-516231071)].Value = sortKeyCount;
            }
        }

        internal sealed class DynamicMongoDbDestination : DataFlowTaskPlus.DynamicResultsDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.MongoDbDestination";

            public DynamicMongoDbDestination(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }
        }

        internal sealed class DynamicOdbcSource : DataFlowTaskPlus.DynamicDbSource
        {
            public const string Clsid = "{F8600F4A-E321-42F4-AA59-DA00FA374EA5}";

            public DynamicOdbcSource(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }
        }

        /// <summary>
        /// The component's input columns are bound in order to numbered external columns. The
        /// parameter list comes from a comma-separated variable, and each name is taken from the
        /// dynamic columns first and otherwise from the static columns.
        /// </summary>
        internal sealed class DynamicOleDbCmd : DataFlowTaskPlus.DynamicTransformComponent
        {
            internal static class Consts
            {
                public const string ParamColsVariable = "ParameterColumnsVariable";
            }

            public const string Clsid = "{6B22199D-347E-45F2-A439-AD5C434BD431}";

            public DynamicOleDbCmd(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }

            public override void Setup()
            {
                if (GetDynamicColumns().Count != 0)
                {
                    RemoveThunk();
                    string expression = (string)GetProperty(af.S.A.bme(-516231147));
                    // The variable's name is read from a component property. A null variable
                    // converts to an empty string, which splits into a single empty name.
                    string[] columnNames = Convert.ToString(GetVariable(expression)).Split(new char[1]
                    {
                        ','
                    });
                    if (columnNames.Length == 0)
                    {
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, new object[4]
                        {
                            ComponentMetaData.Name,
                            af.S.A.bme(-516231147),
                            af.S.A.bme(-516231118),
                            af.S.A.bme(-516231124)
                        }));
                    }
                    // Metadata is reinitialized before the count check, so the comparison uses the
                    // freshly loaded external columns.
                    ReinitializeMetadata();
                    IDTSInput100 input = GetInput();
                    // The number of names must equal the number of external columns. Example: "a,
                    // b" gives 2 names and requires exactly 2 external columns.
                    if (input.ExternalMetadataColumnCollection.Count != columnNames.Length)
                    {
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, new object[4]
                        {
                            ComponentMetaData.Name,
                            af.S.A.bme(-516231147),
                            columnNames.Length,
                            input.ExternalMetadataColumnCollection.Count
                        }));
                    }
                    int count = columnNames.Length;
                    for (int i = 0; i < count; i++)
                    {
                        // Trimming allows spaces after commas. Position i pairs with external
                        // column i, so the order of the names fixes which parameter each column
                        // feeds.
                        string columnName = columnNames[i].Trim();
                        IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Find(columnName);
                        IDTSInputColumn100 inputColumn = (dynamicColumn != null) ? UseDynamicColumn(dynamicColumn) : UseStaticColumn(columnName);
                        inputColumn.ExternalMetadataColumnID = input.ExternalMetadataColumnCollection[i].ID;
                    }
                }
            }

            /// <summary>
            /// The placeholder goes through AddColumn(string), so it also gets a numbered external
            /// column.
            /// </summary>
            public override bool SetupThunk()
            {
                bool result = false;
                base.SetupThunk();
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    result = true;
                    AddColumn(af.S.A.bme(-516239382));
                }
                return result;
            }

            /// <summary>
            /// When any dynamic columns exist, every input column and every external column is
            /// cleared, not only the dynamic ones, and Setup then rebuilds them.
            /// </summary>
            protected override void Restore()
            {
                if (GetDynamicColumns().Count != 0)
                {
                    IDTSInput100 input = GetInput();
                    input.InputColumnCollection.RemoveAll();
                    input.ExternalMetadataColumnCollection.RemoveAll();
                }
            }

            /// <summary>
            /// Column types are not adjusted for this component; the call is ignored.
            /// </summary>
            public override void SetColumnType(string inputColumnName, DataType inputColumnDataType, int inputColumnLength, int inputColumnPrecision, int inputColumnScale, int inputColumnCodePage)
            {
            }

            /// <summary>
            /// The new external column's name is built from a format pattern using its zero-based
            /// position, Count - 1 after New. Example: with two external columns already present,
            /// the third is formatted with index 2.
            /// </summary>
            public override void AddColumn(string outputColumnName)
            {
                IDTSOutputColumn100 outputColumn = GetDynamicColumns().Get(outputColumnName);
                IDTSInput100 input = GetInput();
                IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.New();
                externalColumn.Name = string.Format(af.S.A.bme(-516231130), input.ExternalMetadataColumnCollection.Count - 1);
                UseDynamicColumn(outputColumn).ExternalMetadataColumnID = externalColumn.ID;
            }

            /// <summary>
            /// The external column is removed through the ID held by the input column, then the
            /// input column itself. An unknown name fails at the indexer and the error propagates.
            /// </summary>
            public override void RemoveColumn(string outputColumnName)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[outputColumnName];
                input.ExternalMetadataColumnCollection.RemoveObjectByID(inputColumn.ExternalMetadataColumnID);
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }
        }

        internal sealed class DynamicOleDestination : DataFlowTaskPlus.DynamicDbDestination
        {
            public const string Clsid = "{63F60893-F24D-421A-A481-86C53A0ADBA8}";

            public DynamicOleDestination(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }
        }

        internal sealed class DynamicOleSource : DataFlowTaskPlus.DynamicDbSource
        {
            public const string Clsid = "{D1AA3237-CE07-40F9-AA7D-DB75A2552BAC}";

            public DynamicOleSource(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }
        }

        internal sealed class DynamicOracleLogMinerSource : DataFlowTaskPlus.DynamicSameSchemaOutputsSource
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.OracleLogMinerSource";

            public DynamicOracleLogMinerSource(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }
        }

        internal sealed class DynamicOracleSource : DataFlowTaskPlus.DynamicDbSource
        {
            public const string Clsid = "{99174350-FEF6-4FEF-9859-9C48518D1227}";

            public DynamicOracleSource(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }
        }

        /// <summary>
        /// Rebuilds the input from the dynamic columns and writes a schema description to a
        /// component property. The component is instantiated and its connections are acquired
        /// before the columns are added.
        /// </summary>
        internal sealed class DynamicParquetDestination : DataFlowTaskPlus.DynamicDestinationComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.ParquetDestination";

            public DynamicParquetDestination(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 compEvents, IDTSLogging100 logging, DynamicComponentProperties props)
                : base(pipeline, connections, dispenser, compEvents, logging, props)
            {
            }

            public override void Setup()
            {
                // With no dynamic columns, the existing configuration, including any placeholder,
                // is left unchanged.
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                RemoveThunk();
                IDTSInput100 input = GetInput();
                CManagedComponentWrapper cManagedComponentWrapper = ComponentMetaData.Instantiate();
                InitializeConnections();
                ((IDTSDesigntimeComponent100)cManagedComponentWrapper).AcquireConnections(null);
                List<SchemaNode> list = new List<SchemaNode>();
                foreach (IDTSOutputColumn100 item in dynamicColumns)
                {
                    // Each dynamic column becomes a read-only input column bound to a new external
                    // column of the same name, type, length, precision and scale.
                    IDTSInputColumn100 inputColumn = UseDynamicColumn(item, input, DTSUsageType.UT_READONLY);
                    IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.New();
                    externalColumn.Name = item.Name;
                    externalColumn.DataType = item.DataType;
                    externalColumn.Length = item.Length;
                    externalColumn.Precision = item.Precision;
                    externalColumn.Scale = item.Scale;
                    inputColumn.ExternalMetadataColumnID = externalColumn.ID;
                    DataType dataType = item.DataType;
                    // Only the schema entry is widened to Unicode; the external column keeps the
                    // original type. Example: a DT_STR column of length 50 is written as "DT_WSTR"
                    // with length 50.
                    if (item.DataType == DataType.DT_STR)
                    {
                        dataType = DataType.DT_WSTR;
                    }
                    else if (item.DataType == DataType.DT_TEXT)
                    {
                        dataType = DataType.DT_NTEXT;
                    }
                    SchemaNode node = new SchemaNode
                    {
                        name = item.Name,
                        type = dataType.ToString(),
                        length = item.Length,
                        precision = item.Precision,
                        scale = item.Scale
                    };
                    list.Add(node);
                }
                // The JSON built from the node list replaces the property's previous value on
                // every Setup.
                ComponentMetaData.CustomPropertyCollection[af.S.A.bme(-516218982)].Value = BaseFileHelper.GetSchemaJsonFromNodes(list);
            }
        }

        internal sealed partial class DynamicPdwDestination : DataFlowTaskPlus.DynamicDbDestination
        {
            /// <summary>
            /// The Clsid here is an assembly-qualified type name, not a GUID.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.SQLPDWDestinationAdapter, Microsoft.SqlServer.ISSQLPDWDest";
        }
    }
}
