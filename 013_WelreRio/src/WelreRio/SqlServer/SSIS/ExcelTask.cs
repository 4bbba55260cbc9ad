/*
 * Runs one configurable workbook operation as an SSIS control-flow task, through a package
 * connection manager whose connection object is cast to IExcelConnection. The host calls
 * InitializeTask first, then Validate and Execute. Validate and Execute both bracket their work
 * with _helper.Init and _helper.Release. Validate runs ValidateSelf, ValidateConnections and
 * ValidateVariables in that order. Execute acquires the connection, connects it unless the action
 * is LoadStream, dispatches through ExecuteAction to one private action method, reports progress
 * and closes the connection in finally. Worksheet and Parameter1–3 are read either as literals or,
 * when the matching Is...Variable flag is set, as names of package variables, and outputs go into
 * the variables named by Result1 and Result2.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with the SSIS runtime as a task, with its designer display name, icon
    /// resource and the type name of a separate designer UI class; the GUID below gives it a fixed
    /// identity. Through the implemented interfaces the host calls SaveToXML/LoadFromXML, the
    /// breakpoint members and the suspend members, and every breakpoint and suspend member only
    /// forwards to _helper.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsTask(
        DisplayName = "Excel Task",
        TaskContact = "Excel Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        IconResource = "Excel.Task.Icon.ico",
        TaskType = "DTS100",
        LocalizationType = typeof(ExcelTask),
        UITypeName = "WelreRio.SqlServer.SSIS.ExcelTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [Guid("E29C229E-8AEA-4A5A-B268-564FF281CEE5")]
    public class ExcelTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region Private Declarations

        /// <summary>
        /// Error code passed to _helper.FireErrorWithArgs together with an exception's message.
        /// Validate, Execute and ExecuteAction use it for failures that were not already reported.
        /// </summary>
        private const int ErrorWithMessage = -1073548540;

        /// <summary>
        /// Set in InitializeTask and used by the ExcelConnection property to translate between the
        /// connection's name and the identifier kept in _excelConnection; it is null until
        /// InitializeTask runs.
        /// </summary>
        private Connections _connections; //A referrence to package connections.
        /// <summary>
        /// Created in the constructor and used by almost every method. It is initialised on each
        /// Validate/Execute call with that call's events and variable dispenser, released in their
        /// finally blocks, and used in between for errors, logging, variable access and streams.
        /// </summary>
        private TaskHelper _helper; //Handles all events work

        /// <summary>
        /// Reset to 0 at the start of each Execute and incremented once when the action succeeds,
        /// so after a run ExecutionValue reads 1 on success and 0 otherwise.
        /// </summary>
        private int _executionValue;

        /// <summary>
        /// Passed by ref to FireProgress so the host can change it; reset to true at the start of
        /// Validate and Execute.
        /// </summary>
        private bool _fireAgain = true;

        /// <summary>
        /// Holds the connection manager's identifier, not its name. The ExcelConnection property
        /// converts in both directions, while SaveToXML writes this field directly.
        /// </summary>
        private string _excelConnection = string.Empty;

        //Parameters
        private bool _stopOnFailure = true;
        /// <summary>
        /// Default action for a new task; the action is persisted by its member name.
        /// </summary>
        private ActionTypes _action = ActionTypes.GetSheetsList;
        /// <summary>
        /// When true, the NewSheet, RenameSheet, DeleteSheet, ClearSheet, DeleteColumns,
        /// DeleteRows, ReplaceCell, SetPassword, SetCell, SetSheetVisible and CopySheet actions
        /// call connection.Save() right after their change. GetSheetsList, FindCell, GetCell,
        /// LoadStream and SaveStream never consult it.
        /// </summary>
        private bool _saveAtEnd = true;
        /// <summary>
        /// When true, Worksheet holds a variable name and the sheet name is read from that variable
        /// at validation and execution time; otherwise Worksheet is the literal sheet name.
        /// </summary>
        private bool _isWorksheetVariable;
        private string _worksheet = string.Empty;
        /// <summary>
        /// Same literal-or-variable switch for Parameter1; the two flags below do the same for
        /// Parameter2 and Parameter3. What each parameter means depends on Action.
        /// </summary>
        private bool _isparameter1Variable;
        private string _parameter1 = string.Empty;
        private bool _isparameter2Variable;
        private string _parameter2 = string.Empty;
        private bool _isparameter3Variable;
        private string _parameter3 = string.Empty;
        /// <summary>
        /// Result1 and Result2 are always variable names, never literals; actions write outputs
        /// such as the sheet list, a found column and row, or a cell value into the variables they
        /// name.
        /// </summary>
        private string _result1 = string.Empty;
        private string _result2 = string.Empty;

        #endregion

        /// <summary>
        /// Persisted by member name through ToString and Enum.Parse, so renaming or removing a
        /// member makes saved packages that use it fail to load, while reordering members does not
        /// affect them.
        /// </summary>
        public enum ActionTypes
        {
            LoadStream,
            SaveStream,
            GetSheetsList,
            NewSheet,
            RenameSheet,
            DeleteSheet,
            ClearSheet,
            DeleteColumns,
            DeleteRows,
            FindCell,
            ReplaceCell,
            SetPassword,
            GetCell,
            SetCell,
            SetSheetVisible,
            CopySheet
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ExcelTask()
        {
            // The helper receives the task's display-name resource string.
            _helper = new TaskHelper(Res.Excel.Task);
        }

        #region Base Override Methods

        /// <summary>
        /// Keeps the connections collection for the ExcelConnection property's name/identifier
        /// conversions, lets the base class initialise, and adds the task's own log entry
        /// description to logEntryInfos with occasional frequency.
        /// </summary>
        public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
        {
            _connections = connections;

            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            _helper.TrackInitialize();

            logEntryInfos.Add(Res.Excel.Task, Res.Excel.LogEntryDesc, DTSLogEntryFrequency.Occasional);
        }

        /// <summary>
        /// Returns the base result unless a check fails or throws. The checks are joined with ||,
        /// so the first failing check short-circuits the rest and only its errors are fired.
        /// Example: an empty literal Worksheet for NewSheet fails ValidateSelf, so connections and
        /// variables are not checked at all.
        /// </summary>
        public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            DTSExecResult result = base.Validate(connections, varDispenser, events, log);
            _fireAgain = true;

            try
            {
                // The final argument is false here and true in Execute, telling the helper which
                // of the two calls it is serving.
                _helper.Init(connections, varDispenser, events, log, false);

                //Task cannot be executed: ValidateSelf returned Failure.
                if (ValidateSelf() == false ||
                    ValidateConnections() == false ||
                    ValidateVariables() == false)
                    result = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                // Any exception from the checks, for example a variable lookup inside
                // ValidateVariables, is reported once with its message and turns the result into
                // Failure instead of escaping to the host.
                _helper.FireErrorWithArgs(ErrorWithMessage, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                // Runs on every path, pairing with the Init above.
                _helper.Release();
            }

            return result;
        }

        /// <summary>
        /// Early returns for a null connection, a failed action with StopOnFailure, or cancellation
        /// all still pass through finally. That block closes the connection if the cast succeeded
        /// and releases the helper.
        /// </summary>
        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events,
            IDTSLogging log, object transaction)
        {
            DTSExecResult result = base.Execute(connections, varDispenser, events, log, transaction);
            _fireAgain = true;

            IExcelConnection excelConnection = null;

            try
            {
                _helper.Init(connections, varDispenser, events, log, true);

                // The manager is looked up by the name the ExcelConnection property derives from
                // the stored identifier.
                ConnectionManager connectionManager =
                    connections[ExcelConnection];

                object connection = connectionManager.AcquireConnection(null);

                if (connection == null)
                {
                    // A null connection is reported with the configured connection name, and the
                    // run ends as Failure before any action runs.
                    _helper.FireError(Res.Excel.CantAcquireConnection_1P, ExcelConnection);
                    return DTSExecResult.Failure;
                }

                _helper.WriteLog(Res.Excel.AttemptingToConnectToExcel);

                // If the acquired object is not an IExcelConnection the cast throws
                // InvalidCastException, which the general catch reports. excelConnection then
                // stays null, so finally does not try to close it.
                excelConnection = (IExcelConnection)connection;

                // LoadStream connects from the stream itself
                if (Action != ActionTypes.LoadStream)
                    excelConnection.Connect();

                // Cleared before the action so a previous run's count never carries over.
                _executionValue = 0;

                _helper.WriteLog(string.Format(Res.Excel.ExecutingAction_1P, Action.ToString()));

                // With startVal fixed at 1 and one step in total, the progress event below reports
                // (1 * 100) / 1 = 100 percent, meaning the single action is complete.
                int startVal = 1;

                // Three outcomes: success counts toward ExecutionValue; failure with StopOnFailure
                // returns Failure at once; failure without it fires one more error and carries on,
                // so the task still ends with Success.
                if (ExecuteAction(excelConnection))
                    _executionValue++;
                else if (StopOnFailure)
                    return DTSExecResult.Failure;
                else
                    _helper.FireError(Res.Excel.ActionExecuteFailed);

                //Fire end
                if (events != null)
                {
                    // _fireAgain is cleared before the call and FireProgress may set it again
                    // through its ref argument; either way at most one progress event is raised
                    // per run.
                    if (_fireAgain)
                    {
                        _fireAgain = false;
                        events.FireProgress(Res.Excel.ActionComplete, (startVal * 100) / 1, 0, 1, null, ref _fireAgain);
                    }

                    // Cancellation is only checked after the action has run, so it cannot
                    // interrupt the action, but it changes the outcome to Canceled.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

                //task succeeded
                result = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                //Task failed
                result = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                // An ApplicationException in the catch above ends in Failure without another error
                // event; any other exception is reported here with its message.
                _helper.FireErrorWithArgs(ErrorWithMessage, ex.Message);
                //Task failed
                result = DTSExecResult.Failure;
            }
            finally
            {
                // Close runs on every path once the cast has succeeded, including LoadStream,
                // where Connect(stream) rather than Connect() opened the workbook.
                if (excelConnection != null)
                    excelConnection.Close();

                _helper.Release();
            }

            return result;
        }

        #endregion //Base Override Methods

        #region Properties

        ///////////////////////
        //Run-time Only
        public override object ExecutionValue
        {
            // Boxed int: 1 after a successful action, and 0 before any run or after a failed one.
            get { return _executionValue; }
        }

        #endregion Properties

        //Designer/Run-time
        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            // The helper reads its own part of the root element first, using the same key
            // SaveToXML passes. Every attribute below must be present and well formed, because
            // GetAttribute returns an empty string for a missing attribute, and Convert.ToBoolean
            // and Enum.Parse throw on it. ExcelConnection goes through the property setter, so the
            // stored value is whatever GetConnectionID returns for it against the current
            // _connections.
            _helper.LoadFromXml(rootElement, "ExcelConnection");
            ExcelConnection = rootElement.GetAttribute("ExcelConnection", string.Empty);
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));
            SaveAtEnd = Convert.ToBoolean(rootElement.GetAttribute("SaveAtEnd", string.Empty));
            IsWorksheetVariable = Convert.ToBoolean(rootElement.GetAttribute("IsWorksheetVariable", string.Empty));
            Worksheet = rootElement.GetAttribute("Worksheet", string.Empty);
            IsParameter1Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter1Variable", string.Empty));
            Parameter1 = rootElement.GetAttribute("Parameter1", string.Empty);
            IsParameter2Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter2Variable", string.Empty));
            Parameter2 = rootElement.GetAttribute("Parameter2", string.Empty);
            IsParameter3Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter3Variable", string.Empty));
            Parameter3 = rootElement.GetAttribute("Parameter3", string.Empty);
            Result1 = rootElement.GetAttribute("Result1", string.Empty);
            Result2 = rootElement.GetAttribute("Result2", string.Empty);
        }

        //Designer/Run-time
        public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
        {
            // Writes the same attribute set LoadFromXML reads. Booleans and Action are written as
            // their ToString text ("True"/"False", the enum member name), which Convert.ToBoolean
            // and Enum.Parse accept back. ExcelConnection is written from the raw identifier field
            // rather than through the property.
            System.Xml.XmlElement rootElement = _helper.CreateRootElement(doc, "ExcelConnection");
            rootElement.SetAttribute("ExcelConnection", null, _excelConnection);
            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("Action", null, Action.ToString());
            rootElement.SetAttribute("SaveAtEnd", null, SaveAtEnd.ToString());
            rootElement.SetAttribute("IsWorksheetVariable", null, IsWorksheetVariable.ToString());
            rootElement.SetAttribute("Worksheet", null, Worksheet);
            rootElement.SetAttribute("IsParameter1Variable", null, IsParameter1Variable.ToString());
            rootElement.SetAttribute("Parameter1", null, Parameter1);
            rootElement.SetAttribute("IsParameter2Variable", null, IsParameter2Variable.ToString());
            rootElement.SetAttribute("Parameter2", null, Parameter2);
            rootElement.SetAttribute("IsParameter3Variable", null, IsParameter3Variable.ToString());
            rootElement.SetAttribute("Parameter3", null, Parameter3);
            rootElement.SetAttribute("Result1", null, Result1);
            rootElement.SetAttribute("Result2", null, Result2);

        }

        //GUI
        [Browsable(false)]
        public static string TaskDisplayName
        {
            // Static resource strings for the designer, hidden from the property grid.
            get { return Res.Excel.Task; }
        }

        //GUI
        [Browsable(false)]
        public static string TaskDescription
        {
            get { return Res.Excel.TaskDescription; }
        }

        /// <summary>
        /// Callers see a connection name while the field stores an identifier; both conversions use
        /// _connections, so their results depend on what InitializeTask supplied.
        /// </summary>
        public string ExcelConnection
        {
            get
            {
                return GetConnectionName(_connections, _excelConnection);
            }
            set
            {
                _excelConnection = GetConnectionID(_connections, value);
            }
        }

        /// <summary>
        /// When false, a failed action is reported as an error but Execute still finishes with
        /// Success.
        /// </summary>
        public bool StopOnFailure
        {
            get { return _stopOnFailure; }
            set { _stopOnFailure = value; }
        }

        /// <summary>
        /// Changing Action changes which parameters ValidateSelf and ValidateVariables check, which
        /// action method runs, and what Parameter1–3 mean.
        /// </summary>
        public ActionTypes Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }

        public bool SaveAtEnd
        {
            get { return _saveAtEnd; }
            set { _saveAtEnd = value; }
        }

        public bool IsWorksheetVariable
        {
            get { return _isWorksheetVariable; }
            set { _isWorksheetVariable = value; }
        }

        /// <summary>
        /// Either the sheet name or the name of a variable holding it; for CopySheet it is the
        /// source sheet.
        /// </summary>
        public string Worksheet
        {
            get { return _worksheet; }
            set { _worksheet = value; }
        }

        public bool IsParameter1Variable
        {
            get { return _isparameter1Variable; }
            set { _isparameter1Variable = value; }
        }

        /// <summary>
        /// Meaning by action: stream name handed to the helper for LoadStream and SaveStream,
        /// optional boolean for GetSheetsList, new name for RenameSheet and CopySheet, start index
        /// for DeleteColumns and DeleteRows, searched value for FindCell and ReplaceCell, open
        /// password for SetPassword, column for GetCell, value for SetCell, visibility flag for
        /// SetSheetVisible.
        /// </summary>
        public string Parameter1
        {
            get { return _parameter1; }
            set { _parameter1 = value; }
        }

        public bool IsParameter2Variable
        {
            get { return _isparameter2Variable; }
            set { _isparameter2Variable = value; }
        }

        /// <summary>
        /// Meaning by action: count for DeleteColumns and DeleteRows (-1 for everything from the
        /// start onward), start column for FindCell, new value for ReplaceCell, modify password for
        /// SetPassword, row for GetCell, column for SetCell.
        /// </summary>
        public string Parameter2
        {
            get { return _parameter2; }
            set { _parameter2 = value; }
        }

        public bool IsParameter3Variable
        {
            get { return _isparameter3Variable; }
            set { _isparameter3Variable = value; }
        }

        /// <summary>
        /// Used only by FindCell (start row) and SetCell (row).
        /// </summary>
        public string Parameter3
        {
            get { return _parameter3; }
            set { _parameter3 = value; }
        }

        /// <summary>
        /// Receives the sheet list for GetSheetsList, the found column for FindCell, the integer
        /// ReplaceCell returns, and the cell value for GetCell; Result2 is used only by FindCell,
        /// for the found row.
        /// </summary>
        public string Result1
        {
            get { return _result1; }
            set { _result1 = value; }
        }

        public string Result2
        {
            get { return _result2; }
            set { _result2 = value; }
        }

        /// <summary>
        /// The breakpoint and suspend members below only forward to _helper.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            _helper.BreakpointManager = manager;
        }

        public bool DebugMode
        {
            set
            {
                _helper.DebugMode = value;
            }
            get
            {
                return _helper.DebugMode;
            }
        }

        public void ResumeExecution()
        {
            _helper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            _helper.SuspendExecution();
        }

        public bool SuspendRequired
        {
            set
            {
                _helper.SuspendRequired = value;
            }
            get
            {
                return _helper.SuspendRequired;
            }
        }

        #region Validation

        /// <summary>
        /// Validate task settings
        /// </summary>
        /// <returns></returns>
        private bool ValidateSelf()
        {
            // Starts true, and each later check runs only while it is still true, so at most one
            // error is fired per call.
            bool valid = true;

            // Worksheet required for all actions except those that do not operate on specific worksheet already opened and accessible to them
            if (Action != ActionTypes.LoadStream && Action != ActionTypes.SaveStream
                && Action != ActionTypes.GetSheetsList && Action != ActionTypes.SetPassword)
            {
                // A variable-backed sheet is checked in ValidateVariables instead; here only a
                // literal name must be non-empty.
                if (IsWorksheetVariable == false)
                {
                    valid = !string.IsNullOrEmpty(Worksheet);
                    if (!valid)
                        _helper.FireError(Res.Excel.WorksheetInvalid);
                }
            }

            // Each case checks only literal parameters, while the variable-backed ones are checked
            // in ValidateVariables. NewSheet, DeleteSheet, ClearSheet, LoadStream, SaveStream,
            // GetSheetsList and SetPassword fall to default and need nothing beyond the sheet
            // check above.
            switch (Action)
            {
                case ActionTypes.RenameSheet:
                case ActionTypes.CopySheet:
                    if (valid && IsParameter1Variable == false)
                    {
                        valid = !string.IsNullOrEmpty(Parameter1);
                        if (!valid)
                            _helper.FireError(Res.Excel.NewNameInvalid);
                    }
                    break;

                case ActionTypes.DeleteColumns:
                case ActionTypes.DeleteRows:
                    //NOTE: Allow -1 for count to mean all
                    if (valid && IsParameter1Variable == false)
                    {
                        int start = 0;
                        // The parsed value is discarded; only parseability matters. A start such
                        // as "abc" fails with the column or row message, depending on which of the
                        // two actions is set.
                        valid = int.TryParse(Parameter1, out start);
                        if (!valid)
                        {
                            string err = (Action == ExcelTask.ActionTypes.DeleteColumns ?
                                Res.Excel.ColInvalid :
                                Res.Excel.RowInvalid);

                            _helper.FireError(err);
                        }
                    }
                    if (valid && IsParameter2Variable == false)
                    {
                        int count = 0;
                        // int.TryParse accepts signed text, so "-1" passes and later means all
                        // remaining columns or rows; an empty Parameter2 fails with CountInvalid.
                        valid = int.TryParse(Parameter2, out count);
                        if (!valid)
                            _helper.FireError(Res.Excel.CountInvalid);
                    }
                    break;

                case ActionTypes.FindCell:
                    if (valid && IsParameter1Variable == false)
                    {
                        valid = !string.IsNullOrEmpty(Parameter1);
                        if (!valid)
                            _helper.FireError(Res.Excel.ValueInvalid);
                    }
                    if (valid && IsParameter2Variable == false)
                    {
                        int col = 0;
                        valid = int.TryParse(Parameter2, out col);
                        if (!valid)
                            _helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (valid && IsParameter3Variable == false)
                    {
                        int row = 0;
                        valid = int.TryParse(Parameter3, out row);
                        if (!valid)
                            _helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;

                case ActionTypes.ReplaceCell:
                    //NOTE: Allow null value for new value
                    if (valid && IsParameter1Variable == false)
                    {
                        // Only the old value is required; Parameter2, the new value, is not
                        // checked.
                        valid = !string.IsNullOrEmpty(Parameter1);
                        if (!valid)
                            _helper.FireError(Res.Excel.OldValueInvalid);
                    }
                    break;

                case ActionTypes.GetCell:
                    if (valid && IsParameter1Variable == false)
                    {
                        int col = 0;
                        valid = int.TryParse(Parameter1, out col);
                        if (!valid)
                            _helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (valid && IsParameter2Variable == false)
                    {
                        int row = 0;
                        valid = int.TryParse(Parameter2, out row);
                        if (!valid)
                            _helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;

                case ActionTypes.SetCell:
                    //NOTE: Allow Null values
                    if (valid && IsParameter2Variable == false)
                    {
                        // Parameter1, the value to write, is never checked, so an empty value
                        // passes; only the column and row must parse as integers.
                        int col = 0;
                        valid = int.TryParse(Parameter2, out col);
                        if (!valid)
                            _helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (valid && IsParameter3Variable == false)
                    {
                        int row = 0;
                        valid = int.TryParse(Parameter3, out row);
                        if (!valid)
                            _helper.FireError(Res.Excel.RowInvalid);
                    }

                    break;

                case ActionTypes.SetSheetVisible:
                    if (valid && IsParameter1Variable == false)
                    {
                        bool vis = false;
                        // bool.TryParse accepts "true"/"false" in any letter case, the same text
                        // Convert.ToBoolean accepts later in SetSheetVisible.
                        valid = bool.TryParse(Parameter1, out vis);
                        if (!valid)
                            _helper.FireError(Res.Excel.ValueInvalid);
                    }
                    break;

                default: // Only the above actions require validation

                    break;
            }

            return valid;
        }

        private bool ValidateConnections()
        {
            return _helper.ValidateConnection(ExcelConnection, "Excel");
        }

        /// <summary>
        /// Applies to variable-backed settings the same parse checks ValidateSelf applies to
        /// literals, reading each named variable's current value. Unlike ValidateSelf, SetPassword
        /// is not excluded from the sheet check, so a variable-backed Worksheet must hold a
        /// non-empty value even for SetPassword.
        /// </summary>
        private bool ValidateVariables()
        {
            bool valid = true;

            // Validate Worksheet when used as variable only
            if (Action != ActionTypes.LoadStream && Action != ActionTypes.SaveStream
                && Action != ActionTypes.GetSheetsList)
                if (IsWorksheetVariable == true)
                {
                    // An unset or empty variable value fails the same way an empty literal name
                    // does.
                    valid = !string.IsNullOrEmpty(_helper.GetVariable(Worksheet));
                    if (!valid)
                        _helper.FireError(Res.Excel.WorksheetInvalid);
                }

            switch (Action)
            {
                case ActionTypes.LoadStream:
                    // For LoadStream, SaveStream and GetSheetsList the lookup results are
                    // discarded and the calls are made only for their effect. Any exception they
                    // throw reaches Validate's catch and marks Failure.
                    if (valid)
                        _helper.GetVariable(Parameter1, TypeCode.Object);
                    break;

                case ActionTypes.SaveStream:
                    if (valid)
                        _helper.GetVariable(Parameter1, TypeCode.Object);
                    break;

                case ActionTypes.GetSheetsList:
                    if (valid)
                        _helper.GetVariable(Result1, TypeCode.Object);
                    break;

                case ActionTypes.RenameSheet:
                case ActionTypes.CopySheet:
                    // An empty variable value here sets valid to false without firing an error, so
                    // Validate fails with no message from this step.
                    if (valid && IsParameter1Variable == true)
                        valid = !string.IsNullOrEmpty(_helper.GetVariable(Parameter1));
                    break;

                case ActionTypes.DeleteColumns:
                case ActionTypes.DeleteRows:
                    //NOTE: Allow -1 for count to mean all
                    if (valid && IsParameter1Variable == true)
                    {
                        int start = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        // The variable may be a String or an Int32, and its ToString text is
                        // parsed, so an Int32 holding -1 and a string "-1" both pass.
                        valid = int.TryParse(_helper.GetVariable(Parameter1, types).ToString(), out start);
                        if (!valid)
                        {
                            string err = (Action == ExcelTask.ActionTypes.DeleteColumns ?
                                Res.Excel.ColInvalid :
                                Res.Excel.RowInvalid);

                            _helper.FireError(err);
                        }
                    }
                    if (valid && IsParameter2Variable == true)
                    {
                        int count = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        valid = int.TryParse(_helper.GetVariable(Parameter2, types).ToString(), out count);
                        if (!valid)
                            _helper.FireError(Res.Excel.CountInvalid);
                    }
                    break;

                case ActionTypes.FindCell:
                    if (valid && IsParameter1Variable == true)
                    {
                        valid = !string.IsNullOrEmpty(_helper.GetVariable(Parameter1));
                        if (!valid)
                            _helper.FireError(Res.Excel.ValueInvalid);
                    }
                    if (valid && IsParameter2Variable == true)
                    {
                        int col = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        valid = int.TryParse(_helper.GetVariable(Parameter2, types).ToString(), out col);
                        if (!valid)
                            _helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (valid && IsParameter3Variable == true)
                    {
                        int row = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        valid = int.TryParse(_helper.GetVariable(Parameter3, types).ToString(), out row);
                        if (!valid)
                            _helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;

                case ActionTypes.ReplaceCell:
                    //NOTE: Allow null value for new value
                    if (valid && IsParameter1Variable == true)
                    {
                        valid = !string.IsNullOrEmpty(_helper.GetVariable(Parameter1));
                        if (!valid)
                            _helper.FireError(Res.Excel.OldValueInvalid);
                    }
                    break;

                case ActionTypes.GetCell:
                    if (valid && IsParameter1Variable == true)
                    {
                        int col = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        valid = int.TryParse(_helper.GetVariable(Parameter1, types).ToString(), out col);
                        if (!valid)
                            _helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (valid && IsParameter2Variable == true)
                    {
                        int row = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        valid = int.TryParse(_helper.GetVariable(Parameter2, types).ToString(), out row);
                        if (!valid)
                            _helper.FireError(Res.Excel.RowInvalid);
                    }
                    if (valid)
                    {
                        // Result1 is looked up with String and Object as the allowed type codes;
                        // the value itself is discarded.
                        TypeCode[] types = { TypeCode.String, TypeCode.Object };
                        _helper.GetVariable(Result1, types);
                    }
                    break;

                case ActionTypes.SetCell:
                    //NOTE: Allow Null values
                    if (valid && IsParameter2Variable == true)
                    {
                        int col = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        valid = int.TryParse(_helper.GetVariable(Parameter2, types).ToString(), out col);
                        if (!valid)
                            _helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (valid && IsParameter3Variable == true)
                    {
                        int row = 0;
                        TypeCode[] types = { TypeCode.String, TypeCode.Int32 };
                        valid = int.TryParse(_helper.GetVariable(Parameter3, types).ToString(), out row);
                        if (!valid)
                            _helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;

                case ActionTypes.SetSheetVisible:
                    if (valid && IsParameter1Variable == true)
                    {
                        bool vis = false;
                        // Same case-insensitive "true"/"false" rule as the literal check in
                        // ValidateSelf.
                        valid = bool.TryParse(_helper.GetVariable(Parameter1), out vis);
                        if (!valid)
                            _helper.FireError(Res.Excel.ValueInvalid);
                    }
                    break;

                default: // Only the above actions require validation

                    break;
            }

            return valid;
        }

        #endregion

        /// <summary>
        /// Dispatches on Action to exactly one action method and turns the outcome into a bool:
        /// true once the action returns and the completion entry is logged, false after any
        /// exception. Exceptions other than ApplicationException are reported here, so action
        /// failures never reach Execute's own catch.
        /// </summary>
        private bool ExecuteAction(IExcelConnection connection)
        {
            bool succesfull = true;

            try
            {
                switch (Action)
                {
                    case ActionTypes.LoadStream:
                        LoadStream(connection);
                        break;
                    case ActionTypes.SaveStream:
                        SaveStream(connection);
                        break;
                    case ActionTypes.GetSheetsList:
                        GetSheetsList(connection);
                        break;
                    case ActionTypes.NewSheet:
                        NewSheet(connection);
                        break;
                    case ActionTypes.RenameSheet:
                        RenameSheet(connection);
                        break;
                    case ActionTypes.DeleteSheet:
                        DeleteSheet(connection);
                        break;
                    case ActionTypes.ClearSheet:
                        ClearSheet(connection);
                        break;
                    case ActionTypes.DeleteColumns:
                        DeleteColumns(connection);
                        break;
                    case ActionTypes.DeleteRows:
                        DeleteRows(connection);
                        break;
                    case ActionTypes.FindCell:
                        FindCell(connection);
                        break;
                    case ActionTypes.ReplaceCell:
                        ReplaceCell(connection);
                        break;
                    case ActionTypes.SetPassword:
                        SetPassword(connection);
                        break;
                    case ActionTypes.GetCell:
                        GetCell(connection);
                        break;
                    case ActionTypes.SetCell:
                        SetCell(connection);
                        break;
                    case ActionTypes.SetSheetVisible:
                        SetSheetVisible(connection);
                        break;
                    case ActionTypes.CopySheet:
                        CopySheet(connection);
                        break;
                    default:
                        // Reached only for a value outside the declared members, such as an
                        // integer cast to ActionTypes; it is reported like any other failure.
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }

                // Logged only when the action returned without throwing.
                _helper.WriteLog(string.Format(Res.Excel.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                // Do not want to rethrow - will cause subsequent root exception handler to refire error
                // We already assume that any internal logic here has self-fired errors so do not need
                // to duplicate them with some level of detail
                succesfull = false;
            }
            catch (Exception ex)
            {
                succesfull = false;

                _helper.FireErrorWithArgs(ErrorWithMessage, ex.Message);
            }

            return succesfull;
        }

        #region Actions

        /// <summary>
        /// Execute skips Connect() for this action; instead the workbook is opened from the stream
        /// named by Parameter1. The source stream is first wrapped in a seekable stream, and both
        /// are disposed as soon as Connect(ms) returns.
        /// </summary>
        private void LoadStream(IExcelConnection connection)
        {
            // Connection cannot be re-established if we do not retain same connection
            if (connection.RetainSameConnection == false)
                throw new Exception(Res.Excel.NotRetain);

            using (System.IO.Stream sr = _helper.LoadStream(Parameter1, true))
            using (System.IO.Stream ms = Utils.GetSeekableStream(sr))
            {
                connection.Connect(ms);
            }
        }

        /// <summary>
        /// Writes the workbook to the output the helper sets up for Parameter1. The finally block
        /// flushes the stream whether or not Save succeeded, and closes it only when it wraps a
        /// FileStream; other underlying streams are left open.
        /// </summary>
        private void SaveStream(IExcelConnection connection)
        {
            FileInfoStream fos = null;
            try
            {
                fos = _helper.SetupOutputStream(Parameter1, true);

                connection.Save(fos);
            }
            finally
            {
                Utils.FlushStream(fos);

                if (fos?.Wrapped is System.IO.FileStream)
                    fos.Close();
            }
        }

        /// <summary>
        /// Stores the connection's sheet list in the variable named by Result1. Parameter1 is
        /// optional: empty keeps onlyEndRow true and "false" sets it false. Unparsable text also
        /// ends up false, because TryParse writes false to its out argument on failure.
        /// </summary>
        private void GetSheetsList(IExcelConnection connection)
        {
            Variables vars = _helper.GetVariable(Result1, true);
            try
            {
                bool onlyEndRow = true;
                if (!string.IsNullOrEmpty(Parameter1))
                    bool.TryParse(Parameter1, out onlyEndRow);

                vars[Result1].Value = connection.GetSheetsList(onlyEndRow);
            }
            finally
            {
                // Unlocking in finally releases the variables obtained above even if the
                // connection call or the assignment throws.
                vars.Unlock();
            }
        }

        /// <summary>
        /// Each action below resolves the sheet and its parameters the same way, taking the literal
        /// setting or, when its flag is set, the value of the variable it names.
        /// </summary>
        private void NewSheet(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            connection.NewSheet(webWorksheet);

            if (SaveAtEnd)
                connection.Save();
        }

        private void RenameSheet(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            string newName =
                IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1;

            connection.RenameSheet(webWorksheet, newName);

            if (SaveAtEnd)
                connection.Save();
        }

        private void DeleteSheet(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            connection.DeleteSheet(webWorksheet);

            if (SaveAtEnd)
                connection.Save();
        }

        private void ClearSheet(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            connection.ClearSheet(webWorksheet);

            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Text goes through Convert.ToInt32, so a value that is not an integer throws
        /// FormatException, which ExecuteAction reports.
        /// </summary>
        private void DeleteColumns(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            int start =
                Convert.ToInt32(IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1);

            int count =
                Convert.ToInt32(IsParameter2Variable ? _helper.GetVariable(Parameter2) : Parameter2);

            // A count of -1 is replaced by column count minus start plus one: with 10 columns and
            // start 4, count = 10 - 4 + 1 = 7, which covers columns 4 to 10 when start counts from
            // 1. Any other negative count is passed through unchanged.
            if (count == -1)
                count = connection.GetColumnsCount(webWorksheet) - start + 1;

            connection.DeleteColumns(webWorksheet, start, count);

            if (SaveAtEnd)
                connection.Save();
        }

        private void DeleteRows(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            int start =
                Convert.ToInt32(IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1);

            int count =
                Convert.ToInt32(IsParameter2Variable ? _helper.GetVariable(Parameter2) : Parameter2);

            // Same rule for rows: with 50 rows and start 2, count = 50 - 2 + 1 = 49.
            if (count == -1)
                count = connection.GetRowsCount(webWorksheet) - start + 1;

            connection.DeleteRows(webWorksheet, start, count);

            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Searches from the given start column and row. Column and row are written only into
        /// result variables that are actually named, the column into Result1 and the row into
        /// Result2.
        /// </summary>
        private void FindCell(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            string value =
                IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1;

            int startCol =
                Convert.ToInt32(IsParameter2Variable ? _helper.GetVariable(Parameter2) : Parameter2);

            int startRow =
                Convert.ToInt32(IsParameter3Variable ? _helper.GetVariable(Parameter3) : Parameter3);

            int resultCol = -1;
            int resultRow = -1;

            // A miss throws an exception whose message includes the searched value; ExecuteAction
            // reports it, and the Result variables are left unchanged.
            if (!connection.FindCell(value, webWorksheet, startCol, startRow, false, out resultCol, out resultRow))
                throw new Exception(string.Format(Res.Excel.NotFound_1P, value));

            if (!string.IsNullOrEmpty(Result1))
            {
                Variables vars = _helper.GetVariable(Result1, true);
                try
                {
                    vars[Result1].Value = resultCol;
                }
                finally
                {
                    vars.Unlock();
                }
            }

            if (!string.IsNullOrEmpty(Result2))
            {
                Variables vars = _helper.GetVariable(Result2, true);
                try
                {
                    vars[Result2].Value = resultRow;
                }
                finally
                {
                    vars.Unlock();
                }
            }
        }

        private void ReplaceCell(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            string oldValue =
                IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1;

            string newValue =
                IsParameter2Variable ? _helper.GetVariable(Parameter2) : Parameter2;

            // The integer the connection returns is stored in Result1 only when Result1 names a
            // variable.
            int resultLength =
                connection.ReplaceCell(webWorksheet, oldValue, newValue, false);

            if (!string.IsNullOrEmpty(Result1))
            {
                Variables vars = _helper.GetVariable(Result1, true);
                try
                {
                    vars[Result1].Value = resultLength;
                }
                finally
                {
                    vars.Unlock();
                }
            }

            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Uses no worksheet. Both passwords are assigned even when empty, and within this method
        /// only the Save that follows, when SaveAtEnd is set, writes the workbook.
        /// </summary>
        private void SetPassword(IExcelConnection connection)
        {
            string openPassword =
                IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1;

            string modifyPassword =
                IsParameter2Variable ? _helper.GetVariable(Parameter2) : Parameter2;

            connection.OpenPassword = openPassword;
            connection.ModifyPassword = modifyPassword;

            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Reads the cell at column Parameter1 and row Parameter2 into Result1 and never saves.
        /// </summary>
        private void GetCell(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            int col =
                Convert.ToInt32(IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1);

            int row =
                Convert.ToInt32(IsParameter2Variable ? _helper.GetVariable(Parameter2) : Parameter2);

            Variables vars = _helper.GetVariable(Result1, true);
            try
            {
                // The sheet name is resolved to an index first, because GetCellValue takes an
                // index rather than a name.
                vars[Result1].Value = connection.GetCellValue(connection.GetSheetIndex(webWorksheet), col, row);
            }
            finally
            {
                vars.Unlock();
            }
        }

        private void SetCell(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            // A variable-backed value is fetched with every TypeCode allowed, so the cell receives
            // the variable's value in its own type; a literal value is passed as a string.
            object value =
                IsParameter1Variable ? _helper.GetVariable(Parameter1, (TypeCode[])Enum.GetValues(typeof(TypeCode)).Cast<TypeCode>()) : Parameter1;

            int col =
                Convert.ToInt32(IsParameter2Variable ? _helper.GetVariable(Parameter2) : Parameter2);

            int row =
                Convert.ToInt32(IsParameter3Variable ? _helper.GetVariable(Parameter3) : Parameter3);

            // As in GetCell, the sheet name is resolved to an index before the write.
            connection.SetCellValue(connection.GetSheetIndex(webWorksheet), col, row, value);

            if (SaveAtEnd)
                connection.Save();
        }

        private void SetSheetVisible(IExcelConnection connection)
        {
            string webWorksheet =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            // Convert.ToBoolean accepts the same "true"/"false" text as validation; other text
            // throws FormatException, which ExecuteAction reports.
            bool visible =
                Convert.ToBoolean(IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1);

            connection.SetSheetVisible(webWorksheet, visible);

            if (SaveAtEnd)
                connection.Save();
        }

        private void CopySheet(IExcelConnection connection)
        {
            string sourceName =
                IsWorksheetVariable ? _helper.GetVariable(Worksheet) : Worksheet;

            string targetName =
                IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1;

            // The connection is both the receiver and the first argument, with Worksheet as the
            // source sheet name and Parameter1 as the new name.
            connection.CopySheet(connection, sourceName, targetName);

            if (SaveAtEnd)
                connection.Save();
        }

        #endregion //Actions
    }
}
