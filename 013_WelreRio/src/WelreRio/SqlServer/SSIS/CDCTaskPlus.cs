/*
 * Runs one step of a change-data-capture state machine as an SSIS task, keeping a slash-separated
 * state string (ILSTART, ILEND, ILUPDATE, TFEND, TFSTART, TFREDO plus LSN parts and a timestamp)
 * in a package variable and, when AutoStoreState is on, in a named row of a state table. Execute
 * opens the connection, picks SQL Server or PostgreSQL behaviour, optionally copies the stored row
 * into the variable, and then dispatches on Operation. Each operation reads the variable, derives
 * the next state from it and from the server's maximum LSN, and writes it back through
 * SetCdcStateAndSetState or SetCdcState, which also upsert the row. The connection object exists
 * only during Execute, so every query helper depends on being called from there. Settings come
 * from the properties or from LoadFromXML and are written back by SaveToXML.
 */
using System;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

#pragma warning disable CS8625, CS1591

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class as an SSIS task; debugging, breakpoint and suspend support are all
    /// handed to the TaskHelper, while persistence and execution are done here.
    /// </summary>
    [DtsTask(
        IconResource = "CDC.Task.Icon.ico",
        DisplayName = "CDC Task Plus",
        TaskContact = "CDC Task Plus; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;",
        TaskType = "DTS100",
        LocalizationType = typeof(CDCTaskPlus),
        UITypeName = "WelreRio.SqlServer.SSIS.CDCTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("2619D358-9914-4DE6-9AC2-A00ACAC3781E")]
    // ReSharper disable once UnusedType.Global
    public class CDCTaskPlus : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        /// <summary>
        /// Set only in InitializeTask; the Connection property uses it to translate between the
        /// stored connection ID and its display name.
        /// </summary>
        Connections _connections;                // The connection collection from DTS
        TaskHelper _helper;               // Misc helper functions

        // Data
        string _connectionType = CDCHelper.ConnectionTypeADO_NET;
        /// <summary>
        /// The persisted ID of the connection manager; the Connection property exposes it as a
        /// name.
        /// </summary>
        string _connectionID = string.Empty;
        string _database = string.Empty;
        string _operation = string.Empty;
        /// <summary>
        /// Raw user input: an 8:8:4 hex LSN, with or without 0x, or a transaction id that is looked
        /// up in cdc.lsn_time_mapping; empty means the current maximum LSN is used.
        /// </summary>
        string _LSN = string.Empty;
        string _variable = string.Empty;
        bool _stopOnFailure = true;
        /// <summary>
        /// Created at the start of each Execute and disposed and cleared in its finally, so the
        /// query helpers only work while Execute is running.
        /// </summary>
        SsisConnection _conn;
        /// <summary>
        /// Reset to 0 by every Execute and raised to 1 when the operation succeeds; this is what
        /// ExecutionValue reports.
        /// </summary>
        int _executionValue;
        bool _autoStoreState = true;
        string _stateTable = string.Empty;
        string _stateName = string.Empty;

        /// <summary>
        /// Decided again on every Execute from the raw connection type; it selects the SQL
        /// templates and which branch each operation takes.
        /// </summary>
        CDCHelper.DBType _dbType = CDCHelper.DBType.SQLServer;

        /// <summary>
        /// Passed by ref as the fireAgain flag of FireProgress; Execute sets it to true and fires
        /// progress only while it stays true.
        /// </summary>
        bool _dummyBool = true;

        public CDCTaskPlus()
        {
            // Only the helper is built here; all other settings keep their field defaults until
            // properties or LoadFromXML set them.
            _helper = new TaskHelper(Res.CDCTaskPlus.Task);
        }

        #region implementation of Task,

        public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
        {
            // Stored before the base call so that the Connection property can resolve names from
            // this point on.
            _connections = connections;
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
            _helper.TrackInitialize();

            // Declares the task's own log entry, so that the messages written through
            // _helper.WriteLog can be enabled in package logging.
            logEntryInfos.Add(Res.CDCTaskPlus.Task, Res.CDCTaskPlus.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }

        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            // Starts from the base result, and any exception or failed check turns it into
            // Failure.
            var executionResult = base.Validate(connections, variableDispenser, events, log);

            _dummyBool = true;

            try
            {
                // Each Init is paired with the Release in the finally, whether or not the checks
                // throw.
                _helper.Init(connections, variableDispenser, events, log, false);

                if (!Validate())
                    executionResult = DTSExecResult.Failure;
            }
            catch (Exception)
            {
                executionResult = DTSExecResult.Failure;
            }
            finally
            {
                _helper.Release();
            }

            return executionResult;
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            var result = DTSExecResult.Success;
            _dummyBool = true;

            try
            {
                _helper.Init(connections, varDispenser, events, log, true);
                _conn = new SsisConnection();
                _conn.Events = events;
                _conn.ErrSupport = _helper.ErrorSupport;
                _conn.Log = log;
                _conn.Connections = connections;
                _conn.Transaction = transaction;
                _conn.ConnectionName = Connection;
                // The finally block still disposes the half-initialised connection when this
                // returns.
                if (!_conn.Init(true))
                    return DTSExecResult.Failure;

                // An OleDbConnection (matched by type name) or the PostgreSQL connection type
                // selects PostgreSQL; every other connection is treated as SQL Server.
                _dbType = _conn.RawConnection.GetType().Name == "OleDbConnection" || (_conn.RawConnection is WelreRio.PostgreSQL.Connection)
                    ? CDCHelper.DBType.PostgreSQL : CDCHelper.DBType.SQLServer;

                // QuoteIdentifier brackets the name, so a database called Sales becomes USE
                // [Sales].
                if (_dbType == CDCHelper.DBType.SQLServer)
                    _conn.ExecuteQuery($"USE {QuoteIdentifier(Database)}");

                _helper.WriteLog(Res.Common.LogDatabaseAcquired);

                _executionValue = 0;

                _helper.WriteLog(string.Format(Res.CDCTaskPlus.ExecutingOperation_1P, Operation));

                const int step = 1, totalSteps = 1;
                bool operationResult;

                // Copies the stored state row into the variable before the operation runs, because
                // every operation reads its input from the variable. PostgreSQL MarkInitialLoadEnd
                // skips this so that the variable's current value is kept and then saved by that
                // operation.
                if (AutoStoreState && (_dbType != CDCHelper.DBType.PostgreSQL || Operation != CDCHelper.MarkInitialLoadEnd))
                {
                    var tempState = GetState();
                    Variables updateVars = null;
                    try
                    {
                        // A missing row yields an empty string from GetState, so the variable is
                        // cleared rather than left holding an older value.
                        varDispenser.LockOneForWrite(Variable, ref updateVars);
                        updateVars[Variable].Value = tempState;
                    }
                    finally
                    {
                        updateVars.Unlock();
                    }
                }

                // An Operation that matches no case returns Failure without firing any error
                // event.
                switch (Operation)
                {
                    case CDCHelper.GetProcessingRange:
                        operationResult = GetProcessingRange(varDispenser);
                        break;

                    case CDCHelper.GetSnapshotRange:
                        operationResult = GetSnapshotRange(varDispenser);
                        break;

                    case CDCHelper.IncrementalStart:
                        operationResult = GetIncrementalLoadStart(varDispenser);
                        break;

                    case CDCHelper.IncrementalEnd:
                        operationResult = MarkIncrementalLoadSuccess(varDispenser);
                        break;

                    case CDCHelper.MarkInitialLoadEnd:
                        operationResult = MarkInitialLoadSuccess(varDispenser);
                        break;

                    default:
                        return DTSExecResult.Failure;
                }

                // Called only after the operation has finished, including when it returned false.
                _conn.Done();

                if (operationResult)
                    _executionValue++;
                else
                {
                    // With StopOnFailure the task fails without an error event; without it an
                    // error is fired, but the code falls through and the task still ends as
                    // Success.
                    if (_stopOnFailure)
                        return DTSExecResult.Failure;

                    _helper.FireError(Res.CDCTaskPlus.ActionExecuteFailed);
                }

                if (events != null)
                {
                    if (_dummyBool)
                    {
                        _dummyBool = false;
                        // A single step out of one, so the progress reported is always 100
                        // percent.
                        events.FireProgress(Res.CDCTaskPlus.ActionComplete, 100 * step / totalSteps, 0, 1, null, ref _dummyBool);
                    }

                    // Cancellation is checked only after the work is done and the state is already
                    // written; it changes only the reported result.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

                result = DTSExecResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception from connecting, querying or locking a variable ends here and is
                // reported with its message under this fixed error code.
                _helper.FireErrorWithArgs(-1073548784, string.Empty, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                // _conn is null here when _helper.Init threw (a licence refusal) before it was assigned.
                _conn?.Dispose();
                // Cleared so that a later call cannot reuse a disposed connection.
                _conn = null;
                _helper.Release();
            }

            return result;
        }

        /// <summary>
        /// The checks stop at the first missing value, so at most one error is fired per
        /// validation; StateTable and StateName are required only when AutoStoreState is on.
        /// </summary>
        private bool Validate()
        {
            var result = true;

            if (string.IsNullOrEmpty(Database))
            {
                result = false;
                _helper.FireError(Res.CDCTaskPlus.DatabaseIsInvalid);
            }
            else if (string.IsNullOrEmpty(Operation))
            {
                result = false;
                _helper.FireError(Res.CDCTaskPlus.OperationIsInvalid);
            }
            else if (string.IsNullOrEmpty(Variable))
            {
                result = false;
                _helper.FireError(Res.CDCTaskPlus.Variable);
            }
            else if (AutoStoreState)
            {
                if (string.IsNullOrEmpty(StateTable))
                {
                    result = false;
                    _helper.FireError(Res.CDCTaskPlus.StateTableIsInvalid);
                }
                else if (string.IsNullOrEmpty(StateName))
                {
                    result = false;
                    _helper.FireError(Res.CDCTaskPlus.StateNameIsInvalid);
                }
            }

            return result;
        }

        public override object ExecutionValue
        {
            get
            {
                return _executionValue;
            }
        }

        #endregion

        #region Implementation of IDTSComponentPersist, PersistHelper

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so the
            // plain reads below fall back to empty values and not to null.
            _helper.LoadFromXml(rootElement, "CDCTaskData");

            // Read only when present, so an older package keeps the default of true.
            if (rootElement.HasAttribute("StopOnFailure", string.Empty))
                _stopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));

            // A missing ConnectionType resets the field to the ADO.NET value rather than keeping
            // whatever it held before.
            if (rootElement.HasAttribute("ConnectionType", string.Empty))
                _connectionType = rootElement.GetAttribute("ConnectionType", string.Empty);
            else
                _connectionType = CDCHelper.ConnectionTypeADO_NET;

            // Goes through the Connection setter, so the stored value is passed to GetConnectionID
            // along with whatever _connections holds at load time.
            Connection = rootElement.GetAttribute("ConnectionId", string.Empty);
            _database = rootElement.GetAttribute("Database", string.Empty);
            _operation = rootElement.GetAttribute("Operation", string.Empty);
            _variable = rootElement.GetAttribute("Variable", string.Empty);
            _LSN = rootElement.GetAttribute("LSN", string.Empty);
            // Like StopOnFailure this attribute is read only when present; otherwise the default stays.
            if (rootElement.HasAttribute("AutoStoreState", string.Empty))
                _autoStoreState = Convert.ToBoolean(rootElement.GetAttribute("AutoStoreState", string.Empty));
            _stateTable = rootElement.GetAttribute("StateTable", string.Empty);
            _stateName = rootElement.GetAttribute("StateName", string.Empty);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement root = _helper.CreateRootElement(doc, "CDCTaskData");
            // bool.ToString writes True or False, which Convert.ToBoolean in LoadFromXML reads
            // back.
            root.SetAttribute("StopOnFailure", null, _stopOnFailure.ToString());

            // _connectionType is written only when the root already carries a ConnectionType
            // attribute; otherwise the ADO.NET value is written.
            if (root.HasAttribute("ConnectionType", string.Empty))
                root.SetAttribute("ConnectionType", null, _connectionType);
            else
                root.SetAttribute("ConnectionType", null, CDCHelper.ConnectionTypeADO_NET);

            // The raw ID is saved, not the name that the Connection getter returns.
            root.SetAttribute("ConnectionId", null, _connectionID);
            root.SetAttribute("Database", null, Database);
            root.SetAttribute("Operation", null, Operation);
            root.SetAttribute("Variable", null, Variable);
            root.SetAttribute("LSN", null, SQLServerLSN);
            root.SetAttribute("AutoStoreState", null, AutoStoreState.ToString());
            root.SetAttribute("StateTable", null, StateTable);
            root.SetAttribute("StateName", null, StateName);
        }
        #endregion

        #region Implementation of IDTSBreakpointSite.
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            // The helper holds the breakpoint manager, so breakpoint handling lives entirely in
            // TaskHelper.
            _helper.BreakpointManager = manager;
        }
        #endregion

        #region Implementation of IDTSSuspend
        /// <summary>
        /// All IDTSSuspend members simply forward to the helper's state.
        /// </summary>
        public bool DebugMode { get => _helper.DebugMode; set => _helper.DebugMode = value; }
        public void ResumeExecution()
        {
            _helper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            _helper.SuspendExecution();
        }

        public bool SuspendRequired { get => _helper.SuspendRequired; set => _helper.SuspendRequired = value; }
        #endregion

        #region properties

        /// <summary>
        /// Returns display name of the task.
        /// </summary>
        [Browsable(false)]
        public static string TaskDisplayName
        {
            get
            {
                return Res.CDCTaskPlus.Task;
            }
        }

        /// <summary>
        /// Returns description of the task.
        /// </summary>
        [Browsable(false)]
        public static string TaskDescription
        {
            get
            {
                return Res.CDCTaskPlus.TaskDescription;
            }
        }

        /// <summary>
        /// Gets or sets whether to fail package execution if this task fails.
        /// </summary>
        public bool StopOnFailure
        {
            get { return _stopOnFailure; }
            set { _stopOnFailure = value; }
        }

        /// <summary>
        /// Gets or sets connection type of this task.
        /// </summary>
        public string ConnectionType
        {
            get { return _connectionType; }
            set { _connectionType = value; }
        }

        /// <summary>
        /// Gets or sets datebase connection of this task.
        /// </summary>
        public string Connection
        {
            get
            {
                // Translates the stored ID to a connection name on every read, using _connections;
                // the setter below does the reverse.
                return GetConnectionName(_connections, _connectionID);
            }
            set
            {
                _connectionID = GetConnectionID(_connections, value);
            }
        }

        /// <summary>
        /// Gets or sets database name of this task.
        /// </summary>
        public string Database
        {
            get { return _database; }
            set { _database = value; }
        }

        /// <summary>
        /// Gets or sets operation of this task.
        /// </summary>
        public string Operation
        {
            get => _operation;
            set => _operation = value;
        }

        /// <summary>
        /// Gets or sets variable name.
        /// <para>Holds start or processing point read from state storage or final value of used or min of used and latest availiable points in database</para>
        /// </summary>
        public string Variable
        {
            get => _variable;
            set => _variable = value;
        }

        /// <summary>
        /// Gets or sets LSN as number/format or a snapshot transaction id.
        /// <para>If left null, the latest points in database will be used</para>
        /// </summary>
        public string SQLServerLSN
        {
            get => _LSN;
            set => _LSN = value;
        }

        /// <summary>
        /// Gets or sets whether the state is persisted in a database table after each request.
        /// </summary>
        public bool AutoStoreState
        {
            get => _autoStoreState;
            set => _autoStoreState = value;
        }

        /// <summary>
        /// Gets or sets the table name in which the state of each load is persisted
        /// </summary>
        public string StateTable
        {
            get => _stateTable;
            set => _stateTable = value;
        }

        /// <summary>
        /// Gets or sets the name to be used to persist the state in the StateTable
        /// </summary>
        public string StateName
        {
            get => _stateName;
            set => _stateName = value;
        }

        #endregion

        #region execution body

        private string GetState()
        {
            // StateName has its single quotes doubled by SanitizeQuotes, while StateTable is
            // inserted into the template as given.
            var sql = string.Format(_dbType == CDCHelper.DBType.PostgreSQL ? WelreRio.PostgreSQL.CdcTask.SqlGetState : Res.CDCTaskPlus.SqlGetState, StateTable, SanitizeQuotes(StateName));
            var rval = _conn.ExecuteQuery(sql, null, true);

            // No row (null) becomes an empty string, which later reads as no state at all.
            if (rval != null)
                return rval.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Returns null when the call gives null or DBNull. A binary result is padded to 10 bytes
        /// and written as "0x" plus 20 upper-case hex digits; for example, a 3-byte array gets 7
        /// trailing zero bytes. Other types fall back to ToString.
        /// </summary>
        private string GetStartLSN()
        {
            object rval = _conn.ExecuteQuery("SET NOCOUNT ON EXEC sys.sp_cdc_get_max_lsn", null, true);
            if (rval == null || rval == DBNull.Value)
                return null;

            var vRes = rval as byte[];
            if (vRes != null)
                return CDCStateUtil.GetByteArrayAsString(vRes);

            var nullable = rval as SqlBinary?;
            if (nullable != null)
                return CDCStateUtil.GetByteArrayAsString(nullable.Value.Value);

            return rval.ToString();
        }

        private string GetCurrentLSN()
        {
            // Used only on the PostgreSQL path; whatever the call returns is stored as text with
            // no LSN formatting.
            return _conn.ExecuteQuery("SET NOCOUNT ON EXEC sys.sp_cdc_get_max_lsn", null, true).ToString();
        }

        #region Main Methods
        // Call the stored proc for getting the max LSN
        private string LoadEndPoints()
        {
            // Tries up to 10 times with 500 ms pauses between attempts (at most 9 pauses, about
            // 4.5 s) until the result is a byte array, and returns an empty string if none
            // arrives. Unlike GetStartLSN, the bytes are not padded, so the length of the hex text
            // follows the result.
            for (int i = 1; i <= 10; i++)
            {
                var res = _conn.ExecuteQuery("exec sp_cdc_get_max_lsn", null, true);
                if (res != null && res is byte[])
                {
                    return CDCStateUtil.ConvertHexValueToUpperCase(
                        $"0x{BitConverter.ToString(res as byte[]).Replace("-", string.Empty)}");
                }

                if (i < 10)
                    Thread.Sleep(500);
            }

            return string.Empty;
        }

        private bool GetSnapshotRange(VariableDispenser varDispenser)
        {
            // Writes ILSTART with only the initial-range start set to the current maximum LSN;
            // nothing is written when there is no maximum LSN, and false is returned.
            string lsnStart = GetStartLSN();
            if (!string.IsNullOrEmpty(lsnStart))
            {
                SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.IlStart}", string.Empty, string.Empty, lsnStart, string.Empty, string.Empty);
                return true;
            }

            return false;
        }

        private bool GetProcessingRange(VariableDispenser varDispenser)
        {
            string state = GetStateValue(varDispenser);
            // Empty unless the state has more than two slash segments; for a state written by
            // GetSnapshotRange it yields the recorded range start.
            string lsn = CDCStateUtil.GetIrStart(state);

            // An empty, ILSTART or ILUPDATE state with a maximum LSN available gives ILEND with
            // the range (previous start, current maximum).
            if (string.IsNullOrEmpty(state) ||
                state.StartsWith($"{CDCStateUtil.IlStart}", StringComparison.Ordinal) ||
                state.StartsWith($"{CDCStateUtil.IlUpdate}", StringComparison.Ordinal))
            {
                string lsnEnd = GetStartLSN();
                if (!string.IsNullOrEmpty(lsnEnd))
                {
                    SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.IlEnd}", string.Empty, string.Empty, lsn, lsnEnd, string.Empty);
                    return true;
                }
            }

            // Every other case still rewrites the variable as ILEND, with only the start and no
            // end, and reports failure.
            SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.IlEnd}", string.Empty, string.Empty, lsn, string.Empty, string.Empty);
            return false;
        }

        private bool GetIncrementalLoadStart(VariableDispenser varDispenser)
        {
            // PostgreSQL stores the current LSN text as the whole state and saves it when
            // AutoStoreState is on.
            if (_dbType == CDCHelper.DBType.PostgreSQL)
            {
                string currentLsn = GetCurrentLSN();
                SetCdcState(varDispenser, currentLsn, true);
            }
            else
            {
                string lsn = string.Empty;
                // With no LSN configured, the server's current maximum LSN becomes the start
                // point.
                if (string.IsNullOrEmpty(SQLServerLSN))
                    lsn = GetStartLSN();
                else
                {
                    // GetLsnType picks Lsn for the 8:8:4 hex forms and Snapshot for anything else.
                    // For example, 0x0000002A:00000F10:0003 loses its prefix and colons and
                    // becomes 0x0000002A00000F100003.
                    switch (GetLsnType())
                    {
                        case CDCHelper.OperationParameterType.Lsn:
                            {
                                // The 8:8:4 form written as the state's LSN form: "0x" + its 20 hex digits.
                                if (TryALsnOperation(SQLServerLSN))
                                    lsn = CDCStateUtil.ConvertHexValueToUpperCase("0x" + Regex.Replace(SQLServerLSN, "^0[xX]|:", string.Empty));
                                else
                                    return false;
                            }
                            break;

                        case CDCHelper.OperationParameterType.Snapshot:
                            {
                                // Returns null when no row has that transaction id; the CS part is
                                // then left out and the state holds only TFEND and the timestamp.
                                lsn = ReadSnapshotLsn(SQLServerLSN);
                            }
                            break;

                        default:
                            break;
                    }
                }

                // TFEND with only a CS part marks where the next incremental load starts.
                SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.TfEnd}", lsn, string.Empty, string.Empty, string.Empty, string.Empty);
            }

            return true;
        }

        // Algorithm for IncrementalLoadEnd Operation
        private bool MarkIncrementalLoadSuccess(VariableDispenser varDispenser)
        {
            if (_dbType == CDCHelper.DBType.PostgreSQL)
            {
                // PostgreSQL copies the stored row into the variable with autoSaveState false, so
                // nothing is written back.
                string storedState = GetState();
                SetCdcState(varDispenser, storedState, false);
            }
            else
            {
                // When AutoStoreState is on, this is the stored row that Execute has just copied
                // into the variable. cs and ce are the initial-range start and end, while csDb and
                // ceDb are the CS and CE LSNs.
                string dbState = GetStateValue(varDispenser);
                string lsnEnd = LoadEndPoints(); // Get the max_lsn from cdc
                string cs = CDCStateUtil.GetIrStart(dbState);
                string ce = CDCStateUtil.GetIrEnd(dbState);
                string csDb = CDCStateUtil.GetCsLsn(dbState);
                string ceDb = CDCStateUtil.GetCeLsn(dbState);

                // lsnEnd may be empty when LoadEndPoints gave up, in which case the new TFEND
                // state has no CS part.
                if (string.IsNullOrEmpty(dbState))
                {
                    // Case when Customer passes an invalid/empty state
                    SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.TfEnd}", lsnEnd, string.Empty, string.Empty, string.Empty, string.Empty);

                    return true;
                }

                // After an initial load ending at ILEND, the state becomes ILUPDATE with CS and CE
                // clamped to the maximum LSN and the initial range kept. The minimum is a
                // case-insensitive text compare, which gives numeric order for equal-length "0x"
                // hex strings, and an empty input sorts first. For example, min of 0x...05 and
                // 0x...09 is 0x...05.
                if (dbState.StartsWith($"{CDCStateUtil.IlEnd}", StringComparison.Ordinal))
                {
                    string minCsLsn = CDCStateUtil.GetMinOfLsns(cs, lsnEnd);
                    string minCeLsn = CDCStateUtil.GetMinOfLsns(ce, lsnEnd);
                    SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.IlUpdate}", minCsLsn, minCeLsn, cs, ce, string.Empty);

                    return true;
                }
                else
                {
                    // Transitions: TFEND to TFSTART, TFSTART to TFREDO, TFREDO stays TFREDO, and
                    // ILUPDATE stays ILUPDATE. CS becomes the smaller of the old CS and the
                    // maximum LSN, and CE always becomes the maximum LSN.
                    if (dbState.StartsWith($"{CDCStateUtil.IlUpdate}", StringComparison.Ordinal) ||
                        dbState.StartsWith($"{CDCStateUtil.TfEnd}", StringComparison.Ordinal) ||
                        dbState.StartsWith($"{CDCStateUtil.TfStart}", StringComparison.Ordinal) ||
                        dbState.StartsWith($"{CDCStateUtil.TfRedo}", StringComparison.Ordinal))
                    {
                        // Validate and reset Cs and Ce 
                        string minCsLsn = CDCStateUtil.GetMinOfLsns(csDb, lsnEnd);
                        string minCeLsn = lsnEnd;

                        string cdcState;
                        if (dbState.StartsWith($"{CDCStateUtil.TfEnd}", StringComparison.Ordinal))
                            cdcState = $"{CDCStateUtil.TfStart}";
                        else if (dbState.StartsWith($"{CDCStateUtil.TfStart}", StringComparison.Ordinal))
                            cdcState = $"{CDCStateUtil.TfRedo}";
                        else if (dbState.StartsWith($"{CDCStateUtil.TfRedo}", StringComparison.Ordinal))
                            cdcState = $"{CDCStateUtil.TfRedo}";
                        else
                            cdcState = $"{CDCStateUtil.IlUpdate}";

                        SetCdcStateAndSetState(varDispenser, cdcState, minCsLsn, minCeLsn, cs, ce, string.Empty);

                        return true;
                    }
                    else
                    {
                        // An unrecognised state prefix is rewritten as ILUPDATE from whatever
                        // parts could be parsed, and the operation reports failure.
                        SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.IlUpdate}", csDb, ceDb, cs, ce, string.Empty);
                        return false;
                    }
                }
            }

            // Reached only by the PostgreSQL branch.
            return true;
        }

        private bool MarkInitialLoadSuccess(VariableDispenser varDispenser)
        {
            // On PostgreSQL, Execute skipped the reload for this operation, so this is the
            // variable's value as the package left it, and it is saved unchanged.
            string dbState = GetStateValue(varDispenser);

            if (_dbType == CDCHelper.DBType.PostgreSQL)
            {
                SetCdcState(varDispenser, dbState, true);
            }
            else
            {
                string cs = CDCStateUtil.GetIrStart(dbState);
                string ce = CDCStateUtil.GetIrEnd(dbState);
                string csDb = CDCStateUtil.GetCsLsn(dbState);
                string ceDb = CDCStateUtil.GetCeLsn(dbState);

                // A load that ended during TFSTART or TFREDO resumes incremental processing from
                // the old CE, written as the new CS of a TFEND state.
                if (dbState.StartsWith($"{CDCStateUtil.TfStart}", StringComparison.Ordinal) || dbState.StartsWith($"{CDCStateUtil.TfRedo}", StringComparison.Ordinal))
                {
                    SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.TfEnd}", ceDb, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                else if (dbState.StartsWith($"{CDCStateUtil.IlUpdate}", StringComparison.Ordinal))
                {
                    // Equal CS and CE (including both empty) means no change window is open, so
                    // the state falls back to ILEND with the initial range kept.
                    if (csDb == ceDb)
                    {
                        SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.IlEnd}", string.Empty, string.Empty, cs, ce, string.Empty);
                    }
                    else
                    {
                        // Ordinal case-insensitive compare: if CE is still before the initial
                        // range end, ILEND keeps the range (CE, range end); otherwise incremental
                        // processing starts at CE.
                        if (string.Compare(ceDb, ce, StringComparison.OrdinalIgnoreCase) < 0)
                            SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.IlEnd}", string.Empty, string.Empty, ceDb, ce, string.Empty);
                        else
                            SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.TfEnd}", ceDb, string.Empty, string.Empty, string.Empty, string.Empty);
                    }
                }
                else
                {
                    // Any other prefix, including empty, ILSTART, ILEND or TFEND, is rewritten as
                    // TFEND with every parsed part, and the operation reports failure.
                    SetCdcStateAndSetState(varDispenser, $"{CDCStateUtil.TfEnd}", csDb, ceDb, cs, ce, string.Empty);
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Helper methods

        // helper method responsible of setting the VariableData which will be set in the SetCdcState or SetState.
        private void SetCdcStateAndSetState(VariableDispenser varDispenser, string state, string lsncs, string lsnce, string lsnirs, string lsnire, string redo)
        {
            // Builds the next state from the non-empty parts, writes it to the variable and, with
            // AutoStoreState, upserts it into the state table in the same call.
            Variables vars = null;

            try
            {
                string tempState = string.Empty;
                // Read before the write lock, while the variable still holds the previous state;
                // the SQL Server update template receives it as its fourth argument.
                if (AutoStoreState)
                    tempState = GetStateValue(varDispenser);

                varDispenser.LockOneForWrite(Variable, ref vars);

                string timestamp = GetTimestampAsString();

                string csLsnString = string.Empty;
                string ceLsnString = string.Empty;
                string iLsLsnString = string.Empty;
                string redoLsnString = string.Empty;

                // Each part comes from a resource format string and appears only when its value is
                // non-empty, so an empty LSN drops its whole part along with the label.
                if (!string.IsNullOrEmpty(lsncs))
                    csLsnString = string.Format(Res.CDCTaskPlus.CsLsn_1P, lsncs);

                if (!string.IsNullOrEmpty(lsnce))
                    ceLsnString = string.Format(Res.CDCTaskPlus.CeLsn_1P, lsnce);

                // The initial-range pair is written when either end is set, so a missing end still
                // leaves its slot in the formatted text.
                if (!string.IsNullOrEmpty(lsnirs) || !string.IsNullOrEmpty(lsnire))
                    iLsLsnString = string.Format(Res.CDCTaskPlus.IrsLsn_2P, lsnirs, lsnire);

                if (!string.IsNullOrEmpty(redo))
                    redoLsnString = string.Format(Res.CDCTaskPlus.RedoLsn_1P, redo);

                // The timestamp part is always present, which is why every state ends with at
                // least the state name, the separator and a time.
                string timeStampString = string.Format(Res.CDCTaskPlus.TimestampString_1P, timestamp);

                // Part order: state, separator, CS, CE, initial range, timestamp, redo. Every call
                // in this class passes an empty redo, so the redo part is never written from here.
                vars[0].Value = state + Res.CDCTaskPlus.StateSeparator + csLsnString + ceLsnString + iLsLsnString + timeStampString + redoLsnString;

                // The saved text is trimmed, while the variable keeps the untrimmed value.
                if (AutoStoreState)
                    SaveState(StateTable, StateName, vars[0].Value.ToString().Trim(), tempState);
            }
            finally
            {
                if (vars != null)
                {
                    // If the variable was never locked, the dispenser is reset instead, clearing
                    // any pending lock request.
                    if (vars.Locked)
                        vars.Unlock();
                    else
                        varDispenser.Reset();
                }
            }
        }

        // helper method responsible of setting the VariableData which will be set in the SetCdcState or SetState.
        private void SetCdcState(VariableDispenser varDispenser, string state, bool autoSaveState = false)
        {
            // Writes the given text as it is, without the state formatting; it is called only from
            // PostgreSQL branches.
            Variables vars = null;

            try
            {
                varDispenser.LockOneForWrite(Variable, ref vars);
                vars[0].Value = state;

                // Both flags must be set before anything is saved, so MarkIncrementalLoadSuccess
                // on PostgreSQL updates only the variable.
                if (AutoStoreState && autoSaveState)
                    SaveState(StateTable, StateName, vars[0].Value.ToString().Trim(), string.Empty);
            }
            finally
            {
                if (vars != null)
                {
                    if (vars.Locked)
                        vars.Unlock();
                    else
                        varDispenser.Reset();
                }
            }
        }

        private void SaveState(string tableName, string stateName, string cdcState, string tempState)
        {
            // Updates the named row when it exists and inserts it otherwise; every value has its
            // quotes doubled, while the table name is used as given.
            if (IsStateExist(tableName, stateName))
            {
                if (_dbType == CDCHelper.DBType.PostgreSQL)
                {
                    // The PostgreSQL update template takes no previous state, so tempState is
                    // ignored on this path.
                    var sql = string.Format(WelreRio.PostgreSQL.CdcTask.UpdateToExistingRow, tableName, SanitizeQuotes(cdcState), SanitizeQuotes(stateName));
                    _conn.ExecuteQuery(sql, null, false);
                }
                else
                {
                    var sql = string.Format(Res.CDCTaskPlus.UpdateToExistingRow_3P, tableName, SanitizeQuotes(cdcState), SanitizeQuotes(stateName), SanitizeQuotes(tempState));
                    _conn.ExecuteQuery(sql, null, false);
                }
            }
            else
            {
                var sql = string.Format(_dbType == CDCHelper.DBType.PostgreSQL ? WelreRio.PostgreSQL.CdcTask.InsertRow : Res.CDCTaskPlus.InsertRow_4P, tableName, SanitizeQuotes(stateName), SanitizeQuotes(cdcState));
                _conn.ExecuteQuery(sql, null, false);
            }
        }

        private bool IsStateExist(string tableName, string stateName)
        {
            var sql = string.Format(_dbType == CDCHelper.DBType.PostgreSQL ? WelreRio.PostgreSQL.CdcTask.SqlStateExists : Res.CDCTaskPlus.SqlStateExists, tableName, SanitizeQuotes(stateName));
            // Convert.ToInt32 turns a null result into 0, so a missing count is read as no row and
            // leads to an insert.
            int status = Convert.ToInt32(_conn.ExecuteQuery(sql, null, true));
            return status > 0;
        }

        private string GetStateValue(VariableDispenser varDispenser)
        {
            Variables vars = null;
            try
            {
                // A read lock is enough here; it is released before any write lock is taken by the
                // callers.
                varDispenser.LockOneForRead(Variable, ref vars);
                return vars[0].Value.ToString();
            }
            finally
            {
                vars.Unlock();
            }
        }

        private string GetTimestampAsString()
        {
            // The sortable "s" pattern on the UTC clock gives yyyy-MM-ddTHH:mm:ss; a trailing Z is
            // removed if one is present.
            var iso8601 = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
            if (iso8601[iso8601.Length - 1] == 'Z')
            {
                iso8601 = iso8601.Remove(iso8601.Length - 1);
            }
            return iso8601;
        }

        // We take the LSN string and validate it using regex - else we try the snapshot_table 
        /// <summary>
        /// paraemeter on which this task operates
        /// </summary>
        /// <returns>Type of the lsn</returns>
        private CDCHelper.OperationParameterType GetLsnType()
        {
            // Any text that is not an 8:8:4 hex LSN is treated as a snapshot transaction id, with
            // no further check.
            return TryALsnOperation(SQLServerLSN) ? CDCHelper.OperationParameterType.Lsn : CDCHelper.OperationParameterType.Snapshot;
        }

        private bool TryALsnOperation(string lsnStr)
        {
            // Both patterns are anchored and need 8, 8 and 4 hex digits separated by colons, which
            // is 20 digits or 10 bytes, with or without a 0x or 0X prefix.
            return !string.IsNullOrEmpty(new Regex("(^0[xX][0-9a-fA-F]{8}:[0-9a-fA-F]{8}:[0-9a-fA-F]{4}$)").Match(lsnStr).Value) ||
                !string.IsNullOrEmpty(new Regex("(^[0-9a-fA-F]{8}:[0-9a-fA-F]{8}:[0-9a-fA-F]{4}$)").Match(lsnStr).Value);
        }

        private static string SanitizeQuotes(string data)
        {
            // Doubles single quotes so that the value stays inside a SQL string literal; null
            // stays null.
            return data?.Replace("'", "''");
        }

        private static string QuoteIdentifier(string name)
        {
            // Trims, then strips one pair of outer brackets and turns "]]" back into "]" before
            // re-escaping, so [My]]Db] and My]Db both become [My]]Db] and already quoted names are
            // not quoted twice.
            string value = (name ?? string.Empty).Trim();
            if (value.Length > 1 && value[0] == '[' && value[value.Length - 1] == ']')
                value = value.Substring(1, value.Length - 2).Replace("]]", "]");

            return "[" + value.Replace("]", "]]") + "]";
        }

        // Execute query to get LSn from Snapshot table
        string ReadSnapshotLsn(string snp_table)
        {
            // The transaction id is compared as quoted text, with its single quotes doubled.
            string sql = @"SELECT tran_end_lsn FROM cdc.lsn_time_mapping WHERE tran_id ='" + SanitizeQuotes(snp_table) + @"';";

            object rval = _conn.ExecuteQuery(sql, null, true);
            // No matching transaction gives null, which the caller turns into a state without a CS
            // part.
            if (rval == null || rval == DBNull.Value)
                return null;

            // The binary(10) LSN is rendered as the state's "0x" + 20 hex digits; other results go to
            // upper-case text with a "0x" prefix added when they have none.
            if (rval is byte[] lsnBytes)
                return CDCStateUtil.GetByteArrayAsString(lsnBytes);
            string result = CDCStateUtil.ConvertHexValueToUpperCase(rval.ToString());
            if (!result.StartsWith("0x", StringComparison.Ordinal))
                return "0x" + result;

            return result;
        }

        #endregion
        #endregion
    }
}
