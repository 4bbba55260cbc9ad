/*
 * Wrappers that rebuild SSIS pipeline metadata at run time so that columns unknown at design time
 * can flow through a data flow. Each Setup follows the same sequence: RemoveThunk, instantiate the
 * design-time wrapper, acquire connections, rebuild metadata, then release connections in a
 * finally block. Source-side classes find their columns in one of two ways: from a paired
 * destination's schema table, or by diffing output column names around a metadata refresh. The new
 * names are then registered as source columns. The database destination can first adjust the
 * target table, and then maps new pipeline columns onto target columns. It uses mappings from a
 * package variable, from the designer, or by name. Per-output lists of new columns are stored in
 * the shared DynamicColumns dictionary, keyed by output ID.
 */
using ADODB;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo, IDTSPipeline130, IDTSComponentPersist130, IDTSSupportTargetServerVersion130
    {
        internal sealed partial class DynamicDataFlowSource : DynamicDbSource
        {
            /// <summary>
            /// Builds output columns from the schema of the destination linked through the
            /// DataFlowDestination custom property. Only names not already on the output are added,
            /// typed and passed to SetSourceColumns. Connections are held for the whole method and
            /// released in the finally block, even if the wait or the schema read throws.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();
                CManagedComponentWrapper cManagedComponentWrapper = ComponentMetaData.Instantiate();
                InitializeConnections();
                cManagedComponentWrapper.AcquireConnections(null);
                try
                {
                    IDTSOutput100 output = GetOutput();
                    Hashtable existingColumns = GetExistingColumns(output.OutputColumnCollection);
                    // The custom property value must be a DataFlowSource; any other object makes
                    // this cast throw, and the finally block still releases connections.
                    DataFlowDestination destination = ((DataFlowSource)ComponentMetaData.CustomPropertyCollection["DataFlowDestination"].Value).Destination;
                    // WaitOne with no timeout blocks until the destination sets EventRead, so the
                    // schema table is taken only after that signal; if it is never set, Setup
                    // never returns.
                    destination.EventRead.WaitOne();
                    System.Data.DataTable schemaTable = destination.GetSchemaTable();
                    ArrayList arrayList = new ArrayList();
                    int count = schemaTable.Rows.Count;
                    // Each schema row describes one column; its ColumnName field supplies the
                    // name, and the whole row is used to derive the DTS type.
                    for (int i = 0; i < count; i++)
                    {
                        DataRow dataRow = schemaTable.Rows[i];
                        string columnName = dataRow[SchemaTableColumn.ColumnName] as string;
                        // A null, empty or non-string column name stops setup with a pipeline
                        // HResult exception instead of adding an unnamed column.
                        if (string.IsNullOrEmpty(columnName))
                        {
                            throw new PipelineComponentHResultException(-1071615978);
                        }
                        // Columns that already exist keep their current metadata; only unseen
                        // names are added, typed and collected for registration.
                        if (!existingColumns.Contains(columnName))
                        {
                            DataFlowSource.GetDtsTypeFromDataRecord(dataRow, out var type, out var length, out var precision, out var scale, out var codePage);
                            AddColumn(columnName);
                            SetColumnType(columnName, type, length, precision, scale, codePage);
                            arrayList.Add(columnName);
                        }
                    }
                    // The schema table is no longer needed once the loop has copied everything it
                    // uses into the output metadata.
                    schemaTable.Dispose();
                    // Only the names added in this call, after FilterSource, become source
                    // columns; pre-existing columns are not passed.
                    SetSourceColumns(output.ID, FilterSource((string[])arrayList.ToArray(typeof(string))));
                }
                finally
                {
                    cManagedComponentWrapper.ReleaseConnections();
                    CloseConnections();
                }
            }
        }

        /// <summary>
        /// Adds nothing to DynamicDestinationComponent except the constructor and an
        /// assembly-qualified type name as its identifier.
        /// </summary>
        internal sealed class DynamicDataReaderDestination : DynamicDestinationComponent
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderDestinationAdapter, Microsoft.SqlServer.DataReaderDest";

            public DynamicDataReaderDestination(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicComponentProperties)
                : base(mainPipe, connections, variableDispenser, events, log, dynamicComponentProperties)
            {
            }
        }

        internal sealed class DynamicDatabaseDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Custom property names read in Setup, plus the keyword and mapping-type strings found
            /// in the mapping variable's first and third fields.
            /// </summary>
            public static class Consts
            {
                public const string ConfigurationVariable = "ConfigurationVariable";

                public const string CreateTableIfMissing = "CreateTableIfMissing";

                public const string AddMissingColumns = "AddMissingColumns";

                public const string ColumnDefinitionsVariable = "ColumnDefinitionsVariable";

                /// <summary>
                /// Compared with the lowercased first field of each mapping row, so any casing of
                /// this keyword turns on auto mapping for that row's type.
                /// </summary>
                public const string AutoMappingKeyword = "##auto##";
                public const string Insert = "Insert";
                public const string Update = "Update";
                public const string Match = "Match";
            }

            public const string Clsid = "WelreRio.SqlServer.SSIS.DatabaseDestination";

            /// <summary>
            /// Each flag pairs with a case-insensitive table. The key is a dynamic pipeline column
            /// name and the value is the target column name it should map to. InitializeMappings
            /// fills these and ApplyMappings reads them.
            /// </summary>
            private bool autoMapInsert;
            private Hashtable insertMappings;
            private bool autoMapUpdate;
            private Hashtable updateMappings;
            private bool autoMapWhere;
            private Hashtable whereMappings;
            /// <summary>
            /// Filled at the end of Setup and read by GetMappedColumn; Setup returns before filling
            /// it when there are no dynamic columns.
            /// </summary>
            private List<string> inputColumnNames;

            public DynamicDatabaseDestination(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicComponentProperties)
                : base(mainPipe, connections, variableDispenser, events, log, dynamicComponentProperties)
            {
            }

            /// <summary>
            /// Optionally creates or extends the target table, refreshes metadata, then maps
            /// dynamic columns onto target columns. The mappings are saved, and the output columns
            /// the refresh added are recorded per output.
            /// </summary>
            public override void Setup()
            {
                // Snapshot of output column IDs per attached output, taken before
                // ReinitializeMetaData, so columns created by that call can be found later by ID
                // difference.
                Hashtable existingColumnsByOutput = new Hashtable();
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.IsAttached)
                    {
                        Hashtable columnIds = new Hashtable();
                        foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                        {
                            columnIds[outputColumn.ID] = null;
                        }

                        existingColumnsByOutput[output.ID] = columnIds;
                    }
                }

                ListColumns dynamicColumns = GetDynamicColumns();
                // With no dynamic columns nothing else runs: no RemoveThunk, no connections, no
                // mappings and no output bookkeeping.
                if (dynamicColumns.Count == 0)
                {
                    return;
                }

                RemoveThunk();
                foreach (IDTSCustomProperty100 customProperty in ComponentMetaData.CustomPropertyCollection)
                {
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, customProperty.Name, customProperty.Value));
                }

                IDTSInput100 input = GetInput();
                CManagedComponentWrapper cManagedComponentWrapper = ComponentMetaData.Instantiate();
                InitializeConnections();
                cManagedComponentWrapper.AcquireConnections(null);
                // A missing property counts as false, and a missing configuration variable
                // property passes null to ManageDbTableStructure.
                bool createTableIfMissing = HasProperty("CreateTableIfMissing") ? ((bool)GetProperty("CreateTableIfMissing")) : false;
                bool addMissingColumns = HasProperty("AddMissingColumns") ? ((bool)GetProperty("AddMissingColumns")) : false;
                object configuration = HasProperty("ConfigurationVariable") ? GetVariable((string)GetProperty("ConfigurationVariable")) : null;
                // Runs before ReinitializeMetaData, so that call reads the table after any table
                // or column created here.
                if (createTableIfMissing || addMissingColumns)
                {
                    DatabaseDestination databaseDestination = (DatabaseDestination)ComponentMetaData.CustomPropertyCollection["Destination"].Value;
                    // The logger is attached only for this call and set back to null right after
                    // it.
                    databaseDestination.DynamicLog = WriteLog;
                    databaseDestination.ManageDbTableStructure(createTableIfMissing, addMissingColumns, dynamicColumns, configuration);
                    databaseDestination.DynamicLog = null;
                }

                // Failures are rethrown with the component name; a COMException's error code is
                // first passed to ErrorSupport.FireError.
                try
                {
                    cManagedComponentWrapper.ReinitializeMetaData();
                }
                catch (COMException ex)
                {
                    ErrorSupport.FireError(ex.ErrorCode, out bool throwAsPipelineComponentHResultException);
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, Utils.GetExceptionMessage(ex, null)), ex);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, ex.Message), ex);
                }
                finally
                {
                    // Connections are released and closed whether the refresh succeeds or fails.
                    cManagedComponentWrapper.ReleaseConnections();
                    CloseConnections();
                }

                // Mappings are loaded only after the refresh, so ApplyMappings matches against the
                // refreshed external metadata columns.
                InitializeMappings();
                DatabaseDestinationMappings mappings = DatabaseDestinationMappings.GetMappings(ComponentMetaData);
                // The action decides which sets apply. Insert uses insert mappings, Update uses
                // update and match, Delete uses match, and Upsert uses all three. Any other action
                // applies none.
                switch (mappings.Action)
                {
                    case DatabaseDestination.ActionTypes.Insert:
                        ApplyMappings("Insert", mappings.InsertMappingsUI, dynamicColumns, insertMappings, autoMapInsert);
                        break;
                    case DatabaseDestination.ActionTypes.Update:
                        ApplyMappings("Update", mappings.UpdateMappingsUI, dynamicColumns, updateMappings, autoMapUpdate);
                        ApplyMappings("Match", mappings.WhereMappingsUI, dynamicColumns, whereMappings, autoMapWhere);
                        break;
                    case DatabaseDestination.ActionTypes.Delete:
                        ApplyMappings("Match", mappings.WhereMappingsUI, dynamicColumns, whereMappings, autoMapWhere);
                        break;
                    case DatabaseDestination.ActionTypes.Upsert:
                        ApplyMappings("Insert", mappings.InsertMappingsUI, dynamicColumns, insertMappings, autoMapInsert);
                        ApplyMappings("Update", mappings.UpdateMappingsUI, dynamicColumns, updateMappings, autoMapUpdate);
                        ApplyMappings("Match", mappings.WhereMappingsUI, dynamicColumns, whereMappings, autoMapWhere);
                        break;
                }

                // Called after every ApplyMappings for this action, so entries ApplyMappings added
                // to the designer dictionaries are included.
                mappings.SaveNormalizedMappings();
                // Having no mapped input column only raises a warning; setup continues.
                if (input.InputColumnCollection.Count == 0)
                {
                    FireWarning(string.Format(Res.DataFlowTaskPlus.NoInputColumnsMapped_1P, input.Name));
                }

                // Detached and error outputs are skipped. For each remaining output, every column
                // whose ID was not in the earlier snapshot becomes that output's dynamic column
                // list, replacing any earlier entry.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached)
                    {
                        continue;
                    }

                    if (output.IsErrorOut)
                    {
                        continue;
                    }

                    Hashtable existingIds = (Hashtable)existingColumnsByOutput[output.ID];
                    ListColumns listColumns = new ListColumns();
                    foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                    {
                        // For example, a snapshot of {10, 11} and current IDs {10, 11, 25} give a
                        // list holding only column 25.
                        if (!existingIds.Contains(outputColumn.ID))
                        {
                            listColumns.Add(outputColumn);
                        }
                    }

                    base.DynamicColumns[output.ID] = listColumns;
                }

                // Names are copied with their exact casing, since GetMappedColumn compares them
                // case-sensitively.
                inputColumnNames = new List<string>();
                IDTSInputColumnCollection100 inputColumnCollection = input.InputColumnCollection;
                int count = inputColumnCollection.Count;
                for (int j = 0; j < count; j++)
                {
                    inputColumnNames.Add(inputColumnCollection[j].Name);
                }
            }

            /// <summary>
            /// After the base setup succeeds, each asynchronous output gets a Boolean RowsDeleted
            /// column. That column becomes the only entry in the output's dynamic column list.
            /// </summary>
            public override bool SetupThunk()
            {
                bool result = base.SetupThunk();
                if (!result)
                {
                    return false;
                }

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // A SynchronousInputID of 0 marks an asynchronous output; synchronous outputs
                    // are left unchanged.
                    if (output.SynchronousInputID == 0)
                    {
                        IDTSOutputColumn100 iDTSOutputColumn = null;
                        try
                        {
                            // The name indexer throws when no column has that name. Any exception
                            // leads to the catch, which creates the column, so an existing
                            // RowsDeleted column is reused and never duplicated.
                            iDTSOutputColumn = output.OutputColumnCollection["RowsDeleted"];
                            result = true;
                        }
                        catch
                        {
                            iDTSOutputColumn = output.OutputColumnCollection.New();
                            iDTSOutputColumn.Name = "RowsDeleted";
                            iDTSOutputColumn.SetDataTypeProperties(DataType.DT_BOOL, 0, 0, 0, 0);
                            result = true;
                        }

                        // The list replaces whatever DynamicColumns held for this output, leaving
                        // RowsDeleted as its only dynamic column.
                        ListColumns listColumns = new ListColumns();
                        listColumns.Add(iDTSOutputColumn);
                        base.DynamicColumns[output.ID] = listColumns;
                    }
                }

                // Once the base call returns true, the result is true whatever the outputs
                // contain.
                return result;
            }

            /// <summary>
            /// Only the input's external metadata column of that name is typed; when external
            /// metadata is not in use, nothing changes. The input column itself is not modified
            /// here.
            /// </summary>
            public override void SetColumnType(string name, DataType type, int length, int precision, int scale, int codePage)
            {
                IDTSInput100 input = GetInput();
                if (input.ExternalMetadataColumnCollection.IsUsed)
                {
                    IDTSExternalMetadataColumn100 iDTSExternalMetadataColumn = input.ExternalMetadataColumnCollection[name];
                    iDTSExternalMetadataColumn.DataType = type;
                    iDTSExternalMetadataColumn.Length = length;
                    iDTSExternalMetadataColumn.Precision = precision;
                    iDTSExternalMetadataColumn.Scale = scale;
                    iDTSExternalMetadataColumn.CodePage = codePage;
                }
            }

            public override void AddColumn(string name)
            {
                // The dynamic column found by name becomes an input column through
                // UseDynamicColumn, and the input column takes the same name.
                IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Get(name);
                IDTSInputColumn100 iDTSInputColumn = UseDynamicColumn(dynamicColumn);
                iDTSInputColumn.Name = name;
                IDTSInput100 input = GetInput();
                if (input.ExternalMetadataColumnCollection.IsUsed)
                {
                    IDTSExternalMetadataColumn100 iDTSExternalMetadataColumn = input.ExternalMetadataColumnCollection.New();
                    iDTSExternalMetadataColumn.Name = name;
                    // The input column is linked to the new external column before typing.
                    // SetColumnType then finds that external column by name and copies the dynamic
                    // column's type, length, precision, scale and code page into it.
                    iDTSInputColumn.ExternalMetadataColumnID = iDTSExternalMetadataColumn.ID;
                    SetColumnType(name, dynamicColumn.DataType, dynamicColumn.Length, dynamicColumn.Precision, dynamicColumn.Scale, dynamicColumn.CodePage);
                }
            }

            /// <summary>
            /// Returns dstName unchanged when an input column has exactly that name, else null. The
            /// list comparison is case-sensitive, so "Id" does not match an input column "ID".
            /// </summary>
            protected override string GetMappedColumn(string dstName)
            {
                if (!inputColumnNames.Contains(dstName))
                {
                    return null;
                }

                return dstName;
            }

            /// <summary>
            /// Resets the three tables and flags, then loads rows from the variable named by the
            /// DestinationInsertKeyValuePairs property. Afterwards, every mapping type with no
            /// explicit entries falls back to auto mapping.
            /// </summary>
            private void InitializeMappings()
            {
                insertMappings = new Hashtable(StringComparer.OrdinalIgnoreCase);
                updateMappings = new Hashtable(StringComparer.OrdinalIgnoreCase);
                whereMappings = new Hashtable(StringComparer.OrdinalIgnoreCase);
                autoMapInsert = false;
                autoMapUpdate = false;
                autoMapWhere = false;
                // A null variable turns on auto mapping for all three types and returns before any
                // logging.
                object variable = GetVariable((string)GetProperty("DestinationInsertKeyValuePairs"));
                if (variable == null)
                {
                    autoMapInsert = true;
                    autoMapUpdate = true;
                    autoMapWhere = true;
                    return;
                }

                if (variable is Recordset)
                {
                    Recordset recordset = (Recordset)variable;
                    // At least three fields are required: key, value and mapping type; extra
                    // fields are ignored.
                    if (recordset.Fields.Count < 3)
                    {
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, "DestinationInsertKeyValuePairs", "4726607", recordset.Fields.Count));
                    }

                    LoadMappingsFromRecordset(recordset);
                }
                else if (variable is System.Data.DataSet)
                {
                    // Only the first table of the DataSet is read.
                    System.Data.DataTable dataTable = ((System.Data.DataSet)variable).Tables[0];
                    if (dataTable.Columns.Count < 3)
                    {
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, "DestinationInsertKeyValuePairs", "4726512", dataTable.Columns.Count));
                    }

                    LoadMappingsFromDataTable(dataTable);
                }
                else
                {
                    // Any other variable type is rejected, and the message includes the variable's
                    // ToString text.
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, "DestinationInsertKeyValuePairs", "4726371", variable.ToString()));
                }

                // Each empty table means auto mapping for that type, even without a keyword row; a
                // non-empty table keeps auto mapping only if a keyword row enabled it.
                if (insertMappings.Count == 0)
                {
                    autoMapInsert = true;
                }

                if (updateMappings.Count == 0)
                {
                    autoMapUpdate = true;
                }

                if (whereMappings.Count == 0)
                {
                    autoMapWhere = true;
                }

                LogMappings("Insert", autoMapInsert, insertMappings);
                LogMappings("Update", autoMapUpdate, updateMappings);
                LogMappings("Match", autoMapWhere, whereMappings);
            }

            /// <summary>
            /// Reads the rows as key, value and type, from fields 0, 1 and 2. The cursor is rewound
            /// unless the recordset is empty (BOF and EOF both true). The loop leaves the cursor at
            /// EOF.
            /// </summary>
            private void LoadMappingsFromRecordset(Recordset rs)
            {
                if ((!rs.BOF) || !rs.EOF)
                {
                    rs.MoveFirst();
                }

                while (!rs.EOF)
                {
                    string destinationColumn = Convert.ToString(rs.Fields[0].Value);
                    object value = rs.Fields[1].Value;
                    string mappingType = Convert.ToString(rs.Fields[2].Value);
                    // Types other than exactly "Insert", "Update" or "Match" return null, and
                    // those rows are skipped.
                    Hashtable mappings = GetMappingsByType(mappingType);
                    if (mappings != null)
                    {
                        // A keyword row enables auto mapping for its type in addition to any
                        // explicit rows, and its value field is ignored.
                        if (destinationColumn.ToLower() == "##auto##")
                        {
                            EnableAutoMapping(mappingType);
                        }
                        else
                        {
                            // DBNull is stored as null. In ApplyMappings a null entry skips the
                            // column even when auto mapping is on, so it excludes that column. A
                            // later row with the same key, compared case-insensitively, overwrites
                            // an earlier one.
                            mappings[destinationColumn] = (Utils.IsDbNull(value) ? null : Convert.ToString(value));
                        }
                    }

                    rs.MoveNext();
                }
            }

            /// <summary>
            /// Same row rules as the recordset loader: column 0 is the key, column 1 the value and
            /// column 2 the mapping type.
            /// </summary>
            private void LoadMappingsFromDataTable(System.Data.DataTable dataTable)
            {
                int count = dataTable.Rows.Count;
                for (int i = 0; i < count; i++)
                {
                    DataRow dataRow = dataTable.Rows[i];
                    string destinationColumn = Convert.ToString(dataRow[0]);
                    object value = dataRow[1];
                    string mappingType = Convert.ToString(dataRow[2]);
                    Hashtable mappings = GetMappingsByType(mappingType);
                    if (mappings != null)
                    {
                        if (destinationColumn.ToLower() == "##auto##")
                        {
                            EnableAutoMapping(mappingType);
                        }
                        else
                        {
                            mappings[destinationColumn] = (Utils.IsDbNull(value) ? null : Convert.ToString(value));
                        }
                    }
                }
            }

            /// <summary>
            /// Case-sensitive switch: "insert" or "MATCH" return null and their rows are ignored by
            /// the callers.
            /// </summary>
            private Hashtable GetMappingsByType(string sAction)
            {
                Hashtable result = null;
                switch (sAction)
                {
                    case "Insert":
                        result = insertMappings;
                        break;
                    case "Update":
                        result = updateMappings;
                        break;
                    case "Match":
                        result = whereMappings;
                        break;
                }

                return result;
            }

            /// <summary>
            /// Only turns flags on; an unknown type does nothing.
            /// </summary>
            private void EnableAutoMapping(string sAction)
            {
                switch (sAction)
                {
                    case "Insert":
                        autoMapInsert = true;
                        break;
                    case "Update":
                        autoMapUpdate = true;
                        break;
                    case "Match":
                        autoMapWhere = true;
                        break;
                }
            }

            /// <summary>
            /// Returns when no explicit entries exist, so a type that relies only on auto mapping
            /// produces no log entry.
            /// </summary>
            private void LogMappings(string action, bool autoMap, Hashtable saved)
            {
                if (saved.Count <= 0)
                {
                    return;
                }

                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat(Res.DataFlowTaskPlus.LogMappingType_1P, action);
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat(Res.DataFlowTaskPlus.LogAutoMapping_1P, autoMap);
                stringBuilder.AppendLine();
                foreach (DictionaryEntry item in saved)
                {
                    stringBuilder.AppendFormat("\r\n\t{0} => {1}", Environment.NewLine, item.Key, item.Value);
                }

                WriteLog(string.Format(Res.DataFlowTaskPlus.LogLoadedMapping_1P, stringBuilder.ToString()));
            }

            /// <summary>
            /// Adds mappings for dynamic columns that the designer mapping does not already cover.
            /// The target is the saved entry if present, otherwise the column's own name when auto
            /// mapping is on. A match is recorded only when an external metadata column has that
            /// name, compared case-insensitively.
            /// </summary>
            private void ApplyMappings(string name, Dictionary<string, string> mappingsUI, ListColumns dynamicColumns, Hashtable saved, bool autoMap)
            {
                WriteLog(string.Format(Res.DataFlowTaskPlus.LogMappingsForType_1P, name));
                // Inverts the designer mapping (target column to input column) so it can be looked
                // up by input column. ToDictionary throws if two target columns name the same
                // input column, and that happens outside the per-column try.
                Dictionary<string, string> toIn = mappingsUI.ToDictionary((KeyValuePair<string, string> n) => n.Value, (KeyValuePair<string, string> p) => p.Key);
                IDTSInput100 input = GetInput();
                foreach (IDTSOutputColumn100 item in dynamicColumns)
                {
                    string columnName = item.Name;
                    try
                    {
                        // A mapping from the designer always wins; saved and auto mappings are not
                        // applied to that column.
                        if (toIn.ContainsKey(columnName))
                        {
                            continue;
                        }

                        // Precedence: a saved entry overrides the auto-mapped name, including a
                        // null saved entry, which then skips the column.
                        string text = null;
                        if (autoMap)
                        {
                            text = columnName;
                        }

                        if (saved.Contains(columnName))
                        {
                            text = (string)saved[columnName];
                        }

                        if (string.IsNullOrEmpty(text))
                        {
                            continue;
                        }

                        // The first case-insensitive match wins, and the mapping is keyed by the
                        // external column's own spelling. With auto mapping, dynamic column
                        // "custname" and external "CustName" give mappingsUI["CustName"] =
                        // "custname".
                        foreach (IDTSExternalMetadataColumn100 externalMetadataColumn in input.ExternalMetadataColumnCollection)
                        {
                            if (externalMetadataColumn.Name.Equals(text, StringComparison.OrdinalIgnoreCase))
                            {
                                mappingsUI[externalMetadataColumn.Name] = columnName;
                                AdjustAndLogColumn(input.Name, item, externalMetadataColumn);
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Per-column failures are rethrown with the input and column names added
                        // to the message.
                        throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedColumnInitialize_3P, input.Name, columnName, ex.Message), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Applies column additions, typing and removals to the asynchronous, attached error output
        /// too, then defers to the base mapping destination.
        /// </summary>
        internal class DynamicDbDestination : DynamicMappingsDestination
        {
            public const string Clsid = "DESTINATION CLSID NOT USED";

            public DynamicDbDestination(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicComponentProperties)
                : base(mainPipe, connections, variableDispenser, events, log, dynamicComponentProperties)
            {
            }

            public override void Setup()
            {
                base.Setup();
                IDTSOutput100 errorOutput = GetErrorOutput();
                // Every member repeats this test: the error output must exist, be asynchronous
                // (SynchronousInputID 0) and be attached.
                if (errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
                {
                    foreach (IDTSOutputColumn100 outputColumn in errorOutput.OutputColumnCollection)
                    {
                        // Only columns with SpecialFlags of zero or less are registered as dynamic
                        // error columns.
                        if (outputColumn.SpecialFlags <= 0)
                        {
                            AddDynamicErrorColumn(outputColumn);
                        }
                    }
                }
            }

            public override void SetColumnType(string name, DataType type, int length, int precision, int scale, int codePage)
            {
                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
                {
                    // The name indexer throws when the error output has no column of that name,
                    // and then the base call is not reached.
                    IDTSOutputColumn100 iDTSOutputColumn = errorOutput.OutputColumnCollection[name];
                    iDTSOutputColumn.SetDataTypeProperties(type, length, precision, scale, codePage);
                }

                base.SetColumnType(name, type, length, precision, scale, codePage);
            }

            public override void AddColumn(string name)
            {
                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
                {
                    // The error column is created before base.AddColumn runs.
                    IDTSOutputColumn100 iDTSOutputColumn = errorOutput.OutputColumnCollection.New();
                    iDTSOutputColumn.Name = name;
                    AddDynamicErrorColumn(iDTSOutputColumn);
                }

                base.AddColumn(name);
            }

            public override void RemoveColumn(string name)
            {
                // Any failure while removing from the error output is ignored, so
                // base.RemoveColumn always runs.
                try
                {
                    IDTSOutput100 errorOutput = GetErrorOutput();
                    if (errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
                    {
                        IDTSOutputColumn100 iDTSOutputColumn = errorOutput.OutputColumnCollection[name];
                        errorOutput.OutputColumnCollection.RemoveObjectByID(iDTSOutputColumn.ID);
                    }
                }
                catch
                {
                }

                base.RemoveColumn(name);
            }
        }

        /// <summary>
        /// Refreshes output metadata, finds column names that were not there before, and registers
        /// them as source columns. Every column change is mirrored onto the error output when one
        /// exists.
        /// </summary>
        internal class DynamicDbSource : DynamicSourceComponent
        {
            public const string Clsid = "SOURCE CLSID NOT USED";

            public DynamicDbSource(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicComponentProperties)
                : base(mainPipe, connections, variableDispenser, events, log, dynamicComponentProperties)
            {
            }

            public override void Setup()
            {
                RemoveThunk();
                IDTSOutput100 output = GetOutput();
                IDTSOutput100 errorOutput = GetErrorOutput();
                // Names are captured before ReinitializeMetadata so the new columns can be found
                // by name difference afterwards.
                Hashtable existingColumns = GetExistingColumns(output.OutputColumnCollection);
                foreach (IDTSCustomProperty100 customProperty in ComponentMetaData.CustomPropertyCollection)
                {
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, customProperty.Name, customProperty.Value));
                }

                // After the refresh, every output column gets its row disposition set and
                // OnColumnAdded called, including columns that existed before.
                ReinitializeMetadata();
                int count = output.OutputColumnCollection.Count;
                string[] array = new string[count];
                for (int i = 0; i < count; i++)
                {
                    IDTSOutputColumn100 iDTSOutputColumn = output.OutputColumnCollection[i];
                    array[i] = iDTSOutputColumn.Name;
                    SetOutputColumnRowDisposition(iDTSOutputColumn);
                    OnColumnAdded(output.Name, iDTSOutputColumn);
                }

                // Both outputs receive the same filtered list of new names.
                string[] columns = FilterSource(GetDifference(array, existingColumns));
                SetSourceColumns(output.ID, columns);
                if (errorOutput != null)
                {
                    SetSourceColumns(errorOutput.ID, columns);
                }
            }

            public override void SetColumnType(string name, DataType type, int length, int precision, int scale, int codePage)
            {
                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null)
                {
                    IDTSOutputColumn100 iDTSOutputColumn = errorOutput.OutputColumnCollection[name];
                    iDTSOutputColumn.SetDataTypeProperties(type, length, precision, scale, codePage);
                    // An ID of 0 means the error column has no linked external metadata column, so
                    // only the output column is typed.
                    if (iDTSOutputColumn.ExternalMetadataColumnID != 0)
                    {
                        IDTSExternalMetadataColumn100 objectByID = errorOutput.ExternalMetadataColumnCollection.GetObjectByID(iDTSOutputColumn.ExternalMetadataColumnID);
                        objectByID.DataType = type;
                        objectByID.Length = length;
                        objectByID.Precision = precision;
                        objectByID.Scale = scale;
                        objectByID.CodePage = codePage;
                    }
                }

                base.SetColumnType(name, type, length, precision, scale, codePage);
            }

            public override void AddColumn(string name)
            {
                IDTSOutput100 errorOutput = GetErrorOutput();
                if (errorOutput != null)
                {
                    IDTSOutputColumn100 iDTSOutputColumn = errorOutput.OutputColumnCollection.New();
                    iDTSOutputColumn.Name = name;
                    // An external metadata column is created and linked only when the error output
                    // uses external metadata.
                    if (errorOutput.ExternalMetadataColumnCollection.IsUsed)
                    {
                        IDTSExternalMetadataColumn100 iDTSExternalMetadataColumn = errorOutput.ExternalMetadataColumnCollection.New();
                        iDTSExternalMetadataColumn.Name = name;
                        iDTSOutputColumn.ExternalMetadataColumnID = iDTSExternalMetadataColumn.ID;
                    }
                }

                base.AddColumn(name);
            }

            /// <summary>
            /// The linked external metadata column is removed first, while the column's
            /// ExternalMetadataColumnID can still be read. Any failure is ignored, so
            /// base.RemoveColumn always runs.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                try
                {
                    IDTSOutput100 errorOutput = GetErrorOutput();
                    if (errorOutput != null)
                    {
                        IDTSOutputColumn100 iDTSOutputColumn = errorOutput.OutputColumnCollection[name];
                        if (errorOutput.ExternalMetadataColumnCollection.IsUsed && iDTSOutputColumn.ExternalMetadataColumnID != 0)
                        {
                            errorOutput.ExternalMetadataColumnCollection.RemoveObjectByID(iDTSOutputColumn.ExternalMetadataColumnID);
                        }

                        errorOutput.OutputColumnCollection.RemoveObjectByID(iDTSOutputColumn.ID);
                    }
                }
                catch
                {
                }

                base.RemoveColumn(name);
            }
        }

        internal sealed partial class DynamicDerivedColumn : DynamicTransformComponent
        {
            /// <summary>
            /// Declares only the component identifier and a constructor that passes every argument
            /// to DynamicTransformComponent.
            /// </summary>
            public const string Clsid = "{A2034F5D-D283-4218-A4AF-AE11AD34B886}";

            public DynamicDerivedColumn(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicComponentProperties)
                : base(mainPipe, connections, variableDispenser, events, log, dynamicComponentProperties)
            {
            }
        }
    }
}
