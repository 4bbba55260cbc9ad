/*
 * Reads rows from a database through an SSIS runtime connection and pushes them into a regular
 * output and an error output, as a data flow source adapter. ProvideComponentProperties and
 * Initialize set up the custom properties, one runtime connection slot and the two outputs.
 * AcquireConnections opens the DbConnection held in the connection field. ReinitializeMetaData
 * uses that connection to read a schema-only result and build output columns, PrimeOutput uses it
 * to run the query and copy rows, and PostExecute releases it. The databaseDetermine field is
 * rebuilt with each connection and selects provider-specific type mapping and table-listing
 * branches. GetTables lists tables and views for the designer on its own connection and caches the
 * list per connection manager ID.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using WelreRio.SqlServer.SSIS.Attributes;

    [
        DtsPipelineComponent(
            ComponentType = ComponentType.SourceAdapter,
            UITypeName = "WelreRio.SqlServer.SSIS.DatabaseSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
            LocalizationType = typeof(DatabaseSource),
            IconResource = "Database.Source.Icon.ico")
    ]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    public partial class DatabaseSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Property and connection names are looked up by name through helper.GetProperty and the
        /// runtime connection indexer, so each must match the name given when the item was created
        /// in ProvideComponentProperties or Initialize.
        /// </summary>
        internal static class Consts
        {
            public const string DbConnection = "IDbConnection";
            public const string AdoNetConnectionType = "ADO.NET";
            public const string OleDbConnectionType = "OLEDB";
            public const string OdbcConnectionType = "ODBC";
            public const string PostgresConnectionType = "POSTGRESQL";

            public const string InputType = "InputType";
            public const string TableOrView = "TableOrView";
            public const string Statement = "Statement";
            public const string Timeout = "Timeout";

            /// <summary>
            /// Used both as the initial Timeout property value and as the fallback in the Timeout
            /// accessor; it ends up in DbCommand.CommandTimeout, so it counts seconds.
            /// </summary>
            public const int DefaultTimeout = 60;
        }

        /// <summary>
        /// Table makes the query "SELECT * FROM " plus TableOrView; Statement runs the Statement
        /// text as given.
        /// </summary>
        internal enum InputTypes { Table, Statement }

        private ComponentHelper helper;
        /// <summary>
        /// Set by AcquireConnections and disposed and nulled by ReleaseConnections;
        /// AcquireConnections refuses to run while it is still set.
        /// </summary>
        private DbConnection connection;
        /// <summary>
        /// Together with connectionManagerID this is the GetTables cache; both are assigned only
        /// after a listing completes without an exception.
        /// </summary>
        private List<string> cachedTableNames;
        private string connectionManagerID = string.Empty;

        /// <summary>
        /// Built from each connection that is opened, in AcquireConnections and in GetTables; its
        /// provider flags drive RefreshColumn and the branches of GetTables.
        /// </summary>
        private DatabaseDetermine databaseDetermine;

        public DatabaseSource()
            : base()
        {
            helper = new ComponentHelper(this);
        }

        #region Overrides.
        public override void ProvideComponentProperties()
        {
            // Everything is removed first so the component always ends up with exactly this
            // layout: four custom properties, one runtime connection, one regular output and one
            // error output.
            base.ProvideComponentProperties();
            base.RemoveAllInputsOutputsAndCustomProperties();

            helper.SetDescriptionAndContactInfo(Res.DatabaseSource.Description);

            // The type converter is the assembly-qualified enum name, so the designer offers Table
            // and Statement as choices; Initialize sets it again when a package is loaded.
            base.ComponentMetaData.CustomPropertyCollection.New(
                Consts.InputType, Res.DatabaseSource.InputTypeDescription, InputTypes.Table)
                .TypeConverter = typeof(InputTypes).AssemblyQualifiedName;

            // CPET_NOTIFY lets the table name and the statement be set through property
            // expressions.
            base.ComponentMetaData.CustomPropertyCollection.New(
                Consts.TableOrView, Res.DatabaseSource.TableOrViewDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY)
                .TypeConverter = Utils.GetTableEditor();

            base.ComponentMetaData.CustomPropertyCollection.New(
                Consts.Statement, Res.DatabaseSource.StatementDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY)
                .UITypeEditor = Utils.GetTextEditor();

            base.ComponentMetaData.CustomPropertyCollection.New(
                Consts.Timeout, Res.DatabaseSource.TimeoutDescription, Consts.DefaultTimeout);

            // Registers the single runtime connection under the IDbConnection name that
            // AcquireConnections looks up.
            helper.SetRuntimeConnection(Consts.DbConnection, Res.DatabaseSource.ConnectionDescription);
            helper.SetComponentObjectReference();

            // Add output.
            IDTSOutput100 output = base.ComponentMetaData.OutputCollection.New();
            output.Name = Res.DatabaseSource.OutputName;
            // External metadata is used so that output columns can be tied to source columns by
            // ExternalMetadataColumnID, which Validate and PrimeOutput rely on.
            output.ExternalMetadataColumnCollection.IsUsed = true;

            // Dispositions plus the error output added next bring the output count to two, which
            // Validate requires.
            base.ComponentMetaData.UsesDispositions = true;
            base.AddErrorOutput(Res.DatabaseSource.ErrorOutput, 0, 0);
        }

        /// <summary>
        /// The output layout is fixed, so adding or deleting outputs fires an error and then throws
        /// to reject the change.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool dummy;
            base.ErrorSupport.FireError(Utils.HresultCustomComponent.AddAtThisLocationNotSupported, out dummy);

            throw new PipelineComponentHResultException(Utils.HresultCustomComponent.AddAtThisLocationNotSupported);
        }

        public override void DeleteOutput(int outputID)
        {
            bool dummy;
            base.ErrorSupport.FireError(Utils.HresultCustomComponent.DeleteAtThisLocationNotSupported, out dummy);

            throw new PipelineComponentHResultException(Utils.HresultCustomComponent.DeleteAtThisLocationNotSupported);
        }

        /// <summary>
        /// Two routes are tried: a connection manager whose inner object exposes database
        /// parameters supplies its schema connection; otherwise the result of AcquireConnection is
        /// cast to the PostgreSQL Connection type and connected.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // Each call must be matched by ReleaseConnections before the next one.
            if (connection != null)
            {
                bool dummy;
                base.ErrorSupport.FireError(Utils.HresultCustomComponent.ConnectionNotReleased, out dummy);

                throw new PipelineComponentHResultException(Utils.HresultCustomComponent.ConnectionNotReleased);
            }

            IDTSRuntimeConnection100 ipr;

            try
            {
                // The by-name indexer throws when no runtime connection has that name, which is
                // turned into a named error here.
                ipr = base.ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                bool dummy;
                base.ErrorSupport.FireErrorWithArgs(Utils.HresultCustomComponent.ConnectionNotFoundByName, out dummy, Consts.DbConnection);
                throw new PipelineComponentHResultException(Utils.HresultCustomComponent.ConnectionNotFoundByName);
            }

            IDTSConnectionManager100 cmr = ipr.ConnectionManager;

            if (cmr == null)
            {
                bool dummy;
                base.ErrorSupport.FireErrorWithArgs(Utils.HresultCustomComponent.ConnectionCannotBeConverted, out dummy, ipr.ConnectionManagerID);
                throw new PipelineComponentHResultException(Utils.HresultCustomComponent.ConnectionCannotBeConverted);
            }

            try
            {
                IDTSObjectHost100 iHost = cmr as IDTSObjectHost100;

                if (iHost != null)
                {
                    IDTSConnectionManagerDatabaseParameters100 iCMDBP = iHost.InnerObject as IDTSConnectionManagerDatabaseParameters100;

                    if (iCMDBP != null)
                    {
                        connection = iCMDBP.GetConnectionForSchema() as DbConnection;
                        databaseDetermine = new DatabaseDetermine(connection);
                        // Returning here keeps the PostgreSQL route from running once a schema
                        // connection was found.
                        return;
                    }
                }

                // For any other object type this cast throws InvalidCastException, which falls
                // into the catch below.
                WelreRio.PostgreSQL.Connection pgConnection = (WelreRio.PostgreSQL.Connection)cmr.AcquireConnection(null);

                if (pgConnection != null)
                {
                    // The argument passed to Connect is true only outside design mode.
                    connection = pgConnection.Connect(!Utils.IsRunningInDesignMode()) as DbConnection;
                    databaseDetermine = new DatabaseDetermine(connection);
                }
            }
            catch (Exception ex)
            {
                // Every failure in this block, including the cast, is handed to the helper for
                // reporting.
                helper.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections()
        {
            if (connection != null)
            {
                // The field is nulled after disposal so that the next AcquireConnections call
                // passes its check.
                connection.Dispose();
                connection = null;
            }
        }

        /// <summary>
        /// Checks run in order: a broken base result, any input, an output count other than two, a
        /// missing table or statement, and finally empty external metadata on the outputs when
        /// ValidateExternalMetadata is on.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            DTSValidationStatus result = base.Validate();
            if (result == DTSValidationStatus.VS_ISBROKEN)
            {
                return result;
            }

            if (base.ComponentMetaData.InputCollection.Count > 0)
            {
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (base.ComponentMetaData.OutputCollection.Count != 2)
            {
                bool dummy;
                base.ErrorSupport.FireErrorWithArgs(Utils.HresultCustomComponent.NumberOfOutputsIsNot,
                    out dummy, 1);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (InputType == InputTypes.Table && string.IsNullOrEmpty(TableOrView))
            {
                bool dummy;
                base.ErrorSupport.FireErrorWithArgs(Utils.HresultCustomComponent.PipelineComponentValidateFailed, out dummy, Res.DatabaseSource.TableOrViewNotSpecified);
                // A missing table or statement cancels validation rather than marking the
                // component broken, so it can be supplied later.
                return DTSValidationStatus.VS_NEEDSCANCEL;
            }

            if (InputType == InputTypes.Statement && string.IsNullOrEmpty(Statement))
            {
                bool dummy;
                base.ErrorSupport.FireErrorWithArgs(Utils.HresultCustomComponent.PipelineComponentValidateFailed, out dummy, Res.DatabaseSource.StatementNotSpecified);
                return DTSValidationStatus.VS_NEEDSCANCEL;
            }

            if (!base.ComponentMetaData.ValidateExternalMetadata)
            {
                // With external metadata validation switched off, column metadata is not checked
                // at all.
                return result;
            }

            // Evaluate output.
            if (base.ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            int errorOutputId = 0, errorRow = 0;
            base.GetErrorOutputInfo(ref errorOutputId, ref errorRow);

            // errorRow is the error output's index, so this picks the other output; with the error
            // output at index 1 it checks index 0.
            if (base.ComponentMetaData.OutputCollection[errorRow != 0 ? 0 : 1].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return result;
        }

        /// <summary>
        /// Runs a schema-only query, maps every schema row to a column definition, adjusts it, and
        /// gives the same column list to both outputs.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Metadata can only be rebuilt between AcquireConnections and ReleaseConnections.
            if (connection == null)
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, Utils.HresultCustomComponent.GetComponentMetadataFailed);

            if (InputType == InputTypes.Table && string.IsNullOrEmpty(TableOrView))
                throw new PipelineComponentHResultException(Res.DatabaseSource.TableOrViewNotSpecified, Utils.HresultCustomComponent.GetComponentMetadataFailed);

            if (InputType == InputTypes.Statement && string.IsNullOrEmpty(Statement))
                throw new PipelineComponentHResultException(Res.DatabaseSource.StatementNotSpecified, Utils.HresultCustomComponent.GetComponentMetadataFailed);

            // For TableOrView "[dbo].[Orders]" the query is "SELECT * FROM [dbo].[Orders]".
            string commandText = InputType == InputTypes.Table ? "SELECT * FROM " + TableOrView : Statement;

            DataTable dtSchema = null;
            DbCommand cmd = null;

            try
            {
                cmd = connection.CreateCommand();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = commandText;

                // SchemaOnly returns column information without rows; the schema table holds one
                // row per result column.
                dtSchema = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();

                if (dtSchema == null)
                {
                    // Without a schema table the outputs are left as they were, and the finally
                    // block still disposes the command.
                    return;
                }

                RefreshColumn[] arrRefreshColumns = dtSchema.Rows.OfType<DataRow>().Select(r => RefreshColumn(r)).ToArray();

                // Adjust common info.
                System.Collections.ArrayList arrRCO = new System.Collections.ArrayList();

                foreach (RefreshColumn rc in arrRefreshColumns)
                {
                    arrRCO.Add(UtilsDB.AdjustRefreshColumn(rc));
                }

                int errorOutputId = 0, errorRow = 0;
                base.GetErrorOutputInfo(ref errorOutputId, ref errorRow);

                IDTSOutput100 outputGood, outputError;

                // errorRow 0 means the error output sits at index 0, so the regular output is at
                // index 1.
                if (errorRow == 0)
                {
                    outputGood = base.ComponentMetaData.OutputCollection[1];
                    outputError = base.ComponentMetaData.OutputCollection[0];
                }
                else
                {
                    outputGood = base.ComponentMetaData.OutputCollection[0];
                    outputError = base.ComponentMetaData.OutputCollection[1];
                }

                System.Collections.Specialized.OrderedDictionary columnMetadataList = new System.Collections.Specialized.OrderedDictionary();
                // Both outputs get the same list, keyed by output name, so rows redirected to the
                // error output carry the same columns.
                columnMetadataList[outputGood.Name] = arrRCO;
                columnMetadataList[outputError.Name] = arrRCO;

                helper.RefreshOutputColumns(columnMetadataList, false, false);
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (dtSchema != null)
                    dtSchema.Dispose();
            }
            return;
        }
        #endregion

        #region Initialization.
        public override void Initialize()
        {
            base.Initialize();

            // With no custom properties the component has not been set up yet, and there is
            // nothing to repair.
            if (base.ComponentMetaData.CustomPropertyCollection.Count == 0)
            {
                return;
            }

            try
            {
                // Set this here as well, just in case.
                helper.SetComponentObjectReference();

                // Fix persistence.
                helper.GetProperty(Consts.TableOrView).TypeConverter = Utils.GetTableEditor();
                helper.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                helper.GetProperty(Consts.Statement).UITypeEditor = Utils.GetTextEditor();

                // This was missing in some times.
                if (helper.GetProperty(Consts.Timeout) == null)
                {
                    // Adding the property with its default keeps the Timeout accessor from finding
                    // no property.
                    base.ComponentMetaData.CustomPropertyCollection.New(Consts.Timeout,
                        Res.DatabaseSource.TimeoutDescription, Consts.DefaultTimeout);
                }
            }
            catch (System.ApplicationException ex)
            {
                // An ApplicationException is reported and rethrown as an HResult exception; any
                // other exception is ignored so loading continues.
                bool dummy = false;
                base.ErrorSupport.FireErrorWithArgs(Utils.HresultCustomComponent.PipelineComponentValidateFailed, out dummy, ex.Message);
                throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Overrides.
        public override void PostExecute()
        {
            try
            {
                base.PostExecute();
            }
            finally
            {
                // The finally block releases the connection even when base.PostExecute throws.
                ReleaseConnections();
            }
        }

        /// <summary>
        /// Runs the query, copies each reader row into the regular buffer, and moves a row to the
        /// error buffer when a column cannot be written and its disposition asks for redirection.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            DbCommand cmd = null;

            try
            {
                IDTSOutput100 errorOutput = null;
                PipelineBuffer errorBuffer = null;

                int errorOutputId = 0, errorRow = 0;
                base.GetErrorOutputInfo(ref errorOutputId, ref errorRow);

                errorOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(errorOutputId);

                // The error buffer exists only when the error output is attached; otherwise
                // failures are reported but not redirected.
                errorBuffer = errorOutput.IsAttached ? buffers[errorRow] : null;

                // Determine outputs.
                int goodRow = (outputIDs[0] == errorOutputId) ? 1 : 0;

                IDTSOutput100 goodOutput =
                    base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[goodRow]);
                PipelineBuffer goodBuffer = buffers[goodRow];

                int expectedColumnsCount = goodOutput.OutputColumnCollection.Count;

                cmd = connection.CreateCommand();

                cmd.CommandType = System.Data.CommandType.Text;
                // The Timeout accessor already replaces values below 1 with 60.
                cmd.CommandTimeout = Timeout;
                cmd.CommandText =
                    InputType == InputTypes.Table ? "SELECT * FROM " + TableOrView : Statement.Trim();

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        base.IncrementRowsRead();

                        goodBuffer.AddRow();

                        // The buffer is written at the same index as the output column, so output
                        // column order must match the buffer column order.
                        for (int col = 0; col < expectedColumnsCount; col++)
                        {
                            IDTSOutputColumn100 outputColumn = goodOutput.OutputColumnCollection[col];

                            // Output columns without an external metadata column are skipped and
                            // left unset.
                            if (outputColumn.ExternalMetadataColumnID == 0)
                            {
                                continue;
                            }

                            IDTSExternalMetadataColumn100 extColumn = goodOutput.ExternalMetadataColumnCollection
                                .GetObjectByID(outputColumn.ExternalMetadataColumnID);

                            // Source values are fetched by the external column's name; a DBNull
                            // leaves the buffer column unset.
                            if (Convert.IsDBNull(reader[extColumn.Name]))
                            {
                                continue;
                            }

                            try
                            {
                                goodBuffer[col] = reader[extColumn.Name];
                                continue;
                            }
                            catch (Exception ex)
                            {
                                // The helper decides the disposition; -1 skips this column and
                                // keeps the row in the regular buffer.
                                int disposition = helper.HandleOutputColumnError(outputColumn, ex);

                                if (disposition == -1)
                                {
                                    continue;
                                }
                                
                                // Without an attached error output, an error naming the value and
                                // column is fired and the loop moves on to the next column.
                                if (errorBuffer == null)
                                {
                                    bool fired;
                                    base.ErrorSupport.FireErrorWithArgs(Utils.HresultCustomComponent.PipelineComponentValidateFailed,
                                        out fired, string.Format(Res.Common.FailedToProcess_2P, reader[extColumn.Name], outputColumn.Name));
                                }
                                else
                                {
                                    // The row is moved: removed from the regular buffer and added
                                    // to the error buffer, and the break stops processing its
                                    // remaining columns.
                                    goodBuffer.RemoveRow();
                                    errorBuffer.AddRow();

                                    // Add only non-special columns to bad buffer.
                                    int errorBufferColId = -1;
                                    foreach (IDTSOutputColumn100 bufferColumn in errorOutput.OutputColumnCollection)
                                    {
                                        errorBufferColId++;

                                        // Only columns with no special flags are copied, leaving
                                        // the error code and error column entries to SetErrorInfo;
                                        // a value that cannot be copied becomes null.
                                        if (bufferColumn.SpecialFlags == 0)
                                        {
                                            try
                                            {
                                                errorBuffer[errorBufferColId] = reader[bufferColumn.Name];
                                            }
                                            catch
                                            {
                                                errorBuffer.SetNull(errorBufferColId);
                                            }
                                        }
                                    }

                                    // Records the error output ID, the disposition as the error
                                    // code and the failing column ID for the row.
                                    errorBuffer.SetErrorInfo(errorOutput.ID, disposition, outputColumn.ID);
                                    break;
                                }
                            }
                        }
                    }
                }

                // Each buffer must be marked as finished, or downstream components keep waiting
                // for rows.
                goodBuffer.SetEndOfRowset();

                if (errorBuffer != null)
                {
                    errorBuffer.SetEndOfRowset();
                }

                return;
            }
            catch (Exception ex)
            {
                // Any exception during the run, including a missing connection, goes to the helper
                // as a fatal error.
                helper.HandleFatalPrimeOutputError(ex);
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
        }
        #endregion

        #region ITableNamesProvider Members

        /// <summary>
        /// Lists tables and views for the designer, using a connection opened from the sender
        /// rather than the field, and closes it before returning; it also replaces
        /// databaseDetermine.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager sender)
        {
            // The cache key is the connection manager ID of the first runtime connection, so a
            // repeated call for the same manager returns the cached list.
            string connectionId = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            // Check if we have previously cached the tables.
            if (connectionId == connectionManagerID)
            {
                return cachedTableNames.ToArray();
            }

            List<string> tableViewNames = new List<string>();
            DbConnection connection = null;

            try
            {
                // The type check is exact, so any other connection manager takes the
                // database-parameters route.
                if (sender.InnerObject.GetType() == typeof(PostgresConnectionManager))
                {
                    connection = (DbConnection)((WelreRio.PostgreSQL.Connection)sender.AcquireConnection(null))
                        .Connect(false);
                }
                else
                {
                    connection = (sender.InnerObject as IDTSConnectionManagerDatabaseParameters100)
                        .GetConnectionForSchema() as DbConnection;
                }
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }

            databaseDetermine = new DatabaseDetermine(connection);

            try
            {
                // Handle SQL.
                if (connection.GetType().Name == "SqlConnection")
                {
                    // Get tables.
                    foreach (DataRow row in connection.GetSchema("Tables").Rows)
                    {
                        // Column 3 of the SQL Server tables schema is the table type; only base
                        // tables are kept, views are read separately below.
                        if (((string)row[3]).ToUpper() != "BASE TABLE")
                        {
                            // Not needed.
                            continue;
                        }

                        string strTable = string.Format("[{0}].[{1}]", (string)row[1], (string)row[2]);
                        tableViewNames.Add(strTable);
                    }

                    // Get views.
                    string strMasterDB;
                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        // Views are filtered by the name of the current database, passed as the first
                        // restriction of the views schema.
                        cmd.CommandText = "SELECT DB_NAME()";
                        // DB_NAME() returns the current database name, which restricts the views
                        // listed below.
                        strMasterDB = cmd.ExecuteScalar().ToString();
                    }

                    foreach (DataRow row in connection.GetSchema("Views", new string[] { strMasterDB }).Rows)
                    {
                        string strTable = string.Format("[{0}].[{1}]", (string)row[1], (string)row[2]);
                        tableViewNames.Add(strTable);
                    }
                }
                else if (databaseDetermine.Odbc.IsSybase || databaseDetermine.OleDb.IsSybase || databaseDetermine.AdoNet.IsSybase)
                {
                    foreach (DataRow row in connection.GetSchema("Tables").Rows)
                    {
                        string strType = ((string)row[3]).ToUpper();

                        if (strType == "TABLE" || strType == "USER_TABLE")
                        {
                            string strTable = string.Format("[{0}].[{1}].[{2}]", row[0], row[1], row[2]);
                            tableViewNames.Add(strTable);
                        }
                    }

                    foreach (DataRow row in connection.GetSchema("Views").Rows)
                    {
                        string strTable = string.Format("[{0}].[{1}].[{2}]", row[0], row[1], row[2]);
                        tableViewNames.Add(strTable);
                    }
                }
                else
                {
                    string firstLetter = "[";
                    string lastLetter = "]";

                    // Names are quoted with backticks for MySqlConnection and with square brackets
                    // otherwise.
                    if (connection.GetType().Name == "MySqlConnection")
                    {
                        firstLetter = "`";
                        lastLetter = "`";
                    }

                    string strMasterDB = string.Empty;
                    // With the Oracle flags the current user is passed as the second, owner
                    // restriction, so only that user's tables and views are listed.
                    if (databaseDetermine.Odbc.IsOracle || databaseDetermine.OleDb.IsOracle)
                    {
                        using (DbCommand cmd = connection.CreateCommand())
                        {
                            cmd.CommandText = "SELECT USER FROM DUAL";
                            strMasterDB = cmd.ExecuteScalar().ToString();
                        }
                    }

                    DataTable dtTables = databaseDetermine.Odbc.IsOracle || databaseDetermine.OleDb.IsOracle
                        ? connection.GetSchema("Tables", new string[] { null, strMasterDB })
                        : connection.GetSchema("Tables");

                    foreach (DataRow row in dtTables.Rows)
                    {
                        string strType = ((string)row[3]).ToUpper();

                        if (strType == "TABLE" || strType == "USER_TABLE" || strType == "BASE TABLE")
                        {
                            string strTable;

                            // A null or blank schema gives the bare name; otherwise the format
                            // yields "[s].[t]" for schema s and table t, or "`s`.`t`" with
                            // backticks.
                            if (row[1] is DBNull || string.IsNullOrWhiteSpace((string)row[1]))
                            {
                                strTable = (string)row[2];
                            }
                            else
                            {
                                strTable = string.Format("{0}{2}{1}.{0}{3}{1}",
                                    firstLetter, lastLetter, row[1], row[2]);
                            }

                            tableViewNames.Add(strTable);
                        }
                    }

                    // Views are not listed when the ADO.NET DB2 flag is set.
                    if (!databaseDetermine.AdoNet.IsDB2)
                    {
                        DataTable dtViews = databaseDetermine.Odbc.IsOracle || databaseDetermine.OleDb.IsOracle
                            ? connection.GetSchema("Views", new string[] { null, strMasterDB })
                            : connection.GetSchema("Views");

                        foreach (DataRow row in dtViews.Rows)
                        {
                            string strTable;

                            if (row[1] is DBNull || string.IsNullOrWhiteSpace((string)row[1]))
                            {
                                strTable = (string)row[2];
                            }
                            else
                            {
                                strTable = string.Format("{0}{2}{1}.{0}{3}{1}",
                                    firstLetter, lastLetter, row[1], row[2]);
                            }

                            tableViewNames.Add(strTable);
                        }
                    }
                }

                // The list is sorted with the default string comparer before it is cached and
                // returned.
                tableViewNames.Sort();

                // Cache it.
                cachedTableNames = tableViewNames;
                connectionManagerID = connectionId;
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box, the cache is left unchanged, and the names
                // gathered so far are still returned.
                MessageBox.Show(ex.Message, Res.DatabaseSource.DisplayName);
            }
            finally
            {
                // Only this method's local connection is disposed; the connection field is left
                // untouched.
                if (connection != null)
                    connection.Dispose();
            }

            return tableViewNames.ToArray();
        }

        #endregion

        /// <summary>
        /// Static properties read through the LocalizationType set in the component attribute, and
        /// hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription { get { return Res.DatabaseSource.Description; } }
        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.DatabaseSource.DisplayName; } }

        /// <summary>
        /// Null outside an AcquireConnections and ReleaseConnections pair.
        /// </summary>
        internal DbConnection Connection { get { return connection; } }
        /// <summary>
        /// The stored property value must be an InputTypes value, or this cast throws.
        /// </summary>
        internal InputTypes InputType { get { return (InputTypes)(helper.GetProperty(Consts.InputType).Value); } }
        internal string TableOrView { get { return helper.GetPropertyAsString(Consts.TableOrView); } }
        internal string Statement { get { return helper.GetPropertyAsStringInvariant(Consts.Statement); } }

        /// <summary>
        /// A stored value below 1 falls back to 60; a stored value of 30 stays 30.
        /// </summary>
        internal int Timeout
        {
            get
            {
                // The property must hold an int for this cast to succeed.
                int t = (int)helper.GetProperty(Consts.Timeout).Value;
                return t >= 1 ? t : Consts.DefaultTimeout;
            }
        }

        /// <summary>
        /// Maps one schema table row to a column definition, using the Npgsql mapper when the
        /// ADO.NET PostgreSQL flag is set and the general mapper otherwise.
        /// </summary>
        private RefreshColumn RefreshColumn(DataRow r)
        {
            DataType dt;
            int iLength;
            int iPrecision = 0;
            int iScale = 0;
            int iCodePage = 0;

            try
            {
                if (databaseDetermine.AdoNet.IsPostgre)
                {
                    CDCHelper.GetDtsTypeFromNpgsqlDataRow(r, out dt, out iLength, out iPrecision, out iScale, out iCodePage);
                }
                else
                {
                    Utils.GetDtsTypeFromDataRow(r, out dt, out iLength, out iPrecision, out iScale, out iCodePage);
                }
            }
            catch (Exception)
            {
                // Possibly something went wrong with the call.
                dt = DataType.DT_WSTR;
                iLength = 255;
            }

            string columnName = (string)r["ColumnName"];

            RefreshColumn oReturn = new RefreshColumn
                {
                    Name = columnName,
                    DataType = dt,
                    Length = iLength,
                    Precision = iPrecision,
                    Scale = iScale,
                    CodePage = iCodePage
                };

            // The schema row's ColumnSize must hold an int for this cast to succeed.
            int iColumnSize = (int)r["ColumnSize"];

            // With the ODBC Teradata flag, FixColumnSize may change the data type and the size,
            // and the resulting size is stored as a ColumnSize property on the column.
            if (databaseDetermine.Odbc.IsTeradata)
            {
                TdUtils.FixColumnSize(oReturn.Precision, ref oReturn.DataType, ref iColumnSize);
                oReturn.Properties = new PropertyDefinition[] {
                    new PropertyDefinition {
                        Name = "ColumnSize",
                        Value = iColumnSize
                    }
                };
            }

            // A final provider-specific adjustment of the data type, using the same flags, the
            // schema row and the column size.
            UtilsDB.AdjustColumnType(ref oReturn.DataType, databaseDetermine, r, iColumnSize);
            return oReturn;
        }
    }
}
