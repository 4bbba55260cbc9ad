/*
 * Implements an SSIS data flow source that reads either every column of a named table or view or
 * the result of a free-form SQL statement, and sends the rows to one data output plus an error
 * output. At design time ProvideComponentProperties creates the four custom properties, the
 * runtime connection and both outputs. Initialize restores editors when a saved component is
 * loaded, and ReinitializeMetaData runs the query in schema-only mode to build the output columns.
 * AcquireConnections must succeed before ReinitializeMetaData or PrimeOutput, because both use the
 * DbConnection it stores; PostExecute releases that connection. ITableNamesProvider.GetTables
 * lists tables and views for the designer and caches the list per connection manager ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Source component allowing to use data providers
    /// that have support for IDbDataParameter interface.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Database.Source.Icon.ico",
        LocalizationType = typeof(DatabaseSource),
        UITypeName = "WelreRio.SqlServer.SSIS.DatabaseSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")
    ]
    [DataFlowDynamic]
    [ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
    public class DatabaseSource : PipelineComponentEx, ITableNamesProvider
    {
#region Constants

        /// <summary>
        /// Assigned once in the constructor, wrapping this component. Every property getter below
        /// reads through it, so it must exist before any of them runs.
        /// </summary>
        private ComponentHelper _ch;
        /// <summary>
        /// Open connection set by AcquireConnections and disposed and cleared by
        /// ReleaseConnections. While it is non-null a second AcquireConnections call fails, and
        /// while it is null ReinitializeMetaData refuses to run.
        /// </summary>
        private DbConnection _conn;
        /// <summary>
        /// Cached result of the last successful GetTables call, paired with the connection manager
        /// ID in the next field. Both are replaced together, and only after a complete listing
        /// succeeds.
        /// </summary>
        private List<String> _tableNames = new List<String>();
        private String _tableNamesConnectionManagerId = String.Empty;
        /// <summary>
        /// Classifies the current connection. It is set whenever a connection is obtained in
        /// AcquireConnections or GetTables, and read by GetRefreshColumnFromDataRow and GetTables
        /// to choose type mapping and listing rules.
        /// </summary>
        private DatabaseDetermine _databaseDetermine;

        #region Nested types

        /// <summary>
        /// Component constants to avoid retyping of the same values over and over.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        internal static class Consts
        {
            // types of connection managers
            public const String DbConnection = "IDbConnection";
            public const String AdoNetConnectionType = "ADO.NET";
            public const String OleDbConnectionType = "OLEDB";
            public const String OdbcConnectionType = "ODBC";
            public const String PostgresConnectionType = "POSTGRESQL";

            // a set of properties present on the component or subject to be added to it during
            // the design time
            public const String InputType = "InputType";
            /// <summary>
            /// Custom property names. The same strings are the keys the property getters and
            /// Initialize use to look the properties up again.
            /// </summary>
            public const String TableOrView = "TableOrView";
            public const String Statement = "Statement";
            public const String Timeout = "Timeout";

            // timeout default
            public const Int32 DefaultTimeout = 60;
        }

        /// <summary>
        /// Input types the component accepts.
        /// </summary>
        internal enum InputTypes
        {
            /// <summary>
            /// Table or view input.
            /// </summary>
            Table = 0,
            /// <summary>
            /// SQL statement input.
            /// </summary>
            Statement = 1
        }

        #endregion

#endregion

#region Properties

        /// <summary>
        /// Standard property required to populate the component palette description.
        /// </summary>
        [Browsable(false)]
        public static String ComponentDescription
        {
            get { return Res.DatabaseSource.Description; }
        }

        /// <summary>
        /// Standard property to populate the component palette display name.
        /// </summary>
        [Browsable(false)]
        public static String ComponentDisplayName
        {
            get { return Res.DatabaseSource.DisplayName; }
        }

        /// <summary>
        /// Gets the connection managed by the instance of the component.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        internal DbConnection Connection
        {
            get { return _conn; }
        }

        /// <summary>
        /// Gets the input type defined by the user for the instance of the component.
        /// </summary>
        internal InputTypes InputType
        {
            // The stored value is cast straight to the enum, so any number other than 0 or 1 casts
            // without error but matches neither branch in Validate or ReinitializeMetaData, and
            // PrimeOutput then treats it as a statement.
            get { return (InputTypes) _ch.GetProperty(Consts.InputType).Value; }
        }

        /// <summary>
        /// Gets or sets name of the table (or view) defined by the user for the instance of the component.
        /// </summary>
        internal String TableOrView
        {
            get { return _ch.GetPropertyAsString(Consts.TableOrView, String.Empty, null, null, null); }
        }

        /// <summary>
        /// Gets or sets SQL statement defined by the user the instance of the component.
        /// </summary>
        internal String Statement
        {
            // The statement text is trimmed only in PrimeOutput; ReinitializeMetaData sends it
            // unchanged.
            get { return _ch.GetPropertyAsStringInvariant(Consts.Statement); }
        }

        /// <summary>
        /// Gets or sets timeout defined by the user the instance of the component.
        /// </summary>
        internal Int32 Timeout
        {
            get
            {
                Int32 result = (Int32) _ch.GetProperty(Consts.Timeout).Value;
                // Values below 1 fall back to the default: a stored 0 or -5 gives 60 seconds,
                // while 30 stays 30. The result becomes the command timeout in PrimeOutput.
                return (result >= 1) ? result : Consts.DefaultTimeout;
            }
        }

#endregion

#region Construction

        /// <summary>
        /// Initializes new instance of the component.
        /// </summary>
        public DatabaseSource()
            : base()
        {
            // The helper is built before anything else runs, because every property getter and
            // every design-time and runtime override reads through it.
            _ch = new ComponentHelper(this);
        }

#endregion

#region Designtime overrides

        /// <summary>
        /// Overriden to setup the default ports.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            // always need to call base
            base.ProvideComponentProperties();
            // Clears earlier ports and properties so that a repeated call rebuilds exactly one set
            // instead of adding duplicates.
            RemoveAllInputsOutputsAndCustomProperties();

            _ch.SetDescriptionAndContactInfo(Res.DatabaseSource.Description);

            // InputType starts as Table. Its TypeConverter is the enum's assembly-qualified name
            // so the property grid can show the enum values, and Initialize assigns the same
            // converter again on later loads.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.InputType,
                Res.DatabaseSource.InputTypeDescription,
                InputTypes.Table,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT
            ).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;

            // TableOrView and Statement use CPET_NOTIFY, so they accept property expressions;
            // InputType and Timeout use CPET_NONE and do not.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.TableOrView,
                Res.DatabaseSource.TableOrViewDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
            ).TypeConverter = Utils.GetTableEditor();

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Statement,
                Res.DatabaseSource.StatementDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
            ).UITypeEditor = Utils.GetTextEditor();

            // Timeout defaults to 60 seconds. Initialize adds this property with the same default
            // when a loaded component lacks it.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Timeout,
                Res.DatabaseSource.TimeoutDescription,
                Consts.DefaultTimeout,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT
            );

            // create runtime connection manager
            _ch.SetRuntimeConnection(Consts.DbConnection, Res.DatabaseSource.ConnectionDescription);

            _ch.SetComponentObjectReference();

            // The data output is created first, so it sits at index 0. Its external metadata
            // columns are marked as used because Validate requires them to be non-empty.
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.DatabaseSource.OutputName;
            output.ExternalMetadataColumnCollection.IsUsed = true;

            // this component has error rows support
            ComponentMetaData.UsesDispositions = true;
            // The error output is added second. This gives the two outputs that Validate insists
            // on and that InsertOutput and DeleteOutput keep fixed.
            AddErrorOutput(Res.DatabaseSource.ErrorOutput, 0, 0);
        }

        /// <summary>
        /// Overriden to disable adding outputs.
        /// </summary>
        /// <param name="insertPlacement"></param>
        /// <param name="outputID"></param>
        /// <returns></returns>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, Int32 outputID)
        {
            Boolean pbCancel;
            // Adding an output always fails: the error is raised and the same code is thrown, so
            // the component keeps only its data output and error output.
            ErrorSupport.FireError(-1071611889, out pbCancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        /// <summary>
        /// Overriden to disable deleting outputs.
        /// </summary>
        /// <param name="outputID"></param>
        /// <returns></returns>
        public override void DeleteOutput(Int32 outputID)
        {
            Boolean pbCancel;
            // Deleting any output is refused in the same way and for the same reason.
            ErrorSupport.FireError(-1071611887, out pbCancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

# endregion

#region Execution overrides

        /// <summary>
        /// Overriden to acquire connections to the database
        /// and setup the native parameters appropriately.
        /// </summary>
        /// <param name="transaction"></param>
        public override void AcquireConnections(Object transaction)
        {
            // A second call with no ReleaseConnections in between is rejected, rather than
            // silently replacing the open connection.
            if (_conn != null)
            {
                // already done
                Boolean pbCancel;
                ErrorSupport.FireError(-1071636470, out pbCancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                // The runtime connection is looked up by the name it was created with in
                // ProvideComponentProperties. If the indexer throws, the error reported names that
                // slot.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                Boolean pbCancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out pbCancel, Consts.DbConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }
            IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
            // A slot with no connection manager assigned is reported together with the manager ID
            // it holds.
            if (connectionManager == null)
            {
                Boolean pbCancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out pbCancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // First path: when the manager's inner object implements
                // IDTSConnectionManagerDatabaseParameters100, it supplies a schema connection,
                // kept only if it is a DbConnection. The method then returns without trying the
                // second path.
                IDTSObjectHost100 objectHost = connectionManager as IDTSObjectHost100;
                if (objectHost != null)
                {
                    IDTSConnectionManagerDatabaseParameters100 dbParameters = objectHost.InnerObject as IDTSConnectionManagerDatabaseParameters100;
                    if (dbParameters != null)
                    {
                        _conn = dbParameters.GetConnectionForSchema() as DbConnection;
                        // The classification is built from the same connection immediately, so
                        // later type mapping matches it.
                        _databaseDetermine = new DatabaseDetermine(_conn);
                        return;
                    }
                }

                // Second path: the acquired object is cast directly to
                // WelreRio.PostgreSQL.Connection, so any other type throws here and ends in the
                // catch below.
                WelreRio.PostgreSQL.Connection pgConn = (WelreRio.PostgreSQL.Connection)connectionManager.AcquireConnection(null);

                if (pgConn != null)
                {
                    // Connect receives true at run time and false in the designer, as reported by
                    // Utils.IsRunningInDesignMode.
                    _conn = pgConn.Connect(!Utils.IsRunningInDesignMode()) as DbConnection;
                    _databaseDetermine = new DatabaseDetermine(_conn);
                }
            }
            catch (Exception e)
            {
                // Every failure in either path, including the cast above, goes to
                // HandleAcquireConnectionError. _conn stays null unless it was assigned before the
                // failure.
                _ch.HandleAcquireConnectionError(e);
            }
        }

        /// <summary>
        /// Releases connections to the database.
        /// </summary>
        public override void ReleaseConnections()
        {
            // Disposing and clearing the field lets AcquireConnections run again later; calling
            // this when nothing is open does nothing.
            if (_conn != null)
            {
                _conn.Dispose();
                _conn = null;
            }
        }
#endregion
#region Validation overrides

        /// <summary>
        /// Overriden to validate component.
        /// </summary>
        /// <returns></returns>
        public override DTSValidationStatus Validate()
        {
            _ch.VerifyLicensed();

            DTSValidationStatus result = base.Validate();

            // A corrupt result from the base class is returned at once; the checks below can only
            // make the result worse.
            if (result == DTSValidationStatus.VS_ISCORRUPT)
            {
                return result;
            }

            // component has no inputs
            if (ComponentMetaData.InputCollection.Count != 0)
            {
                // Any input at all marks the component corrupt, without raising an error event.
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Exactly two outputs are expected: the data output and the error output created in
            // ProvideComponentProperties.
            if (ComponentMetaData.OutputCollection.Count != 2)
            {
                Boolean pbCancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out pbCancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // InputType specific validation
            if (InputType == InputTypes.Table && String.IsNullOrEmpty(TableOrView))
            {
                // A missing table name, or a missing statement, for the selected input type asks
                // for new metadata instead of failing. Only the property that matches the current
                // input type is checked.
                Boolean pbCancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, Res.DatabaseSource.TableOrViewNotSpecified);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }
            else
            {
                if (InputType == InputTypes.Statement && String.IsNullOrEmpty(Statement))
                {
                    Boolean pbCancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, Res.DatabaseSource.StatementNotSpecified);
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            // When external metadata validation is switched off, the column checks below are
            // skipped and the earlier result stands.
            if (!ComponentMetaData.ValidateExternalMetadata)
            {
                return result;
            }

            // data flow spesific validation
            if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
            {
                // An output at index 0 with no external metadata columns is reported as broken.
                return DTSValidationStatus.VS_ISBROKEN;
            }

            Int32 newErrorRowDispositionSinkId = 0;
            Int32 errorRowDisposition = 0;
            // component has error rows disposition support so need to check
            // proper setup
            GetErrorOutputInfo(ref newErrorRowDispositionSinkId, ref errorRowDisposition);

            // GetErrorOutputInfo returns the error output's ID and then its index, and the index
            // is used here. Index 0 selects output 1 and any other index selects output 0, which
            // is the output that is not the error output.
            if (ComponentMetaData.OutputCollection[errorRowDisposition == 0 ? 1 : 0].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return result;
        }

#endregion

#region Metadata

        /// <summary>
        /// Reinitializes metadata for the component in design time.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Metadata can only be built from a live connection, so AcquireConnections must have
            // succeeded first.
            if (_conn == null)
            {
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
            }

            if (InputType == InputTypes.Table && String.IsNullOrEmpty(TableOrView))
            {
                throw new PipelineComponentHResultException(Res.DatabaseSource.TableOrViewNotSpecified, -1071628250);
            }
            else
            {
                if (InputType == InputTypes.Statement && String.IsNullOrEmpty(Statement))
                {
                    throw new PipelineComponentHResultException(Res.DatabaseSource.StatementNotSpecified, -1071628250);
                }
            }

            DataTable schema = null;
            DbCommand cmd = null;
            // Table input becomes SELECT * FROM followed by the name exactly as entered, e.g.
            // [dbo].[Orders] taken from the GetTables list. Statement input is used here without
            // trimming.
            String commandText = InputType == InputTypes.Table
                ? "SELECT * FROM " + TableOrView
                : Statement;
            try
            {
                cmd = _conn.CreateCommand();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = commandText;

                // SchemaOnly asks the provider for column descriptions without fetching rows. Each
                // row of the returned schema table describes one result column.
                schema = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();

                // With no schema table, the method returns without touching the output columns.
                if (schema == null)
                {
                    return;
                }

                // Each schema row becomes a RefreshColumn through GetRefreshColumnFromDataRow,
                // keeping the column order of the result set.
                RefreshColumn[] refreshColumnArray = schema
                .Rows
                .OfType<DataRow>()
                .Select(GetRefreshColumnFromDataRow)
                .ToArray();

                ArrayList refreshColumns = new ArrayList();

                foreach (RefreshColumn column in refreshColumnArray)
                {
                    // Every column then passes through UtilsDB.AdjustRefreshColumn before it joins
                    // the list used for both outputs.
                    refreshColumns.Add(UtilsDB.AdjustRefreshColumn(column));
                }

                Int32 newErrorRowDispositionSinkId = 0;
                Int32 errorRowDisposition = 0;
                // component has error rows disposition support so need to check
                // proper setup
                GetErrorOutputInfo(ref newErrorRowDispositionSinkId, ref errorRowDisposition);

                IDTSOutput100 output1;
                IDTSOutput100 output2;
                // The second value from GetErrorOutputInfo is the error output's index. When it is
                // 0 the data output is at index 1, so output1 is always the data output and
                // output2 the error output.
                if (errorRowDisposition == 0)
                {
                    output1 = ComponentMetaData.OutputCollection[1];
                    output2 = ComponentMetaData.OutputCollection[0];
                }
                else
                {
                    output1 = ComponentMetaData.OutputCollection[0];
                    output2 = ComponentMetaData.OutputCollection[1];
                }

                // The ordered dictionary keeps the data output first. Both outputs receive the
                // same column list, so error rows carry the same columns as data rows.
                OrderedDictionary outputs = new OrderedDictionary();
                outputs[output1.Name] = refreshColumns;
                outputs[output2.Name] = refreshColumns;

                _ch.RefreshOutputColumns(outputs, false, false);
            }
            finally
            {
                // The command and the schema table are disposed even when reading the schema or
                // refreshing the columns throws.
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (schema != null)
                {
                    schema.Dispose();
                }

            }
        }

#endregion

#region Property exchange

        /// <summary>
        /// Overriden to restore TypeConverter-s, etc.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
            {
                // this is the case of the first call to Initialize()
                return;
            }

            try
            {
                // Converters and editors are assigned again on every later load, in the same form
                // ProvideComponentProperties gave them.
                _ch.SetComponentObjectReference();
                _ch.GetProperty(Consts.TableOrView).TypeConverter = Utils.GetTableEditor();
                _ch.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                _ch.GetProperty(Consts.Statement).UITypeEditor = Utils.GetTextEditor();
                // A component saved without a Timeout property gets one with the 60-second
                // default, so the Timeout getter can find it afterwards.
                if (_ch.GetProperty(Consts.Timeout) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.Timeout,
                        Res.DatabaseSource.TimeoutDescription,
                        Consts.DefaultTimeout,
                        DTSCustomPropertyExpressionType.CPET_NONE,
                        DTSPersistState.PS_DEFAULT);
                }
            }
            catch (ApplicationException e)
            {
                // An ApplicationException is reported with its message and turned into a thrown
                // HRESULT. Any other exception is swallowed, and loading continues.
                Boolean pbCancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, e.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
                // ignore other errors
            }
        }

#endregion

#region Runtime overrides

        /// <summary>
        /// Overriden to execute some postprocessing like releasing connections to the database
        /// </summary>
        public override void PostExecute()
        {
            try
            {
                // ReleaseConnections runs in finally, so the connection is closed even if the base
                // post-execute step throws.
                base.PostExecute();
            }
            finally
            {
                ReleaseConnections();
            }
        }

        /// <summary>
        /// Overriden to start selection process from the data provider and push them down the pipeline
        /// </summary>
        /// <param name="outputs"></param>
        /// <param name="outputIDs"></param>
        /// <param name="buffers"></param>
        public override void PrimeOutput(Int32 outputs, Int32[] outputIDs, PipelineBuffer[] buffers)
        {
            // Runs the whole query in one call. Each reader row is copied into the data buffer,
            // column failures follow the disposition from HandleOutputColumnError, and both
            // buffers are closed at the end.
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                Boolean cancel;

                // find out the main buffer and error buffer
                Int32 errorOut = 0;
                Int32 errorPin = 0;
                // GetErrorOutputInfo yields the error output's ID and index, and the index picks
                // its buffer. That buffer stays null when nothing is attached to the error output,
                // so error rows then cannot be redirected.
                GetErrorOutputInfo(ref errorOut, ref errorPin);
                IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection.GetObjectByID(errorOut);
                PipelineBuffer errorBuffer = errorOutput.IsAttached ? buffers[errorPin] : null;

                // outputIDs and buffers are parallel arrays. If the first ID is the error output,
                // the data output is in slot 1; otherwise it is in slot 0.
                Int32 mainOutputIndex = outputIDs[0] == errorOut ? 1 : 0;
                IDTSOutput100 mainOutput = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[mainOutputIndex]);
                PipelineBuffer mainBuffer = buffers[mainOutputIndex];

                // Only the data output's columns are walked, and each column's position in
                // OutputColumnCollection is used as its buffer index.
                Int32 cols = mainOutput.OutputColumnCollection.Count;

                // start processing the input into the output
                using (DbCommand cmd = _conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The getter's fallback keeps the timeout at 1 second or more. The statement
                    // is trimmed here before execution.
                    cmd.CommandTimeout = Timeout;
                    cmd.CommandText = InputType == InputTypes.Table ? "SELECT * FROM " + TableOrView : Statement.Trim();

                    // selected results processing
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each reader row is counted as read before it is added, and the count
                            // stays even if the row later moves to the error output.
                            IncrementRowsRead(1);

                            mainBuffer.AddRow();

                            for (Int32 col = 0; col < cols; col++)
                            {
                                IDTSOutputColumn100 outputColumn = mainOutput.OutputColumnCollection[col];
                                // Output columns with no external metadata column are left
                                // unassigned. The others take the reader value by the external
                                // column's name, not by position.
                                if (outputColumn.ExternalMetadataColumnID != 0)
                                {
                                    IDTSExternalMetadataColumn100 emtadata =
                                        mainOutput.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
                                    // Skipping the assignment leaves the cell exactly as AddRow
                                    // created it.
                                    if (Convert.IsDBNull(reader[emtadata.Name])) // process add it like null
                                    {
                                        continue;
                                    }
                                    
                                    try
                                    {
                                        mainBuffer[col] = reader[emtadata.Name];
                                    }
                                    catch (Exception e)
                                    {
                                        // HandleOutputColumnError returns the disposition. A value
                                        // of -1 makes the code skip this column and keep the row
                                        // in the data output.
                                        Int32 dispositionType = _ch.HandleOutputColumnError(outputColumn, e);
                                        if (dispositionType == -1)
                                        {
                                            continue;
                                        }

                                        // failure or redirection without buffer
                                        if (errorBuffer == null)
                                        {
                                            // With no error buffer, the failure is reported with
                                            // the value and the column name, and the loop carries
                                            // on with the next column. The row therefore stays in
                                            // the data output with this cell unassigned.
                                            ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, String.Format(Res.Common.FailedToProcess_2P, reader[emtadata.Name], outputColumn.Name));
                                        }
                                        else
                                        {
                                            // Remove the added row to avoid exception "More rows are attempted to be added than max"
                                            // then add error buffer rows below
                                            mainBuffer.RemoveRow();

                                            // error output redirection is on
                                            errorBuffer.AddRow();
                                            // j tracks each error column's buffer position. It
                                            // counts every column, including the skipped ones, so
                                            // buffer indexes stay aligned with the collection.
                                            Int32 j = -1;
                                            foreach (IDTSOutputColumn100 errorColumn in errorOutput.OutputColumnCollection)
                                            {
                                                ++j;
                                                // otherwise there is IDTSOutputColumn100 in the collecion for the error indicator columns as well (DTS_E_INDEXOUTOFBOUNDS)
                                                if (errorColumn.SpecialFlags != 0)
                                                {
                                                    continue;
                                                }

                                                try
                                                {
                                                    // Error columns are filled by matching name in the
                                                    // reader. A name the reader lacks throws, and that
                                                    // cell is set to null instead.
                                                    errorBuffer[j] = reader[errorColumn.Name];
                                                }
                                                // this columns causing error may not exist in the source
                                                catch
                                                {
                                                    errorBuffer.SetNull(j);
                                                }
                                            }
                                            // The new error row records the error output ID, the
                                            // disposition and the ID of the column that failed.
                                            errorBuffer.SetErrorInfo(errorOutput.ID, dispositionType, outputColumn.ID);
                                            // break skips the remaining columns of this reader
                                            // row, since the row now lives only in the error
                                            // buffer; reading continues with the next row.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Both buffers are closed after the last row so downstream components see the end
                // of the data. An exception from the query or the loop goes to
                // HandleFatalPrimeOutputError instead and skips these calls.
                mainBuffer.SetEndOfRowset();
                if (errorBuffer != null)
                {
                    errorBuffer.SetEndOfRowset();
                }
            }
            catch (Exception e)
            {
                _ch.HandleFatalPrimeOutputError(e);
            }
        }

#endregion

#region ITableNameProvider

        /// <summary>
        /// Builds the designer's list of table and view names, with formatting that depends on the
        /// provider, and caches it against the connection manager ID.
        /// </summary>
        String[] ITableNamesProvider.GetTables(ConnectionManager cm)
        {
            // The cache key is the ID of the first runtime connection, while the listing below
            // connects through the cm argument.
            String id = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            // A repeated request for the same connection manager returns the cached list without
            // connecting.
            if (id == _tableNamesConnectionManagerId)
            {
                return _tableNames.ToArray();
            }

            List<String> tableNames = new List<String>();

            DbConnection conn = null;
            try
            {
                // A manager whose inner object is exactly PostgresConnectionManager connects
                // through WelreRio.PostgreSQL.Connection with Connect(false). Every other manager
                // must expose IDTSConnectionManagerDatabaseParameters100 to supply a schema
                // connection.
                if (cm.InnerObject.GetType() == typeof(PostgresConnectionManager))
                {
                    conn = (DbConnection)((WelreRio.PostgreSQL.Connection)cm.AcquireConnection(null)).Connect(false);
                }
                else
                {
                    conn = (cm.InnerObject as IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
                }
            }
            catch (Exception e)
            {
                _ch.HandleAcquireConnectionError(e);
            }

            // The classification is replaced by one for this connection and stays in effect until
            // AcquireConnections sets it again.
            _databaseDetermine = new DatabaseDetermine(conn);

            try
            {
                // The SQL Server provider is recognised by its type name; tables use column 3 as
                // the type and come out as [schema].[name].
                if (conn.GetType().Name == "SqlConnection")
                {
                    // Rows are kept only when column 3, upper-cased, reads BASE TABLE. For
                    // example, schema dbo and table Orders give [dbo].[Orders].
                    DataTable tableInfo = conn.GetSchema("Tables");
                    foreach (DataRow row in tableInfo.Rows)
                    {
                        if (((String)row[3]).ToUpper() != "BASE TABLE")
                        {
                            continue;
                        }

                        String item_sql = String.Format("[{0}].[{1}]", (String)row[1], (String)row[2]);
                        tableNames.Add(item_sql);
                    }

                    Object currentDatabase;
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        // The current database name is queried so the Views collection can be
                        // limited to it through the first restriction value.
                        cmd.CommandText = "SELECT DB_NAME()";
                        currentDatabase = cmd.ExecuteScalar();
                    }

                    DataTable viewsInfo = conn.GetSchema("Views", new String[] { currentDatabase.ToString() });
                    foreach (DataRow row in viewsInfo.Rows)
                    {
                        String item_sql = String.Format("[{0}].[{1}]", (String)row[1], (String)row[2]);
                        tableNames.Add(item_sql);
                    }
                }
                else if (_databaseDetermine.Odbc.IsSybase
                    || _databaseDetermine.OleDb.IsSybase
                    || _databaseDetermine.AdoNet.IsSybase)
                {
                    // For IsSybase connections of any of the three provider kinds, tables of type
                    // BASE TABLE or TABLE become three-part names from columns 0 to 2, e.g.
                    // db.dbo.Orders. Every view is listed the same way, with no type check.
                    DataTable tableInfo = conn.GetSchema("Tables");
                    foreach (DataRow row in tableInfo.Rows)
                    {
                        String type = ((String)row[3]).ToUpper();
                        if (type != "BASE TABLE" && type != "TABLE")
                        {
                            continue;
                        }
                        String item_sql = String.Format("{0}.{1}.{2}", row[0], row[1], row[2]);
                        tableNames.Add(item_sql);
                    }

                    DataTable viewInfo = conn.GetSchema("Views");
                    foreach (DataRow row in viewInfo.Rows)
                    {
                        String viewTypeChar = ((String)row[3]).ToUpper();
                        String item_sql = String.Format("{0}.{1}.{2}", row[0], row[1], row[2]);
                        tableNames.Add(item_sql);
                    }
                }
                else
                {
                    String quote1 = ""; 
                    String quote2 = "";
                    // Only a connection whose type is named MySqlConnection gets backtick quoting;
                    // all others build unquoted names.
                    if (conn.GetType().Name == "MySqlConnection")
                    {
                        quote1 = "`";
                        quote2 = "`";
                    }

                    String owner = String.Empty;
                    // For IsOracle connections the current user name is read first and passed as
                    // the second restriction value for both Tables and Views.
                    if (_databaseDetermine.Odbc.IsOracle || _databaseDetermine.OleDb.IsOracle)
                    {
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "SELECT USER FROM DUAL";
                            owner = cmd.ExecuteScalar().ToString();
                        }
                    }

                    DataTable tableInfo = _databaseDetermine.Odbc.IsOracle || _databaseDetermine.OleDb.IsOracle
                        ? conn.GetSchema("Tables", new String[] { null, owner })
                        : conn.GetSchema("Tables");

                    foreach (DataRow row in tableInfo.Rows)
                    {
                        // Accepted types, compared upper-cased, are BASE TABLE, TABLE and SYSTEM
                        // TABLE.
                        String type = ((String)row[3]).ToUpper();
                        if (type != "BASE TABLE" && type != "TABLE" && type != "SYSTEM TABLE")
                        {
                            continue;
                        }
                        String item_sql;
                        // A null or blank schema gives the bare name; otherwise each part is
                        // quoted, e.g. sales and orders give `sales`.`orders` on MySqlConnection
                        // and sales.orders elsewhere.
                        if (row[1] is DBNull || String.IsNullOrWhiteSpace((String)row[1]))
                        {
                            item_sql = (String)row[2];
                        }
                        else
                        {
                            item_sql = String.Format("{0}{2}{1}.{0}{3}{1}",
                                quote1, quote2, row[1], row[2]);
                        }
                        tableNames.Add(item_sql);
                    }

                    // When AdoNet.IsDB2 is set, views are not listed at all.
                    if (!_databaseDetermine.AdoNet.IsDB2)
                    {
                        DataTable viewInfo = _databaseDetermine.Odbc.IsOracle || _databaseDetermine.OleDb.IsOracle
                            ? conn.GetSchema("Views", new String[] { null, owner })
                            : conn.GetSchema("Views");

                        foreach (DataRow row in viewInfo.Rows)
                        {
                            String item_sql;
                            if (row[1] is DBNull || String.IsNullOrWhiteSpace((String)row[1]))
                            {
                                item_sql = (String)row[2];
                            }
                            else
                            {
                                item_sql = String.Format("{0}{2}{1}.{0}{3}{1}",
                                    quote1, quote2, row[1], row[2]);
                            }


                            tableNames.Add(item_sql);
                        }
                    }
                }

                // The list is sorted, then stored with its connection manager ID. This happens
                // only when every query above succeeded, so a failed listing is never cached.
                tableNames.Sort();
                _tableNames = tableNames;
                _tableNamesConnectionManagerId = id;
            }
            catch (Exception e)
            {
                // Any listing error is shown in a message box, and the names gathered before it
                // are still returned, unsorted.
                System.Windows.Forms.MessageBox.Show(e.Message, "Error");
            }
            finally
            {
                // The listing connection is separate from _conn and is disposed in every case.
                if (conn != null)
                    conn.Dispose();
            }

            return tableNames.ToArray();
        }

#endregion

#region Private routines

        /// <summary>
        /// Translates the specified schema information into DTSDataTypes and converts them into the objects that are used to update
        /// component metadata.
        /// </summary>
        /// <param name="CurrentRow"></param>
        /// <returns></returns>
        private RefreshColumn GetRefreshColumnFromDataRow(DataRow CurrentRow)
        {
            DataType dataType;
            Int32 length;
            // precision, scale and codepage start at 0 so that they have values when the type
            // lookup fails.
            Int32 precision = 0, scale = 0, codepage = 0;
            try
            {
                // AdoNet.IsPostgre connections use GetPostgresType; every other connection goes
                // straight to Utils.GetDtsTypeFromDataRow.
                if (_databaseDetermine.AdoNet.IsPostgre)
                {
                    GetPostgresType(CurrentRow, out dataType, out length, out precision, out scale, out codepage);
                }
                else
                {
                    Utils.GetDtsTypeFromDataRow(CurrentRow, out dataType, out length, out precision, out scale, out codepage);
                }
            }
            catch (Exception)
            {
                // If the type lookup throws, the column falls back to a Unicode string (DT_WSTR)
                // of length 255.
                dataType = DataType.DT_WSTR;
                length = 255;
            }
            String name = (String)CurrentRow[SchemaTableColumn.ColumnName];
            RefreshColumn column = new RefreshColumn()
            {
                Name = name,
                DataType = dataType,
                Length = length,
                Precision = precision,
                Scale = scale,
                CodePage = codepage,
            };

            // for Teradata need to fix the column size
            Int32 dbType = (Int32)CurrentRow[SchemaTableColumn.ColumnSize];
            // The schema's ColumnSize is read into dbType for every provider. Only for IsTeradata
            // connections can TdUtils.FixColumnSize change that size and the data type; the result
            // is then recorded as a ColumnSize property on the column.
            if (_databaseDetermine.Odbc.IsTeradata)
            {
                TdUtils.FixColumnSize(column.Precision, ref column.DataType, ref dbType);
                column.Properties = new[] {
                    new PropertyDefinition()
                    {
                        Name = SchemaTableColumn.ColumnSize,
                        Value = dbType
                    }
                };
            }
            // Every column, whatever the provider, passes through UtilsDB.AdjustColumnType with
            // the classification, the schema row and the size as last adjusted.
            UtilsDB.AdjustColumnType(ref column.DataType, _databaseDetermine, CurrentRow, dbType);
            return column;
        }

        /// <summary>
        /// Maps a schema row's DataTypeName to an SSIS type, falling back to the general mapping
        /// only for names it does not handle itself.
        /// </summary>
        void GetPostgresType(System.Data.DataRow csRow, out DataType dataType, out Int32 length, out Int32 precision, out Int32 scale, out Int32 codepage)
        {
            // The defaults give DT_NTEXT with length, precision, scale and codepage all 0; any
            // path that does not reassign them returns these values.
            dataType = DataType.DT_NTEXT;
            length = 0;
            precision = 0;
            scale = 0;
            codepage = 0;
            String dataTypeName = (String)csRow["DataTypeName"];
            // Type names ending in [] return at once with the DT_NTEXT defaults.
            if (dataTypeName.EndsWith("[]"))
            {
                return;
            }
            switch (dataTypeName)
            {
                case "_char":
                case "_varchar":
                    // _char and _varchar become DT_WSTR sized by the schema's ColumnSize; for
                    // example, a size of 50 gives DT_WSTR of length 50.
                    dataType = DataType.DT_WSTR;
                    length = (Int32)csRow[SchemaTableColumn.ColumnSize];
                    break;
                case "_bytea":
                    // _bytea becomes DT_BYTES with length 1.
                    dataType = DataType.DT_BYTES;
                    length = 1;
                    break;
                case "_bool":
                case "_int2":
                case "_int4":
                case "_int8":
                case "_float4":
                case "_float8":
                case "_money":
                case "_date":
                case "_time":
                    // These names keep the DT_NTEXT defaults unchanged.
                    break;
                default:
                    // Names starting with interval also keep DT_NTEXT; every other name is mapped
                    // by Utils.GetDtsTypeFromDataRow.
                    if (!dataTypeName.StartsWith("interval"))
                    {
                        Utils.GetDtsTypeFromDataRow(csRow, out dataType, out length, out precision, out scale, out codepage);
                    }
                    break;
            }
        }
#endregion
    }
}
