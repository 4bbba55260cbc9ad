/*
 * Runs one configured workbook operation per package execution as an SSIS control-flow task,
 * through a connection manager whose object implements IExcelConnection. Validate checks the
 * settings in three stages, always in this order: literal values, the connection, then values read
 * from package variables. Execute acquires and opens the connection, sends the chosen ActionTypes
 * member to a matching private method through _ExecuteAction, and closes the connection in
 * finally. Each setting is either a literal or the name of a variable, chosen by the matching
 * Is…Variable flag, and outputs go to the variables named by Result1 and Result2. A TaskHelper is
 * shared by every step, and it must be initialised with Init and released with Release around each
 * Validate and Execute call. Settings persist as attributes of a single ExcelData XML element.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Provides task implementation for Excel communication.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [Microsoft.SqlServer.Dts.Runtime.DtsTask
    (
        DisplayName = "Excel Task",
        IconResource = "Excel.Task.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.ExcelTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        TaskContact = "Excel Task; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;",
        TaskType="DTS90"
    )]
    [System.Runtime.InteropServices.Guid("5FB2BB11-1525-4ec2-8D79-51F1287DAE3C")]
    public class ExcelTask :
        Microsoft.SqlServer.Dts.Runtime.Task,
        Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist,
        Microsoft.SqlServer.Dts.Runtime.IDTSBreakpointSite,
        Microsoft.SqlServer.Dts.Runtime.IDTSSuspend
    {
        /// <summary>
        /// The operations the task can run, one per execution. SaveToXML writes member names as
        /// text and LoadFromXML reads them back with Enum.Parse, so renaming or removing a member
        /// makes stored settings that use the old name fail to load. Numeric values are never
        /// persisted.
        /// </summary>
        public enum ActionTypes
        {
            /// <summary>
            /// Reads a workbook from the stream named by Parameter1 into the connection with
            /// Connect(stream), so Execute skips its usual Connect() for this member.
            /// </summary>
            LoadStream,
            /// <summary>
            /// Writes the open workbook to the stream target named by Parameter1.
            /// </summary>
            SaveStream,
            /// <summary>
            /// Stores the sheet list in the variable named by Result1. An optional Parameter1
            /// chooses between visible sheets only and all sheets.
            /// </summary>
            GetSheetsList,
            NewSheet,
            RenameSheet,
            DeleteSheet,
            ClearSheet,
            /// <summary>
            /// Parameter1 is the first column and Parameter2 the count; a count of -1 means every
            /// column from the first one to the last.
            /// </summary>
            DeleteColumns,
            /// <summary>
            /// Same parameters as DeleteColumns, applied to rows.
            /// </summary>
            DeleteRows,
            /// <summary>
            /// Parameter1 is the value to find and Parameter2 and Parameter3 are the starting
            /// column and row; the found column and row go to Result1 and Result2 when those names
            /// are set.
            /// </summary>
            FindCell,
            /// <summary>
            /// Parameter1 is the old value and Parameter2 the new one; the number of replacements
            /// goes to Result1 when it is set.
            /// </summary>
            ReplaceCell,
            /// <summary>
            /// Parameter1 is the open password and Parameter2 the modify password; this action
            /// needs no worksheet.
            /// </summary>
            SetPassword,
            /// <summary>
            /// Parameter1 is the column and Parameter2 the row; the cell value goes to the variable
            /// named by Result1.
            /// </summary>
            GetCell,
            /// <summary>
            /// Parameter1 is the value, Parameter2 the column and Parameter3 the row.
            /// </summary>
            SetCell,
            /// <summary>
            /// Parameter1 must parse as a boolean: true shows the sheet, false hides it.
            /// </summary>
            SetSheetVisible
        } ;

        /// <summary>
        /// Set by InitializeTask; the ExcelConnection property uses it to translate between the
        /// stored connection ID and the connection name, so that translation runs against a null
        /// collection until InitializeTask has been called.
        /// </summary>
        private Connections m_connections;
        /// <summary>
        /// Used for errors, logging, variables and streams. Validate and Execute call Init with the
        /// services of the current run before any private method below uses it, and call Release in
        /// finally.
        /// </summary>
        private TaskHelper m_helper;
        /// <summary>
        /// Reset to 0 at the start of each Execute and incremented at most once, because only one
        /// action runs per execution; ExecutionValue returns it.
        /// </summary>
        private int m_numSuccessOperations;
        /// <summary>
        /// When true, Worksheet holds the name of a variable, and the sheet name is that variable's
        /// string value, read during validation and execution.
        /// </summary>
        private bool m_isWorksheetVar;
        /// <summary>
        /// Same meaning as m_isWorksheetVar, applied to Parameter1; the next two fields do the same
        /// for Parameter2 and Parameter3.
        /// </summary>
        private bool m_isParam1Var;
        private bool m_isParam2Var;
        private bool m_isParam3Var;

        /// <summary>
        /// Holds the connection manager's ID, not its name: the ExcelConnection setter converts a
        /// name to an ID, and SaveToXML writes this field directly.
        /// </summary>
        private string m_excelConnection = string.Empty;
        /// <summary>
        /// When true, a failed action ends Execute with Failure. When false, Execute fires
        /// ActionExecuteFailed and still returns Success.
        /// </summary>
        private bool m_stopOnFail = true;
        private ActionTypes m_action = ActionTypes.GetSheetsList;
        /// <summary>
        /// When true, each modifying action calls connection.Save() right after its change; the
        /// read-only actions and the stream actions ignore it.
        /// </summary>
        private bool m_saveAtEnd = true;
        private string m_worksheet = string.Empty;
        /// <summary>
        /// What each parameter means depends on Action, as listed for the ActionTypes members.
        /// </summary>
        private string m_param1 = string.Empty;
        private string m_param2 = string.Empty;
        private string m_param3 = string.Empty;
        /// <summary>
        /// Names of the variables that receive outputs. FindCell and ReplaceCell skip an empty
        /// name, but GetSheetsList and GetCell always write to the Result1 variable.
        /// </summary>
        private string m_result1 = string.Empty;
        private string m_result2 = string.Empty;

        public ExcelTask()
        {
            // Only the helper is built here; the connections collection arrives later through
            // InitializeTask.
            m_helper = new TaskHelper(Res.Excel.Task);
        }

        /// <summary>
        /// Call this method to initialize the task.
        /// </summary>
        /// <param name="connections">Connections</param>
        /// <param name="varDispenser">Variable dispenser</param>
        /// <param name="events">Events handler</param>
        /// <param name="log">Logging</param>
        /// <param name="eventInfos">Event information</param>
        /// <param name="logEntryInfos">Log entry information</param>
        /// <param name="refTracker">Used to notify the dtsruntime assembly to fix up its cached copy of data for this task when the task's name changes. This is a .NET-specific requirement.</param>
        public override void InitializeTask(Connections connections, VariableDispenser varDispenser,
            IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
        {
            // Stored before the base call so that ExcelConnection can translate names and IDs for
            // every later caller, including LoadFromXML and Validate.
            m_connections = connections;

            base.InitializeTask(connections, varDispenser,
                events, log, eventInfos, logEntryInfos, refTracker);

            // add information about available log entries
            logEntryInfos.Add(Res.Excel.Task, Res.Excel.LogEntryDesc,
                DTSLogEntryFrequency.Consistent);
        }

        /// <summary>
        /// Call this method to have the task validate its properties.
        /// </summary>
        /// <param name="connections">A Connections collection that contains the runtime connections for the package.</param>
        /// <param name="varDispenser"> A reference to the VariableDispenser object.</param>
        /// <param name="events">An IDTSComponentEvents object that the task can use to raise errors, warnings, infromational messages, or progress events.</param>
        /// <param name="log">An IDTSLogging object that tasks can use to log information about execution if logging is turned on for the package.</param>
        /// <returns>Returns one of the members of the DTSExecResult enumeration.</returns>
        public override DTSExecResult Validate(Connections connections,
            VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            // Starts from the base result. A failing check below turns it into Failure, but
            // passing checks never raise a base Failure back to Success.
            DTSExecResult dtsResult = base.Validate(connections, varDispenser, events, log);
            m_bFireAgain = true;

            try
            {
                // Must come before the checks, which fire errors and read variables through the
                // helper.
                m_helper.Init(connections, varDispenser, events, log);
                // The || chain stops at the first stage that fails. For example, an empty literal
                // Worksheet stops validation before the connection and the variables are looked
                // at.
                if (!_ValidateMisc() || !_ValidateConnections() || !_ValidateVariables())
                    dtsResult = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                // Any unexpected exception during validation is reported with the fixed error code
                // used for such failures throughout this class, plus the exception text.
                m_helper.FireErrorWithArgs(-1073548540, ex.Message);
                dtsResult = DTSExecResult.Failure;
            }
            finally
            {
                // Pairs with Init above and runs even after an exception.
                m_helper.Release();
            }

            return dtsResult;
        }

        /// <summary>
        /// Call this method to have the task do its work.
        /// </summary>
        /// <param name="connections">A Connections collection that contains the runtime connections for the package.</param>
        /// <param name="varDispenser">A reference to the VariableDispenser object.</param>
        /// <param name="events">An IDTSComponentEvents object that the task can use to raise errors, warnings, infromational messages, or progress events.</param>
        /// <param name="log">An IDTSLogging object that tasks can use to log information about execution if logging is turned on for the package.</param>
        /// <param name="transaction">NULL if the package is not participating in a transaction or does not support checkpoints; otherwise a transaction object</param>
        /// <returns>Returns one of the members of the DTSExecResult enumeration.</returns>
        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser,
            IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            // On the normal path Success replaces this base result. Early returns give Failure or
            // Canceled instead.
            DTSExecResult dtsResult = base.Execute(connections, varDispenser, events, log, transaction);
            // Reset on every run so that this run's progress event is raised.
            m_bFireAgain = true;

            // Declared outside try so that finally can close whatever was acquired, on every exit
            // path.
            IExcelConnection conn = null;

            try
            {
                m_helper.Init(connections, varDispenser, events, log);

                // Indexed by name: the ExcelConnection getter turns the stored ID back into a
                // name.
                ConnectionManager cm = connections[ExcelConnection];
                object obj           = cm.AcquireConnection(null);

                // Returning from inside try still runs finally: conn is still null, so nothing is
                // closed, but the helper is released.
                if (null == obj)
                {
                    m_helper.FireError(String.Format(Res.Excel.CantAcquireConnection_1P, ExcelConnection));
                    return DTSExecResult.Failure;
                }

                m_helper.WriteLog(Res.Excel.AttemptingToConnectToExcel);
                // The cast throws if the connection object does not implement IExcelConnection;
                // the general catch below turns that into an error event and Failure.
                conn = (IExcelConnection)obj;
                // LoadStream opens the workbook itself from a stream in _ExecuteLoad. Every other
                // action needs the workbook opened here first.
                if (ActionTypes.LoadStream != Action)
                    conn.Connect();

                // Reset so that ExecutionValue reflects only this run.
                m_numSuccessOperations = 0;
                m_helper.WriteLog(String.Format(Res.Excel.ExecutingAction_1P, Action.ToString()));
                // Count of actions done, used only for the progress percentage: (1 * 100) / 1 =
                // 100.
                int i=1;
                // Three outcomes. Success counts the action. Failure with StopOnFailure returns
                // Failure and fires nothing beyond what _ExecuteAction already reported. Failure
                // without StopOnFailure fires ActionExecuteFailed and then falls through to
                // Success.
                if (_ExecuteAction(conn))
                    m_numSuccessOperations++;
                else if (StopOnFailure)
                    return DTSExecResult.Failure;
                else
                    m_helper.FireError(Res.Excel.ActionExecuteFailed);

                if (null != events)
                {
                    if (m_bFireAgain)
                    {
                        // Cleared before the call and passed by ref, so the event handler decides
                        // whether more progress events are wanted. Only one is raised per run
                        // anyway.
                        m_bFireAgain = false;
                        events.FireProgress(Res.Excel.ActionComplete,
                            (i * 100) / 1, 0, 1, null, ref m_bFireAgain);
                    }

                    // Checked after the action has run and possibly saved, so Canceled does not
                    // undo any change. finally still closes the connection.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

                dtsResult = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                // An ApplicationException gives Failure without this method firing an error of its
                // own, unlike the general catch below.
                dtsResult = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                m_helper.FireErrorWithArgs(-1073548540, ex.Message);
                dtsResult = DTSExecResult.Failure;
            }
            finally
            {
                // Runs for every acquired connection, including the Canceled and StopOnFailure
                // returns.
                if (conn != null)
                    conn.Close();
                m_helper.Release();
            }

            return dtsResult;
        }

        #region Task Properties
        public override object ExecutionValue
        {
            // A boxed int, either 0 or 1, from the last Execute.
            get { return m_numSuccessOperations; }
        }
        #endregion

        #region Persistence
        /// <summary>
        /// Use this method to initialize the task with data from its Extensible Markup Language (XML) node.
        /// </summary>
        /// <param name="rootElement">The element in the package XML file that contains saved properties and their values.</param>
        /// <param name="events">An IDTSInfoEvents object that the task can use to fire information events.</param>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement == null)
            {
                // A null element is rejected before any property changes.
                throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);
            }

            // The element name must match the one SaveToXML creates.
            if (rootElement.Name != "ExcelData")
            {
                throw new Exception(Res.Excel.InvalidDataNode);
            }

            // GetAttribute returns an empty string for a missing attribute. The value goes through
            // the property setter, which converts the name to an ID using the collection from
            // InitializeTask.
            this.ExcelConnection = rootElement.GetAttribute("ExcelConnection", String.Empty);
            // Convert.ToBoolean throws FormatException on an empty string, so a missing boolean
            // attribute fails the whole load. It accepts "True" and "False" as written by
            // bool.ToString, ignoring case.
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", String.Empty));
            // Enum.Parse is case-sensitive here and throws on an empty or unknown name.
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", String.Empty));
            SaveAtEnd = Convert.ToBoolean(rootElement.GetAttribute("SaveAtEnd", String.Empty));
            IsWorksheetVariable = Convert.ToBoolean(rootElement.GetAttribute("IsWorksheetVariable", String.Empty));
            // Properties are assigned one at a time, so an exception on a later attribute leaves
            // the earlier properties already changed.
            Worksheet = rootElement.GetAttribute("Worksheet", String.Empty);
            IsParameter1Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter1Variable", String.Empty));
            Parameter1 = rootElement.GetAttribute("Parameter1", String.Empty);
            IsParameter2Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter2Variable", String.Empty));
            Parameter2 = rootElement.GetAttribute("Parameter2", String.Empty);
            IsParameter3Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter3Variable", String.Empty));
            Parameter3 = rootElement.GetAttribute("Parameter3", String.Empty);
            // String attributes such as Result1 load as empty strings when absent, which FindCell
            // and ReplaceCell treat as no output variable.
            Result1 = rootElement.GetAttribute("Result1", String.Empty);
            Result2 = rootElement.GetAttribute("Result2", String.Empty);
        }

        /// <summary>
        /// Use this method to save the properties of an instance of the task to an Extensible Markup Language (XML) node.
        /// </summary>
        /// <param name="doc">A System.Xml.XmlDocument object that the SaveToXML method of the task can use to create new elements for the task properties.</param>
        /// <param name="events">An IDTSInfoEvents object that the task can use to fire information events.</param>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            if (doc == null)
            {
                // A null document is rejected before anything is written.
                throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);
            }

            // The element is appended as the document's root. XmlDocument allows only one root
            // element, so the document passed in must not have one yet.
            XmlElement dataElement = doc.CreateElement(null, "ExcelData", null);
            doc.AppendChild(dataElement);

            // Writes the raw ID field rather than the property; LoadFromXML passes the saved value
            // through the property setter again.
            dataElement.SetAttribute("ExcelConnection", null, m_excelConnection);
            // bool.ToString gives "True" or "False", and Convert.ToBoolean reads both back in
            // LoadFromXML.
            dataElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            // The member name, not its number, is stored, matching the Enum.Parse in LoadFromXML.
            dataElement.SetAttribute("Action", null, Action.ToString());
            dataElement.SetAttribute("SaveAtEnd", null, SaveAtEnd.ToString());
            dataElement.SetAttribute("IsWorksheetVariable", null, IsWorksheetVariable.ToString());
            dataElement.SetAttribute("Worksheet", null, Worksheet);
            dataElement.SetAttribute("IsParameter1Variable", null, IsParameter1Variable.ToString());
            dataElement.SetAttribute("Parameter1", null, Parameter1);
            dataElement.SetAttribute("IsParameter2Variable", null, IsParameter2Variable.ToString());
            dataElement.SetAttribute("Parameter2", null, Parameter2);
            dataElement.SetAttribute("IsParameter3Variable", null, IsParameter3Variable.ToString());
            dataElement.SetAttribute("Parameter3", null, Parameter3);
            dataElement.SetAttribute("Result1", null, Result1);
            dataElement.SetAttribute("Result2", null, Result2);
        }
        #endregion

        #region De-bug
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            // This and the other members in this region only forward to the helper, which holds
            // all breakpoint and suspend state.
            m_helper.BreakpointManager = manager;
        }

        /// <summary>
        /// Gets and sets De-bug Mode.
        /// </summary>
        public bool DebugMode
        {
            get { return m_helper.DebugMode; }
            set { m_helper.DebugMode = value; }
        }

        public void ResumeExecution()
        {
            // Forwarded to the helper, as is SuspendExecution below.
            m_helper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            m_helper.SuspendExecution();
        }

        public bool SuspendRequired
        {
            get { return m_helper.SuspendRequired; }
            set { m_helper.SuspendRequired = value; }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the Excel connection.
        /// </summary>
        public string ExcelConnection
        {
            // Converts the stored ID to a connection name with the base Task helper and the
            // collection saved in InitializeTask; the setter does the reverse.
            get { return GetConnectionName(m_connections, m_excelConnection); }
            set { m_excelConnection = GetConnectionID(m_connections, value); }
        }

        public bool StopOnFailure
        {
            get { return m_stopOnFail; }
            set { m_stopOnFail = value; }
        }

        public ActionTypes Action
        {
            get { return m_action; }
            set { m_action = value; }
        }

        public bool SaveAtEnd
        {
            get { return m_saveAtEnd; }
            set { m_saveAtEnd = value; }
        }

        public bool IsWorksheetVariable
        {
            get { return m_isWorksheetVar; }
            set { m_isWorksheetVar = value; }
        }

        public string Worksheet
        {
            // A sheet name, or a variable name when IsWorksheetVariable is true.
            get { return m_worksheet; }
            set { m_worksheet = value; }
        }

        public bool IsParameter1Variable
        {
            get { return m_isParam1Var; }
            set { m_isParam1Var = value; }
        }

        public string Parameter1
        {
            get { return m_param1; }
            set { m_param1 = value; }
        }

        public bool IsParameter2Variable
        {
            get { return m_isParam2Var; }
            set { m_isParam2Var = value; }
        }

        public string Parameter2
        {
            get { return m_param2; }
            set { m_param2 = value; }
        }

        public bool IsParameter3Variable
        {
            get { return m_isParam3Var; }
            set { m_isParam3Var = value; }
        }

        public string Parameter3
        {
            get { return m_param3; }
            set { m_param3 = value; }
        }

        public string Result1
        {
            // Name of a variable, not a value; the actions write their outputs into it.
            get { return m_result1; }
            set { m_result1 = value; }
        }

        public string Result2
        {
            get { return m_result2; }
            set { m_result2 = value; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Validate the misc settings.
        /// </summary>
        /// <returns>True if the settings are valid.</returns>
        private bool _ValidateMisc()
        {
            // Carried through every later check, and each check runs only while it is still true,
            // so only the first problem found is reported.
            bool bValid = true;

            // A literal Worksheet is required unless the action does not address a single sheet:
            // LoadStream, SaveStream, GetSheetsList and SetPassword. A variable worksheet is
            // checked in _ValidateVariables instead.
            if (ActionTypes.LoadStream != Action && ActionTypes.SaveStream != Action &&
                ActionTypes.GetSheetsList != Action && ActionTypes.SetPassword != Action && !IsWorksheetVariable)
            {
                bValid = !string.IsNullOrEmpty(Worksheet);
                if (!bValid)
                    m_helper.FireError(Res.Excel.WorksheetInvalid);
            }

            // Only literal parameters are checked here. When a parameter's flag is set, the check
            // moves to _ValidateVariables, where the variable's value can be read.
            switch (m_action)
            {
                case ActionTypes.RenameSheet :
                    if (bValid && !IsParameter1Variable)
                    {
                        bValid = !string.IsNullOrEmpty(Parameter1);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.NewNameInvalid);
                    }
                    break;
                case ActionTypes.DeleteColumns :
                case ActionTypes.DeleteRows :
                    if (bValid && !IsParameter1Variable)
                    {
                        int iVal = 0;
                        // int.TryParse checks only that the text is an integer, not its range, so
                        // "0" and "-5" pass.
                        bValid = int.TryParse(Parameter1, out iVal);
                        if (!bValid)
                        {
                            // The same start-index error serves both actions, with the column or
                            // row wording chosen by Action.
                            string sErrMsg = ((Action == ActionTypes.DeleteColumns) ? Res.Excel.ColInvalid : Res.Excel.RowInvalid);
                            m_helper.FireError(sErrMsg);
                        }
                    }
                    if (bValid && !IsParameter2Variable)
                    {
                        int iVal = 0;
                        // A count of -1 passes here and means "through the last one" at execution
                        // time.
                        bValid = int.TryParse(Parameter2, out iVal);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.CountInvalid);
                    }
                    break;
                case ActionTypes.FindCell :
                    if (bValid && !IsParameter1Variable)
                    {
                        // The search value must be non-empty; the starting column and row must
                        // both be integers.
                        bValid = !string.IsNullOrEmpty(Parameter1);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ValueInvalid);
                    }
                    if (bValid && !IsParameter2Variable)
                    {
                        int iCol = 0;
                        bValid = int.TryParse(Parameter2, out iCol);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (bValid && !IsParameter3Variable)
                    {
                        int iRow = 0;
                        bValid = int.TryParse(Parameter3, out iRow);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;
                // Only the old value is checked, so an empty new value in Parameter2 is allowed.
                case ActionTypes.ReplaceCell :
                    if (bValid && !IsParameter1Variable)
                    {
                        bValid = !string.IsNullOrEmpty(Parameter1);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.OldValueInvalid);
                    }
                    break;
                case ActionTypes.GetCell :
                    if (bValid && !IsParameter1Variable)
                    {
                        int iCol = 0;
                        bValid = int.TryParse(Parameter1, out iCol);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (bValid && !IsParameter2Variable)
                    {
                        int iRow = 0;
                        bValid = int.TryParse(Parameter2, out iRow);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;
                // Parameter1, the value to write, is not checked, so any string, including an
                // empty one, passes.
                case ActionTypes.SetCell :
                    if (bValid && !IsParameter2Variable)
                    {
                        int iCol = 0;
                        bValid = int.TryParse(Parameter2, out iCol);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (bValid && !IsParameter3Variable)
                    {
                        int iRow = 0;
                        bValid = int.TryParse(Parameter3, out iRow);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;
                case ActionTypes.SetSheetVisible:
                    if (bValid && !IsParameter1Variable)
                    {
                        bool bVisible = false;
                        // bool.TryParse accepts "true" or "false" in any case, with surrounding
                        // whitespace; "1" and "yes" fail.
                        bValid = bool.TryParse(Parameter1, out bVisible);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ValueInvalid);
                    }
                    break;
            }
                
            return bValid;
        }

        /// <summary>
        /// Validate the connections settings.
        /// </summary>
        /// <returns>True if the settings are valid.</returns>
        private bool _ValidateConnections()
        {
            bool bValid = true;

            // Passes the connection's name and the type string "EXCEL+" to the helper, which
            // decides whether the connection is acceptable.
            bValid = m_helper.ValidateConnection(ExcelConnection, "EXCEL+");

            return bValid;
        }

        /// <summary>
        /// Validate the variables.
        /// </summary>
        /// <returns>True if the variables are valid.</returns>
        private bool _ValidateVariables()
        {
            bool bValid = true;

            // SetPassword is not in this exclusion list, so with IsWorksheetVariable set it also
            // needs the worksheet variable to hold a non-empty value.
            if (ActionTypes.LoadStream != Action && ActionTypes.SaveStream != Action &&
                ActionTypes.GetSheetsList != Action && IsWorksheetVariable)
            {
                bValid = !string.IsNullOrEmpty(m_helper.GetVariable(Worksheet));
                if (!bValid)
                    m_helper.FireError(Res.Excel.WorksheetInvalid);
            }

            switch (Action)
            {
                // For the stream actions and GetSheetsList the value returned by GetVariable is
                // discarded. The call is made only for whatever checking the helper performs on
                // the named variable.
                case ActionTypes.LoadStream :
                    if (bValid)
                        m_helper.GetVariable(Parameter1, TypeCode.Object);
                    break;
                case ActionTypes.SaveStream :
                    if (bValid)
                        m_helper.GetVariable(Parameter1, TypeCode.Object);
                    break;
                case ActionTypes.GetSheetsList :
                    if (bValid)
                        m_helper.GetVariable(Result1, TypeCode.Object);
                    break;
                case ActionTypes.RenameSheet :
                    // An empty new name held in the variable makes validation fail; no error event
                    // is fired at this point.
                    if (bValid && IsParameter1Variable)
                        bValid = !string.IsNullOrEmpty(m_helper.GetVariable(Parameter1));
                    break;
                case ActionTypes.DeleteColumns :
                case ActionTypes.DeleteRows :
                    if (bValid && IsParameter1Variable)
                    {
                        int iVal = 0;
                        // The variable is read with String and Int32 type codes and converted to
                        // text before parsing. For example, an Int32 variable holding 3 becomes
                        // "3" and passes.
                        bValid = int.TryParse(m_helper.GetVariable(Parameter1, TypeCode.String, TypeCode.Int32).ToString(), out iVal);
                        if (!bValid)
                        {
                            string sErrMsg = ((Action == ActionTypes.DeleteColumns) ? Res.Excel.ColInvalid : Res.Excel.RowInvalid);
                            m_helper.FireError(sErrMsg);
                        }
                    }
                    if (bValid && IsParameter2Variable)
                    {
                        int iVal = 0;
                        bValid = int.TryParse(m_helper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out iVal);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.CountInvalid);
                    }
                    break;
                case ActionTypes.FindCell :
                    if (bValid && IsParameter1Variable)
                    {
                        // The same rules as the literal FindCell checks, applied to values read
                        // from variables.
                        bValid = !string.IsNullOrEmpty(m_helper.GetVariable(Parameter1));
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ValueInvalid);
                    }
                    if (bValid && IsParameter2Variable)
                    {
                        int iCol = 0;
                        bValid = int.TryParse(m_helper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out iCol);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (bValid && IsParameter3Variable)
                    {
                        int iRow = 0;
                        bValid = int.TryParse(m_helper.GetVariable(Parameter3, TypeCode.String, TypeCode.Int32).ToString(), out iRow);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;
                case ActionTypes.ReplaceCell :
                    if (bValid && IsParameter1Variable)
                    {
                        bValid = !string.IsNullOrEmpty(m_helper.GetVariable(Parameter1));
                        if (!bValid)
                            m_helper.FireError(Res.Excel.OldValueInvalid);
                    }
                    break;
                case ActionTypes.GetCell :
                    if (bValid && IsParameter1Variable)
                    {
                        int iCol = 0;
                        bValid = int.TryParse(m_helper.GetVariable(Parameter1, TypeCode.String, TypeCode.Int32).ToString(), out iCol);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (bValid && IsParameter2Variable)
                    {
                        int iRow = 0;
                        bValid = int.TryParse(m_helper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out iRow);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.RowInvalid);
                    }
                    // GetCell always needs Result1, because _ExecuteGetCell writes to it without
                    // checking for an empty name.
                    if (bValid)
                        m_helper.GetVariable(Result1, TypeCode.String, TypeCode.Object);
                    break;
                case ActionTypes.SetCell :
                    if (bValid && IsParameter2Variable)
                    {
                        int iCol = 0;
                        bValid = int.TryParse(m_helper.GetVariable(Parameter2, TypeCode.String, TypeCode.Int32).ToString(), out iCol);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ColInvalid);
                    }
                    if (bValid && IsParameter3Variable)
                    {
                        int iRow = 0;
                        bValid = int.TryParse(m_helper.GetVariable(Parameter3, TypeCode.String, TypeCode.Int32).ToString(), out iRow);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.RowInvalid);
                    }
                    break;
                case ActionTypes.SetSheetVisible:
                    if (bValid && IsParameter1Variable)
                    {
                        bool bVisible = false;
                        // The same boolean rules as the literal check, applied to the variable's
                        // string value.
                        bValid = bool.TryParse(m_helper.GetVariable(Parameter1), out bVisible);
                        if (!bValid)
                            m_helper.FireError(Res.Excel.ValueInvalid);
                    }
                    break;
            }

            return bValid;
        }

        /// <summary>
        /// Execute the chosen action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        /// <returns>True if the action succeeds.</returns>
        private bool _ExecuteAction(IExcelConnection connection)
        {
            // Every exception becomes false here rather than propagating, so Execute decides what
            // to do from the return value and StopOnFailure.
            bool bSuccess = true;
            try
            {
                switch (Action)
                {
                    case ActionTypes.LoadStream :
                        _ExecuteLoad(connection);
                        break;
                    case ActionTypes.SaveStream :
                        _ExecuteSave(connection);
                        break;
                    case ActionTypes.GetSheetsList :
                        _ExecuteGetSheets(connection);
                        break;
                    case ActionTypes.NewSheet :
                        _ExecuteNewSheet(connection);
                        break;
                    case ActionTypes.RenameSheet :
                        _ExecuteRenameSheet(connection);
                        break;
                    case ActionTypes.DeleteSheet :
                        _ExecuteDeleteSheet(connection);
                        break;
                    case ActionTypes.ClearSheet :
                        _ExecuteClearSheet(connection);
                        break;
                    case ActionTypes.DeleteColumns :
                        _ExecuteDeleteCols(connection);
                        break;
                    case ActionTypes.DeleteRows :
                        _ExecuteDeleteRows(connection);
                        break;
                    case ActionTypes.FindCell :
                        _ExecuteFindCell(connection);
                        break;
                    case ActionTypes.ReplaceCell :
                        _ExecuteReplaceCell(connection);
                        break;
                    case ActionTypes.SetPassword :
                        _ExecuteSetPassword(connection);
                        break;
                    case ActionTypes.GetCell :
                        _ExecuteGetCell(connection);
                        break;
                    case ActionTypes.SetCell :
                        _ExecuteSetCell(connection);
                        break;
                    case ActionTypes.SetSheetVisible:
                        _ExecuteSetSheetVisible(connection);
                        break;
                    default :
                        // Reached only when Action holds an integer cast to ActionTypes that
                        // matches no member; the general catch below reports it.
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }

                // Logged only when the action method returned without an exception.
                m_helper.WriteLog(String.Format(Res.Excel.LogExecutedAction_1P, Action.ToString()));

            }
            catch (ApplicationException)
            {
                // No error is fired for an ApplicationException. With StopOnFailure, this path
                // ends Execute with Failure and no error from this class.
                bSuccess = false;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                // Exceptions thrown by the action methods, such as NotFound or NotRetain, reach
                // the log here as error events.
                m_helper.FireErrorWithArgs(-1073548540, ex.Message);
            }

            return bSuccess;
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteLoad(IExcelConnection connection)
        {
            // Loading is refused unless the connection keeps one instance open; the thrown
            // Exception becomes an error event in _ExecuteAction.
            if (!connection.RetainSameConnection)
                throw new Exception(Res.Excel.NotRetain);

            // The stream is disposed as soon as Connect(stream) returns.
            using (Stream stream = m_helper.LoadStream(Parameter1, true))
            {
                connection.Connect(stream);
            }
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteSave(IExcelConnection connection)
        {
            Stream stream = null;
            bool bDelegated = false;
            try
            {
                // bDelegated tells whether this method must close the stream. When it is false the
                // stream is flushed but left open.
                stream = m_helper.StoreStream(Parameter1, true, out bDelegated);
                connection.Save(stream);
            }
            finally
            {
                // Runs even when StoreStream threw, in which case stream is still null.
                Utils.FlushStream(stream);
                if (bDelegated)
                    stream.Close();
            }
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteGetSheets(IExcelConnection connection)
        {
            // The returned collection holds the variable locked for writing; finally unlocks it
            // even if GetSheetsList throws.
            Variables vars = m_helper.GetVariable(Result1, true);
            bool bVisibleOnly = true;
            // Visible sheets only when Parameter1 is empty. bool.TryParse sets its output to false
            // when parsing fails, so "True" lists visible sheets but "yes" lists all sheets.
            if (!string.IsNullOrEmpty(Parameter1))
                bool.TryParse(Parameter1, out bVisibleOnly);
            try
            {
                vars[Result1].Value = connection.GetSheetsList(bVisibleOnly);
            }
            finally
            {
                vars.Unlock();
            }
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteNewSheet(IExcelConnection connection)
        {
            // The variable or literal sheet name is resolved the same way in every sheet action
            // below.
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;

            connection.NewSheet(sWorksheet);
            // Save() with no stream writes to the connection's own target.
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteRenameSheet(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            string sNewName = IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1;

            connection.RenameSheet(sWorksheet, sNewName);
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteDeleteSheet(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;

            connection.DeleteSheet(sWorksheet);
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteClearSheet(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;

            connection.ClearSheet(sWorksheet);
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteDeleteCols(IExcelConnection connection)
        {
            string sWorksheet  = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            // Convert.ToInt32 throws FormatException on non-numeric text, which _ExecuteAction
            // reports. Literal values were already parsed during validation.
            int iStartIndex    = Convert.ToInt32(IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1);
            int iNumberOfItems = Convert.ToInt32(IsParameter2Variable ? m_helper.GetVariable(Parameter2) : Parameter2);
            // With 10 columns and a start of 4, the count becomes 10 - (4 - 1) = 7, removing
            // columns 4 through 10; the formula treats the start as 1-based.
            if (-1 == iNumberOfItems)
                iNumberOfItems = (connection.GetColumnsCount(sWorksheet) - (iStartIndex - 1));

            connection.DeleteColumns(sWorksheet, iStartIndex, iNumberOfItems);
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteDeleteRows(IExcelConnection connection)
        {
            string sWorksheet  = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            int iStartIndex    = Convert.ToInt32(IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1);
            int iNumberOfItems = Convert.ToInt32(IsParameter2Variable ? m_helper.GetVariable(Parameter2) : Parameter2);
            // Same derivation as for columns: 20 rows and a start of 5 give 20 - 4 = 16 rows
            // removed.
            if (-1 == iNumberOfItems)
                iNumberOfItems = (connection.GetRowsCount(sWorksheet) - (iStartIndex - 1));

            connection.DeleteRows(sWorksheet, iStartIndex, iNumberOfItems);
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteFindCell(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            string sValue     = IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1;
            int iCol          = Convert.ToInt32(IsParameter2Variable? m_helper.GetVariable(Parameter2) : Parameter2);
            int iRow          = Convert.ToInt32(IsParameter3Variable? m_helper.GetVariable(Parameter3) : Parameter3);

            // Initial values only; FindCell sets both outputs.
            int iColRes = -1;
            int iRowRes = -1;
            bool bFound = connection.FindCell(sValue, sWorksheet, iCol, iRow, false, out iColRes, out iRowRes);
            // Not finding the value counts as failure. The thrown Exception becomes an error
            // naming the value, and no result variable is written.
            if (!bFound)
                throw new Exception(string.Format(Res.Excel.NotFound_1P, sValue));
            // Each output variable is optional and written only when its name is set, each locked
            // and unlocked on its own.
            if (!string.IsNullOrEmpty(Result1))
            {
                Variables vars = m_helper.GetVariable(Result1, true);
                try
                {
                    vars[Result1].Value = iColRes;
                }
                finally
                {
                    vars.Unlock();
                }
            }
            if (!string.IsNullOrEmpty(Result2))
            {
                Variables vars = m_helper.GetVariable(Result2, true);
                try
                {
                    vars[Result2].Value = iRowRes;
                }
                finally
                {
                    vars.Unlock();
                }
            }
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteReplaceCell(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            string sOldVal    = IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1;
            string sNewVal    = IsParameter2Variable ? m_helper.GetVariable(Parameter2) : Parameter2;

            // The count is stored before Save, so the variable already holds it even if Save
            // throws.
            int iNumOfReplacmenets = connection.ReplaceCell(sWorksheet, sOldVal, sNewVal, false);
            if (!string.IsNullOrEmpty(Result1))
            {
                Variables vars = m_helper.GetVariable(Result1, true);
                try
                {
                    vars[Result1].Value = iNumOfReplacmenets;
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
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteSetPassword(IExcelConnection connection)
        {
            // Taken as given: passwords are not validated, so either one may be empty.
            string sOpenPassword   = IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1;
            string sModifyPassword = IsParameter2Variable ? m_helper.GetVariable(Parameter2) : Parameter2;

            connection.OpenPassword   = sOpenPassword;
            connection.ModifyPassword = sModifyPassword;

            // With SaveAtEnd false, this method only sets the properties on the connection object
            // and writes nothing.
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteGetCell(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            int iCol          = Convert.ToInt32(IsParameter1Variable? m_helper.GetVariable(Parameter1) : Parameter1);
            int iRow          = Convert.ToInt32(IsParameter2Variable? m_helper.GetVariable(Parameter2) : Parameter2);

            // Result1 is used without an empty check, unlike FindCell.
            Variables vars = m_helper.GetVariable(Result1, true);
            try
            {
                // The sheet name is resolved to an index first, and then the value is read by
                // column and row.
                vars[Result1].Value =
                    connection.GetCellValue(connection.GetSheetIndex(sWorksheet), iCol, iRow);
            }
            finally
            {
                vars.Unlock();
            }
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteSetCell(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            // The value is passed as a string, with no conversion to a number or date here.
            object value      = IsParameter1Variable? m_helper.GetVariable(Parameter1) : Parameter1;
            int iCol          = Convert.ToInt32(IsParameter2Variable? m_helper.GetVariable(Parameter2) : Parameter2);
            int iRow          = Convert.ToInt32(IsParameter3Variable? m_helper.GetVariable(Parameter3) : Parameter3);

            connection.SetCellValue(connection.GetSheetIndex(sWorksheet), iCol, iRow, value);
            if (SaveAtEnd)
                connection.Save();
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <param name="connection">Connection to execute action on.</param>
        private void _ExecuteSetSheetVisible(IExcelConnection connection)
        {
            string sWorksheet = IsWorksheetVariable ? m_helper.GetVariable(Worksheet) : Worksheet;
            // Convert.ToBoolean follows the same text rules as the bool.TryParse used in
            // validation.
            bool bVisible     = Convert.ToBoolean(IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1);

            connection.SetSheetVisible(sWorksheet, bVisible);
            if (SaveAtEnd)
                connection.Save();
        }
        #endregion

        #region Data Members
        /// <summary>
        /// Shared by Validate and Execute, reset to true at the start of each, and passed by ref to
        /// FireProgress.
        /// </summary>
        private bool m_bFireAgain = true;
        #endregion
    }
}
