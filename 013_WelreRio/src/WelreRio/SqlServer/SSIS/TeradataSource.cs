/*
 * Reads rows from a Teradata database into an SSIS data flow, acting as a source adapter with no
 * inputs and one output. At design time it builds its output columns from the schema of a SELECT
 * run over an ODBC connection. It also lists tables for the table picker from a connection. At run
 * time, AcquireConnections stores the ODBC connection, PreExecute uses its settings to configure a
 * COM export object and register the mapped columns, PrimeOutput pulls binary rows from that
 * object into the pipeline buffer, and PostExecute finishes and releases it. The export SELECT's
 * column list and the export object's column list come from the same walk over output columns, so
 * each row's bytes line up with _columns.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Data.Odbc;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using WelreRio.SqlServer.SSIS.Attributes;
    using CZSSISPlus;

    /// <summary>
    /// Source adapter for the data flow; the designer sees it through the DtsPipelineComponent
    /// attribute below, and it also supplies table names to the table editor through
    /// ITableNamesProvider.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponent(IconResource = "Teradata.Source.Icon.ico", ComponentType = ComponentType.SourceAdapter, 
        LocalizationType = typeof(TeradataSource))]
    [DataFlowDynamic]
    public class TeradataSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Key of the cached table list: the connection manager ID that _tables was read for;
        /// GetTables compares against it to decide whether to reread the schema.
        /// </summary>
        private string _tablesHash = string.Empty;
        /// <summary>
        /// Cached table names from the last successful GetTables call, returned as-is while the
        /// connection manager ID is unchanged.
        /// </summary>
        private List<string> _tables;
        private ComponentHelper _helper;
        /// <summary>
        /// ODBC connection stored by AcquireConnections and disposed by ReleaseConnections;
        /// ReinitializeMetaData and GetTdCopy read it, so it must be set before either runs.
        /// </summary>
        private OdbcConnection _connection;
        /// <summary>
        /// COM export object that lives from PreExecute to PostExecute; PrimeOutput pulls raw rows
        /// from it.
        /// </summary>
        private TdBulkCopy100 _copy;
        /// <summary>
        /// Mapped columns in the order they were registered with _copy, which is also the order
        /// their values appear in each row.
        /// </summary>
        private TdUtils.ColumnData[] _columns;
        /// <summary>
        /// Number of leading null-flag bytes in each row (one bit per column), not the number of
        /// columns.
        /// </summary>
        private int _columnCount;

        /// <summary>
        /// Values stored in the InputType custom property; they choose between exporting a whole
        /// table and running a user statement.
        /// </summary>
        internal enum InputTypes
        {
            Table,
            Statement
        }

        internal static class Consts
        {
            /// <summary>
            /// Names of the custom properties, used both to create them in
            /// ProvideComponentProperties and to read them back through _helper.
            /// </summary>
            public const string DbConnection = "IDbConnection";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string InputTypeIcon = "InputTypeIcon";
            public const string InputType = "InputType";
            public const string Table = "Table";
            public const string Statement = "Statement";
            public const string BlockSize = "BlockSize";
            public const string DataEncryption = "DataEncryption";
            public const string MinSessions = "MinSessions";
            public const string MaxSessions = "MaxSessions";
            public const string TraceFile = "TraceFile";
            public const string TenacityHours = "TenacityHours";
            public const string TenacitySleep = "TenacitySleep";
            /// <summary>
            /// Kept on each external metadata column by ReinitializeMetaData and read back in
            /// PreExecute as the byte size sent to the export object.
            /// </summary>
            public const string ColumnSize = "ColumnSize";
        }

        public TeradataSource()
        {
            // The helper is bound to this instance so it can read and write this component's
            // metadata and properties.
            this._helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            // A component that has not yet run ProvideComponentProperties has no custom
            // properties, so there is nothing to refresh.
            if (this.ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // Refreshes the property settings on load: the icon path, the enum converter for
                // InputType and the designer editors for Table and Statement.
                _helper.SetComponentObjectReference();

                _helper.GetProperty(Consts.InputTypeIcon).Value = GetInputTypeIcon();
                _helper.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;

                _helper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();
                _helper.GetProperty(Consts.Statement).UITypeEditor = Utils.GetTextEditor();
            }
            catch (ApplicationException e)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { e.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the single output in one call: reads rows from _copy until it returns an empty
        /// array, then marks end of rowset. Each row begins with _columnCount bytes of null flags,
        /// followed by the column values in _columns order.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Only one buffer is used because the component has exactly one output.
                var bufferObj = buffers[0];

                var columnsLength = _columns.Length;

                while (true)
                {
                    // Get next row.
                    var row = _copy.GetRow();

                    // No more data.
                    if (row.Length == 0)
                        break;

                    // Counts the row for the SSIS progress and row-count reporting before it is
                    // added.
                    IncrementRowsRead(1);

                    bufferObj.AddRow();

                    // Create binary reader for the column data following the null flags.
                    var nullsFile = new BinaryReader(new MemoryStream(row, _columnCount, row.Length - _columnCount));

                    // Every column has to advance the reader, null or not; skipping one would
                    // shift every later value in the row.
                    for (var c = 0; c < columnsLength; c++)
                    {
                        // Get column.
                        var column = _columns[c];

                        // If column is null - set buffer value to null.
                        if (GetNullFlag(row, c))
                        {
                            // Uses the buffer index found in PreExecute from the lineage ID, not
                            // the loop position.
                            bufferObj.SetNull(column.Index);

                            // Advance reader for non-fixed types.
                            switch (column.Type)
                            {
                                case DataType.DT_BYTES:
                                case DataType.DT_STR:
                                case DataType.DT_WSTR:
                                case DataType.DT_IMAGE:
                                case DataType.DT_TEXT:
                                case DataType.DT_NTEXT:
                                    // A null variable-length value is skipped by reading its
                                    // 2-byte length only, so the code expects no data bytes after
                                    // that prefix.
                                    nullsFile.ReadBytes(2);
                                    break;
                                default:
                                    // A null fixed-size value still takes its full Size bytes in
                                    // the row.
                                    nullsFile.ReadBytes(column.Size);
                                    break;
                            }
                        }
                        else
                        {
                            // Read buffer column value and assign it to the buffer.
                            bufferObj[column.Index] = GetData(column, nullsFile);
                        }
                    }
                }

                // Notify end of rowset.
                bufferObj.SetEndOfRowset();
            }
            catch (Exception e)
            {
                var cancel = false;

                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(e) }); // DTS_E_INDUCEDTRANSFORMFAILUREONERROR
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, new object[] { ComponentMetaData.IdentificationString });

                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        /// <summary>
        /// Builds the export object and the list of columns to decode. It needs _connection from
        /// AcquireConnections, and its column walk must match the one in
        /// GetSelectStatementForDesigner(false) so that the SELECT and the registered columns stay
        /// in the same order.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            // Initialize TdBulkCopy.
            _copy = GetTdCopy();

            // Get columns
            var columns = new ArrayList();

            // The loop count c is read once before the loop.
            for (int c = output.OutputColumnCollection.Count, i = 0; i < c; i++)
            {
                IDTSOutputColumn100 column = output.OutputColumnCollection[i];

                // Output columns with no external metadata are not requested from the engine. They
                // receive no value.
                if (0 == column.ExternalMetadataColumnID)
                    continue;

                // Type, size, precision and scale come from the external metadata column, so
                // decoding follows the source's type even if the output column's type was changed.
                IDTSExternalMetadataColumn100 meta = output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

                var columndata = new TdUtils.ColumnData();

                columndata.Name = meta.Name;
                columndata.Index = BufferManager.FindColumnByLineageID(output.Buffer, column.LineageID);
                columndata.Type = meta.DataType;
                // The size read here is the ColumnSize property written by ReinitializeMetaData;
                // the cast expects it to be stored as an int.
                columndata.Size = (int)meta.CustomPropertyCollection[Consts.ColumnSize].Value;
                columndata.Precision = meta.Precision;
                columndata.Scale = meta.Scale;

                columns.Add(columndata);

                // Columns are registered one by one in output order; that order sets where each
                // value sits in the rows that GetRow returns.
                _copy.AddColumn(columndata.Name, TdUtils.GetTdColumnType(meta.DataType), (uint)columndata.Size, (uint)columndata.Precision,
                    (uint)columndata.Scale);
            }

            // Initialize copy
            _copy.Init();

            _columns = (TdUtils.ColumnData[])columns.ToArray(typeof(TdUtils.ColumnData));

            // Rounds up to whole bytes: 8 columns give 1 flag byte, 9 give 2, and 0 give 0.
            _columnCount = (_columns.Length + 8 - 1) / 8;
        }

        /// <summary>
        /// Finishes the export and releases the COM object so that a later PreExecute starts fresh;
        /// the null check makes it harmless when PreExecute failed before _copy was set.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            if (null != _copy)
            {
                _copy.Done();

                Marshal.ReleaseComObject(_copy);
                _copy = null;
            }

            _columns = null;
            _columnCount = 0;
        }

        /// <summary>
        /// Stores the ODBC connection named by Res.Common.ConnectionName; calling it again while a
        /// connection is held fails with an acquire-connections error.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (null != _connection)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470 /*DTS_E_ACQUIRECONNECTIONSFAILED*/, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }
            else
            {
                IDTSRuntimeConnection100 connectionObj;

                // Get connection.
                try
                {
                    // The indexer throws when no runtime connection of that name exists; that is
                    // reported as a not-found error.
                    connectionObj = ComponentMetaData.RuntimeConnectionCollection[Res.Common.ConnectionName];
                }
                catch (Exception)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071611878 /*DTS_E_RUNTIMECONNECTIONNOTFOUND*/, out cancel, new object[] { Res.Common.ConnectionName });
                    throw new PipelineComponentHResultException(-1071611878);
                }

                IDTSConnectionManager100 connectionManager = connectionObj.ConnectionManager;

                if (null == connectionManager)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071611877 /*DTS_E_RUNTIMECONNECTIONUNDEFINED*/, out cancel, new object[] { connectionObj.ConnectionManagerID });
                    throw new PipelineComponentHResultException(-1071611877);
                }

                ConnectionManager connection = Utils.GetConnectionManager(connectionManager);

                // Any connection that is not an OdbcConnection becomes null here and is rejected
                // as an incompatible connection manager.
                _connection = Utils.GetConnection(connection) as OdbcConnection;

                if (null == _connection)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1071611874 /*DTS_E_INCOMPATIBLECONNECTIONMANAGERS*/, out cancel,
                        new object[] { Res.Common.ConnectionName, Res.TdSource.ConnectionDescription, connection.CreationName });
                    throw new PipelineComponentHResultException(-1071611874);
                }
            }
        }

        /// <summary>
        /// Disposes and clears the connection so that AcquireConnections can run again.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (null != _connection)
            {
                _connection.Dispose();
                _connection = null;
            }
        }

        /// <summary>
        /// Called by SSIS to check the validity of the component.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            // Validate license
            _helper.VerifyLicensed();

            // Checks run in order: license, base validation, shape (no inputs, one output), then
            // the table or statement property, then whether external columns exist.
            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (0 != ComponentMetaData.InputCollection.Count)
                return DTSValidationStatus.VS_ISCORRUPT;

            if (1 != ComponentMetaData.OutputCollection.Count)
                return DTSValidationStatus.VS_ISCORRUPT;

            // With external metadata validation off, the table, statement and column checks are
            // skipped.
            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;

            switch (this.InputType)
            {
                case InputTypes.Table:
                    // Check for table specified.
                    if (string.IsNullOrEmpty(Table))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540 /*DTS_E_INDUCEDTRANSFORMFAILUREONERROR*/, out cancel, new object[] { Res.TdSource.TableNotSpecified });
                        return DTSValidationStatus.VS_ISBROKEN;
                    }
                    break;
                case InputTypes.Statement:
                    // Check for statement specified.
                    if (string.IsNullOrEmpty(Statement))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540 /*DTS_E_INDUCEDTRANSFORMFAILUREONERROR*/, out cancel, new object[] { Res.TdSource.StatementNotSpecified });
                        return DTSValidationStatus.VS_ISBROKEN;
                    }
                    break;
            }

            // A valid table or statement with no external columns asks for new metadata, which
            // leads the designer to call ReinitializeMetaData.
            if (0 == ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            return status;
        }

        /// <summary>
        /// Creates the full set of custom properties with their defaults, the runtime connection
        /// slot and the single output. Because everything is removed first, calling it again
        /// rebuilds the component rather than adding duplicates.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Remove any existing properties, in case of being called to re-initialize element.
            RemoveAllInputsOutputsAndCustomProperties();

            // Makes Validate check the table or statement and the external columns.
            this.ComponentMetaData.ValidateExternalMetadata = true;

            _helper.SetDescriptionAndContactInfo(Res.TdSource.Description);
            _helper.SetRuntimeConnection(Res.Common.ConnectionName, Res.TdSource.ConnectionDescription);
            _helper.SetComponentObjectReference();

            this.ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.InputTypeIcon, GetInputTypeIcon());
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.InputType, Res.TdSource.InputTypeDescription, InputTypes.Table).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;

            // Table and Statement use CPET_NOTIFY so they can be set by expressions.
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.Table, Res.TdSource.TableDescription, string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.Statement, Res.TdSource.StatementDescription, string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

            // Default block size in bytes for the export object; the value is passed on unchanged
            // in GetTdCopy.
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.BlockSize, Res.TdSource.BlockSizeDescription, 64330);

            this.ComponentMetaData.CustomPropertyCollection.New(Consts.DataEncryption, Res.TdSource.DataEncryptionDescription, false);
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.MinSessions, Res.TdSource.MinSessionsDescription, 1);
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.MaxSessions, Res.TdSource.MaxSessionsDescription, 4);
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.TraceFile, Res.TdSource.TraceFileDescription, string.Empty).UITypeEditor = Utils.GetFileEditor();
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.TenacityHours, Res.TdSource.TenacityHoursDescription, 4);
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.TenacitySleep, Res.TdSource.TenacitySleepDescription, 6);

            // Add single output.
            this.ComponentMetaData.OutputCollection.New();

            this.ComponentMetaData.OutputCollection[0].Name = Res.TdSource.OutputName;
            // External metadata columns are turned on so that ReinitializeMetaData can record
            // source types and sizes separately from the output columns.
            this.ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
        }

        /// <summary>
        /// Rebuilds the output columns from the source schema. It runs the SELECT * form of the
        /// query with SchemaOnly, maps each schema row to an SSIS type, and stores the source
        /// column size as a ColumnSize property for PreExecute.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Metadata can only be read after AcquireConnections has set _connection.
            if (null == _connection)
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);

            OdbcCommand cmd = _connection.CreateCommand();
            cmd.CommandType = CommandType.Text;

            // true gives SELECT * for a table, so every source column is discovered and not just
            // the ones already mapped.
            cmd.CommandText = GetSelectStatementForDesigner(true);

            DataTable schemaTable = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();

            cmd.Dispose();

            ArrayList newColumns = new ArrayList();

            try
            {
                for (int c = schemaTable.Rows.Count, i = 0; i < c; ++i)
                {
                    DataRow row = schemaTable.Rows[i];

                    string colName = (string)row[SchemaTableColumn.ColumnName];
                    // The ODBC schema size is kept separately from the SSIS length because
                    // FixColumnSize may change it for the export object's layout.
                    int colSize = (int)row[SchemaTableColumn.ColumnSize];

                    var newcol = new RefreshColumn();
                    newcol.Name = colName;

                    Utils.GetDtsTypeFromDataRow(row, out newcol.DataType, out newcol.Length, out newcol.Precision, out newcol.Scale, out newcol.CodePage);

                    // Fix size for types.
                    TdUtils.FixColumnSize(newcol.Precision, ref newcol.DataType, ref colSize);

                    // Add column properties.
                    newcol.Properties = new[] { new PropertyDefinition { Name = Consts.ColumnSize, Value = colSize } };

                    newColumns.Add(newcol);
                }
            }
            finally
            {
                // The schema table is disposed even if a row fails to map; the columns are
                // refreshed only if every row mapped.
                schemaTable.Dispose();
            }

            // Passes the collected columns to _helper, which updates the output from them.
            _helper.RefreshOutputColumns(newColumns, false);
        }

        /// <summary>
        /// Lists base tables for the table editor as quoted names. The result is cached per
        /// connection manager ID of this component's first runtime connection, so a second call
        /// with the same ID returns the cached list without querying the server.
        /// </summary>
        string[] ITableNamesProvider.GetTables(ConnectionManager connection)
        {
            var currentHash = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            if (currentHash == _tablesHash)
                return _tables.ToArray();

            var result = new List<string>();

            // The list is read through the connection built from the given manager, which is
            // disposed at the end; it is separate from _connection.
            var newConnection = Utils.GetConnection(connection) as OdbcConnection;

            if (newConnection == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611874 /*DTS_E_INCOMPATIBLECONNECTIONMANAGERS*/, out cancel,
                    new object[] { Res.Common.ConnectionName, Res.TdSource.ConnectionDescription, connection.CreationName });
                throw new PipelineComponentHResultException(-1071611874);
            }

            try
            {
                // The quote character comes from the driver, so names with spaces or reserved
                // words stay valid in the generated SELECT.
                var chrq = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(newConnection);

                foreach (DataRow dr in newConnection.GetSchema("Tables").Rows)
                {
                    // Columns 1, 2 and 3 of the ODBC Tables schema are schema, name and type;
                    // views and other object types are skipped.
                    if (((string)dr[3]).ToUpper() != "TABLE")
                        continue;

                    // Each entry is returned as a quoted table name, not a SELECT statement.
                    var t = $"{chrq}{(string)dr[2]}{chrq}";

                    var sch = dr[1].ToString();
                    // When a schema name is present, the name is qualified in the form
                    // "DB"."T".
                    if (!string.IsNullOrEmpty(sch))
                        t = $"{chrq}{sch}{chrq}.{t}";

                    result.Add(t);
                }

                // The cache is updated only after the whole list has been read, so a failed read
                // leaves the previous cache in place.
                _tables = result;
                _tablesHash = currentHash;
            }
            finally
            {
                newConnection.Dispose();
            }

            return result.ToArray();
        }

        /// <summary>
        /// Inputs and outputs cannot be added or removed, which keeps the shape that Validate
        /// requires: no inputs and exactly one output.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;

            ErrorSupport.FireError(-1071611890 /*DTS_E_CANTINSERTINPUT*/, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;

            ErrorSupport.FireError(-1071611888 /*DTS_E_CANTDELETEINPUT*/, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;

            ErrorSupport.FireError(-1071611889 /*DTS_E_CANTINSERTOUTPUT*/, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;

            ErrorSupport.FireError(-1071611887 /*DTS_E_CANTDELETEOUTPUT*/, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            // The requested name goes through _helper before the column is inserted.
            return base.InsertOutputColumnAt(outputID, outputColumnIndex, _helper.GetOutputColumnName(outputID, name), description);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            // Applies the type the user picks to the output column directly; PrimeOutput still
            // decodes by the external metadata type recorded in PreExecute.
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Hidden from property grids; gives the component description to the designer.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription => Res.TdSource.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.TdSource.DisplayName;

        /// <summary>
        /// Get whether table or statement has been specified for export.
        /// </summary>
        internal InputTypes InputType => (InputTypes)_helper.GetProperty(Consts.InputType).Value;

        /// <summary>
        /// Get the name of the table to export.
        /// </summary>
        internal string Table => _helper.GetPropertyAsString(Consts.Table, string.Empty);

        /// <summary>
        /// Get the statement to export.
        /// </summary>
        internal string Statement => _helper.GetPropertyAsString(Consts.Statement, string.Empty);

        /// <summary>
        /// Get the maximum network packet size.
        /// Specifies the suggested block size, in bytes, for a PREPARE + USING SQL request. 
        /// To submit a larger PREPARE + USING SQL request, the cursor uses block size for subsequent inserts. 
        /// The Teradata Database server may return an overriding block size. 
        /// To allow for complete error message text, specify a block size equal to 
        /// the PROTOCOL MAXIMUM PARCEL + QUERY BAND WIDTH + USING REQUEST WIDTH + USER ID OVERHEAD (response size) - 30 for AMP blocks. 
        /// The maximum block size is 65520 - 30 = 65490 bytes.
        /// </summary>
        internal int BlockSize => (int)_helper.GetProperty(Consts.BlockSize).Value;

        /// <summary>
        /// Get data encryption flag.
        /// If the UseDataEncryption attribute is a non-zero value, the session uses a 64-bit encryption key 
        /// to encrypt SQL request/response parcels. 
        /// Setting to a non-zero value may degrade performance.
        /// </summary>
        internal bool DataEncryption => (bool)_helper.GetProperty(Consts.DataEncryption).Value;

        /// <summary>
        /// Get minimum number of sessions to logon. Specifies the minimum number of sessions to log on.
        /// </summary>
        internal int MinSessions => (int)_helper.GetProperty(Consts.MinSessions).Value;

        /// <summary>
        /// Get maximum number of sessions to logon. Specifies the maximum number of sessions to log on.
        /// </summary>
        internal int MaxSessions => (int)_helper.GetProperty(Consts.MaxSessions).Value;

        /// <summary>
        /// Get the file name to log trace information.
        /// Specifies an optional trace file to save traced information.
        /// </summary>
        internal string TraceFile => _helper.GetPropertyAsString(Consts.TraceFile, string.Empty);

        /// <summary>
        /// Get connection tenacity in hours.
        /// </summary>
        internal int TenacityHours => (int)_helper.GetProperty(Consts.TenacityHours).Value;

        /// <summary>
        /// Get connection sleep in minutes.
        /// </summary>
        internal int TenacitySleep => (int)_helper.GetProperty(Consts.TenacitySleep).Value;

        /// <summary>
        /// Resource name stored in the hidden InputTypeIcon property; Initialize rewrites it on
        /// every load.
        /// </summary>
        private string GetInputTypeIcon()
        {
            return "WelreRio.SqlServer.SSIS.Teradata.Source.IconInput.ico";
        }

        /// <summary>
        /// Builds and configures a new COM export object from _connection and the custom
        /// properties. Optional logon settings are copied only when the connection string has them,
        /// so the object keeps its own values otherwise. On any failure the object is released
        /// before the exception is rethrown, so the caller never holds a half-configured object.
        /// </summary>
        private TdBulkCopy100 GetTdCopy()
        {
            var copy = (TdBulkCopy100) new TdBulkCopy100Class();

            try
            {
                var om = Utils.GetProperty(_connection, "OleDbConnection");
                // Sets the non-public explicitTransaction field, found on the base type of the
                // object read from the connection, to false; InvokeMember throws if that field is
                // not there, which goes to the catch below.
                om.GetType().BaseType.InvokeMember("explicitTransaction", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, om,
                    new object[] { false });

                string connectString = _connection.ConnectionString;

                copy.Server = _connection.DataSource;
                // UID and PWD are taken from the ODBC connection string and passed on as the logon
                // for the export sessions.
                copy.Username = Utils.GetParameter(connectString, "UID", string.Empty);
                copy.Password = Utils.GetParameter(connectString, "PWD", string.Empty);

                if (!string.IsNullOrEmpty(_connection.Database))
                    copy.Database = _connection.Database;

                // false gives an explicit column list that matches the columns PreExecute
                // registers.
                copy.SelectStatement = GetSelectStatementForDesigner(false);

                var logonMech = Utils.GetParameter(connectString, "Authentication", string.Empty);
                if (!string.IsNullOrEmpty(logonMech))
                    copy.LogonMech = logonMech;

                var logonMechData = Utils.GetParameter(connectString, "LogonMechData", string.Empty);
                if (!string.IsNullOrEmpty(logonMechData))
                    copy.LogonMechData = logonMechData;

                var accountId = Utils.GetParameter(connectString, "Account", string.Empty);
                if (!string.IsNullOrEmpty(accountId))
                    copy.AccountId = accountId;

                var charset = Utils.GetParameter(connectString, "Charset", string.Empty);
                if (!string.IsNullOrEmpty(charset))
                    copy.Charset = charset;

                // Export makes the object read from the server rather than load into it.
                copy.OperatorType = TdOperatorTypes.Export;

                copy.BlockSize = BlockSize;
                copy.DataEncryption = DataEncryption;
                copy.MinSessions = MinSessions;
                copy.MaxSessions = MaxSessions;

                if (!string.IsNullOrEmpty(TraceFile))
                    copy.TraceFile = TraceFile;

                copy.TenacityHours = TenacityHours;
                copy.TenacitySleep = TenacitySleep;
            }
            catch
            {
                Marshal.ReleaseComObject(copy);
                throw;
            }

            return copy;
        }

        /// <summary>
        /// Builds the SQL for either mode. For a table, fCleanUpQuery true gives SELECT * (used for
        /// schema discovery), and false lists the mapped columns in output order, for example
        /// columns A and B of T give SELECT A, B FROM T. A statement is returned unchanged in both
        /// cases.
        /// </summary>
        private string GetSelectStatementForDesigner(bool fCleanUpQuery)
        {
            string statement = string.Empty;

            switch (InputType)
            {
                case InputTypes.Table:
                    string table = Table;
                    if (string.IsNullOrEmpty(table))
                        throw new PipelineComponentHResultException(Res.TdSource.TableNotSpecified, -1071628250);

                    string columns = "*";

                    if (!fCleanUpQuery)
                    {
                        columns = string.Empty;

                        IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

                        for (int c = output.OutputColumnCollection.Count, i = 0; i < c; i++)
                        {
                            IDTSOutputColumn100 column = output.OutputColumnCollection[i];

                            // Same skip rule as PreExecute, so the listed columns match the
                            // registered ones one for one.
                            if (0 == column.ExternalMetadataColumnID)
                                continue;

                            IDTSExternalMetadataColumn100 meta = output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

                            if (!string.IsNullOrEmpty(columns))
                                columns += ", ";

                            // Names are inserted as stored in external metadata, without added
                            // quoting.
                            columns += string.Format("{0}", meta.Name);
                        }
                    }

                    statement = string.Format("SELECT {0} FROM {1}", columns, table);
                    break;
                case InputTypes.Statement:
                    string sqlquery = Statement;
                    if (string.IsNullOrEmpty(sqlquery))
                        throw new PipelineComponentHResultException(Res.TdSource.StatementNotSpecified, -1071628250);

                    statement = sqlquery;
                    break;
                default:
                    // Reached only if the stored property holds a value outside InputTypes.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
            }

            return statement;
        }

        /// <summary>
        /// Decodes one non-null value from the reader according to the SSIS type. Each case reads
        /// exactly the bytes that value takes in the row, leaving the reader at the next column.
        /// Integers are little-endian as BinaryReader reads them.
        /// </summary>
        private object GetData(TdUtils.ColumnData column, BinaryReader nullsFile)
        {
            object buffer = null;

            switch (column.Type)
            {
                case DataType.DT_I1:
                    buffer = nullsFile.ReadSByte();
                    break;
                case DataType.DT_I2:
                    buffer = nullsFile.ReadInt16();
                    break;
                case DataType.DT_I4:
                    buffer = nullsFile.ReadInt32();
                    break;
                case DataType.DT_I8:
                    buffer = nullsFile.ReadInt64();
                    break;

                case DataType.DT_UI1:
                    buffer = nullsFile.ReadByte();
                    break;
                case DataType.DT_UI2:
                    buffer = nullsFile.ReadUInt16();
                    break;
                case DataType.DT_UI4:
                    buffer = nullsFile.ReadUInt32();
                    break;
                case DataType.DT_UI8:
                    buffer = nullsFile.ReadUInt64();
                    break;

                case DataType.DT_R4:
                    // A 4-byte float column arrives as an 8-byte double and is narrowed here.
                    buffer = Convert.ToSingle(nullsFile.ReadDouble());
                    break;
                case DataType.DT_R8:
                    buffer = nullsFile.ReadDouble();
                    break;

                case DataType.DT_WSTR:
                case DataType.DT_NTEXT:
                case DataType.DT_STR:
                case DataType.DT_TEXT:
                    // The 2-byte prefix is a byte count; bytes are decoded as UTF-16, for example
                    // a length of 6 gives 3 characters. DT_STR and DT_TEXT are decoded the same
                    // way.
                    int strLen = nullsFile.ReadUInt16();
                    byte[] bstr = nullsFile.ReadBytes(strLen);
                    buffer = Encoding.Unicode.GetString(bstr);
                    break;

                case DataType.DT_NUMERIC:
                case DataType.DT_DECIMAL:
                    // The value is a little-endian two's complement integer of Size bytes, and
                    // Scale places the decimal point.
                    var numArr = nullsFile.ReadBytes(column.Size);

                    bool isNegative = false;

                    // Check for MSBit set.
                    if ((numArr[column.Size - 1] & 0x80) == 0x80)
                    {
                        isNegative = true;

                        // Do 'two's complement'.
                        for (var i = 0; i < column.Size; i++)
                            numArr[i] = (byte)(~numArr[i]);

                        // add 1 to get two's complement value.
                        {
                            int carry = 1;
                            // The carry runs from the lowest byte up; for example FE FF inverted
                            // is 01 00, and adding 1 gives 02 00, which is 2, so the result is -2
                            // before scaling.
                            for (int j = 0; j < column.Size && carry == 1; j++)
                            {
                                int sum = numArr[j] + carry;

                                if (sum < 256)
                                {
                                    numArr[j] = (byte)sum;
                                    carry = 0;
                                }
                                else
                                {
                                    numArr[j] = 0;
                                    carry = 1;
                                }
                            }
                        }
                    }

                    // Make sure trailing bytes are 0.
                    for (int j = 12; j < column.Size && j < 16; j++)
                    {
                        if (numArr[j] > 0)
                            throw new ArgumentOutOfRangeException(column.Name, "Unexpected numeric value! Please revisit code.");
                    }

                    int val1 = 0;
                    int val2 = 0;
                    int val3 = 0;

                    // Only sizes 1, 2, 4, 8 and 16 are unpacked, into the low, middle and high
                    // 32-bit parts; any other size leaves all parts 0.
                    if (column.Size == 1)
                    {
                        val1 = numArr[0];
                    }
                    else if (column.Size == 2)
                    {
                        val1 = BitConverter.ToUInt16(numArr, 0);
                    }
                    else if (column.Size == 4)
                    {
                        val1 = BitConverter.ToInt32(numArr, 0);
                    }
                    else if (column.Size == 8)
                    {
                        val1 = BitConverter.ToInt32(numArr, 0);
                        val2 = BitConverter.ToInt32(numArr, 4);
                    }
                    else if (column.Size == 16)
                    {
                        val1 = BitConverter.ToInt32(numArr, 0);
                        val2 = BitConverter.ToInt32(numArr, 4);
                        val3 = BitConverter.ToInt32(numArr, 8);
                    }

                    // Scale becomes the decimal's power-of-ten divisor; a magnitude of 12345 with
                    // scale 2 gives 123.45.
                    buffer = new decimal(val1, val2, val3, isNegative, (byte)column.Scale);
                    break;

                case DataType.DT_DBTIMESTAMP:
                    // 52 bytes are 26 UTF-16 characters of date and time text, parsed with the
                    // current culture's rules.
                    var strDateBuffer = nullsFile.ReadBytes(52);
                    buffer = Convert.ToDateTime(Encoding.Unicode.GetString(strDateBuffer));
                    break;

                case DataType.DT_DBDATE:
                    // The integer packs the date as (year - 1900) * 10000 + month * 100 + day, so
                    // the steps below take the year from the ten-thousands and above, the month
                    // from the hundreds and the day from the last two digits.
                    int yyyymmdd = nullsFile.ReadInt32();

                    int year = (int)Math.Floor((double)yyyymmdd / 10000) + 1900;
                    int month = (yyyymmdd - ((year - 1900) * 10000)) / 100;
                    int day = yyyymmdd - (month * 100) - ((year - 1900) * 10000);
                    buffer = new DateTime(year, month, day);
                    break;

                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    // Binary values use the same 2-byte length prefix as strings, but the bytes
                    // are returned as they are.
                    int byteLen = nullsFile.ReadUInt16();
                    buffer = nullsFile.ReadBytes(byteLen);
                    break;

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, column.Type));
            }

            return buffer;
        }

        /// <summary>
        /// Reads the null bit for column col from the flag bytes at the start of the row. Bits go
        /// from the most significant bit down: column 0 is bit 7 of byte 0, and column 9 is bit 6
        /// of byte 1.
        /// </summary>
        private bool GetNullFlag(byte[] row, int col)
        {
            int index = col / 8;
            int shift = 7 - (col % 8);

            return ((row[index] >> shift) & 1) == 1;
        }
    }
}
