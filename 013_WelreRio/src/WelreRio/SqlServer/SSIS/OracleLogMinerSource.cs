/*
 * An SSIS data flow source that mines Oracle redo logs with LogMiner for one table. It sends
 * inserted, updated and deleted rows to three outputs, and it also has an error output. At design
 * time the component creates its properties and outputs, and ReinitializeMetaData builds every
 * output's columns from a schema-only query of the table plus a RowDataXml text column. At run
 * time AcquireConnections opens one connection that every query shares. PrimeOutput reads the last
 * processed SCN from a package variable, mines log files window by window up to the current
 * archived SCN, parses each change statement into column values, and writes the end SCN back to
 * the variable. ReleaseConnections, which PostExecute also calls, disposes the connection so it
 * can be acquired again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;
using ConnectionManager = Microsoft.SqlServer.Dts.Runtime.ConnectionManager;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// A source component that reads table changes from the Oracle LogMiner.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Oracle.LogMinerSource.Icon.ico",
        LocalizationType = typeof(OracleLogMinerSource),
        UITypeName = "WelreRio.SqlServer.SSIS.OracleLogMinerSourceUI, " +
            "WelreRio.SSISPlus.UI.2014, " +
            "Version=1.0.0.0, Culture=Neutral, " +
            "PublicKeyToken=16cf490bb80c34ea"
        )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OracleLogMinerSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Shared helper used across the component for custom property access, warning and
        /// information messages, and error handling.
        /// </summary>
        private ComponentHelper helper;
        /// <summary>
        /// Set by AcquireConnections and disposed and cleared by ReleaseConnections. The schema
        /// query, Validate's database check and every PrimeOutput command use it, and
        /// AcquireConnections refuses to run while it is still set.
        /// </summary>
        private DbConnection connection;
        /// <summary>
        /// Together with tableNames, this caches the result of GetTables. A call whose first
        /// runtime connection still has this connection manager ID returns the cached list without
        /// querying the database.
        /// </summary>
        private string rememberedConnManagerID = string.Empty;
        private List<string> tableNames;
        /// <summary>
        /// Built from the connection in AcquireConnections. Validate uses it to require an ADO.NET
        /// Oracle connection, and parseColumnSchema passes it on when adjusting column types.
        /// </summary>
        private DatabaseDetermine dbDetermine;

        #region Properties

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.OracleLogMinerSource.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.OracleLogMinerSource.DisplayName;
            }
        }

        internal DbConnection Connection
        {
            get
            {
                return connection;
            }
        }

        /// <summary>
        /// The table name as entered, possibly schema-qualified and quoted, such as "HR"."EMP", and
        /// empty when unset. It is used as given in the schema query, and GetSchemaTable splits it
        /// for the LogMiner filter.
        /// </summary>
        internal string Table
        {
            get
            {
                return helper.GetPropertyAsString(Consts.Table, string.Empty);
            }
        }

        /// <summary>
        /// Name of the package variable that holds the SCN to start from. PrimeOutput reads it and
        /// then overwrites it with the SCN it mined up to.
        /// </summary>
        internal string SCNVariable
        {
            get
            {
                return helper.GetPropertyAsString(Consts.SCNVariable, string.Empty);
            }
        }

        /// <summary>
        /// Command timeout in seconds for the LogMiner commands. A stored value below 1, such as 0
        /// or -5, falls back to 180.
        /// </summary>
        internal int Timeout
        {
            get
            {
                int val = (int)helper.GetProperty(Consts.Timeout).Value;
                return val >= 1 ? val : Consts.DefaultTimeout;
            }
        }

        #endregion

        /// <summary>
        /// The helper is created here because every override, including ProvideComponentProperties,
        /// relies on it.
        /// </summary>
        public OracleLogMinerSource()
        {
            this.helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Rebuilds the component from scratch: it clears existing inputs, outputs and properties,
        /// then adds the Table, SCNVariable and Timeout properties, the runtime connection and the
        /// outputs.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            base.RemoveAllInputsOutputsAndCustomProperties();

            this.helper.SetDescriptionAndContactInfo(Res.OracleLogMinerSource.Description);

            // Table uses CPET_NOTIFY so it can be set through a property expression with the
            // component notified; the other two properties use CPET_DEFAULT.
            this.ComponentMetaData.CustomPropertyCollection.New(
                Consts.Table, Res.OracleLogMinerSource.TableDescription,
                string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();

            this.ComponentMetaData.CustomPropertyCollection.New(
                Consts.SCNVariable, Res.OracleLogMinerSource.SCNVariableDescription,
                string.Empty, DTSCustomPropertyExpressionType.CPET_DEFAULT,
                DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetVariableEditor();

            this.ComponentMetaData.CustomPropertyCollection.New(Consts.Timeout,
                Res.OracleLogMinerSource.TimeoutDescription, Consts.DefaultTimeout,
                DTSCustomPropertyExpressionType.CPET_DEFAULT, DTSPersistState.PS_DEFAULT);

            this.helper.SetRuntimeConnection(
                Consts.DbConnection, Res.OracleLogMinerSource.ConnectionDescription);

            this.helper.SetComponentObjectReference();

            // The insert, update and delete outputs are created in this order with external
            // metadata in use, so ReinitializeMetaData can fill them with the same column list.
            var insertOutput = base.ComponentMetaData.OutputCollection.New();
            insertOutput.Name = Res.OracleLogMinerSource.InsertOutputName;
            insertOutput.ExternalMetadataColumnCollection.IsUsed = true;

            var updateOutput = base.ComponentMetaData.OutputCollection.New();
            updateOutput.Name = Res.OracleLogMinerSource.UpdateOutputName;
            updateOutput.ExternalMetadataColumnCollection.IsUsed = true;

            var deleteOutput = base.ComponentMetaData.OutputCollection.New();
            deleteOutput.Name = Res.OracleLogMinerSource.DeleteOutputName;
            deleteOutput.ExternalMetadataColumnCollection.IsUsed = true;

            // Enables error dispositions so that AddErrorOutput below can add the error output,
            // which brings the total to the four outputs that Validate requires.
            base.ComponentMetaData.UsesDispositions = true;

            base.AddErrorOutput(Res.OracleLogMinerSource.ErrorOutput, 0, 0);
        }

        /// <summary>
        /// Gets an ADO.NET connection from the connection manager bound to the IDbConnection
        /// runtime connection. A missing runtime connection or manager fires an error with its
        /// HRESULT and throws, while a failure to open the connection itself is passed to the
        /// helper.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // A connection left over from an earlier call must be released first, so a second
            // acquire without ReleaseConnections fails here.
            if (connection != null)
            {
                bool cancel;
                base.ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 runtimeConn;
            try
            {
                runtimeConn = base.ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                bool cancel;
                base.ErrorSupport.FireErrorWithArgs(
                    -1071611878,
                    out cancel, new object[] { Consts.DbConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 connMan = runtimeConn.ConnectionManager;
            if (connMan == null)
            {
                bool cancel;
                base.ErrorSupport.FireErrorWithArgs(
                    -1071611877,
                    out cancel, new object[] { runtimeConn.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }
            try
            {
                // The connection manager's inner object must expose database parameters.
                // GetConnectionForSchema returns the provider connection, which is kept only if it
                // is a DbConnection; otherwise the field becomes null.
                IDTSConnectionManagerDatabaseParameters100 dbParams = (IDTSConnectionManagerDatabaseParameters100)((IDTSObjectHost100)connMan).InnerObject;
                connection = dbParams.GetConnectionForSchema() as DbConnection;
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }

            dbDetermine = new DatabaseDetermine(connection);
        }

        /// <summary>
        /// Disposes and clears the connection so a later AcquireConnections does not hit the
        /// already-connected error. The null check makes a second call do nothing.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        /// <summary>
        /// Checks, in order, the license, base validation, that there are no inputs, that there are
        /// exactly four outputs, an Oracle ADO.NET connection when one is held, a Table, an
        /// SCNVariable, and finally external metadata. Missing settings return VS_ISCORRUPT.
        /// Missing external columns return VS_NEEDSNEWMETADATA, which calls for
        /// ReinitializeMetaData.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            DTSValidationStatus val = base.Validate();
            if (val == DTSValidationStatus.VS_ISBROKEN) return val;

            // Check that the component has no inputs.
            if (ComponentMetaData.InputCollection.Count != 0)
            {
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (ComponentMetaData.OutputCollection.Count != 4)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISBROKEN;
            }
            
            // The database type can only be checked while a connection is held, so without one
            // this step is skipped.
            if (connection != null)
            {
                if (!dbDetermine.IsAdoNet || !dbDetermine.AdoNet.IsOracle)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.OracleLogMinerSource.UnsupportedDatabase });
                    return DTSValidationStatus.VS_ISCORRUPT;
                }
            }

            if (string.IsNullOrEmpty(Table))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.OracleLogMinerSource.TableNotSpecified });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(SCNVariable))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.OracleLogMinerSource.SCNVariableNotSpecified });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // When external metadata validation is off, the external column checks below are not
            // run.
            if (!base.ComponentMetaData.ValidateExternalMetadata) return val;

            // External metadata column must exist.
            if (base.ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // Error output must also have final external metadata column.
            int importantOutput = 0, errorOutput = 0;
            // The second value is the error output's index. With the error output at 0 the first
            // data output is at 1; otherwise it is at 0.
            base.GetErrorOutputInfo(ref importantOutput, ref errorOutput);

            int dataOutput = errorOutput == 0 ? 1 : 0;
            if (base.ComponentMetaData.OutputCollection[dataOutput].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return val;
        }

        /// <summary>
        /// Rebuilds every output's columns from the table's current schema. It needs a held
        /// connection and a Table, and throws with HRESULT -1071628250 if either is missing.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            if (connection == null)
            {
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
            }

            if (string.IsNullOrEmpty(Table))
            {
                throw new PipelineComponentHResultException(Res.OracleLogMinerSource.TableNotSpecified, -1071628250);
            }

            DataTable schemaTable = null;
            DbCommand command = null;
            string sql = "SELECT * FROM " + Table;

            try
            {
                command = connection.CreateCommand();
                command.CommandType = CommandType.Text;
                command.CommandText = sql;

                // SchemaOnly returns column information without fetching rows. Each row of the
                // schema table describes one column of the table.
                schemaTable = command.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();

                if (schemaTable == null) return;

                // build RefreshColumns
                var columns = schemaTable.Rows
                    .OfType<DataRow>().Select(x => parseColumnSchema(x)).ToArray();

                // Each parsed column is adjusted by UtilsDB before it is added, and the list keeps
                // the table's column order.
                ArrayList arr = new ArrayList();
                foreach (RefreshColumn c in columns)
                    arr.Add(UtilsDB.AdjustRefreshColumn(c));

                // An extra 4000-character Unicode column that receives the raw SQL_REDO text of
                // each mined change in PrimeOutput.
                RefreshColumn ret = new RefreshColumn();
                ret.Name = "RowDataXml";
                ret.DataType = DataType.DT_WSTR;
                ret.Length = 4000;

                arr.Add(ret);

                int importantOutput = 0, errorOutput = 0;
                base.GetErrorOutputInfo(ref importantOutput, ref errorOutput);

                IDTSOutput100 insertOutput;
                IDTSOutput100 updateOutput;
                IDTSOutput100 deleteOutput;
                IDTSOutput100 noneOutput;

                // With the error output at index 0, the data outputs are taken from indexes 1 to
                // 3; otherwise they come from 0 to 2 and index 3 is used as the fourth entry. The
                // fourth output, noneOutput, gets the same columns as the other three.
                if (errorOutput == 0)
                {
                    insertOutput = base.ComponentMetaData.OutputCollection[1];
                    updateOutput = base.ComponentMetaData.OutputCollection[2];
                    deleteOutput = base.ComponentMetaData.OutputCollection[3];
                    noneOutput = base.ComponentMetaData.OutputCollection[0];
                }
                else
                {
                    insertOutput = base.ComponentMetaData.OutputCollection[0];
                    updateOutput = base.ComponentMetaData.OutputCollection[1];
                    deleteOutput = base.ComponentMetaData.OutputCollection[2];
                    noneOutput = base.ComponentMetaData.OutputCollection[3];
                }

                // The dictionary is keyed by output name, and all four entries share one list, so
                // every output receives identical columns.
                var outputColumns = new System.Collections.Specialized.OrderedDictionary();
                outputColumns[insertOutput.Name] = arr;
                outputColumns[updateOutput.Name] = arr;
                outputColumns[deleteOutput.Name] = arr;
                outputColumns[noneOutput.Name] = arr;

                this.helper.RefreshOutputColumns(outputColumns, false, false);
            }
            finally
            {
                // Disposal runs even when the query or the schema parsing throws.
                if (command != null)
                    command.Dispose();
                if (schemaTable != null)
                    schemaTable.Dispose();
            }
        }

        /// <summary>
        /// Turns one schema table row into a RefreshColumn with SSIS type, length, precision, scale
        /// and code page. If the type cannot be mapped, the column falls back to a 255-character
        /// Unicode string.
        /// </summary>
        RefreshColumn parseColumnSchema(DataRow row)
        {
            DataType type;
            int length;
            int precision = 0;
            int scale = 0;
            int codepage = 0;

            try
            {
                Utils.GetDtsTypeFromDataRow(row, out type, out length, out precision, out scale, out codepage);
            }
            catch (Exception)
            {
                type = DataType.DT_WSTR; length = 255;
            }

            string name = (string)row[SchemaTableColumn.ColumnName];
            RefreshColumn ret = new RefreshColumn
            {
                Name = name,
                DataType = type,
                Length = length,
                Precision = precision,
                Scale = scale,
                CodePage = codepage,
            };

            // ProviderType is unboxed straight to int, so the provider has to supply it as an
            // integer. UtilsDB uses it to refine the type for the detected database.
            int sqlDataType = (int)row["ProviderType"];

            UtilsDB.AdjustColumnType(ref ret.DataType, dbDetermine, row, sqlDataType);
            return ret;
        }

        /// <summary>
        /// The connection is released even when the base PostExecute throws, so it does not outlive
        /// the run.
        /// </summary>
        public override void PostExecute()
        {
            try
            {
                base.PostExecute();
            }
            finally
            {
                ReleaseConnections();
            }
        }

        /// <summary>
        /// Names of the custom properties and the runtime connection. Creating the properties and
        /// reading them both use these strings, so the two stay in step only through these
        /// constants.
        /// </summary>
        internal static class Consts
        {
            public const string DbConnection = "IDbConnection";
            public const string Table = "Table";
            public const string SCNVariable = "SCNVariable";
            public const string Timeout = "Timeout";

            /// <summary>
            /// In seconds. Timeout also returns this value when the stored value is below 1.
            /// </summary>
            public const int DefaultTimeout = 180;
        }

        /// <summary>
        /// The values match the OPERATION_CODE numbers that the contents query filters on and that
        /// PrimeOutput compares against.
        /// </summary>
        internal enum Operation
        {
            Insert = 1,
            Delete = 2,
            Update = 3
        }

        /// <summary>
        /// The set of outputs is fixed: adding an output fires an error and throws every time.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            base.ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        /// <summary>
        /// Removing an output likewise fires an error and throws every time.
        /// </summary>
        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            base.ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        /// <summary>
        /// Reattaches the table and variable editors to the existing properties when the component
        /// loads. An ApplicationException is reported and rethrown as a failure HRESULT; any other
        /// exception is ignored so that loading continues.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // To apply after primary project file upgrade.
            if (base.ComponentMetaData.CustomPropertyCollection.Count == 0) return;

            try
            {
                helper.SetComponentObjectReference();

                var pTable = helper.GetProperty(Consts.Table);
                pTable.TypeConverter = Utils.GetTableEditor();

                var pSCNVariable = this.helper.GetProperty(Consts.SCNVariable);
                pSCNVariable.UITypeEditor = Utils.GetVariableEditor();
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the whole extraction. An empty SCN variable only records the current SCN and ends
        /// all outputs. Otherwise each loop pass mines one log file's SCN window and routes
        /// matching changes to the insert, update or delete output, and afterwards the variable is
        /// set to the end SCN. Any exception goes to the helper as a fatal PrimeOutput error.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                long startSCN = 0;
                string startSCNStr = GetStartSCN();
                // The end of the range is read once, up front. Changes with a higher SCN are left
                // for a later run.
                long endSCN = GetCurrentSCN();
                // On the first run nothing is mined; storing the current SCN makes the next run
                // start from there. Every non-null buffer still gets end-of-rowset so downstream
                // components can finish.
                if (string.IsNullOrEmpty(startSCNStr))
                {
                    UpsertSCN(endSCN.ToString());
                    foreach (var item in buffers)
                    {
                        if (item != null)
                            item.SetEndOfRowset();
                    }

                    helper.FireWarning(Res.OracleLogMinerSource.EmptyStartSCN);
                    return;
                }

                // A value that is not a whole number, such as "abc", is reported and thrown, and
                // the throw reaches the catch below.
                if (!long.TryParse(startSCNStr, out startSCN))
                {
                    bool cancel = false;
                    base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.OracleLogMinerSource.InvalidStartSCN });
                    throw new PipelineComponentHResultException(-1071636447);
                }


                int errorOutputID = 0;
                int errorOutputIndex = 0;
                // Returns the error output's ID and its index in buffers. That buffer is used only
                // if the error output is attached.
                base.GetErrorOutputInfo(ref errorOutputID, ref errorOutputIndex);

                IDTSOutput100 errorOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(errorOutputID);
                PipelineBuffer errorOutputBuffer = errorOutput.IsAttached ? buffers[errorOutputIndex] : null;

                IDTSOutput100 insertOutput;
                PipelineBuffer insertOutputBuffer;

                IDTSOutput100 updateOutput;
                PipelineBuffer updateOutputBuffer;

                IDTSOutput100 deleteOutput;
                PipelineBuffer deleteOutputBuffer;

                // When the error output is first in outputIDs, the insert, update and delete
                // outputs are at positions 1 to 3; otherwise they are at 0 to 2. A detached output
                // gets a null buffer.
                if (outputIDs[0] == errorOutputID)
                {
                    insertOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[1]);
                    insertOutputBuffer = insertOutput.IsAttached ? buffers[1] : null;
                    updateOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[2]);
                    updateOutputBuffer = updateOutput.IsAttached ? buffers[2] : null;
                    deleteOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[3]);
                    deleteOutputBuffer = deleteOutput.IsAttached ? buffers[3] : null;
                }
                else
                {
                    insertOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[0]);
                    insertOutputBuffer = insertOutput.IsAttached ? buffers[0] : null;
                    updateOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[1]);
                    updateOutputBuffer = updateOutput.IsAttached ? buffers[1] : null;
                    deleteOutput = base.ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[2]);
                    deleteOutputBuffer = deleteOutput.IsAttached ? buffers[2] : null;
                }

                helper.FireInformation($"SCN [{startSCN}] -> [{endSCN}]");

                // One command object is reused for every statement, which is why its parameters
                // are cleared before each new command text.
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = Timeout;

                    // Stop log miner if it is still running.
                    command.CommandText = "BEGIN DBMS_LOGMNR.END_LOGMNR; END;";
                    command.ExecuteNonQuery();

                    // Each pass mines one log file, from startSCN up to just before that
                    // file's high SCN or up to endSCN.
                    while (startSCN <= endSCN)
                    {
                        // find a end scn
                        command.Parameters.Clear();
                        // Picks the earliest log file by LOW_SCN that either starts at or after
                        // the start SCN or ends beyond it, which means the file holding startSCN
                        // or the next one after it.
                        command.CommandText =
                            "SELECT * FROM TABLE (DBMS_LOGMNR.GET_LOGFILES_INFO) t " +
                            "WHERE (t.LOW_SCN >= :low_scn OR t.HIGH_SCN > :high_scn) " +
                            "ORDER BY t.LOW_SCN";

                        // Both bounds of the query are set to the start SCN.
                        AddCommandParameter(command, ":low_scn", DbType.Int64, startSCN);
                        AddCommandParameter(command, ":high_scn", DbType.Int64, startSCN);

                        string fileName;
                        long nextSCN;

                        using (var reader = command.ExecuteReader())
                        {
                            // If no such file exists, there is nothing left to mine. The loop ends
                            // here, but the variable is still advanced to endSCN below.
                            if (!reader.Read())
                            {
                                helper.FireWarning(string.Format(
                                    "No more rows available from supplemental log since SCN #{0}", startSCN));
                                break;
                            }

                            fileName = Convert.ToString(reader["FILENAME"]);
                            nextSCN = Convert.ToInt64(reader["HIGH_SCN"]);
                        }

                        // Example: start 100, the file's high SCN 150, end 500 gives a window
                        // of 100..149.
                        long endSCN2 = Math.Min(endSCN, nextSCN - 1);

                        // add logs for mining
                        command.Parameters.Clear();
                        // A fresh session is started for each file. The previous session is ended,
                        // the file is added with the NEW option as the only file in the list, and
                        // mining starts over just this window with the online catalog as the
                        // dictionary.
                        command.CommandText = "BEGIN DBMS_LOGMNR.END_LOGMNR; END;";
                        command.ExecuteNonQuery();

                        command.Parameters.Clear();
                        command.CommandText = 
                            "BEGIN DBMS_LOGMNR.ADD_LOGFILE(LOGFILENAME => :logfile, OPTIONS => DBMS_LOGMNR.NEW); END;";
                        AddCommandParameter(command, ":logfile", DbType.String, fileName);
                        command.ExecuteNonQuery();

                        command.Parameters.Clear();
                        command.CommandText =
                            "BEGIN DBMS_LOGMNR.START_LOGMNR(STARTSCN => :startscn, ENDSCN => :endscn, " +
                            "OPTIONS => DBMS_LOGMNR.DICT_FROM_ONLINE_CATALOG); END;";
                        AddCommandParameter(command, ":startscn", DbType.Int64, startSCN);
                        AddCommandParameter(command, ":endscn", DbType.Int64, endSCN2);
                        command.ExecuteNonQuery();

                        // find out schema and table
                        string schemaName, tableName;
                        // Without a dot in the name, the schema stays null and any owner matches.
                        GetSchemaTable(Table, out schemaName, out tableName);

                        command.Parameters.Clear();
                        command.CommandText =
                            "SELECT * FROM V$LOGMNR_CONTENTS" +
                            " WHERE(SCN >= :startscn AND SCN <= :endscn)" +
                            " AND(SEG_OWNER = :schema OR :schema IS NULL)" +
                            " AND(SEG_NAME = :table)" +
                            " AND(OPERATION_CODE = 1 OR OPERATION_CODE = 2 OR OPERATION_CODE = 3)";

                        AddCommandParameter(command, ":startscn", DbType.Int64, startSCN);
                        AddCommandParameter(command, ":endscn", DbType.Int64, endSCN2);
                        AddCommandParameter(command, ":schema", DbType.String, schemaName);
                        AddCommandParameter(command, ":table", DbType.String, tableName);

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The row is counted whenever it is read, even when its output is
                                // detached and the row is dropped.
                                IncrementRowsRead(1);

                                // Each branch parses the change into column values keyed by name,
                                // adds RowDataXml holding the raw SQL_REDO text, and writes the
                                // row to its output.
                                if (Convert.ToInt32(reader["OPERATION_CODE"]) == (int)Operation.Insert && insertOutput.IsAttached)
                                {
                                    var obj = LogMinerDMLParser.ParseInsert(reader["SQL_REDO"].ToString());
                                    obj.Assignments.Add("RowDataXml", reader["SQL_REDO"].ToString());
                                    AddRow(obj, insertOutput, insertOutputBuffer, errorOutput, errorOutputBuffer);
                                }
                                else if (Convert.ToInt32(reader["OPERATION_CODE"]) == (int)Operation.Update && updateOutput.IsAttached)
                                {
                                    var obj = LogMinerDMLParser.ParseUpdate(reader["SQL_REDO"].ToString());
                                    obj.Assignments.Add("RowDataXml", reader["SQL_REDO"].ToString());
                                    AddRow(obj, updateOutput, updateOutputBuffer, errorOutput, errorOutputBuffer);
                                }
                                else if (Convert.ToInt32(reader["OPERATION_CODE"]) == (int)Operation.Delete && deleteOutput.IsAttached)
                                {
                                    // For a delete, the column values come from SQL_UNDO parsed
                                    // with the insert parser, while RowDataXml still holds the
                                    // SQL_REDO text.
                                    var obj = LogMinerDMLParser.ParseInsert(reader["SQL_UNDO"].ToString());
                                    obj.Assignments.Add("RowDataXml", reader["SQL_REDO"].ToString());
                                    AddRow(obj, deleteOutput, deleteOutputBuffer, errorOutput, errorOutputBuffer);
                                }
                            }
                        }

                        // Stop log miner.
                        command.Parameters.Clear();
                        command.CommandText = "BEGIN DBMS_LOGMNR.END_LOGMNR; END;";
                        command.ExecuteNonQuery();

                        // Continues just past this window, so with the example above the next pass
                        // starts at 150. The loop ends once the start passes endSCN.
                        startSCN = endSCN2 + 1;
                    }

                    // Stored as text; the next run starts from this value.
                    UpsertSCN(endSCN.ToString());
                }

                foreach (var item in buffers)
                {
                    if (item != null)
                        item.SetEndOfRowset();
                }
            }
            catch (Exception ex)
            {
                helper.HandleFatalPrimeOutputError(ex);
            }
        }

        /// <summary>
        /// Holds a read lock on the SCN variable only while copying its value as text, and the
        /// finally unlocks whenever the lock was taken.
        /// </summary>
        string GetStartSCN()
        {
            IDTSVariables100 varsOut = null;

            try
            {
                VariableDispenser.LockOneForRead(SCNVariable, ref varsOut);
                return varsOut[0].Value.ToString();
            }
            finally
            {
                if (varsOut != null)
                    varsOut.Unlock();
            }
        }

        /// <summary>
        /// Writes the SCN as a string under a write lock, which the finally releases even if the
        /// assignment throws.
        /// </summary>
        void UpsertSCN(string SCN)
        {
            IDTSVariables100 varsOut = null;

            try
            {
                VariableDispenser.LockOneForWrite(SCNVariable, ref varsOut);
                varsOut[SCNVariable].Value = SCN;
            }
            finally
            {
                if (varsOut != null)
                    varsOut.Unlock();
            }
        }

        // Return the SCN associated with the latest redo log file.
        long GetCurrentSCN()
        {
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // Takes the highest NEXT_CHANGE# among archived, non-standby logs that share the
                // current log's RESETLOGS_CHANGE# and subtracts one. For example, a maximum of
                // 5001 gives 5000.
                command.CommandText =
                    "SELECT MAX(a.NEXT_CHANGE#)-1 AS CURRENT_SCN " +
                    "FROM v$archived_log a, v$log l " +
                    "WHERE a.ARCHIVED = 'YES' and a.STANDBY_DEST = 'NO' " +
                    "AND l.STATUS = 'CURRENT' " +
                    "AND a.RESETLOGS_CHANGE# = l.RESETLOGS_CHANGE#";

                // Get SCN.
                var result = command.ExecuteScalar();
                // When no archived log matches, the query yields NULL. Throwing here sends
                // PrimeOutput to its fatal-error handler.
                if (result == null || result == DBNull.Value)
                {
                    throw new InvalidOperationException("Current SCN is empty");
                }

                return Convert.ToInt64(result);
            }
        }

        /// <summary>
        /// A null value is stored as DBNull, which is how a missing schema name reaches the query
        /// as SQL NULL.
        /// </summary>
        void AddCommandParameter(DbCommand command, string name, DbType type, object value)
        {
            DbParameter p = command.CreateParameter();
            p.ParameterName = name;
            p.DbType = type;
            p.Value = value ?? DBNull.Value;
            command.Parameters.Add(p);
        }

        /// <summary>
        /// Trims the name, removes double quotes and splits it at the first dot. For example,
        /// "HR"."EMP" gives schema HR and table EMP, EMP alone gives only a table, and HR. leaves
        /// both null.
        /// </summary>
        private void GetSchemaTable(string schemaTable, out string schemaName, out string tableName)
        {
            schemaName = null;
            tableName = null;

            string s = schemaTable.Trim();
            s = s.Replace("\"", string.Empty);

            int idx = s.IndexOf('.');
            // A name without a dot is taken as a table name with no schema.
            if (idx < 0)
            {
                tableName = s;
                return;
            }
            // A qualified name has to have a dot that is neither the first nor the last character,
            // such as S.T.
            if (idx <= 0 || idx == s.Length - 1) return;

            schemaName = s.Substring(0, idx);
            tableName = s.Substring(idx + 1);
        }

        /// <summary>
        /// Adds one row to the given output buffer and fills each output column with the parsed
        /// value whose key matches the column's external metadata name. A name that is absent or
        /// holds DBNull leaves the cell unset. A failed assignment goes to the helper: a result of
        /// -1 keeps the row and moves on; with no error buffer an error is fired and the loop
        /// continues; otherwise the row moves to the error output and the method returns.
        /// </summary>
        private void AddRow(
            LogMinerDMLObj obj,
            IDTSOutput100 insertOutput,
            PipelineBuffer insertOutputBuffer,
            IDTSOutput100 errorOutput,
            PipelineBuffer errorOutputBuffer)
        {
            insertOutputBuffer.AddRow();
            for (int i = 0; i < insertOutput.OutputColumnCollection.Count; i++)
            {
                IDTSOutputColumn100 outputColumn = insertOutput.OutputColumnCollection[i];
                IDTSExternalMetadataColumn100 externalMetadataColumn =
                    insertOutput.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);

                if (obj.Assignments.ContainsKey(externalMetadataColumn.Name) &&
                    !Convert.IsDBNull(obj.Assignments[externalMetadataColumn.Name]))
                {
                    try
                    {
                        insertOutputBuffer[i] = obj.Assignments[externalMetadataColumn.Name];
                    }
                    catch (Exception ex)
                    {
                        int redirectResult = helper.HandleOutputColumnError(outputColumn, ex);
                        if (redirectResult == -1)
                            continue;

                        if (errorOutputBuffer == null)
                        {
                            bool cancel = false;
                            base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] {
                                string.Format(Res.Common.FailedToProcess_2P, obj.Assignments[externalMetadataColumn.Name], outputColumn.Name) });
                        }
                        else
                        {
                            // Remove row from recordset since it belongs to ErrorOutput.
                            insertOutputBuffer.RemoveRow();
                            errorOutputBuffer.AddRow();
                            int ind = -1;
                            foreach (IDTSOutputColumn100 col in errorOutput.OutputColumnCollection)
                            {
                                ind++;
                                // We only process ordinal columns on ErrorOutput.
                                if (col.SpecialFlags != 0)
                                    continue;

                                try
                                {
                                    // Error columns are matched to the parsed values by name. A
                                    // missing name or a value that cannot be stored leaves the
                                    // cell null.
                                    errorOutputBuffer[ind] = obj.Assignments[col.Name];
                                }
                                catch
                                {
                                    errorOutputBuffer.SetNull(ind);
                                }
                            }

                            // Tags the error row with the disposition result and the ID of the
                            // column that failed.
                            errorOutputBuffer.SetErrorInfo(errorOutput.ID, redirectResult, outputColumn.ID);
                            return;
                        }
                    }
                }
            }
        }

        #region Implementation of ITableNamesProvider

        /// <summary>
        /// Returns all table names from database.
        /// </summary>
        string[] ITableNamesProvider.GetTables(ConnectionManager connection)
        {
            // The result is cached per connection manager: while the first runtime connection uses
            // the same manager as the previous call, the earlier list is returned.
            string connID = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (connID == rememberedConnManagerID) return tableNames.ToArray();

            List<string> result = new List<string>();

            // Opens a separate connection from the given manager, disposed in the finally, instead
            // of using the component's own connection.
            DbConnection conn = (DbConnection)((IDTSConnectionManagerDatabaseParameters100)connection.InnerObject).GetConnectionForSchema();

            try
            {
                var rows = conn.GetSchema("Tables").Rows;
                foreach (DataRow row in rows)
                {
                    // Column 2 of the Tables schema is the object type; rows whose type is
                    // VIEW are skipped.
                    if (((string)row[2]).ToUpper() != "VIEW")
                    {
                        // Formats the first two columns as a double-quoted dotted name, which
                        // GetSchemaTable later splits after stripping the quotes.
                        string name = string.Format(@"""{0}"".""{1}""", (string)row[0], (string)row[1]);
                        result.Add(name);
                    }
                }

                result.Sort();

                tableNames = result;
                rememberedConnManagerID = connID;
            }
            catch (Exception ex)
            {
                // On failure the user sees a message box and gets any names collected so far. The
                // cache is not updated, so the next call queries again.
                MessageBox.Show(ex.Message, "Error");
            }
            finally
            {
                conn.Dispose();
            }

            return result.ToArray();
        }

        #endregion
    }
}
