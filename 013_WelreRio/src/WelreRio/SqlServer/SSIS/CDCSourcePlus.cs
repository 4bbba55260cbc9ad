/*
 * Reads captured changes and pushes them into SSIS Insert, Update and Delete outputs, with an
 * error output for rows that fail to convert. For SQL Server it queries the
 * cdc.fn_cdc_get_*_changes_ functions over an LSN range built from a package state variable and
 * the server's min and max LSN. For PostgreSQL, PreExecute creates a separate AppDomain whose
 * PgReplicationWorker streams pgoutput messages and calls an OutputBridge that fills the buffers;
 * the last LSN is then written back to the variable. AcquireConnections must run first because it
 * sets the connection and databaseDetermine used later, and PostExecute unloads the sandbox and
 * releases the connection.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Npgsql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class with the SSIS pipeline as a source adapter. Its editor is the type named
	/// in UITypeName, and its display strings come through LocalizationType.
	/// </summary>
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DataFlowDynamic]
	[DtsPipelineComponent(
		UITypeName = "WelreRio.SqlServer.SSIS.CDCSourcePlusUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		IconResource = "CDC.Source.Icon.ico",
		ComponentType = ComponentType.SourceAdapter,
		LocalizationType = typeof(CDCSourcePlus)
	)]
	public class CDCSourcePlus : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// HRESULT values passed to ErrorSupport and to PipelineComponentHResultException. Only
		/// their names tell which condition each one reports, so keep the name and the use site in
		/// step when adding one.
		/// </summary>
		const int ErrorWithMessageHResult = -1073548540;
		const int WarningWithMessageHResult = 1073935108;
		const int InitializeFailedHResult = -1073741774;
		const int ValidationFailedHResult = -1071636447;
		const int AlreadyConnectedHResult = -1071636470;
		const int ConnectionNotFoundHResult = -1071611878;
		const int ConnectionManagerNotFoundHResult = -1071611877;
		const int OutputCountHResult = -1071636456;
		const int CannotAddOutputHResult = -1071611889;
		const int CannotDeleteOutputHResult = -1071611887;

		/// <summary>
		/// Query text and column names used by ReinitializeMetaData. PgSchemaQueryPrefix has the
		/// CDCTable value appended, and CdcSchemaQueryFormat is formatted with the capture instance
		/// as {0}. SchemaExcludedColumn is dropped from every schema and NetModeExcludedColumn only
		/// in net modes. Columns starting with CdcMetaColumnPrefix get no _Changed flag column.
		/// </summary>
		const string PgSchemaQueryPrefix = "UNREADABLE_PG_SCHEMA_QUERY_PREFIX";
		const string CdcSchemaQueryFormat = "UNREADABLE_CDC_SCHEMA_QUERY";
		const string SchemaExcludedColumn = "UNREADABLE_EXCLUDED_COLUMN";
		const string NetModeExcludedColumn = "UNREADABLE_NET_MODE_COLUMN";
		const string CdcMetaColumnPrefix = "UNREADABLE_META_COLUMN_PREFIX";

		/// <summary>
		/// Component description.
		/// </summary>
		public static string ComponentDescription => Res.CDCSourcePlus.Description;

		/// <summary>
		/// Component name.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName => Res.CDCSourcePlus.DisplayName;

		/// <summary>
		/// Reads and writes custom properties and reports errors for this component. It is created
		/// in the constructor, so every other member can rely on it being set.
		/// </summary>
		ComponentHelper componentHelper;

		/// <summary>
		/// Set by AcquireConnections and set back to null by ReleaseConnections. Validate skips the
		/// database-recognition check while it is null.
		/// </summary>
		DbConnection connection;
		internal DbConnection Connection => connection;

		/// <summary>
		/// These accessors read a custom property on each call, so a change made through
		/// SetComponentProperty or an expression is seen at once. The string ones return an empty
		/// string when the property is unset.
		/// </summary>
		internal string CDCTable => componentHelper.GetPropertyAsString(Consts.CDCTable, string.Empty);

		internal string CaptureInstance => componentHelper.GetPropertyAsString(Consts.CaptureInstance, string.Empty);

		/// <summary>
		/// Casts the stored value directly, so the ProcessingMode property must exist;
		/// ProvideComponentProperties creates it with the default All.
		/// </summary>
		internal CDCProcessingMode ProcessingMode => (CDCProcessingMode)componentHelper.GetProperty(Consts.ProcessingMode).Value;

		internal string CDCStateVariable => componentHelper.GetPropertyAsString(Consts.CDCStateVariable, string.Empty);

		internal string ReplicationSlot => componentHelper.GetPropertyAsString(Consts.ReplicationSlot, string.Empty);

		/// <summary>
		/// Cache for ITableNamesProvider.GetTables: the list from the last successful lookup and
		/// the connection manager ID it came from.
		/// </summary>
		List<string> tables;

		string connId = string.Empty;

		/// <summary>
		/// Built from the open connection in AcquireConnections, and also in GetTables at design
		/// time. PreExecute, PrimeOutput, PostExecute and ReinitializeMetaData dereference it
		/// without a null check, so they rely on a successful AcquireConnections.
		/// </summary>
		DatabaseDetermine databaseDetermine;

		// Postgresql worker
		AppDomain            _pgDomain;
		/// <summary>
		/// Sandbox domain and the proxy to the worker living inside it. Both are created together
		/// in PreExecute and cleared together in TryUnloadPgDomain.
		/// </summary>
		PgReplicationWorker  _pgWorker;

		/// <summary>
		/// The runtime runs a static constructor once per AppDomain before the type is first used.
		/// The resolver setup therefore happens before any instance member touches other
		/// assemblies.
		/// </summary>
		static CDCSourcePlus()
		{
			AssemblyResolver.InitLoadingFromInstallFolder();
		}

		/// <summary>
		/// Only the helper is created here. Properties and outputs are added in
		/// ProvideComponentProperties when the component is first placed, and are reloaded from the
		/// package afterwards.
		/// </summary>
		public CDCSourcePlus()
		{
			componentHelper = new ComponentHelper(this);
		}

		/// <summary>
		/// Runs each time the component is loaded. It reattaches editors and the enum converter to
		/// properties that already exist, and adds ReplicationSlot to metadata saved without it.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// No custom properties means ProvideComponentProperties has not run yet, so there is
			// nothing to wire up.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				componentHelper.SetComponentObjectReference();
				componentHelper.GetProperty("CDCTable").TypeConverter = Utils.GetTableEditor();
				componentHelper.GetProperty("ProcessingMode").TypeConverter = typeof(CDCProcessingMode).AssemblyQualifiedName;
				componentHelper.GetProperty("CDCStateVariable").UITypeEditor = Utils.GetVariableEditor();

				// Without this, GetPropertyAsString for ReplicationSlot would find no property on
				// metadata that lacks it, and ProvideComponentProperties does not run again for
				// such a package.
				if (componentHelper.GetProperty("ReplicationSlot") == null)
					ComponentMetaData.CustomPropertyCollection.New("ReplicationSlot", Res.CDCSourcePlus.ReplicationSlotDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			}
			catch (System.ApplicationException ex)
			{
				// An ApplicationException is reported with its message and then turned into an
				// Initialize failure, so the load stops with a visible reason.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, ex.Message);
				throw new PipelineComponentHResultException(InitializeFailedHResult);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Override PreExecute to prepare the PostgreSQL replication sandbox.
		/// </summary>
		public override void PreExecute()
		{
			// The base call comes first. The sandbox is built only for PostgreSQL connections and
			// only when none exists yet, so a second PreExecute on the same instance reuses the
			// existing domain.
			base.PreExecute();

			// бутстрап один раз
			if (databaseDetermine.AdoNet.IsPostgre && _pgDomain == null)
			{
				// The sandbox folder is a resource-named subfolder of the install folder, and the
				// domain's configuration file is read from it. ApplicationBase matches the current
				// domain so this component's own assembly can be loaded there for
				// CreateInstanceAndUnwrap.
				var pgllDir  = Path.Combine(Utils.GetInstallFolder(), Res.CDCSourcePlus.binPgLogicalReplicationDll);

				var setup = new AppDomainSetup
				{
					ApplicationBase     = AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
					PrivateBinPath      = string.Empty,
					ConfigurationFile   = Path.Combine(pgllDir, Res.CDCSourcePlus.binWelreRioSSISPlus2014DllConfig),
					DisallowBindingRedirects = false,
					DisallowPublisherPolicy  = true
				};

				// Creating the worker inside the new domain runs its static constructor there,
				// which hooks AssemblyResolve to probe the same subfolder. The cast yields a
				// proxy, so calls to Run cross the domain boundary.
				_pgDomain = AppDomain.CreateDomain("PgReplSandbox", null, setup);

				// маршализуемый воркер
				_pgWorker = (PgReplicationWorker)_pgDomain.CreateInstanceAndUnwrap(
					typeof(PgReplicationWorker).Assembly.FullName,
					typeof(PgReplicationWorker).FullName);
			}
		}

		/// <summary>
		/// Reads the state variable, checks SQL Server preconditions, pairs outputs with buffers,
		/// then either runs the PostgreSQL worker or reads the SQL Server change function. At the
		/// end it marks the end of rowset on every buffer. Any exception is handed to
		/// HandleFatalPrimeOutputError.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// For SQL Server this is the structured CDC state checked by
				// ValidateCdcStateStructure. For PostgreSQL it is passed as the start LSN, so it
				// is either empty or an LSN text that NpgsqlLogSequenceNumber.Parse accepts.
				var cdcStateVariableValue = getCdcState();

				// SQL Server: the agent must be running and the state variable well-formed
				if (databaseDetermine.AdoNet.IsSqlServer)
				{
					// The agent check and the state structure check run only for SQL Server.
					// Either failure fires an error and throws, so no rows are produced.
					if (!getCheckIfSqlServerAgentIsRunning())
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.SqlServerAgentNotRunning);
						throw new PipelineComponentHResultException(ValidationFailedHResult);
					}

					if (!CDCStateUtil.ValidateCdcStateStructure(cdcStateVariableValue))
					{
						var err = string.Format(Res.CDCSourcePlus.StateVarStructureNotValid_1P, CDCStateVariable);
						bool cancel2;
						ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel2, err);
						throw new PipelineComponentHResultException(ValidationFailedHResult);
					}
				}

				var errOutputID = 0;
				var errOutputIndex = 0;
				// Fills in the ID of the error output and its position in OutputCollection. Both
				// are needed to tell the error buffer apart from the data buffers.
				GetErrorOutputInfo(ref errOutputID, ref errOutputIndex);

                // errBuf is null when nothing is attached to the error output. writeChangeToBuffer
                // and OutputBridge use that null to choose between firing an error and sending the
                // row to the error output.
                var errOutput = ComponentMetaData.OutputCollection.GetObjectByID(errOutputID);
                var errBuf = errOutput.IsAttached
                    ? buffers[errOutputIndex]
                    : null;

                // Holds __$operation codes (see CDCChangeOperation), not output IDs. These codes
                // become the IN filter of the change query.
                var outputIdsForGetChanges = new List<int>();

                IDTSOutput100 oInsert, oDelete, oUpdate;
                PipelineBuffer bInsert, bDelete, bUpd;

                // buffers are in the same order as outputIDs. This branch expects Insert, Update
                // and Delete in creation order, with the error output either first or after them.
                // Example: [err, ins, upd, del] uses buffers 1 to 3, and [ins, upd, del, err] uses
                // buffers 0 to 2. A detached output gets a null buffer.
                if (outputIDs[0] == errOutputID)
                {
                    // порядок буферов = порядок outputIDs
                    oInsert = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[1]);
                    bInsert  = oInsert.IsAttached ? buffers[1] : null;

                    oUpdate  = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[2]);
                    bUpd     = oUpdate.IsAttached ? buffers[2] : null;

                    oDelete  = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[3]);
                    bDelete  = oDelete.IsAttached ? buffers[3] : null;
                }
                else
                {
                    oInsert = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[0]);
                    bInsert = oInsert.IsAttached ? buffers[0] : null;

                    oUpdate = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[1]);
                    bUpd    = oUpdate.IsAttached ? buffers[1] : null;

                    oDelete = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[2]);
                    bDelete = oDelete.IsAttached ? buffers[2] : null;
                }

                // PostgreSQL path. Rows reach the buffers through OutputBridge callbacks issued by
                // the worker in the sandbox, while this thread waits in Run.
                if (databaseDetermine.AdoNet.IsPostgre)
                {
                    var bridge = new OutputBridge(
                        iInsert:        oInsert,
                        bInsert:        bInsert,
                        iUpdate:        oUpdate,
                        bUpdate:        bUpd,
                        iDelete:        oDelete,
                        bDelete:        bDelete,
                        iError:         errOutput,
                        bError:         errBuf,
                        componentHelper: componentHelper);

                    // The worker gets a copy of the connection string with Pooling=false and opens
                    // its own replication connection from it. CaptureInstance carries the
                    // publication name, and the state value carries the start LSN. Run returns
                    // once the stream has been idle for the worker's timeout.
                    string startAfter = null;

                    // параметры подключения до отключения пулинга
                    var builder = new NpgsqlConnectionStringBuilder(connection.ConnectionString)
                    {
                        Pooling = false
                    };
                    startAfter = _pgWorker.Run(builder.ConnectionString, ReplicationSlot, CaptureInstance, cdcStateVariableValue, bridge);

                    // Финальный чекпоинт: LSN, вернувшийся из Run или из колбэка OnCheckpoint
                    var lastCp = bridge.GetLastCheckpoint();
                    var cpToPersist = string.IsNullOrEmpty(lastCp) ? startAfter : lastCp;
                    if (!string.IsNullOrEmpty(cpToPersist))
                    {
                        // для Postgres сохраняем сырой LSN
                        setCdcState(cpToPersist);
                    }
                }
                else
                {
                    // SQL Server path. The ordinal-to-name map is loaded only in
                    // NetWithUpdateMask; the other modes keep an empty map.
                    var updateMask = new Dictionary<int, string>();
                    if (ProcessingMode == CDCProcessingMode.NetWithUpdateMask)
                        updateMask = getUpdateMask();

                    // Only codes for attached outputs are requested. Updates use 3, 4 and 5
                    // (before, after, upsert). If no output is attached the list stays empty and
                    // getGetChangesCommand appends no filter.
                    if (oInsert.IsAttached) outputIdsForGetChanges.Add(2);
                    if (oUpdate.IsAttached)
                    {
                        outputIdsForGetChanges.Add(4);
                        outputIdsForGetChanges.Add(3);
                        outputIdsForGetChanges.Add(5);
                    }
                    if (oDelete.IsAttached) outputIdsForGetChanges.Add(1);
                    
                    using (var cmd = Connection.CreateCommand())
                    {
                        // The select list is built from the external columns of the attached
                        // outputs, bracket-quoted and without duplicates.
                        var columnNames = this.getColumnNames(oInsert, oUpdate, oDelete);

                        cmd.CommandType = CommandType.Text;

                        var getChangesCommandData = getGetChangesCommand(columnNames, cdcStateVariableValue, outputIdsForGetChanges);
                        // On a range error every buffer is ended and a warning, not an error, is
                        // fired. The task then finishes with zero rows and the state variable
                        // untouched. Example: MinLsnGreaterThanCe is raised when the capture
                        // instance's min LSN is already past the Ce stored in the state.
                        if (getChangesCommandData.Error != GetChangesCommandDataError.None)
                        {
                            // close all output lines to stop execution
                            foreach (var buffer in buffers)
                                buffer.SetEndOfRowset();

                            var message = string.Empty;
                            if (getChangesCommandData.Error == GetChangesCommandDataError.CannotGetMinLsn)
                                message = string.IsNullOrEmpty(getChangesCommandData.ExceptionMessage) ? string.Format(Res.CDCSourcePlus.CannotGetMinLsnWithNoReason_1P, CaptureInstance) : string.Format(Res.CDCSourcePlus.CannotGetMinLsn_2P, CaptureInstance, getChangesCommandData.ExceptionMessage);
                            if (getChangesCommandData.Error == GetChangesCommandDataError.MinLsnGreaterThanCe)
                                message = string.Format(Res.CDCSourcePlus.MinLsnGreaterThanCe_1P, CaptureInstance);
                            if (getChangesCommandData.Error == GetChangesCommandDataError.CsGreaterThanCe)
                                message = string.Format(Res.CDCSourcePlus.CsGreaterThanCeInStateVariable_3P, cdcStateVariableValue, getChangesCommandData.Cs, getChangesCommandData.Ce);
                            if (getChangesCommandData.Error == GetChangesCommandDataError.CannotGetMaxLsn)
                                message = string.IsNullOrEmpty(getChangesCommandData.ExceptionMessage) ? string.Format(Res.CDCSourcePlus.CannotGetMaxLsnWithNoReason) : string.Format(Res.CDCSourcePlus.CannotGetMaxLsn_1P, getChangesCommandData.ExceptionMessage);

                            ErrorSupport.FireWarningWithArgs(WarningWithMessageHResult, message);
                            return;
                        }

                        // @chCe and @mode are always bound. getGetChangesCommand sets
                        // CaptureInstance when the range starts at the instance's min LSN, whose
                        // SQL expression references @captureInstance, and sets Cs otherwise. So
                        // exactly one of the two start parameters is added.
                        cmd.CommandText = getChangesCommandData.CommandText;
                        cmd.Parameters.Add(ToDbParameter(cmd, "@chCe", getChangesCommandData.Ce));
                        cmd.Parameters.Add(ToDbParameter(cmd, "@mode", getChangesCommandData.Mode));
                        if (!String.IsNullOrEmpty(getChangesCommandData.CaptureInstance))
                        {
                            cmd.Parameters.Add(ToDbParameter(cmd, "@captureInstance", getChangesCommandData.CaptureInstance));
                        }
                        else
                        {
                            cmd.Parameters.Add(ToDbParameter(cmd, "@Cs", getChangesCommandData.Cs));
                        }

                        using (var cdcReader = cmd.ExecuteReader())
                        {
                            while (cdcReader.Read())
                            {
                                // Every row read is counted, including rows whose output is
                                // detached and are therefore dropped.
                                IncrementRowsRead(1);

                                // Routes by __$operation: 1 goes to Delete, 2 to Insert, and 3, 4
                                // or 5 to Update. A row whose output is detached is skipped, as is
                                // any other code.
                                if ((int)cdcReader["__$operation"] == 1 && oDelete.IsAttached)
                                    writeChangeToBuffer(cdcReader, oDelete, bDelete, errOutput, errBuf, updateMask);
                                else if ((int)cdcReader["__$operation"] == 2 && oInsert.IsAttached)
                                    writeChangeToBuffer(cdcReader, oInsert, bInsert, errOutput, errBuf, updateMask);
                                else if ((int)cdcReader["__$operation"] == 4 || (int)cdcReader["__$operation"] == 3 || (int)cdcReader["__$operation"] == 5)
                                {
                                    if (oUpdate.IsAttached)
                                        writeChangeToBuffer(cdcReader, oUpdate, bUpd, errOutput, errBuf, updateMask);
                                }
                            }
                        }
                    }
                }

                // close all output lines to stop execution
                foreach (var buffer in buffers)
                    buffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                // Failures in any step above, including the worker's rethrown exceptions and
                // errors from OutputBridge.OnRow with no error output, end up here.
                componentHelper.HandleFatalPrimeOutputError(ex);
            }
        }


        /// <summary>
        /// Post processing to release connection.
        /// </summary>
        public override void PostExecute()
        {
            // The finally block releases the connection even when the base call or the unload
            // throws. ReleaseConnections checks for null, so a later call by the pipeline does no
            // harm.
            try
            {
                base.PostExecute();

                // выгружаем sandbox после завершения
                if (databaseDetermine.AdoNet.IsPostgre) TryUnloadPgDomain();
            }
            finally
            {
                ReleaseConnections();
            }
        }

		/// <summary>
		/// Getting a connection to grab CDC for.
		/// </summary>
		/// <param name="transaction">Use this transaction from the connection.</param>
		public override void AcquireConnections(object transaction)
		{
			// A second acquire without a release in between is reported as an error instead of
			// replacing the open connection.
			if (connection != null)
			{
				bool cancel;
				ErrorSupport.FireError(AlreadyConnectedHResult, out cancel);
				throw new PipelineComponentHResultException(AlreadyConnectedHResult);
			}

			IDTSRuntimeConnection100 runtimeConnection;
			IDTSConnectionManager100 connectionManager;

			// Get the runtime connection from metadata.
			try
			{
				// The runtime connection named IDbConnection is the one created in
				// ProvideComponentProperties. The indexer throws when it is missing, and that is
				// turned into ConnectionNotFound.
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection["IDbConnection"];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ConnectionNotFoundHResult, out cancel, "IDbConnection");
				throw new PipelineComponentHResultException(ConnectionNotFoundHResult);
			}

			connectionManager = runtimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ConnectionManagerNotFoundHResult, out cancel, runtimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(ConnectionManagerNotFoundHResult);
			}

			try
			{
				// Connection managers that expose database parameters, such as ADO.NET ones, give
				// a schema connection directly. Every other manager falls through to the
				// PostgreSQL path below.
				var host = connectionManager as IDTSObjectHost100;
				if (host != null)
				{
					var dbParams = host.InnerObject as IDTSConnectionManagerDatabaseParameters100;
					if (dbParams != null)
					{
						connection = dbParams.GetConnectionForSchema() as DbConnection;
						databaseDetermine = new DatabaseDetermine(connection);
						return;
					}
				}

				// Postgre SQL connection manager provides his own special method for connection
				WelreRio.PostgreSQL.Connection pgConnection = (WelreRio.PostgreSQL.Connection)connectionManager.AcquireConnection(null);
				if (pgConnection != null)
				{
					connection = pgConnection.Connect(!Utils.IsRunningInDesignMode()) as DbConnection;
					databaseDetermine = new DatabaseDetermine(connection);
				}
			}
			catch (Exception ex)
			{
				componentHelper.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Release the connection.
		/// </summary>
		public override void ReleaseConnections()
		{
			// Closes the connection and clears the field, so a later AcquireConnections passes its
			// already-connected check.
			if (connection != null)
			{
				connection.Close();
				connection = null;
			}
		}

		/// <summary>
		/// Validate component.
		/// </summary>
		/// <returns>Validation result.</returns>
		public override DTSValidationStatus Validate()
		{
			// The license check runs before any metadata check.
			componentHelper.VerifyLicensed();

			var status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			// A source has no inputs, so any input marks the metadata corrupt.
			if (ComponentMetaData.InputCollection.Count != 0)
				return DTSValidationStatus.VS_ISCORRUPT;

			// Exactly four outputs are expected: Insert, Update, Delete and the error output.
			// InsertOutput and DeleteOutput refuse changes so this count holds.
			if (ComponentMetaData.OutputCollection.Count != 4)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(OutputCountHResult, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// Checked only while connected. databaseDetermine may also have been set by GetTables,
			// which is why the later checks test it for null and not the connection.
			if (connection != null && !databaseDetermine.IsDatabaseRecognized)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.UnsupportedDatabase);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (string.IsNullOrEmpty(CDCTable))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.CDCTableNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// For PostgreSQL the CaptureInstance property holds the logical publication name,
			// hence the different message.
			if (string.IsNullOrEmpty(CaptureInstance))
			{
				bool cancel;
				if (databaseDetermine != null && databaseDetermine.AdoNet.IsPostgre)
				{
					ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.LogicalPublicationNotSpecified);
					return DTSValidationStatus.VS_ISBROKEN;
				}
				else
				{
					ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.CaptureInstanceNotSpecified);
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}

			if (string.IsNullOrEmpty(CDCStateVariable))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.StateVariableNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// A replication slot is required only when the database is PostgreSQL.
			if (databaseDetermine != null && databaseDetermine.AdoNet.IsPostgre)
			{
				if (string.IsNullOrEmpty(ReplicationSlot))
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.ReplicationSlotNotSpecified);
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}

			// Net processing modes need a capture instance created with net change support.
			// getCheckNetChangesEnabled returns true without querying for All and
			// AllWithOldValues.
			if (databaseDetermine != null && databaseDetermine.AdoNet.IsSqlServer)
			{
				if (!getCheckNetChangesEnabled())
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, string.Format(Res.CDCSourcePlus.NetChangesNotSupported_1P, CaptureInstance));
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}

			if (!ComponentMetaData.ValidateExternalMetadata)
				return status;

			// Missing external columns mean ReinitializeMetaData has not been run yet. The second
			// check looks at index 1 (Insert) when the error output sits at index 0, and at index
			// 0 otherwise.
			if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			int errOutputID = 0;
			int errOutputIndex = 0;
			GetErrorOutputInfo(ref errOutputID, ref errOutputIndex);

			if (ComponentMetaData.OutputCollection[(errOutputIndex == 0) ? 1 : 0].ExternalMetadataColumnCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			return status;
		}

		/// <summary>
		/// Removes everything first, so calling this again resets the component to four empty
		/// outputs and default properties.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			RemoveAllInputsOutputsAndCustomProperties();

			componentHelper.SetDescriptionAndContactInfo(Res.CDCSourcePlus.Description);

			// CDC Table
			var propertyDefinition = ComponentMetaData.CustomPropertyCollection.New(
				"CDCTable", Res.CDCSourcePlus.CDCTableDescription, string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			// CDCTable, CaptureInstance and ReplicationSlot use CPET_NOTIFY so they can be set by
			// property expressions; ProcessingMode and CDCStateVariable use CPET_NONE.
			propertyDefinition.TypeConverter = Utils.GetTableEditor();

			// CaptureInstance
			ComponentMetaData.CustomPropertyCollection.New(
				"CaptureInstance", Res.CDCSourcePlus.CaptureInstanceDescription,
				string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

			// Processing Mode — hidden to UI
			var defaultCdcProcessingMode = CDCProcessingMode.All;
			// The default processing mode is All. The property starts hidden, and
			// SetComponentProperty later shows or hides it depending on the database type.
			var categoryProcessingMode = ComponentMetaData.CustomPropertyCollection.New(
				"ProcessingMode", Res.CDCSourcePlus.ProcessingModeDescription,
				defaultCdcProcessingMode,
				DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			categoryProcessingMode.Hide();

			// State Variable
			var propertyDefinition2 = ComponentMetaData.CustomPropertyCollection.New(
				"CDCStateVariable", Res.CDCSourcePlus.StateVariableDescription,
				string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			propertyDefinition2.TypeConverter = Utils.GetVariableEditor();

			// Replication Slot (PG only)
			var categoryReplicationSlot = ComponentMetaData.CustomPropertyCollection.New(
				"ReplicationSlot", Res.CDCSourcePlus.ReplicationSlotDescription,
				string.Empty.ToString(), DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			// ReplicationSlot starts hidden and only matters for PostgreSQL.
			categoryReplicationSlot.Hide();

			// Runtime connection
			componentHelper.SetRuntimeConnection("IDbConnection", Res.CDCSourcePlus.ConnectionDescription);

			componentHelper.SetComponentObjectReference();

			// Outputs
			var outputDefinition = ComponentMetaData.OutputCollection.New();
			// The outputs are created in the order Insert, Update, Delete, with the error output
			// added last. PrimeOutput and ReinitializeMetaData depend on this order.
			outputDefinition.Name = Res.CDCSourcePlus.InsertOutputName;
			outputDefinition.ExternalMetadataColumnCollection.IsUsed = true;

			var outputDefinition1 = ComponentMetaData.OutputCollection.New();
			outputDefinition1.Name = Res.CDCSourcePlus.UpdateOutputName;
			outputDefinition1.ExternalMetadataColumnCollection.IsUsed = true;

			var outputDefinition2 = ComponentMetaData.OutputCollection.New();
			outputDefinition2.Name = Res.CDCSourcePlus.DeleteOutputName;
			outputDefinition2.ExternalMetadataColumnCollection.IsUsed = true;

			// Dispositions must be enabled for the error output added next to be valid.
			ComponentMetaData.UsesDispositions = true;
			AddErrorOutput(Res.CDCSourcePlus.ErrorOutput, 0, 0);
		}

        /// <summary>
        /// A change of CDCTable toggles property visibility by database type. For PostgreSQL,
        /// ProcessingMode is hidden and ReplicationSlot's TypeConverter is cleared. Otherwise
        /// ProcessingMode gets the enum converter and ReplicationSlot is hidden. With no
        /// databaseDetermine yet the SQL Server branch is taken. The value itself is always stored
        /// by the base call.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == "CDCTable")
            {
                if (databaseDetermine != null && databaseDetermine.AdoNet.IsPostgre)
                {
                    componentHelper.GetProperty("ProcessingMode")?.Hide();
                    componentHelper.GetProperty("ReplicationSlot")?.Let(p => p.TypeConverter = string.Empty);
                }
                else
                {
                    componentHelper.GetProperty("ProcessingMode")?.Let(p => p.TypeConverter = typeof(CDCProcessingMode).AssemblyQualifiedName);
                    componentHelper.GetProperty("ReplicationSlot")?.Hide();
                }
            }
            return base.SetComponentProperty(propertyName, propertyValue);
        }


        #region Block custom output manipulations

        /// <summary>
        /// The output layout is fixed, so adding or deleting an output fires an error and throws.
        /// This keeps the four-output layout that Validate and PrimeOutput expect.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(CannotAddOutputHResult, out cancel);
            throw new PipelineComponentHResultException(CannotAddOutputHResult);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(CannotDeleteOutputHResult, out cancel);
            throw new PipelineComponentHResultException(CannotDeleteOutputHResult);
        }

        #endregion

		/// <summary>
		/// Builds the output columns from a schema-only run of the table or change query. Each
		/// schema row becomes a RefreshColumn, the excluded column is dropped, and the result is
		/// adjusted by UtilsDB. The same list then goes to all four outputs.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			DataTable schemaTable = null;
			DbCommand cmd = null;
			// PostgreSQL reads the schema of CDCTable itself; SQL Server formats the query with
			// the capture instance.
			var query = databaseDetermine.AdoNet.IsPostgre
				? PgSchemaQueryPrefix + CDCTable
				: string.Format(CdcSchemaQueryFormat, CaptureInstance);

			try
			{
				cmd = connection.CreateCommand();
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = query;
				schemaTable = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();
				// No schema means no columns change, and the finally block still disposes the
				// command.
				if (schemaTable == null)
					return;

				var refreshColumns = schemaTable.Rows.OfType<DataRow>()
					.Select(r => GetRefreshColumn(r))
					.Where(c => c.Name != SchemaExcludedColumn)
					.ToArray();

				var columns = new ArrayList();
				foreach (var refreshColumn in refreshColumns)
					columns.Add(UtilsDB.AdjustRefreshColumn(refreshColumn));

				if (databaseDetermine.AdoNet.IsSqlServer)
				{
					if (ProcessingMode == CDCProcessingMode.Net || ProcessingMode == CDCProcessingMode.NetWithMerge || ProcessingMode == CDCProcessingMode.NetWithUpdateMask)
					{
						// The break after Remove is required: changing an ArrayList while
						// enumerating it makes the next MoveNext throw. Only the first matching
						// column is removed.
						foreach (RefreshColumn column in columns)
						{
							if (column.Name == NetModeExcludedColumn)
							{
								columns.Remove(column);
								break;
							}
						}
					}

					// Adds a DT_BOOL column named name_Changed for each non-meta column. Example:
					// Id and Name yield Id_Changed and Name_Changed at the end of the list. The
					// names are collected first because the list cannot grow while it is being
					// enumerated.
					if (ProcessingMode == CDCProcessingMode.NetWithUpdateMask)
					{
						var changedColumnNames = new List<string>();
						foreach (RefreshColumn column in columns)
						{
							if (!column.Name.StartsWith(CdcMetaColumnPrefix, StringComparison.Ordinal))
								changedColumnNames.Add(getColumnChangedName(column.Name));
						}

						foreach (var changedColumnName in changedColumnNames)
						{
							var changedColumn = new RefreshColumn();
							changedColumn.Name = changedColumnName;
							changedColumn.DataType = DataType.DT_BOOL;
							columns.Add(changedColumn);
						}
					}
				}

				int errOutputID = 0;
				int errOutputIndex = 0;
				GetErrorOutputInfo(ref errOutputID, ref errOutputIndex);

				IDTSOutput100 oInsert, oUpdate, oDelete, oError;
				// Same positional mapping as in PrimeOutput: the error output is either at index 0
				// or after Insert, Update and Delete.
				if (errOutputIndex == 0)
				{
					oInsert = ComponentMetaData.OutputCollection[1];
					oUpdate = ComponentMetaData.OutputCollection[2];
					oDelete = ComponentMetaData.OutputCollection[3];
					oError = ComponentMetaData.OutputCollection[0];
				}
				else
				{
					oInsert = ComponentMetaData.OutputCollection[0];
					oUpdate = ComponentMetaData.OutputCollection[1];
					oDelete = ComponentMetaData.OutputCollection[2];
					oError = ComponentMetaData.OutputCollection[3];
				}

				// All four outputs, error output included, share one column list, so error rows
				// can carry the same columns by name.
				var outputColumns = new OrderedDictionary();
				outputColumns[oInsert.Name] = columns;
				outputColumns[oUpdate.Name] = columns;
				outputColumns[oDelete.Name] = columns;
				outputColumns[oError.Name] = columns;
				componentHelper.RefreshOutputColumns(outputColumns, false, false);
			}
			finally
			{
				// The finally block runs on the early return as well, so the command and schema
				// table are disposed on every path.
				cmd?.Dispose();
				schemaTable?.Dispose();
			}
		}

        /// <summary>
        /// Result of getGetChangesCommand. When Error is not None, only the fields needed for the
        /// message are filled. On success, CaptureInstance is set when starting from the min LSN
        /// and Cs otherwise.
        /// </summary>
        private sealed class GetChangesCommandData
        {
            public string CommandText { get; set; }
            public string Cs { get; set; }
            public string CaptureInstance { get; set; }
            public string Ce { get; set; }
            public string Mode { get; set; }
            public GetChangesCommandDataError Error { get; set; }
            public string ExceptionMessage { get; set; }
        }

		/// <summary>
		/// The values match the __$operation codes read in PrimeOutput and used in the IN filter.
		/// </summary>
		internal enum CDCChangeOperation
		{
			Delete = 1,
			Insert = 2,
			UpdateBefore = 3,
			UpdateAfter = 4,
			Upsert = 5
		}

		internal enum CDCProcessingMode
		{
			All = 0,
			AllWithOldValues = 1,
			Net = 2,
			NetWithUpdateMask = 3,
			NetWithMerge = 4
		}

		/// <summary>
		/// Property names used by the accessors. Initialize, SetComponentProperty and
		/// ProvideComponentProperties use the same names as literals, so a rename has to touch
		/// those places too.
		/// </summary>
		internal static class Consts
		{
			public const string DbConnection = "IDbConnection";
			public const string CDCTable = "CDCTable";
			public const string CaptureInstance = "CaptureInstance";
			public const string ProcessingMode = "ProcessingMode";
			public const string CDCStateVariable = "CDCStateVariable";
			public const string ReplicationSlot = "ReplicationSlot";
		}

		/// <summary>
		/// CsGreaterThanCe carries both values for the message; the Cannot* errors carry the
		/// exception text when there was one.
		/// </summary>
		internal enum GetChangesCommandDataError
		{
			None = 0,
			CannotGetMinLsn = 1,
			CannotGetMaxLsn = 2,
			MinLsnGreaterThanCe = 3,
			CsGreaterThanCe = 4
		}

		/// <summary>
		/// Maps one schema row to a RefreshColumn with the PostgreSQL or the generic converter. If
		/// the mapping throws, the column falls back to DT_WSTR of length 255 with zero precision,
		/// scale and code page. AdjustColumnType may then change the type using the column ordinal.
		/// </summary>
		private RefreshColumn GetRefreshColumn(DataRow r)
		{
			DataType dtsType;
			int length = 0, precision = 0, scale = 0, codePage = 0;

			try
			{
				if (databaseDetermine.AdoNet.IsPostgre) CDCHelper.GetDtsTypeFromNpgsqlDataRow(r, out dtsType, out length, out precision, out scale, out codePage);
				else Utils.GetDtsTypeFromDataRow(r, out dtsType, out length, out precision, out scale, out codePage);
			}
			catch (Exception)
			{
				dtsType = DataType.DT_WSTR;
				length = 255;
			}

			var columnName = (string)r[SchemaTableColumn.ColumnName];

			var column = new RefreshColumn
			{
				Name = columnName,
				DataType = dtsType,
				Length = length,
				Precision = precision,
				Scale = scale,
				CodePage = codePage
			};

			int columnOrdinal = (int)r[SchemaTableColumn.ColumnOrdinal];
			UtilsDB.AdjustColumnType(ref column.DataType, databaseDetermine, r, columnOrdinal);

			return column;
		}

		/// <summary>
		/// Returns the cached list while the runtime connection manager ID matches the one cached.
		/// Otherwise it opens a connection from the given manager, sets databaseDetermine as a side
		/// effect that SetComponentProperty and Validate later see, and rebuilds the list.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection)
		{
			var key = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (key == connId)
				return this.tables.ToArray();

			List<string> tables = new List<string>();
			DbConnection conn;

			// Postgre SQL connection manager provides his own special method for connection
			if (connection.InnerObject.GetType() == typeof(WelreRio.SqlServer.SSIS.PostgresConnectionManager))
				conn = (DbConnection)((WelreRio.PostgreSQL.Connection)connection.AcquireConnection(null)).Connect(false);
			else
				conn = (connection.InnerObject as IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;

			databaseDetermine = new DatabaseDetermine(conn);

			try
			{
				if (databaseDetermine.AdoNet.IsSqlServer)
				{
					// SQL-вариант: SYS.TABLES + pk
					using (DbCommand cmd = conn.CreateCommand())
					{
						cmd.CommandType = CommandType.Text;
						// Each entry is "pk|schema.table", where pk is "table.identitycolumn" or
						// empty. Example: dbo.Orders with identity column OrderId gives
						// "Orders.OrderId|dbo.Orders", and a table without one gives
						// "|dbo.Orders".
						cmd.CommandText = "SELECT s.name + '.'+ o.name, pk = case when exists (select * from sys.columns c where c.object_id = o.object_id and c.is_identity = 1) then o.name + '.' + (select c.Name from sys.columns c where c.object_id = o.object_id and c.is_identity = 1) else '' end FROM SYS.TABLES o JOIN SYS.SCHEMAS s ON o.schema_id = s.schema_id WHERE o.is_ms_shipped = 0 and o.type <> 'S' ORDER BY s.name + '.'+ o.name, pk";
						using (DbDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
								tables.Add(reader[1].ToString() + "|" + reader.GetString(0));

							reader.Close();
						}
					}

					this.tables = tables;
					this.connId = key;
				}
				else if (databaseDetermine.AdoNet.IsPostgre)
				{
					// Postgresql: таблицы, секционированные таблицы и представления
					string _db     = "";
					string _schema = "";

					DataTable dt = conn.GetSchema("Tables");
					foreach (DataRow r in dt.Rows)
					{
						// Columns 1, 2 and 3 of the Tables schema collection are read as schema,
						// name and type.
						var t = ((string)r[3]).ToUpper();
						if (t != "TABLE" && t != "PARTITIONED TABLE" && t != "VIEW")
							continue;

						var key2 = $"{_db}.{_schema}.{r[1]}.{r[2]}";
						tables.Add(key2);
					}

					tables.Sort();
					this.tables = tables;
					this.connId = key;
				}
			}
			catch (Exception ex)
			{
				// A failure is shown in a message box, the cache is not updated and the partial
				// list is returned. A database of neither kind also returns an empty, uncached
				// list.
				MessageBox.Show(ex.Message, "Error");
			}
			finally
			{
				// The connection was opened only for this lookup and is disposed here on every
				// path.
				conn.Dispose();
			}

			return tables.ToArray();
		}

		// Return capture instance name for the given CDC table's object ID
		public static string GetCaptureInstance(DbConnection connection, string objID)
		{
			string captureInstance = string.Empty;
			try
			{
				using (DbCommand cmd = connection.CreateCommand())
				{
					cmd.CommandType = CommandType.Text;
					cmd.CommandText = "select capture_instance from cdc.change_tables where source_object_id = @table";
					cmd.Parameters.Add(ToDbParameter(cmd, "@table", objID));
					using (DbDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read()) { captureInstance = reader[0].ToString(); break; }
					}
				}
			}
			catch (Exception ex)
			{ MessageBox.Show(ex.Message, "Error"); }
			finally { connection.Dispose(); }
			return captureInstance;
		}

		// Return logical publication that the given table belongs to
		public static string GetLogicalPublication(DbConnection connection, string schema, string table)
		{
			string logicalPublication = string.Empty;
			try
			{
				using (DbCommand cmd = connection.CreateCommand())
				{
					cmd.CommandType = CommandType.Text;
					cmd.CommandText = "SELECT p.pubname AS publication FROM pg_publication p LEFT JOIN pg_publication_tables pt ON p.pubname = pt.pubname WHERE pt.schemaname = @schema AND pt.tablename = @table";
					cmd.Parameters.Add(ToDbParameter(cmd, "@schema", schema));
					cmd.Parameters.Add(ToDbParameter(cmd, "@table", table));
					using (DbDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read()) { logicalPublication = reader[0].ToString(); break; }
					}
				}
			}
			catch (Exception ex)
			{ MessageBox.Show(ex.Message, "Error"); }
			finally { connection.Dispose(); }
			return logicalPublication;
		}

		// Retrieve all logical replication slots defined in the data base
		public static string[] GetLogicalReplicationSlots(DbConnection connection)
		{
			var logicalPublication = new List<string>();
			try
			{
				using (DbCommand cmd = connection.CreateCommand())
				{
					cmd.CommandType = CommandType.Text;
					cmd.CommandText = "SELECT slot_name AS ReplicationSlot FROM pg_replication_slots WHERE slot_type = 'logical' AND database = @database";
					cmd.Parameters.Add(ToDbParameter(cmd, "@database", connection.Database));
					using (DbDataReader reader = cmd.ExecuteReader())
						while (reader.Read()) logicalPublication.Add(reader[0].ToString());
				}
			}
			catch (Exception ex)
			{ MessageBox.Show(ex.Message, "Error"); }
			finally { connection.Dispose(); }
			return logicalPublication.ToArray();
		}

		// === Postgre SQL - END ===

		// Check if database has CDC enabled (SQL Server)
		public static bool CheckIfDatabaseIsCdcEnabled(DbConnection connection)
		{
			using (DbCommand cmd = connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "SELECT is_cdc_enabled FROM sys.databases WHERE name = @dbName";
				cmd.Parameters.Add(ToDbParameter(cmd, "@dbName", connection.Database));
				object result = cmd.ExecuteScalar();
				return (result != null && result != DBNull.Value) && Convert.ToBoolean(result);
			}
		}

		// Check if Database has logical decoding enabled (Postgre SQL)
		public static bool IsLogicalDecodingEnabled(DbConnection connection)
		{
			var enabled = false;
			using (DbCommand cmd = connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "Select CAST(setting as varchar) from pg_settings where name = 'wal_level'";
				using (DbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						enabled = reader[0].ToString().ToLower() == "logical";
						break;
					}
				}
			}
			return enabled;
		}

		/// <summary>
		/// A null value is sent as DBNull.Value so the provider passes SQL NULL. DbType and Size
		/// are set only when given, as getLsnIncrement does for a 10-byte binary LSN.
		/// </summary>
		private static IDbDataParameter ToDbParameter(IDbCommand command, string name, object value, DbType? typeHint = null, int? size = null)
		{
			IDbDataParameter p = command.CreateParameter();
			p.ParameterName = name;
			p.Value = value ?? DBNull.Value;
			if (typeHint.HasValue) p.DbType = typeHint.Value;
			if (size.HasValue) p.Size = size.Value;
			return p;
		}

		/// <summary>
		/// Adds a row, fills the _Changed flags in NetWithUpdateMask, then copies reader values
		/// into the output columns tied to external metadata. The output column position i is used
		/// as the buffer index.
		/// </summary>
		private void writeChangeToBuffer(IDataReader reader, IDTSOutput100 oCs, PipelineBuffer bufferCs, IDTSOutput100 oErr, PipelineBuffer bufferErr, Dictionary<int, string> updateMask)
		{
			bufferCs.AddRow();

			if (ProcessingMode == CDCProcessingMode.NetWithUpdateMask)
				UpdateMaskToBuffer(reader, oCs, updateMask, bufferCs);

			// populate all columns (excluding net changes meta-columns)
			for (int i = 0; i < oCs.OutputColumnCollection.Count; i++)
			{
				var column = oCs.OutputColumnCollection[i];
				// Columns without external metadata, __$operation and the _Changed flags are
				// skipped; the flags were already set from the update mask.
				if (column.ExternalMetadataColumnID == 0 || column.Name == "__$operation" || column.Name.EndsWith("_Changed", StringComparison.Ordinal))
					continue;

				var extColumn = oCs.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
				// DBNull values are skipped, leaving the column as the new row has it.
				if (Convert.IsDBNull(reader[extColumn.Name]))
					continue;

				int iError;
				// HandleOutputColumnError returns -1 to ignore the failure and go on with the next
				// column. Any other value is the error code used below.
				try { bufferCs[i] = reader[extColumn.Name]; continue; }
				catch (Exception ex) { iError = componentHelper.HandleOutputColumnError(column, ex); if (iError == -1) continue; }

				// Without an error buffer the failure is reported, and the row stays in the output
				// with the remaining columns still filled.
				if (bufferErr == null)
				{
					bool cancel = false;
					ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, string.Format(Res.Common.FailedToProcess_2P, reader[extColumn.Name], column.Name));
				}
				else
				{
					// With an error buffer the row is taken out of the data output and copied by
					// name into the error output. Special columns (error code and column) are
					// skipped, and the method returns without processing further columns.
					bufferCs.RemoveRow();
					bufferErr.AddRow();
					var j = -1;
					foreach (IDTSOutputColumn100 outCol in oErr.OutputColumnCollection)
					{
						j++;
						if (outCol.SpecialFlags != 0) continue;
						try { bufferErr[j] = reader[outCol.Name]; }
						catch { bufferErr.SetNull(j); }
					}
					bufferErr.SetErrorInfo(oErr.ID, iError, column.ID);
					return;
				}
			}
		}

		// returns false if mask value is invalid
		private bool UpdateMaskToBuffer(IDataReader reader, IDTSOutput100 output, Dictionary<int, string> updateMask, PipelineBuffer buffer)
		{
			var bResult = true;
			var updateMaskColumnValue = reader["__$update_mask"];

			foreach (var index in updateMask.Keys)
			{
				// naming short change column is the same as in SSMS
				var columnChangedName = $"{updateMask[index]}_Changed";

				IDTSExternalMetadataColumn100 extColumn = output.ExternalMetadataColumnCollection
					.Cast<IDTSExternalMetadataColumn100>()
					.FirstOrDefault(c => c.Name == columnChangedName);

				int outIndex = -1;

				if (extColumn != null)
				{
					// по ext-col.ID
					var outs = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToList();
					var outCol = outs.FirstOrDefault(x => x.ExternalMetadataColumnID == extColumn.ID);
					if (outCol != null)
					{
						outIndex = outs.FindIndex(x => x.ID == outCol.ID);
					}

					// если не нашли — по имени в выходе
					if (outIndex < 0)
					{
						outIndex = outs.FindIndex(x => string.Equals(x.Name, columnChangedName, StringComparison.OrdinalIgnoreCase));
					}
				}

				try
				{
					// A mask that is not a byte array, such as NULL, sets the flag to true.
					if (updateMaskColumnValue == null || !(updateMaskColumnValue is byte[]))
					{
						// нет update_mask — ставим true
						buffer[outIndex] = true;
						continue;
					}

					// Bit ordinal-1 is counted from the last byte. Example: ordinal 3 reads the
					// last byte with mask 4. Ordinal 10 in a 2-byte mask reads byte 2-1-(9/8)=0
					// with mask 1<<1=2.
					byte b = (updateMaskColumnValue as byte[])[(updateMaskColumnValue as byte[]).Length - 1 - (index - 1) / 8];
					int mask = 1 << (index - 1) % 8;
					buffer[outIndex] = (b & mask) != 0;
				}
				catch
				{
					// A column that was not found leaves outIndex at -1; the indexer throws and
					// the failure is recorded here while the other columns are still processed.
					bResult = false;
				}
			}
			return bResult;
		}

		private string getCdcState()
		{
			IDTSVariables100 vars = null;
			try
			{
				// The variable is locked for reading and unlocked in the finally block, so other
				// tasks can lock it again afterwards.
				VariableDispenser.LockOneForRead(CDCStateVariable, ref vars);
				return vars[0].Value.ToString();
			}
			finally
			{
				vars.Unlock();
			}

		}

		private void setCdcState(string cdcStateValue)
		{
			IDTSVariables100 vars = null;
			try
			{
				// Writes through a write lock on the same variable that getCdcState reads.
				VariableDispenser.LockOneForWrite(CDCStateVariable, ref vars);
				vars[CDCStateVariable].Value = cdcStateValue;
			}
			finally
			{
				vars.Unlock();
			}
		}

		/// <summary>
		/// Maps each column_ordinal to its column_name for the capture instance. The ordinal is the
		/// bit position UpdateMaskToBuffer reads in __$update_mask.
		/// </summary>
		private Dictionary<int, string> getUpdateMask()
		{
			var mask = new Dictionary<int, string>();
			using (DbCommand cmd = connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "select column_ordinal, column_name from cdc.captured_columns where object_id = (select object_id from cdc.change_tables where capture_instance = @captureInstance)";
				cmd.Parameters.Add(ToDbParameter(cmd, "@captureInstance", CaptureInstance));
				using (IDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						var column_ordinal = (int)reader["column_ordinal"];
						var column_name    = (string)reader["column_name"];
						mask.Add(column_ordinal, column_name);
					}
					reader.Close();
				}
			}
			return mask;
		}

		/// <summary>
		/// Joins the columns of the attached Insert, Update and Delete outputs into one select
		/// list. __$start_lsn is added when absent so the list is never empty. Example: Insert and
		/// Update both with Id and Name give "[Id],[Name],__$start_lsn".
		/// </summary>
		private string getColumnNames(IDTSOutput100 oCs1, IDTSOutput100 oCs2, IDTSOutput100 oCs5)
		{
			var columnNames = new List<string>();

			GetColumnNamesOutput(oCs1, ref columnNames);
			GetColumnNamesOutput(oCs2, ref columnNames);
			GetColumnNamesOutput(oCs5, ref columnNames);

			// Всегда требуем реального столбца из CDC, иначе проекция пуста
			if (!columnNames.Contains("__$start_lsn"))
				columnNames.Add("__$start_lsn");

			return string.Join(",", columnNames);
		}

		private void GetColumnNamesOutput(IDTSOutput100 output, ref List<string> columnNames)
		{
			// Detached outputs add no columns.
			if (!output.IsAttached)
				return;

			foreach (IDTSExternalMetadataColumn100 col in output.ExternalMetadataColumnCollection)
			{
				var columnName = col.Name;

				// НЕ выбираем мета-колонку изменений
				if (columnName.EndsWith("_Changed", StringComparison.Ordinal))
					continue;

				// _Changed flags, Updated and __$operation are excluded from the projection.
				if (columnName.Equals("Updated", StringComparison.Ordinal))
					continue;

				if (columnName.Equals("__$operation", StringComparison.Ordinal))
					continue;

				// Wraps the name in brackets and doubles any closing bracket. Example: a]b becomes
				// [a]]b].
				var quotedName = $"[{columnName.Replace("]", "]]")}]";
				if (!columnNames.Contains(quotedName))
					columnNames.Add(quotedName);

			}
		}

		/// <summary>
		/// Allows letters, digits and _ @ # $. CaptureInstance is checked with it because its value
		/// is spliced into the function name and not passed as a parameter.
		/// </summary>
		private static bool IsSafeIdentifier(string name)
		{
			return name == null || name.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '@' || ch == '#' || ch == '$');
		}

		/// <summary>
		/// Computes the LSN range and builds the query. Cs and Ce come from the state. Failing to
		/// read the min LSN, or a min LSN above Ce, stops with an error. Ce is capped at the max
		/// LSN. The start is the min LSN for an empty or zero Cs, otherwise max(increment(Cs), min
		/// LSN).
		/// </summary>
		private GetChangesCommandData getGetChangesCommand(string columnNames, string cdcStateVariableValue, List<int> outputIDs)
		{
			string chLo  = "sys.fn_cdc_get_min_lsn(@captureInstance)";
			var result = new GetChangesCommandData();

			var cs = CDCStateUtil.GetCsLsn(cdcStateVariableValue);
			var ce = CDCStateUtil.GetCeLsn(cdcStateVariableValue);

			string chLo_value;
			try { chLo_value = getChangesLsnLow(); }
			catch (Exception ex)
			{
				result.Error = GetChangesCommandDataError.CannotGetMinLsn;
				result.ExceptionMessage = ex.Message;
				return result;
			}
			if (string.IsNullOrEmpty(chLo_value))
			{
				result.Error = GetChangesCommandDataError.CannotGetMinLsn;
				result.ExceptionMessage = string.Empty;
				return result;
			}

			// LSNs are compared as ordinal strings, which orders them correctly only when both
			// sides use the same fixed-width hex text.
			if (string.CompareOrdinal(chLo_value, ce) > 0)
			{
				result.Error = GetChangesCommandDataError.MinLsnGreaterThanCe;
				result.ExceptionMessage = string.Empty;
				return result;
			}

			string chHi_value;
			try { chHi_value = getChangesLsnHigh(); }
			catch (Exception ex)
			{
				result.Error = GetChangesCommandDataError.CannotGetMaxLsn;
				result.ExceptionMessage = ex.Message;
				return result;
			}
			if (string.IsNullOrEmpty(chHi_value))
			{
				result.Error = GetChangesCommandDataError.CannotGetMaxLsn;
				result.ExceptionMessage = string.Empty;
				return result;
			}


			// Ce is capped at the current max LSN. Example: Ce …20 with max …30 keeps …20, while
			// Ce …40 with max …30 gives …30.
			var ceEffective = string.CompareOrdinal(ce, chHi_value) < 0 ? ce : chHi_value;

			// An empty or zero start means the state has no position yet, so reading begins at the
			// instance's min LSN and @captureInstance must be bound.
			if (CDCStateUtil.IsEmptyStartPoint(cs) || CDCStateUtil.IsZeroLsn(cs))
			{
				chLo = "sys.fn_cdc_get_min_lsn(@captureInstance)";
				result.CaptureInstance = this.CaptureInstance;
			}
			else
			{
				// The last processed LSN is incremented so it is not read twice, and the start is
				// raised to the min LSN if that is higher. Example: Cs …0A gives …0B; with min LSN
				// …05 the start stays …0B.
				var next_value = getLsnIncrement(cs);
				// use supremum of old and new min lsn for Cs
				var csCalculated = (string.CompareOrdinal(next_value, chLo_value) > 0) ? next_value : chLo_value;

				// A start past the capped end means there is nothing new to read, which
				// PrimeOutput reports as a warning.
				if (string.CompareOrdinal(csCalculated, ceEffective) > 0)
				{
					result.Cs = csCalculated;
					result.Ce = ceEffective;
					result.Error = GetChangesCommandDataError.CsGreaterThanCe;
					result.ExceptionMessage = string.Empty;
					return result;
				}

				chLo = "@Cs";
                result.Cs = csCalculated;
			}

			result.Ce = ceEffective;

			if (!IsSafeIdentifier(CaptureInstance))
				throw new ArgumentException("The capture instance name contains invalid characters.");

			// @mode is the row filter option of the chosen function. Net modes read
			// fn_cdc_get_net_changes_, and All and AllWithOldValues read fn_cdc_get_all_changes_.
			switch (ProcessingMode)
			{
				case CDCProcessingMode.All:
					result.CommandText = string.Format("select {0} from cdc.fn_cdc_get_all_changes_{1}({2},@chCe,@mode)", columnNames, CaptureInstance, chLo);
					result.Mode = "all";
					break;
				case CDCProcessingMode.AllWithOldValues:
					result.CommandText = string.Format("select {0} from cdc.fn_cdc_get_all_changes_{1}({2},@chCe,@mode)", columnNames, CaptureInstance, chLo);
					result.Mode = "all update old";
					break;
				case CDCProcessingMode.Net:
					result.CommandText = string.Format("select {0} from cdc.fn_cdc_get_net_changes_{1}({2},@chCe,@mode)", columnNames, CaptureInstance, chLo);
					result.Mode = "all";
					break;
				case CDCProcessingMode.NetWithUpdateMask:
					result.CommandText = string.Format("select {0} from cdc.fn_cdc_get_net_changes_{1}({2},@chCe,@mode)", columnNames, CaptureInstance, chLo);
					result.Mode = "all with mask";
					break;
				case CDCProcessingMode.NetWithMerge:
					result.CommandText = string.Format("select {0} from cdc.fn_cdc_get_net_changes_{1}({2},@chCe,@mode)", columnNames, CaptureInstance, chLo);
					result.Mode = "all with merge";
					break;
				default:
					bool cancel;
					// An unknown stored mode fires an error and throws.
					ErrorSupport.FireErrorWithArgs(ErrorWithMessageHResult, out cancel, Res.CDCSourcePlus.ProcessingModeNotSpecified);
					throw new PipelineComponentHResultException(ValidationFailedHResult);
			}


			// The codes collected in PrimeOutput become a filter on __$operation. An empty list
			// adds no filter.
			if (outputIDs.Count > 0)
			{
				result.CommandText += "where __$operation in (" + string.Join(",", outputIDs) + ")";
			}

			return result;
		}

		/// <summary>
		/// Returns the instance's min LSN as text. A result that is not a byte array yields an
		/// empty string, which getGetChangesCommand reports as CannotGetMinLsn.
		/// </summary>
		private string getChangesLsnLow()
		{
			using (DbCommand cmd = Connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "select sys.fn_cdc_get_min_lsn(@captureInstance)";
				cmd.Parameters.Add(ToDbParameter(cmd, "@captureInstance", CaptureInstance));
				var result = cmd.ExecuteScalar();

				return result is byte[] ? CDCStateUtil.GetByteArrayAsString(result as byte[]) : string.Empty;
			}
		}

		/// <summary>
		/// Returns the database max LSN as "0x" followed by hex, or an empty string for a result
		/// that is not a byte array. Example: bytes 00 2A give "00-2A", the dashes are removed, and
		/// the result is "0x002A".
		/// </summary>
		private string getChangesLsnHigh()
		{
			using (DbCommand cmd = Connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "select sys.fn_cdc_get_max_lsn()";
				var result = cmd.ExecuteScalar();
				if (result == null || !(result is byte[]))
					return string.Empty;

				var hex = BitConverter.ToString(result as byte[]).Replace("-", string.Empty);
				CDCStateUtil.ConvertHexValueToUpperCase(hex);
				return "0x" + hex;
			}
		}

		/// <summary>
		/// The _Changed suffix must match the one used in UpdateMaskToBuffer and in the column
		/// filters, which match on this text.
		/// </summary>
		private string getColumnChangedName(string columnName)
		{
			return string.Format("{0}_Changed", columnName);
		}

		/// <summary>
		/// Converts the stored LSN text to bytes and asks the server for the next LSN, sending the
		/// bytes as a 10-byte binary parameter.
		/// </summary>
		private string getLsnIncrement(string currentLsn)
		{
			var b = CDCStateUtil.GetLsnBytes(currentLsn);   // 10-байт LSN
			using (DbCommand cmd = Connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = "select sys.fn_cdc_increment_lsn(@b)";
				cmd.Parameters.Add(ToDbParameter(cmd, "@b", b, System.Data.DbType.Binary, 10));
				return CDCStateUtil.GetByteArrayAsString(cmd.ExecuteScalar() as byte[]);
			}
		}

		/// <summary>
		/// Net modes query supports_net_changes for the capture instance. No row or a NULL result
		/// gives false.
		/// </summary>
		private bool getCheckNetChangesEnabled()
		{
			// If processing mode is All or AllWithOldValues there is no need to check
			if (this.ProcessingMode == CDCProcessingMode.All || this.ProcessingMode == CDCProcessingMode.AllWithOldValues)
				return true;

			using (DbCommand cmd = Connection.CreateCommand())
			{
				cmd.CommandText = "select supports_net_changes from cdc.change_tables where capture_instance = @captureInstance";
				cmd.CommandType = CommandType.Text;
				cmd.Parameters.Add(ToDbParameter(cmd, "@captureInstance", CaptureInstance));
				var result = cmd.ExecuteScalar();
				return result is bool && (bool)result;
			}
		}

		/// <summary>
		/// The query text comes from resources. Any result containing "Running", matched with case,
		/// counts as running; no row or NULL counts as not running.
		/// </summary>
		private bool getCheckIfSqlServerAgentIsRunning()
		{
			using (DbCommand cmd = Connection.CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				cmd.CommandText = Res.CDCSourcePlus.SqlQueryCheckSqlServerAgent;
				object result = cmd.ExecuteScalar();
				if (result == null || result == DBNull.Value)
					return false;

				return result.ToString().Trim().Contains("Running") ? true : false;
			}
		}

		/// <summary>
		/// Drops the sandbox. When the process name matches the designer hosts checked, the
		/// references are cleared without unloading. Otherwise the unload runs on a worker task for
		/// up to 2 seconds, and a timeout or failure is reported as a warning, not thrown.
		/// </summary>
		private void TryUnloadPgDomain()
		{
			if (_pgDomain == null)
				return;

			// На случай, если SSIS в этот момент разбирается/закрывается — выходим быстро
			try
			{
				var proc = Process.GetCurrentProcess();
				var name = proc.ProcessName;

				componentHelper.FireWarning(name.ToLowerInvariant());

				if (!string.IsNullOrEmpty(name))
				{
					var low = name.ToLowerInvariant();
					if (low.Contains("devenv") || low.Contains("vsjitdebugger"))
					{
						// В дизайнере SSIS лучше не трогать Unload совсем
						_pgDomain = null;
						_pgWorker = null;
						return;
					}
				}
			}
			catch
			{
				// Process API может быть недоступен — просто пробуем аккуратно с таймаутом
			}

			// Fields are cleared before the unload starts, so a later PreExecute builds a new
			// domain even if this unload is still running.
			var domainToUnload = _pgDomain;
			_pgDomain = null;
			_pgWorker = null;

			Exception unloadEx = null;

			var t = Task.Run(() =>
			{
				try
				{
					AppDomain.Unload(domainToUnload);
				}
				catch (Exception ex)
				{
					unloadEx = ex;
				}
			});

			// ждем максимум 2 секунды
			if (!t.Wait(2000))
			{
				componentHelper.FireWarning("PG sandbox unload timed out. Skipping unload. " + DateTime.Now);
			}
			else if (unloadEx != null)
			{
				componentHelper.FireWarning("PG sandbox unload failed: " + unloadEx.Message + " " + DateTime.Now);
			}
		}

		/// <summary>
		/// Callbacks the sandbox worker calls across the domain boundary: one OnRow per change,
		/// OnCheckpoint for a position to save, and messages of three levels.
		/// </summary>
		public interface IReplicationCallback
		{
			void OnRow(PgChangeRow row);
			void OnCheckpoint(string lastLsn);
			void OnInfo(string message);
			void OnWarn(string message);
			void OnError(string message);
		}

		/// <summary>
		/// Lives in the component's domain. Because it is a MarshalByRefObject, the worker in the
		/// sandbox reaches it through a proxy and rows are written into this domain's buffers. The
		/// index maps hold output column positions by name, matched without case.
		/// </summary>
		internal sealed class OutputBridge : MarshalByRefObject, IReplicationCallback
		{
			private readonly IDTSOutput100 oInsert;
			private readonly IDTSOutput100 oUpdate;
			private readonly IDTSOutput100 oDelete;
			private readonly IDTSOutput100 oError;

			private readonly PipelineBuffer bInsert;
			private readonly PipelineBuffer bUpdate;
			private readonly PipelineBuffer bDelete;
			private readonly PipelineBuffer bError;

			private readonly ComponentHelper helper;

			private readonly Dictionary<string, int> idxInsert;
			private readonly Dictionary<string, int> idxUpdate;
			private readonly Dictionary<string, int> idxDelete;

			private string pgLastCheckpoint;

			internal OutputBridge(IDTSOutput100 iInsert, PipelineBuffer bInsert,
								IDTSOutput100 iUpdate, PipelineBuffer bUpdate,
								IDTSOutput100 iDelete, PipelineBuffer bDelete,
								IDTSOutput100 iError, PipelineBuffer bError,
								ComponentHelper componentHelper)
			{
				oInsert = iInsert;   this.bInsert = bInsert;
				oUpdate = iUpdate;   this.bUpdate = bUpdate;
				oDelete = iDelete;   this.bDelete = bDelete;
				oError = iError;     this.bError = bError;
				helper = componentHelper;

				idxInsert = GetIndexMap(oInsert);
				idxUpdate = GetIndexMap(oUpdate);
				idxDelete = GetIndexMap(iDelete);
			}

			/// <summary>
			/// A null output gives an empty map. With duplicate names the last position wins.
			/// </summary>
			private Dictionary<string, int> GetIndexMap(IDTSOutput100 outObj)
			{
				var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				if (outObj == null) return map;
				for (int i = 0; i < outObj.OutputColumnCollection.Count; i++)
				{
					var col = outObj.OutputColumnCollection[i];
					map[col.Name] = i;
				}
				return map;
			}

			/// <summary>
			/// Returning null gives the proxy an unlimited lifetime lease, so the bridge does not
			/// expire during a long Run.
			/// </summary>
			public override object InitializeLifetimeService() => null;

			/// <summary>
			/// Dispatches on the operation text; other values, and rows for detached outputs, are
			/// dropped. A write failure goes to the error output when one is attached. Otherwise it
			/// is rethrown through Run, which reports it with OnError and rethrows again to
			/// PrimeOutput.
			/// </summary>
			public void OnRow(PgChangeRow row)
			{
				try
				{
					switch (row.Operation)
					{
						case "insert":
							if (bInsert != null) WriteRow(bInsert, idxInsert, row);
							break;
						case "update":
							if (bUpdate != null) WriteRow(bUpdate, idxUpdate, row);
							break;
						case "delete":
							if (bDelete != null) WriteRow(bDelete, idxDelete, row);
							break;
					}
				}
				catch (Exception ex)
				{
					// кладём в error-output
					if (bError != null && oError != null)
					{
						WriteErrorRow(row, ex);
					}
					else throw;
				}
			}

			/// <summary>
			/// Copies values into the error output by exact name, case included. Special columns
			/// are skipped, and a missing name, null or a failed set gives NULL. The error code
			/// comes from HandleOutputColumnError, or -1 when there is no helper.
			/// </summary>
			private void WriteErrorRow(PgChangeRow row, Exception ex)
			{
				bError.AddRow();
				var j = -1;
				foreach (IDTSOutputColumn100 outCol in oError.OutputColumnCollection)
				{
					j++;
					if (outCol.SpecialFlags != 0) continue;
					try
					{
						int k = Array.IndexOf(row.ColNames, outCol.Name);
						if (k >= 0)
						{
							var v = row.ColValues[k];
							if (v == null || v is DBNull) bError.SetNull(j);
							else bError[j] = v;
						}
						else bError.SetNull(j);
					}
					catch { bError.SetNull(j); }
				}
				bError.SetErrorInfo(oError.ID, helper?.HandleOutputColumnError(null, ex) ?? -1, j);
				helper?.FireWarning("[pg→driver] " + ex.Message);
			}

			/// <summary>
			/// Keeps the latest value; PrimeOutput reads it after Run returns through
			/// GetLastCheckpoint.
			/// </summary>
			public void OnCheckpoint(string lastLsn)
			{
				// сохраняем для последующего сохранения в переменную состояния
				pgLastCheckpoint = lastLsn;
			}

			public string GetLastCheckpoint() => pgLastCheckpoint;

			/// <summary>
			/// Info and warn messages become pipeline warnings with a prefix. OnError fires a
			/// pipeline error.
			/// </summary>
			public void OnInfo(string m) { helper?.FireWarning("[pg-info] " + m); }
			public void OnWarn(string m) { helper?.FireWarning("[pg-warn] " + m); }
			public void OnError(string m) { helper?.FireError("[pg] " + m); }

			/// <summary>
			/// Sets only the columns the output knows by name. Null or DBNull becomes SetNull, and
			/// unknown names are ignored. An unchanged TOAST value arrives as the marker string set
			/// in GetColumnsValues.
			/// </summary>
			private void WriteRow(PipelineBuffer buf, Dictionary<string, int> map, PgChangeRow row)
			{
				buf.AddRow();
				try
				{
					// ставим только известные колонки
					for (int i = 0; i < row.ColNames.Length; i++)
					{
						string name = row.ColNames[i];
						if (map.TryGetValue(name, out int outIndex))
						{
							object v = row.ColValues[i];
							if (v == null || v is DBNull) buf.SetNull(outIndex);
							else buf[outIndex] = v;
						}
					}
				}
				catch
				{
					// The partly filled row leaves the output; the error goes on to OnRow.
					buf.RemoveRow();
					throw;
				}
			}
		}

		/// <summary>
		/// Serializable, so it is copied by value into the component's domain when passed to OnRow.
		/// ColNames and ColValues are parallel arrays of the same length.
		/// </summary>
		[Serializable]
		public class PgChangeRow
		{
			public string Operation;     // "insert" | "update" | "delete"
			public string Schema;
			public string Table;
			public string Lsn;           // WAL LSN
			public string[] ColNames;
			public object[] ColValues;
		}

		/// <summary>
		/// Runs inside the sandbox domain. It reads the logical replication stream through Npgsql
		/// and hands each insert, update and delete to the callback. The constants name members
		/// called through reflection.
		/// </summary>
		public class PgReplicationWorker : MarshalByRefObject
		{
			const string EnumeratorMethodName = "UNREADABLE_ENUMERATOR_METHOD";
			const string TaskConversionMethodName = "UNREADABLE_TASK_CONVERSION_METHOD";
			const string TaskLikeTypePrefix = "UNREADABLE_TASK_TYPE_PREFIX";

			/// <summary>
			/// Runs once in the sandbox domain. For an assembly the domain cannot find, it loads
			/// name plus the resource extension from the sandbox subfolder, and returns null to let
			/// the load fail when no such file exists.
			/// </summary>
			static PgReplicationWorker()
			{
				// Абсолютный путь к каталогу установки
				var install = Utils.GetInstallFolder();
				var baseFolder = Path.Combine(install, Res.CDCSourcePlus.binPgLogicalReplicationDll);

				AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
				{
					var name = new AssemblyName(e.Name).Name;
					var probe = Path.Combine(baseFolder, name + Res.CDCSourcePlus.binDllExtension);
					if (File.Exists(probe))
					{
						return Assembly.LoadFrom(probe);
					}
					return null;
				};
			}

			public override object InitializeLifetimeService()
			{
				return null; // чтобы объект жил, пока живёт домен
			}

			/// <summary>
			/// Parses the start LSN when one is given; empty means no start position is passed to
			/// the server. It blocks on the async loop, reports any failure through OnError and
			/// rethrows. Returns the last WAL end seen, or an empty string when that is the zero
			/// LSN.
			/// </summary>
			public string Run(string connString, string slotName, string publication, string startLsnOrEmpty, IReplicationCallback callback)
			{
				NpgsqlTypes.NpgsqlLogSequenceNumber? start = null;
				if (!string.IsNullOrWhiteSpace(startLsnOrEmpty))
					start = NpgsqlTypes.NpgsqlLogSequenceNumber.Parse(startLsnOrEmpty);

				var finalLsn = default(NpgsqlTypes.NpgsqlLogSequenceNumber);

				try
				{
					// Синхронно выполняем асинхронный код из воркера sandbox
					finalLsn = RunInternalAsync(connString, slotName, publication, start, callback, CancellationToken.None).GetAwaiter().GetResult();
				}
				catch (Exception ex)
				{
					callback?.OnError(ex.ToString());
					throw;
				}

				return finalLsn == default(NpgsqlTypes.NpgsqlLogSequenceNumber) ? string.Empty : finalLsn.ToString();
			}


			/// <summary>
			/// Opens a replication connection and starts pgoutput on the slot for the publication,
			/// using protocol version 1 and the start LSN when one is given. It reads until nothing
			/// arrives for 3 seconds and returns the last WAL end seen. The enumerator and the
			/// connection are disposed, and Npgsql pools cleared, on every path.
			/// </summary>
			private async Task<NpgsqlTypes.NpgsqlLogSequenceNumber> RunInternalAsync(
				string connString, string slotName, string publication,
				NpgsqlTypes.NpgsqlLogSequenceNumber? start,
				IReplicationCallback callback, CancellationToken cancel)
			{
				var lrc = new Npgsql.Replication.LogicalReplicationConnection(connString);
				try
				{
				await lrc.Open(cancel).ConfigureAwait(false);

				var lastLsn = start ?? default(NpgsqlTypes.NpgsqlLogSequenceNumber);

				var options = new Npgsql.Replication.PgOutput.PgOutputReplicationOptions(publication, 1UL);

				var replmessages = start.HasValue
					? Npgsql.Replication.PgOutputConnectionExtensions.StartReplication(
						lrc,
						new Npgsql.Replication.PgOutput.PgOutputReplicationSlot(slotName),
						options,
						cancel,
						start.Value)
					: Npgsql.Replication.PgOutputConnectionExtensions.StartReplication(
						lrc,
						new Npgsql.Replication.PgOutput.PgOutputReplicationSlot(slotName),
						options,
						cancel,
						null);

				var idleTimeout = TimeSpan.FromSeconds(3); // внутренний опрос WAL

				// Опрос с таймаутом — иначе зависнем, если новых сообщений нет
				using (var loopTimeout = CancellationTokenSource.CreateLinkedTokenSource(cancel))
				{
					// The linked token is cancelled 3 seconds after the last message, and each
					// message pushes that deadline back. Cancellation that did not come from the
					// outer token is treated as the end of available data.
					loopTimeout.CancelAfter(idleTimeout);
					var enumerator = InvokeGetEnumerator(replmessages, loopTimeout.Token);

					try
					{
						try
						{
							while (await AwaitBoolTaskLike(InvokeMoveNext(enumerator)).ConfigureAwait(false))
							{
								// данные пришли — продлеваем таймаут
								loopTimeout.CancelAfter(idleTimeout);

								var replmessage = (Npgsql.Replication.PgOutput.Messages.PgOutputReplicationMessage)InvokeCurrentGetter(enumerator);
								// lastLsn also advances for messages that produce no row, such as
								// relation or truncate messages.
								var lsn = replmessage.WalEnd;
								lastLsn = lsn;

								switch (replmessage)
								{
									// Inserts and updates send the new row. Both kinds of delete
									// send what the message carries: the full old row or only the
									// key columns.
									case Npgsql.Replication.PgOutput.Messages.InsertMessage ins:
										{
											var vals = await GetColumnsValues(ins.NewRow, ins.Relation, cancel);
											if (vals == null)
												break;
											if (callback != null)
												callback.OnRow(ToPgChangeRow("insert", ins.Relation, vals, lsn));
											break;
										}
									case Npgsql.Replication.PgOutput.Messages.UpdateMessage upd:
										{
											var valsNewRow = await GetColumnsValues(upd.NewRow, upd.Relation, cancel);
											if (valsNewRow == null)
												break;
											if (callback != null)
												callback.OnRow(ToPgChangeRow("update", upd.Relation, valsNewRow, lsn));
											break;
										}
									case Npgsql.Replication.PgOutput.Messages.FullDeleteMessage full:
										{
											var vals = await GetColumnsValues(full.OldRow, full.Relation, cancel);
											if (vals != null && callback != null)
												callback.OnRow(ToPgChangeRow("delete", full.Relation, vals, lsn));
											break;
										}
									case Npgsql.Replication.PgOutput.Messages.KeyDeleteMessage key:
										{
											var vals = await GetColumnsValues(key.Key, key.Relation, cancel);
											if (vals != null && callback != null)
												callback.OnRow(ToPgChangeRow("delete", key.Relation, vals, lsn));
											break;
										}

									default:
										// TruncateMessage, RelationMessage, TypeMessage — не нужны
										break;
								}
							}
						}
						catch (OperationCanceledException) when (!cancel.IsCancellationRequested)
						{
							// истёк таймаут ожидания — сообщений больше нет
						}
					}
					finally
					{
						await DisposeAsyncIfPossible(enumerator).ConfigureAwait(false);
					}
				}

				return lastLsn;
				}
				finally
				{
					await DisposeAsyncIfPossible(lrc).ConfigureAwait(false);
					NpgsqlConnection.ClearAllPools();
				}
			}

			/// <summary>
			/// Looks up the enumerator method named by the constant, preferring an overload that
			/// takes a CancellationToken, and passes the token only to that overload.
			/// </summary>
			private object InvokeGetEnumerator(object target, CancellationToken token)
			{
				var t = target.GetType();
				var m = t.GetMethod(EnumeratorMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
					null, new[] { typeof(CancellationToken) }, null)
					?? t.GetMethod(EnumeratorMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

				if (m == null) throw new MissingMethodException(t.FullName, EnumeratorMethodName);
				object[] args = m.GetParameters().Length == 1 ? new object[] { token } : null;
				return m.Invoke(target, args);
			}

			/// <summary>
			/// Matches by exact generic definition name; it is used as a fallback when
			/// MoveNextAsync or Current is not found on the runtime type.
			/// </summary>
			private Type TryGetICompletableAwaitable(Type t)
			{
				foreach (var i in t.GetInterfaces())
				{
					// точная проверка по полному имени типа — без Contains
					if (i.IsGenericType && i.GetGenericTypeDefinition().FullName == "System.Runtime.CompilerServices.ICompletableAwaitable`1")
						return i;
				}
				return null;
			}

			/// <summary>
			/// Returns the task-like result of MoveNextAsync without awaiting it; AwaitBoolTaskLike
			/// awaits it.
			/// </summary>
			private object InvokeMoveNext(object enumerator)
			{
				if (enumerator == null) throw new ArgumentNullException(nameof(enumerator));

				var t = enumerator.GetType();
				var m = t.GetMethod("MoveNextAsync", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null) return m.Invoke(enumerator, null);

				var iEnumerator = TryGetICompletableAwaitable(t);
				if (iEnumerator == null)
					throw new MissingMethodException(t.FullName, "MoveNextAsync");

				var mi = iEnumerator.GetMethod("MoveNextAsync");
				if (mi == null)
					throw new MissingMethodException(iEnumerator.FullName, "MoveNextAsync");

				return mi.Invoke(enumerator, null);
			}

			/// <summary>
			/// Reads Current from the runtime type, or from the matched interface as a fallback.
			/// </summary>
			private object InvokeCurrentGetter(object moveEnumerator)
			{
				if (moveEnumerator == null) throw new ArgumentNullException(nameof(moveEnumerator));

				var t = moveEnumerator.GetType();
				var p = t.GetProperty("Current", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null) return p.GetValue(moveEnumerator, null);

				var iEnumerator = TryGetICompletableAwaitable(t);
				if (iEnumerator == null)
					throw new MissingMemberException(t.FullName, "Current");

				var ip = iEnumerator.GetProperty("Current");
				if (ip == null)
					throw new MissingMemberException(iEnumerator.FullName, "Current");

				return ip.GetValue(moveEnumerator, null);
			}

			/// <summary>
			/// A null task-like object ends the loop as false. Otherwise it is converted to a Task
			/// by the method named in the constant, awaited, and Result read through reflection.
			/// Cancellation and other faults propagate to the caller.
			/// </summary>
			private async Task<bool> AwaitBoolTaskLike(object valueTask)
			{
				if (valueTask == null) return false;

				var t = valueTask.GetType();
				var m = t.GetMethod(TaskConversionMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null)
					throw new MissingMethodException(t.FullName, TaskConversionMethodName);

				var task = m.Invoke(valueTask, null);
				await ((Task)task).ConfigureAwait(false);
				return (bool)task.GetType().GetProperty("Result").GetValue(task, null);
			}

			/// <summary>
			/// Same conversion without a result, used to await DisposeAsync.
			/// </summary>
			private async Task InvokeAwaitTaskLikeVoid(object valueTask)
			{
				if (valueTask == null) return;

				var t = valueTask.GetType();
				var m = t.GetMethod(TaskConversionMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null)
					throw new MissingMethodException(t.FullName, TaskConversionMethodName);

				await ((Task)m.Invoke(valueTask, null)).ConfigureAwait(false);
			}

			/// <summary>
			/// Prefers DisposeAsync, then Dispose, and does nothing if neither exists.
			/// </summary>
			private async Task DisposeAsyncIfPossible(object target)
			{
				if (target == null) return;

				// IAsyncDisposable.DisposeAsync
				var t = target.GetType();
				MethodInfo dispAsync = t.GetMethod("DisposeAsync", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (dispAsync != null)
				{
					// возвращает ValueTask
					await InvokeAwaitTaskLikeVoid(dispAsync.Invoke(target, null)).ConfigureAwait(false);
					return;
				}

				MethodInfo disp = t.GetMethod("Dispose", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (disp != null)
				{
					disp.Invoke(target, null);
				}
			}

			/// <summary>
			/// Reads one tuple into a name-to-value map, taking names from the relation by
			/// position; values beyond the relation's columns are named col0, col1 and so on. A
			/// null tuple gives an empty map. Duplicate names keep the last value.
			/// </summary>
			private async Task<Dictionary<string, object>> GetColumnsValues(
				Npgsql.Replication.PgOutput.ReplicationTuple tuple,
				Npgsql.Replication.PgOutput.Messages.RelationMessage relation,
				CancellationToken cancellationToken)
			{
				var dict = new Dictionary<string, object>(relation.Columns.Count);
				if (tuple == null) return dict;

				var enumerator = InvokeGetEnumerator(tuple, cancellationToken);
				int i = 0;

				try
				{
					while (await AwaitBoolTaskLike(InvokeMoveNext(enumerator)).ConfigureAwait(false))
					{
						var item      = InvokeCurrentGetter(enumerator);
						var itemType  = item.GetType();
						var colName   = (i < relation.Columns.Count) ? relation.Columns[i].ColumnName : $"col{i}";

						object value;

						// A NULL becomes null, and an unchanged TOAST value becomes the marker
						// string, since the stream does not carry its data.
						if ((bool)itemType.GetProperty("IsNull").GetValue(item, null))
						{
							value = null;
						}
						else if ((bool)itemType.GetProperty("IsUnchangedToastedValue").GetValue(item, null))
						{
							value = "__TOASTED__";
						}
						else
						{
							// Prefers the generic GetValue overload that takes a
							// CancellationToken, otherwise the parameterless one, and closes it
							// over object.
							var getItemMethod = itemType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
									.Where(m => m.Name == "GetValue" && m.IsGenericMethodDefinition)
									.Select(m => new { Method = m, Params = m.GetParameters() })
									.FirstOrDefault(x => x.Params.Length == 1 && x.Params[0].ParameterType == typeof(CancellationToken))?.Method
								?? itemType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
									.Where(m => m.Name == "GetValue" && m.IsGenericMethodDefinition)
									.FirstOrDefault(m => m.GetParameters().Length == 0);

							if (getItemMethod == null)
								throw new MissingMethodException(itemType.FullName, "GetValue");

							var getObjectMethod = getItemMethod.MakeGenericMethod(typeof(object));
							object taskLike = getObjectMethod.GetParameters().Length == 1
								? getObjectMethod.Invoke(item, new object[] { cancellationToken })
								: getObjectMethod.Invoke(item, null);

							value = await AwaitTaskLikeValue(taskLike).ConfigureAwait(false);
						}

						dict[colName] = value;
						i++;
					}
				}
				finally
				{
					await DisposeAsyncIfPossible(enumerator).ConfigureAwait(false);
				}

				return dict;
			}

			/// <summary>
			/// Unwraps task-like results up to four levels. A value that is neither a Task nor of a
			/// type whose full name starts with TaskLikeTypePrefix is returned as it is. A
			/// non-generic Task yields null, and a Task&lt;&gt; yields its Result for the next
			/// round.
			/// </summary>
			private async Task<object> AwaitTaskLikeValue(object taskOrValueTask)
			{
				if (taskOrValueTask == null)
					return null;

				var current = taskOrValueTask;
				for (var depth = 0; depth < 4 && current != null; depth++)
				{
					var task = current as Task;
					if (task == null)
					{
						var type = current.GetType();
						var fullName = type.FullName;
						if (fullName == null || !fullName.StartsWith(TaskLikeTypePrefix))
							return current;

						var convert = type.GetMethod(TaskConversionMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						if (convert == null)
							throw new MissingMethodException(type.FullName, TaskConversionMethodName);

						task = (Task)convert.Invoke(current, null);
					}

					await task.ConfigureAwait(false);

					var taskType = task.GetType();
					if (!taskType.IsGenericType || taskType.GetGenericTypeDefinition() != typeof(Task<>))
						return null;

					current = taskType.GetProperty("Result").GetValue(task, null);
				}

				return current;
			}

			/// <summary>
			/// Flattens the map into parallel arrays in its enumeration order; OutputBridge matches
			/// by name, so the order does not matter. Schema and table come from the relation's
			/// Namespace and RelationName.
			/// </summary>
			private PgChangeRow ToPgChangeRow(
				string opName,
				Npgsql.Replication.PgOutput.Messages.RelationMessage relation,
				Dictionary<string, object> valuesByColumn,
				NpgsqlTypes.NpgsqlLogSequenceNumber lsn)
			{
				// Сохраняем порядок колонок — OutputBridge сопоставляет по имени
				var names = new string[valuesByColumn.Count];
				var values = new object[valuesByColumn.Count];
				var k = 0;
				foreach (var kv in valuesByColumn)
				{
					names[k] = kv.Key;
					values[k] = kv.Value;
					k++;
				}

				return new PgChangeRow
				{
					Operation = opName,
					Schema    = relation?.Namespace,           // в RelationMessage нет Schema — есть Namespace
					Table     = relation?.RelationName,        // и RelationName
					Lsn       = lsn.ToString(),
					ColNames  = names,
					ColValues = values
				};
			}
		}
	}

}
