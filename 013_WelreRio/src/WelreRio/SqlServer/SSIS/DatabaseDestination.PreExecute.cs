/*
 * Prepares a database destination for a data flow run and releases what it acquired afterwards.
 * Initialize adds any missing custom properties to metadata that is already registered. PreExecute
 * loads the staging mappings, builds the script commands, reports telemetry and indexes input
 * columns by buffer position. It then lets the Prepare method for the chosen Action choose
 * single-row commands when BatchSize is 1, or a temp table fed by a bulk writer otherwise. The
 * emit flags those methods set decide which result outputs get column maps. PostExecute disposes
 * commands, drops temp tables, closes the connection and clears the mapping state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using WelreRio.ODBC;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Metadata with no custom properties is not set up yet, so the method returns at once. For
        /// existing metadata it attaches the table editor and the timeout text. It then creates any
        /// of five properties that are missing, each with its default value.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Not registered yet
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                componentHelper.SetComponentObjectReference();

                componentHelper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();
                componentHelper.GetProperty(Consts.Timeout).Description = Res.DatabaseDestination.TimeoutDescription;

                // Each property is created only when GetProperty returns null, so running
                // Initialize again keeps one copy and keeps the value a user set.
                if (componentHelper.GetProperty("TempSchema") == null)
                {
                    // TempSchema uses CPET_NONE, so unlike the four properties below it cannot be
                    // driven by a property expression.
                    ComponentMetaData.CustomPropertyCollection.New("TempSchema", Res.DatabaseDestination.TempSchemaDescription, string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
                }
                
                if (componentHelper.GetProperty("OverrideMatchClause") == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New("OverrideMatchClause", Res.DatabaseDestination.OverrideMatchClauseDescription, string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
                }

                if (componentHelper.GetProperty("FastLoadOptions") == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New("FastLoadOptions", Res.DatabaseDestination.FastLoadOptionsDescription, string.Empty,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
                }

                if (componentHelper.GetProperty("KeepNulls") == null)
                {
                    // KeepNulls defaults to false; every SetupBulkWriter call in the Prepare
                    // methods passes this value through.
                    ComponentMetaData.CustomPropertyCollection.New("KeepNulls", Res.DatabaseDestination.KeepNullsDescription, false,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
                }

                if (componentHelper.GetProperty("DefaultCodePage") == null)
                {
                    // The default code page comes from the component's locale; for example
                    // LocaleID 1033 (en-US) yields ANSI code page 1252.
                    ComponentMetaData.CustomPropertyCollection.New("DefaultCodePage", Res.DatabaseDestination.DefaultCodePageDescription,
                        new CultureInfo(ComponentMetaData.LocaleID).TextInfo.ANSICodePage,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
                }
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                // An ApplicationException is reported through the error sink with its message,
                // then rethrown as an HRESULT exception so the pipeline treats the component as
                // failed.
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });

                throw new PipelineComponentHResultException(unchecked((int) 0xC0000032));
            }
            catch (Exception)
            {
            }
        }


        public override void PreExecute()
        {
            base.PreExecute();
            // Mappings are read once here and kept in executionMappings, which
            // WarnRuntimeTypeConversions reads below and PostExecute sets back to null.
            executionMappings = DatabaseDestinationMappings.GetStagingMappings(ComponentMetaData);
            // A null result stands for no script; the telemetry flags below and the disposal loop
            // in PostExecute both test for null.
            _beforeScriptCommands = CreateCommand(BeforeScript);
            _afterScriptCommands = CreateCommand(AfterScript);

            #region track event

            const string eventName = "DestinationExecuted";
            // Provider is null unless the connection is OLE DB, and Driver is null unless it is
            // ODBC; ConnectionType records the concrete connection class name.
            var properties = new Dictionary<string, string>
                {
                    {"ConnectionType", connection.GetType().Name},
                    {"Provider", (connection as OleDbConnection)?.Provider},
                    {"Driver", (connection as OdbcConnection)?.Driver},
                    {"Action", Action.ToString()},
                    {"BatchSize", BatchSize.ToString()},
                    {"BeforeLogic", (_beforeScriptCommands!=null).ToString()},
                    {"AfterLogic", (_afterScriptCommands!=null).ToString()}
                };
            Telemetry.TrackEvent(eventName, properties, null);

            #endregion

            // These steps run before the switch, so column maps, SQL Server column types and the
            // Sybase quoted identifier setting are already in place when a Prepare method builds
            // its commands.
            PrepareExecution();
            MapInputColumns();
            LoadColumnTypes();
            SetupQuotedIdentifier();

            // Each Prepare method sets the emit flags for its own outputs and sets up either
            // row-by-row statements or a temp table plus bulk writer.
            switch (Action)
            {
                case ActionTypes.Insert:
                    PrepareInsert();
                    break;
                case ActionTypes.Update:
                    PrepareUpdate();
                    break;
                case ActionTypes.Delete:
                    PrepareDelete();
                    break;
                case ActionTypes.Upsert:
                    PrepareUpsert();
                    break;
                case ActionTypes.Merge:
                    PrepareMerge();
                    break;
                default:
                    // An Action value outside the five handled ones fails PreExecute here, before
                    // any result output maps are built.
                    throw new ArgumentOutOfRangeException();
            }

            // Runs after preparation and only warns; it never stops execution.
            WarnRuntimeTypeConversions();

            // If the error column cannot be found in the input buffer, the exception is ignored
            // and errorColumnIndex keeps its previous value.
            IDTSOutput100 outputFrr = ComponentMetaData.OutputCollection[0];
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            try
            {
                // Finds where the error description column of the first output sits in the input
                // buffer, matched by its lineage ID.
                errorColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, outputFrr.OutputColumnCollection[ComponentHelper.Consts.ErrorDescriptionColumn].LineageID);
            }
            catch (Exception) { }

            // These checks must follow the switch because the emit flags are assigned inside the
            // Prepare methods. Each map links an output column name to its buffer index.
            if (IsEmitInsertedRecords)
                _insertedColumnMap = MapNameToIndex(Res.DatabaseDestination.InsertedRecordsOutput);
            if (IsEmitUpdatedRecords)
                _updatedColumnMap = MapNameToIndex(Res.DatabaseDestination.UpdatedRecordsOutput);

            if (IsEmitDeletedRecords)
            {
                // For Merge, when row errors fail the component, the deleted-records map is keyed
                // with the Error_ prefix from MapNameToIndexEx. This is the same naming that
                // AddErrorColumns uses.
                if (Action == ActionTypes.Merge && input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                    _deletedColumnMap = MapNameToIndexEx(Res.DatabaseDestination.DeletedRecordsOutput);
                else
                    _deletedColumnMap = MapNameToIndex(Res.DatabaseDestination.DeletedRecordsOutput);
            }
            
        }

        /// <summary>
        /// Lists mapped column pairs whose SSIS types differ, so the provider converts them at run
        /// time, and raises one warning with the count and the list. It is skipped for single-row
        /// batches, when the database kind is unknown, and for connections that are neither OLE DB
        /// nor ODBC. Because &amp;&amp; binds tighter than ||, the last test reads as not OLE DB
        /// and not ODBC.
        /// </summary>
        void WarnRuntimeTypeConversions()
        {
            if (BatchSize == 1 || databaseRecognize == null || !databaseRecognize.IsOleDb && !databaseRecognize.IsOdbc)
                return;
            var input = ComponentMetaData.InputCollection[0];

            Dictionary<string, IDTSInputColumn100> sourceColumnsDic;
            Dictionary<string, IDTSExternalMetadataColumn100> destinationColumnsDic;
            // Mapping keys are destination column names and values are source column names, which
            // is how the two dictionaries are probed below.
            GetInputColumns(input, out sourceColumnsDic, out destinationColumnsDic);

            List<Dictionary<string, string>> listMappings = new List<Dictionary<string, string>>();
            // The mapping sets checked follow the statements the Action issues: insert columns,
            // update columns and match (where) columns.
            switch (Action)
            {
                case ActionTypes.Insert:
                    listMappings.Add(executionMappings.InsertMappingsUI);
                    break;
                case ActionTypes.Update:
                    listMappings.Add(executionMappings.UpdateMappingsUI);
                    listMappings.Add(executionMappings.WhereMappingsUI);
                    break;
                case ActionTypes.Delete:
                    listMappings.Add(executionMappings.WhereMappingsUI);
                    break;
                case ActionTypes.Upsert:
                case ActionTypes.Merge:
                    listMappings.Add(executionMappings.InsertMappingsUI);
                    listMappings.Add(executionMappings.UpdateMappingsUI);
                    listMappings.Add(executionMappings.WhereMappingsUI);
                    break;
            }

            // The ordinal sorted set removes duplicates, so a pair mapped for both insert and
            // update in an Upsert is listed once, and the list comes out in a stable order.
            SortedSet<string> sortedSet = new SortedSet<string>(StringComparer.Ordinal);
            foreach (Dictionary<string, string> mappingsUi in listMappings)
                foreach (KeyValuePair<string, string> pair in mappingsUi)
                {
                    IDTSInputColumn100 sourceColumn;
                    IDTSExternalMetadataColumn100 destinationColumn;
                    // A pair whose source or destination column is not found is skipped without a
                    // warning.
                    if (sourceColumnsDic.TryGetValue(pair.Value, out sourceColumn) &&
                        destinationColumnsDic.TryGetValue(pair.Key, out destinationColumn))
                    {
                        if (sourceColumn.DataType != destinationColumn.DataType)
                        {
                            if (databaseRecognize.IsOleDb)
                            {
                                short s = GetOleDbTypeCode(sourceColumn.DataType),
                                      d = GetOleDbTypeCode(destinationColumn.DataType);
                                // Under OLE DB, two SSIS types with the same OLE DB type code need
                                // no conversion, so the pair is skipped. Pairs whose code is
                                // IUnknown are always reported.
                                if (s != (short) OleDbType.IUnknown && s == d)
                                    continue;
                            }

                            sortedSet.Add(string.Format(CultureInfo.InvariantCulture, Res.DatabaseDestination.RuntimeTypeConversions_SourceTargetFormat, sourceColumn.Name, sourceColumn.DataType, destinationColumn.Name, destinationColumn.DataType));
                        }
                    }
                }

            if (sortedSet.Count == 0)
                return;
            string conversionList = string.Join(Environment.NewLine, sortedSet);
            // The warning names the provider family, the number of distinct pairs and the
            // newline-separated list.
            componentHelper.FireWarning(Res.DatabaseDestination.RuntimeTypeConversions_3P, databaseRecognize.IsOleDb ? Res.DatabaseDestination.OLEDB : Res.DatabaseDestination.ODBC, sortedSet.Count, conversionList);
        }

        /// <summary>
        /// Returns true without checking unless this is a batched OLE DB load. Otherwise it opens a
        /// schema-only TableDirect reader on Table and queries column metadata restricted to the
        /// schema and table parsed from Table. It returns false when GetColumnInfo rejects the
        /// mappings or when any step throws.
        /// </summary>
        private bool ValidateOleDbMappings(DatabaseDestinationMappings stagingMappings)
        {
            // OpenRowset is used only for OLE DB connection managers (not for ADO.NET and ODBC.)
            if (connection == null || databaseRecognize == null || !databaseRecognize.IsOleDb || BatchSize == 1)
                return true;

            bool bValidateOleDb = true;

            DataTable schemaTable = null;
            DbCommand cmd = null;
            DbDataReader rdr = null;
            try
            {
                // Setup the schema only
                cmd = connection.CreateCommand();
                cmd.CommandType = CommandType.TableDirect;
                cmd.CommandText = Table;
                rdr = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
                schemaTable = rdr.GetSchemaTable();

                // The restriction array follows the OLE DB Columns rowset order of catalog,
                // schema, table and column. For example "[dbo].[Orders]" gives schema dbo and
                // table Orders, with catalog and column left open.
                Match qualifiedTable = Regex.Match(Table, @"\[(.+)\]\.\[(.+)\]");
                object[] restrictions = new object[] { null, qualifiedTable.Groups[1].Value, qualifiedTable.Groups[2].Value, null };
                using (DataTable dt = (connection as OleDbConnection).GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions))
                {
                    // Without a DESCRIPTION column, the code page lookup goes through the open
                    // reader instead. If that lookup fails, it only warns and leaves the result
                    // unchanged.
                    if (!dt.Columns.Contains("DESCRIPTION"))
                    {
                        Dictionary<string, int> codePageDict;
                        if (!GetOleDbReader(cmd, rdr, out codePageDict))
                            componentHelper.FireWarning(Res.DatabaseDestination.CannotRetrieveCodePage);
                    }

                    // A failed column check clears the result, but the method still falls through
                    // to the cleanup in finally.
                    if (!GetColumnInfo(restrictions, stagingMappings))
                        bValidateOleDb = false;
                }
            }
            catch (Exception)
            {
                // Any exception, from the reader or from the schema query, is reported as a
                // failure to open Table and returns false; finally still disposes what was
                // created.
                bool pbCancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, new object[] { string.Format(Res.DatabaseDestination.OpenRowsetFailed_1P, Table) });
                return false;
            }
            finally
            {
                // The reader is disposed before the command that created it.
                if (rdr != null)
                    rdr.Dispose();
                if (cmd != null)
                    cmd.Dispose();
                if (schemaTable != null)
                    schemaTable.Dispose();
            }

            return bValidateOleDb;
        }

        /// <summary>
        /// Returns true without checking unless this is a batched ODBC load. Otherwise each mapped
        /// pair is checked by UtilsDB.ValidateOdbcConversion against Table, through the driver's
        /// connection handle and quote character.
        /// </summary>
        bool ValidateOdbcMappings(DatabaseDestinationMappings stagingMappings, IDTSInput100 input)
        {
            if (connection == null || databaseRecognize == null || !databaseRecognize.IsOdbc || BatchSize == 1)
                return true;

            bool bValidateOdbc = true;
            Dictionary<string, IDTSInputColumn100> sourceColumnsDic;
            Dictionary<string, IDTSExternalMetadataColumn100> destinationColumnsDic;
            GetInputColumns(input, out sourceColumnsDic, out destinationColumnsDic);

            OdbcConnection odbcConnection = (OdbcConnection)connection;
            IntPtr connectionHandle = OdbcBulkCopy.GetConnectionHandle(odbcConnection);
            string quoteChar = OdbcBulkCopy.GetQuoteChar(odbcConnection);

            // Insert mappings apply to Insert, Upsert and Merge. Update mappings apply to Update,
            // Upsert and Merge, and match mappings apply to every action except Insert.
            if (Action == ActionTypes.Insert || Action == ActionTypes.Upsert || Action == ActionTypes.Merge)
            {
                foreach (KeyValuePair<string, string> pair in stagingMappings.InsertMappingsUI)
                {
                    // The dictionary indexers throw KeyNotFoundException when a mapping names a
                    // column that is missing from the input or from the external metadata.
                    IDTSInputColumn100 sourceColumn = sourceColumnsDic[pair.Value];
                    IDTSExternalMetadataColumn100 destinationColumn = destinationColumnsDic[pair.Key];

                    // The call is the left operand of &&, so every pair is validated and reported
                    // even after an earlier failure. With three pairs where the second fails, all
                    // three run and the result ends false.
                    bValidateOdbc = UtilsDB.ValidateOdbcConversion(odbcConnection, connectionHandle, Table, Res.DatabaseDestination.InsertColumn, sourceColumn, destinationColumn, componentHelper, quoteChar, false) && bValidateOdbc;
                }
            }
            if (Action == ActionTypes.Update || Action == ActionTypes.Upsert || Action == ActionTypes.Merge)
            {
                foreach (KeyValuePair<string, string> pair in stagingMappings.UpdateMappingsUI)
                {
                    IDTSInputColumn100 sourceColumn = sourceColumnsDic[pair.Value];
                    IDTSExternalMetadataColumn100 destinationColumn = destinationColumnsDic[pair.Key];

                    bValidateOdbc = UtilsDB.ValidateOdbcConversion(odbcConnection, connectionHandle, Table, Res.DatabaseDestination.UpdateColumn, sourceColumn, destinationColumn, componentHelper, quoteChar, false) && bValidateOdbc;
                }
            }
            if (Action == ActionTypes.Update || Action == ActionTypes.Upsert || Action == ActionTypes.Merge || Action == ActionTypes.Delete)
            {
                foreach (KeyValuePair<string, string> pair in stagingMappings.WhereMappingsUI)
                {
                    IDTSInputColumn100 sourceColumn = sourceColumnsDic[pair.Value];
                    IDTSExternalMetadataColumn100 destinationColumn = destinationColumnsDic[pair.Key];

                    bValidateOdbc = UtilsDB.ValidateOdbcConversion(odbcConnection, connectionHandle, Table, Res.DatabaseDestination.MatchColumn, sourceColumn, destinationColumn, componentHelper, quoteChar, false) && bValidateOdbc;
                }
            }

            return bValidateOdbc;
        }

        /// <summary>
        /// Checks the Merge rules on the execution mappings. Every match column must also be an
        /// insert column fed from the same source, and no update column may also be a match column.
        /// Each broken rule fires one error listing its columns, and any broken rule makes the
        /// result false.
        /// </summary>
        bool ValidateMergeMappings(DatabaseDestinationMappings stagingMappings)
        {
            bool retVal = true;
            List<string> colsNotExecInsert = new List<string>();
            List<string> colsDiffInsert = new List<string>();
            foreach (var whereCol in stagingMappings.WhereMappingsExec)
                if (stagingMappings.InsertMappingsExec.Keys.Contains(whereCol.Key))
                {
                    // Example: match column Id fed from SrcId, with insert Id fed from SrcKey,
                    // lands in colsDiffInsert. A match column CustomerNo that is absent from the
                    // insert mappings lands in colsNotExecInsert.
                    if (stagingMappings.InsertMappingsExec[whereCol.Key] != whereCol.Value)
                        colsDiffInsert.Add(whereCol.Key);
                }
                else
                    colsNotExecInsert.Add(whereCol.Key);

            if (colsNotExecInsert.Count > 0)
            {
                bool cancel;
                var s = string.Join(Environment.NewLine, colsNotExecInsert);
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.DatabaseDestination.NotMappedInsertColsInMerge_1P, s) });
                retVal = false;
            }

            if (colsDiffInsert.Count > 0)
            {
                bool cancel;
                var s = string.Join(Environment.NewLine, colsDiffInsert);
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.DatabaseDestination.NotMappedSameInsertColsInMerge_1P, s) });
                retVal = false;
            }

            List<string> colsUpdateExec = new List<string>();
            // Update keys are compared with match keys, so an update mapping on a column that is
            // also matched on, such as Id, is reported.
            foreach (var updateCol in stagingMappings.UpdateMappingsExec)
                if (stagingMappings.WhereMappingsExec.Keys.Contains(updateCol.Key))
                    colsUpdateExec.Add(updateCol.Key);
            if (colsUpdateExec.Count > 0)
            {
                bool cancel;
                var s = string.Join(Environment.NewLine, colsUpdateExec);
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.DatabaseDestination.MappedUpdateColsInMerge_1P, s) });
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Makes the output collection agree with inputNames. An output missing by name is created,
        /// and every output whose name is not listed is removed.
        /// </summary>
        void UpdateOutputs(ArrayList inputNames)
        {
            // Update outputs
            IDTSOutputCollection100 outputCollection = ComponentMetaData.OutputCollection;

            foreach (string outputName in inputNames)
            {
                try
                {
                    // The catch treats a failed lookup by name as a missing output and adds one
                    // with that name.
                    IDTSOutput100 outputX = outputCollection[outputName];
                }
                catch
                {
                    // Add missing Output
                    IDTSOutput100 outputX = outputCollection.New();
                    outputX.Name = outputName;
                }
            }


            // Remove extra outputs
            for (int i = outputCollection.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards, so removing an output does not shift the positions that
                // are still to be visited.
                IDTSOutput100 outputX = outputCollection[i];
                if (!inputNames.Contains(outputX.Name))
                    outputCollection.RemoveObjectByID(outputX.ID);
            }
        }

        /// <summary>
        /// Returns the original columns, followed by a copy of each with an Error_ prefix and the
        /// same type, length, precision, scale, code page and description. For [Id, Name] the
        /// result is [Id, Name, Error_Id, Error_Name].
        /// </summary>
        RefreshColumn[] AddErrorColumns(RefreshColumn[] origMetadata)
        {
            ArrayList outputMetadata = new ArrayList(origMetadata);

            // Add error columns
            foreach (RefreshColumn column in origMetadata)
            {
                outputMetadata.Add(new RefreshColumn
                {
                    Name = "Error_" + column.Name,
                    CodePage = column.CodePage,
                    DataType = column.DataType,
                    Description = column.Description,
                    Length = column.Length,
                    Precision = column.Precision,
                    Scale = column.Scale
                });
            }

            return (RefreshColumn[])outputMetadata.ToArray(typeof(RefreshColumn));
        }

        /// <summary>
        /// Normalises each column with UtilsDB.AdjustRefreshColumn. For PostgreSQL over ODBC, it
        /// also reads the table's column structure and widens sizes so that no column is narrower
        /// than the database reports.
        /// </summary>
        RefreshColumn[] AdjustRefreshColumns(RefreshColumn[] origMetadata)
        {
            Dictionary<string, RefreshColumn> refs = null;
            if (databaseRecognize.Odbc.IsPostgre)
            {
                var colNames = origMetadata.Select(i => i.Name).ToList();
                refs = PostrgeDatabaseCommands.GetColumnsStructure(Connection, Table, colNames);
            }

            ArrayList outputMetadata = new ArrayList();
            foreach (var column in origMetadata)
            {
                RefreshColumn locals = UtilsDB.AdjustRefreshColumn(column);
                if (refs != null)
                {
                    // The lookup uses the adjusted name and throws if GetColumnsStructure returned
                    // no entry for it.
                    var ext = refs[locals.Name];
                    // Sizes take the larger value; for example, a local length of 10 and a
                    // database length of 50 give 50.
                    locals.Length = Math.Max(locals.Length, ext.Length);
                    locals.Precision = Math.Max(locals.Precision, ext.Precision);

                    // Scale is left as adjusted for timestamp and Unicode string columns; other
                    // types also take the larger scale.
                    if ((locals.DataType!= DataType.DT_DBTIMESTAMP && locals.DataType != DataType.DT_WSTR))
                        locals.Scale = Math.Max(locals.Scale, ext.Scale);

                    // Here ext.Name is compared with database type names, and Unicode string
                    // columns of these types get the fixed lengths 14, 17 and 1.
                    if (ext.Name == "PRECISION TIME WITH TIME ZONE" && locals.DataType == DataType.DT_WSTR)
                        locals.Length = 14;

                    if (ext.Name == "PRECISION TIME WITH LOCAL TIME ZONE" && locals.DataType == DataType.DT_WSTR)
                        locals.Length = 17;

                    if (ext.Name == "timestamp" && locals.DataType == DataType.DT_WSTR)
                        locals.Length = 1;

                }
                outputMetadata.Add(locals);
            }
            return (RefreshColumn[])outputMetadata.ToArray(typeof(RefreshColumn));
        }

        /// <summary>
        /// Builds the lookups used to read the input buffer. These are destination name to buffer
        /// index, input column name to buffer index, and destination names in input column order. A
        /// repeated name overwrites the earlier index.
        /// </summary>
        void MapInputColumns()
        {
            // Initialise buffer column mapping
            // Store buffer column index
            mapInputColumnIndex = new Dictionary<string, int>(); 

            // Store source column name.
            mapColumnNames = new Dictionary<string, int>();

            // Store input column name (to be used in mapping from destination).
            listInputColumn = new List<string>();

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            // The identity name map is built only for SQL Server over OLE DB, and the input column
            // map only for OLE DB. Elsewhere both keep their previous values.
            if (databaseRecognize.OleDb.IsSqlServer)
                _name4Identity = new Dictionary<string, string>();

            if (databaseRecognize.IsOleDb)
                DicNameInput = new Dictionary<string, IDTSInputColumn100>(); 

            for (int i = input.InputColumnCollection.Count, x = 0; x < i; x++)
            {
                IDTSInputColumn100 column = input.InputColumnCollection[x];
                IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
                int columnIndex = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
                
                // DB2 fix
                var key = externalColumn.Name;
                // For IBM i DB2, only the index key passes through ReplaceNotAllowedAt;
                // listInputColumn and DicNameInput keep the raw external name.
                if (databaseRecognize.OleDb.IsIBMiDB2)
                    key = DatabaseCommands.ReplaceNotAllowedAt(key);
                
                mapInputColumnIndex[key] = columnIndex;
                mapColumnNames[column.Name] = columnIndex;
                
                listInputColumn.Add(externalColumn.Name);

                if (databaseRecognize.OleDb.IsSqlServer)
                {
                    // Both the raw external name and its GetExtColumnName form map to the latter,
                    // so a lookup by either spelling returns the same name.
                    var name4identity = DatabaseDestinationMappings.GetExtColumnName(externalColumn.Name);
                    _name4Identity[externalColumn.Name] = name4identity;
                    _name4Identity[name4identity] = name4identity;
                }

                if (databaseRecognize.IsOleDb)
                    DicNameInput[externalColumn.Name] = column;
            }
        }

        /// <summary>
        /// Column types are loaded only for SQL Server over OLE DB; for other databases
        /// _columnTypes is left untouched.
        /// </summary>
        void LoadColumnTypes()
        {
            if (databaseRecognize.OleDb.IsSqlServer)
            {
                _columnTypes = SqlServerCommands.GetColumnTypes(connection, Table);
            }
        }

        /// <summary>
        /// Runs for Sybase whether it is reached through ODBC, OLE DB or ADO.NET. The command is
        /// executed at once on the connection and then disposed.
        /// </summary>
        void SetupQuotedIdentifier()
        {
            if (databaseRecognize.Odbc.IsSybase || databaseRecognize.OleDb.IsSybase || databaseRecognize.AdoNet.IsSybase)
            {
                // Setup SET QUOTED_IDENTIFIER ON (if table need it)
                using (var cmd = AseCommands.SetupSetQuotedIdentifierOnCommand(this))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Maps each column name of the named output to its position in that output's buffer,
        /// resolved through componentHelper.
        /// </summary>
        Hashtable MapNameToIndex(string outputName)
        {
            Hashtable bufferColumIndexMap = new Hashtable();
            IDTSOutput100 output = ComponentMetaData.OutputCollection[outputName];
            for (int i = output.OutputColumnCollection.Count, j = 0; j < i; j++)
            {
                IDTSOutputColumn100 column = output.OutputColumnCollection[j];
                bufferColumIndexMap[column.Name] = componentHelper.GetColumnBufferIndex(output.Buffer, output, column.Name);
            }
            return bufferColumIndexMap;
        }
        
        /// <summary>
        /// Uses the same buffer positions as MapNameToIndex, but each key carries an Error_ prefix;
        /// column Id is stored under Error_Id with Id's index.
        /// </summary>
        Hashtable MapNameToIndexEx(string outputName)
        {
            Hashtable bufferColumIndexMap = new Hashtable();
            IDTSOutput100 output = ComponentMetaData.OutputCollection[outputName];
            for (int i = output.OutputColumnCollection.Count, j = 0; j < i; j++)
            {
                IDTSOutputColumn100 column = output.OutputColumnCollection[j];
                var name = "Error_" + column.Name;
                bufferColumIndexMap[name] = componentHelper.GetColumnBufferIndex(output.Buffer, output, column.Name);
            }
            return bufferColumIndexMap;
        }

        /// <summary>
        /// Identity insert is turned on before any command is built. With BatchSize 1, a single-row
        /// statement is used, and its results variant is chosen when the inserted-records output is
        /// attached; otherwise rows are bulk loaded.
        /// </summary>
        void PrepareInsert()
        {
            IsEmitInsertedRecords = IsAttachedOutput(Res.DatabaseDestination.InsertedRecordsOutput);
            
            // Turn on identity insert.
            if (IdentityInsert) 
                TurnOnIdentityInsert(Table, null);

            if (BatchSize == 1)
            {
                if (IsEmitInsertedRecords)
                    SetupInsertResultsCommand();
                else
                    SetupInsertCommand();
            }
            else
            {
                // A temp table is created when inserted rows must be emitted or the ODBC target is
                // Teradata. When emitting, the bulk writer fills tempTable without identity insert
                // or fast load options; otherwise it loads Table directly with both.
                if (IsEmitInsertedRecords || this.databaseRecognize.Odbc.IsTeradata)
                    CreateTempTable();

                // Load staging table using fast (bulk) load.
                if (IsEmitInsertedRecords)
                    SetupBulkWriter(tempTable, false, string.Empty, true, KeepNulls);
                else
                    SetupBulkWriter(Table, IdentityInsert, FastLoadOptions, false, KeepNulls);

                // With BatchRedirect, insert commands are also prepared alongside the bulk writer.
                if (databaseRecognize.BatchRedirect)
                    SetupInsertCommands();
            }
        }

        /// <summary>
        /// Single-row mode builds the update statement and then enables identity update when
        /// IdentityInsert is set. Batch mode always stages rows in a temp table first.
        /// </summary>
        void PrepareUpdate()
        {
            IsEmitUpdatedRecords = IsAttachedOutput(Res.DatabaseDestination.UpdatedRecordsOutput);

            if (BatchSize == 1)
            {
                if (IsEmitUpdatedRecords)
                    SetupUpdateResultsCommand();
                else
                    SetupUpdateCommand();

                if (IdentityInsert) 
                    TurnOnIdentityUpdate(Table);
            }
            else
            {
                CreateTempTable();

                SetupBulkWriter(tempTable, false, string.Empty, true, KeepNulls);

                if (databaseRecognize.BatchRedirect)
                    SetupUpdateCommands();
            }
        }

        /// <summary>
        /// Follows the same split as PrepareUpdate but without the identity step; batch mode bulk
        /// loads rows into the temp table.
        /// </summary>
        void PrepareDelete()
        {
            IsEmitDeletedRecords = IsAttachedOutput(Res.DatabaseDestination.DeletedRecordsOutput);

            if (BatchSize == 1)
            {
                if (IsEmitDeletedRecords)
                    SetupDeleteResultsCommand();
                else
                    SetupDeleteCommand();
            }
            else
            {
                CreateTempTable();

                SetupBulkWriter(tempTable, false, string.Empty, true, KeepNulls);

                if (databaseRecognize.BatchRedirect)
                    SetupDeleteCommands();
            }
        }

        /// <summary>
        /// Single-row mode first drops the execution table, then builds both an insert and an
        /// update statement, each in its results form when that output is attached. It then enables
        /// identity insert and update together.
        /// </summary>
        private void PrepareUpsert()
        {
            IsEmitInsertedRecords = IsAttachedOutput(Res.DatabaseDestination.InsertedRecordsOutput);
            IsEmitUpdatedRecords = IsAttachedOutput(Res.DatabaseDestination.UpdatedRecordsOutput);

            if (BatchSize == 1)
            {
                DropExecTable();

                if (IsEmitInsertedRecords)
                    SetupInsertResultsCommand();
                else
                    SetupInsertCommand();

                if (IsEmitUpdatedRecords)
                    SetupUpdateResultsCommand();
                else
                    SetupUpdateCommand();

                if (IdentityInsert)
                {
                    TurnOnIdentityInsert(Table, null);
                    TurnOnIdentityUpdate(Table);
                }
            }
            else
            {
                CreateTempTable();

                SetupBulkWriter(tempTable, false, string.Empty, true, KeepNulls);

                // Batch mode stages rows in a temp table; with BatchRedirect,
                // InitsResourceCommands sets up its additional commands.
                if (databaseRecognize.BatchRedirect)
                    InitsResourceCommands();
            }
        }

        /// <summary>
        /// Merge ignores BatchSize and always stages rows in a temp table. With BatchRedirect, a
        /// results temp table is created before the bulk writer, and the Merge commands are set up
        /// after it.
        /// </summary>
        private void PrepareMerge()
        {
            IsEmitInsertedRecords = IsAttachedOutput(Res.DatabaseDestination.InsertedRecordsOutput);
            IsEmitUpdatedRecords = IsAttachedOutput(Res.DatabaseDestination.UpdatedRecordsOutput);
            IsEmitDeletedRecords = IsAttachedOutput(Res.DatabaseDestination.DeletedRecordsOutput);

            CreateTempTable();

            if (databaseRecognize.BatchRedirect)
                CreateResultsTempTable();

            SetupBulkWriter(tempTable, false, string.Empty, true, KeepNulls);

            if (databaseRecognize.BatchRedirect)
                InitdResourceCommands();
        }

        public bool IsAttachedOutput(string outputName)
        {
            return IsAttachedOutput(outputName, databaseRecognize);
        }

        /// <summary>
        /// True only when the component has more than one output, the connection supports result
        /// outputs, and the named output is attached downstream. With a single output it returns
        /// false without reading the name.
        /// </summary>
        public bool IsAttachedOutput(string outputName, DatabaseRecognize databaseRecognize)
        {
            // Need extra output - meaning more than 1, and only for supported connections.
            if (ComponentMetaData.OutputCollection.Count > 1 && databaseRecognize.IsResultComponent)
            {
                // IsAttached
                if (ComponentMetaData.OutputCollection[outputName].IsAttached)
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Cleanup sits in finally, so it runs even when CompleteExecution throws. Identity insert
        /// is switched off and temp tables are dropped while the connection is still open, because
        /// the connection is closed at the end.
        /// </summary>
        public override void PostExecute()
        {
            try
            {
                base.PostExecute();
                CompleteExecution();
            }
            finally
            {
                if (IdentityInsert)
                    TurnOffIdentityInsert(Table);

                if (string.IsNullOrWhiteSpace(tempTable) == false)
                    TableDrop(tempTable);
                if (string.IsNullOrWhiteSpace(tempTableToDelete) == false)
                    TableDrop(tempTableToDelete);

                // Drop the deferred table if it is necessary.
                if (string.IsNullOrWhiteSpace(oracleObjectName) == false)
                {
                    // The Oracle object is dropped by two commands, built first with the flag set
                    // to true and then to false.
                    using (var cmd = OracleCommands.SetupDropObjectCommand(this, oracleObjectName, true))
                        cmd.ExecuteNonQuery();

                    using (var cmd = OracleCommands.SetupDropObjectCommand(this, oracleObjectName, false))
                        cmd.ExecuteNonQuery();
                }

                // Dispose all DbCommands
                foreach (var command in new DbCommand[] { insertCommand, updateCommand, deleteCommand, _selectTableCommand, _fastLoadCommand,
                    oleDbInsertCommand, oleDbUpdateCommand, oleDbDeleteCommand, oleDbSelectCommand, oleDbClearTempCommand, oleDbMergeUpdateCommand,
                    oleDbMergeDeleteCommand, oleDbAuxCommand2, oleDbAuxCommand3, odbcInsertCommand, odbcUpdateCommand, odbcDeleteCommand,
                    odbcSelectCommand, odbcClearTempCommand, odbcMergeUpdateCommand, odbcMergeDeleteCommand, odbcAuxCommand5, sqlInsertCommand,
                    sqlUpdateCommand, sqlDeleteCommand, sqlSelectCommand, oracleInsertCommand, oracleUpdateCommand, oracleDeleteCommand,
                    oracleSelectCommand, mySqlInsertCommand, mySqlUpdateCommand, mySqlDeleteCommand, mySqlSelectCommand, db2InsertCommand,
                    db2UpdateCommand, db2DeleteCommand, db2SelectCommand, ifxInsertCommand, ifxUpdateCommand, ifxDeleteCommand, ifxSelectCommand,
                    aseInsertCommand, aseUpdateCommand, aseDeleteCommand, aseSelectCommand, teradataInsertCommand, teradataUpdateCommand,
                    teradataDeleteCommand, teradataSelectCommand, pgInsertCommand, pgUpdateCommand, pgDeleteCommand, pgSelectCommand,
                    clearBulkResultsCommand, clearTempCommand, _deleteResultUpdateTableCommand, _dropSecondTempTableCommand, mergeUpdateCommand,
                    mergeDeleteCommand, _fillTempUpdateCommand, _tempInsertCommand, _mergeResultCommand, _beforeScriptCommands, _afterScriptCommands })
                    if (command != null)
                        command.Dispose();
                // Batch command lists are disposed item by item, and a null list is skipped.
                foreach (var commands in new List<DbCommand>[] { batchCommands, odbcBatchCommands })
                    if (commands != null)
                        foreach (var c in commands)
                            c.Dispose();

                PostrgeDatabaseCommands.DisposeSecondConnection();

                // Closed and disposed last, after every command that used it.
                connection.Close();
                connection.Dispose();

                // clear to detect incorrect component usage
                mapInputColumnIndex = null;
                mapColumnNames = null;
                listInputColumn = null;
                executionMappings = null;
                DicNameInput = null;
            }
        }
    }
}
