/*
 * Runs one command on an SSH server as an SSIS control-flow task, taking the command text from the
 * task property, from a file connection, or from a variable. Validate checks the connection
 * manager, the command source and the optional result variables. Execute resolves the text through
 * GetCommand, acquires the SSH connection and opens a terminal session. It then hands the session
 * to ExecuteCommand, which stores the exit code as ExecutionValue and routes the returned text
 * into the Output or Error variable. Both entry points bracket their work with m_helper.Init and
 * m_helper.Release, and connections are stored by ID but exposed by name.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [Guid("5D66BD4B-2350-4C3A-8FDF-41FA056CBB46")]
    [DtsTask(
        DisplayName = "SSH Execute Task",
        IconResource = "SshExec.Icon.ico",
        TaskContact = "SSH Execute Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        TaskType = "DTS100",
        LocalizationType = typeof(SshExecTask),
        UITypeName = "WelreRio.SqlServer.SSIS.SshExecTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SshExecTask
        : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        /// <summary>
        /// Chooses what Command holds: the command text itself, the name of a file connection whose
        /// file contains the text, or the name of a variable whose value is the text.
        /// </summary>
        public enum CommandTypes
        {
            DirectInput,
            FileConnection,
            Variable,
        }

        /// <summary>
        /// 0xC002F304 is larger than int.MaxValue, so unchecked reinterprets its bits as a negative
        /// int. It is the code reported with the message of each caught exception.
        /// </summary>
        private const int ExceptionErrorCode = unchecked((int)0xC002F304);

        /// <summary>
        /// Captured in InitializeTask and used by the ExecConnection and Command accessors to
        /// convert between connection names and IDs, so those accessors rely on InitializeTask
        /// having run.
        /// </summary>
        private Connections m_connections;
        private TaskHelper m_helper;

        /// <summary>
        /// Holds the connection ID, not the name; the ExecConnection property converts in both
        /// directions.
        /// </summary>
        private string m_execConnection = string.Empty;

        /// <summary>
        /// Exit code of the last RunCommand call, left at 0 until a command has run.
        /// </summary>
        private int m_executionValue;

        private bool m_stopOnFailure = true;

        private CommandTypes m_commandType = CommandTypes.DirectInput;
        /// <summary>
        /// Holds command text, a file connection ID or a variable name, depending on m_commandType
        /// at the moment it was set.
        /// </summary>
        private string m_command = string.Empty;

        private string m_output = string.Empty;
        private string m_error = string.Empty;

        /// <summary>
        /// Passed by ref to FireProgress so the runtime can turn off further progress events. It is
        /// reset to true at the start of Validate and Execute.
        /// </summary>
        private bool m_fireAgain = true;

        public SshExecTask()
        {
            m_helper = new TaskHelper(Res.SshExec.Task);
        }

        #region Task Overrides

        /// <summary>
        /// Stores the connection collection before calling the base so the name/ID accessors can
        /// use it, then registers this task's log entry with Consistent frequency.
        /// </summary>
        public override void InitializeTask(
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
        {
            m_connections = connections;

            base.InitializeTask(
                connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            m_helper.TrackInitialize();

            // Set up log entry info ( local properties )
            logEntryInfos.Add(
                Res.SshExec.Task,
                Res.SshExec.LogEntryDesc,
                DTSLogEntryFrequency.Consistent);
        }

        /// <summary>
        /// The checks run between Init and Release, so helper state lasts only for this call. The
        /// base result is kept when every check passes, and any exception is reported with
        /// ExceptionErrorCode and turns the result into Failure.
        /// </summary>
        public override DTSExecResult Validate(
            Connections connections, VariableDispenser variableDispenser,
            IDTSComponentEvents events, IDTSLogging log)
        {
            DTSExecResult result = base.Validate(connections, variableDispenser, events, log);

            m_fireAgain = true;

            try
            {
                m_helper.Init(connections, variableDispenser, events, log, false);

                // Connection checks run first, and variable checks run only if they pass. An empty
                // direct command raises an error and fails validation.
                if (!ValidateConnections() || !ValidateVariables())
                    result = DTSExecResult.Failure;
                else if (CommandType == CommandTypes.DirectInput && string.IsNullOrEmpty(Command))
                {
                    m_helper.FireError(Res.SshExec.CommandInvalid);
                    result = DTSExecResult.Failure;
                }
            }
            catch (Exception ex)
            {
                m_helper.FireErrorWithArgs(ExceptionErrorCode, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                m_helper.Release();
            }

            return result;
        }

        /// <summary>
        /// Every early return still runs the finally block, so the SSH session is disposed and the
        /// helper released on each path, including the null-connection and cancel cases.
        /// </summary>
        public override DTSExecResult Execute(
            Connections connections, VariableDispenser variableDispenser,
            IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            DTSExecResult result = base.Execute(connections, variableDispenser, events, log, transaction);

            m_fireAgain = true;

            ISshExecute SshExec = null;

            try
            {
                m_helper.Init(connections, variableDispenser, events, log, true);

                // Resolved before any connection is made, so an unreadable file or an unhandled
                // command type fails without contacting the server.
                string Command = GetCommand();

                // ExecConnection yields the connection name, which indexes the package
                // connections. No transaction is passed to AcquireConnection.
                object connection = connections[ExecConnection].AcquireConnection(null);

                if (connection == null)
                {
                    m_helper.FireError(Res.SshExec.CantAcquireConnection_1P, ExecConnection);
                    return DTSExecResult.Failure;
                }

                m_helper.WriteLog(Res.SshExec.AttemptingToConnectToServer);

                // Expects the connection manager to return an ISshClientConnection whose session
                // implements ISshExecute. Any other type raises InvalidCastException, which the
                // general catch reports.
                SshExec = (ISshExecute)((ISshClientConnection)connection).Connect(Res.Connections.ConnSSHTerminal);

                m_helper.WriteLog(string.Format(Res.SshExec.ExecutingCommand_1P, Command));

                int itemCount = 1;

                // ExecuteCommand returns false only when it caught an exception, not for a nonzero
                // exit code. With StopOnFailure false, the error is fired and the task still goes
                // on to report Success.
                if (!ExecuteCommand(SshExec, Command))
                {
                    if (this.StopOnFailure)
                        return DTSExecResult.Failure;
                    else
                        m_helper.FireError(Res.SshExec.CommandExecuteFailed);
                }

                // Fire completion progress
                if (events != null)
                {
                    if (m_fireAgain)
                    {
                        m_fireAgain = false;
                        // With itemCount at 1, 1 * 100 / 1 gives 100 percent. m_fireAgain is
                        // cleared first, so FireProgress decides through the ref argument whether
                        // later progress events fire.
                        events.FireProgress(Res.SshExec.ActionComplete, itemCount * 100 / itemCount,
                            0, 1, null, ref m_fireAgain);
                    }

                    // Checked after the work is done, so a cancel request returns Canceled even
                    // though the command has already run.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

                result = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                // No error event is fired here, unlike the general catch below; only the result is
                // set to Failure.
                result = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                m_helper.FireErrorWithArgs(ExceptionErrorCode, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                if (SshExec != null)
                    SshExec.Dispose();
                m_helper.Release();
            }

            return result;
        }

        public override object ExecutionValue { get { return m_executionValue; } }

        #endregion

        #region IDTSComponentPersist Overrides

        /// <summary>
        /// Attributes are read in the order the setters need: CommandType is set before Command
        /// because the Command setter branches on it. A missing StopOnFailure or CommandType
        /// attribute yields an empty string, which Convert.ToBoolean and Enum.Parse reject with an
        /// exception.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            m_helper.LoadFromXml(rootElement, "SshExecTask");

            this.ExecConnection = rootElement.GetAttribute("ExecConnection", string.Empty);

            this.StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));

            this.CommandType = (CommandTypes)Enum.Parse(typeof(CommandTypes),
                rootElement.GetAttribute("CommandType", string.Empty));
            this.Command = rootElement.GetAttribute("Command", string.Empty);

            this.Output = rootElement.GetAttribute("Output", string.Empty);
            this.Error = rootElement.GetAttribute("Error", string.Empty);
        }

        /// <summary>
        /// Writes the stored IDs in m_execConnection and m_command rather than the names the
        /// properties return. Output and Error are written as variable names.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement taskElement = m_helper.CreateRootElement(doc, "SshExecTask");

            taskElement.SetAttribute("ExecConnection", null, m_execConnection);

            taskElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());

            taskElement.SetAttribute("CommandType", null, CommandType.ToString());
            taskElement.SetAttribute("Command", null, m_command);

            taskElement.SetAttribute("Output", null, Output);
            taskElement.SetAttribute("Error", null, Error);
        }

        #endregion

        #region Breakpoint Overrides

        /// <summary>
        /// Manage visibility of my tasks breakpoints
        /// </summary>
        /// <param name="manager">Breakpoint mgr for the container of this task.</param>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            m_helper.BreakpointManager = manager;
        }

        /// <summary>
        /// This and the breakpoint and suspend members around it forward to m_helper, which holds
        /// that state.
        /// </summary>
        public bool DebugMode
        {
            get { return m_helper.DebugMode; }
            set { m_helper.DebugMode = value; }
        }

        public void ResumeExecution()
        {
            m_helper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            m_helper.SuspendExecution();
        }

        public bool SuspendRequired
        {
            set { m_helper.SuspendRequired = value; }
            get { return m_helper.SuspendRequired; }
        }

        #endregion

        #region Exposed Properties

        [Browsable(false)]
        public static string TaskDisplayName
        {
            get { return Res.SshExec.Task; }
        }

        [Browsable(false)]
        public static string TaskDescription
        {
            get { return Res.SshExec.TaskDescription; }
        }

        /// <summary>
        /// The setter converts a connection name into its ID and the getter converts the ID back
        /// into a name, both through m_connections.
        /// </summary>
        public string ExecConnection
        {
            set { m_execConnection = GetConnectionID(m_connections, value); }
            get { return GetConnectionName(m_connections, m_execConnection); }
        }

        public bool StopOnFailure
        {
            set { m_stopOnFailure = value; }
            get { return m_stopOnFailure; }
        }

        public CommandTypes CommandType
        {
            set { m_commandType = value; }
            get { return m_commandType; }
        }

        /// <summary>
        /// Converts name to ID only if CommandType is FileConnection when the setter runs. If
        /// CommandType changes afterwards, the stored value is read under the new type without
        /// conversion.
        /// </summary>
        public string Command
        {
            set { m_command = (this.CommandType == CommandTypes.FileConnection)
                ? GetConnectionID(m_connections, value)
                : value; }
            get
            {
                return (this.CommandType == CommandTypes.FileConnection)
                    ? GetConnectionName(m_connections, m_command)
                    : m_command;
            }
        }

        public string Output
        {
            set { m_output = value; }
            get { return m_output; }
        }

        public string Error
        {
            set { m_error = value; }
            get { return m_error; }
        }

        #endregion

        /// <summary>
        /// The command's file connection is checked for the FileExists usage type only when the
        /// execution connection is valid and the command comes from a file.
        /// </summary>
        bool ValidateConnections()
        {
            bool isValid = true;

            // Validate Connection Managers
            if (!m_helper.ValidateConnection(this.ExecConnection, "Connection"))
                isValid = false;

            if (isValid && this.CommandType == CommandTypes.FileConnection)
                isValid = m_helper.ValidateFileUsageType(this.Command, DTSFileConnectionUsageType.FileExists);

            return isValid;
        }

        /// <summary>
        /// For a Variable command, the variable's value must be non-empty, not just present. Output
        /// and Error are optional, but a named one must resolve. Each check runs only while earlier
        /// ones passed, and only the command check fires its own error.
        /// </summary>
        bool ValidateVariables()
        {
            bool isValid = true;

            if (this.CommandType == CommandTypes.Variable)
            {
                if((isValid = (!string.IsNullOrEmpty(m_helper.GetVariable(Command)))) == false)
                    m_helper.FireError(Res.SshExec.CommandInvalid);
            }

            if (isValid && !string.IsNullOrEmpty(this.Output))
                isValid = m_helper.GetVariable(this.Output) != null;

            if (isValid && !string.IsNullOrEmpty(this.Error))
                isValid = m_helper.GetVariable(this.Error) != null;

            return isValid;
        }

        /// <summary>
        /// With Variable, the returned text is the named variable's value. With FileConnection, the
        /// whole file is read by File.ReadAllText, so a missing file throws into Execute's catch.
        /// Values outside the enum throw from the default case.
        /// </summary>
        private string GetCommand()
        {
            string Command = null;

            switch (this.CommandType)
            {
                case CommandTypes.DirectInput:
                    Command = m_helper.GetInvariantParameterValue(this.Command, null, null);
                    break;
                case CommandTypes.FileConnection:
                    Command = File.ReadAllText(m_helper.GetConnectionFile(this.Command));
                    break;
                case CommandTypes.Variable:
                    Command = m_helper.GetVariable(this.Command);
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.CommandType));
            }
            return Command;
        }

        /// <summary>
        /// Exceptions from RunCommand or the variable writes are fired as errors and become a false
        /// return instead of propagating.
        /// </summary>
        private bool ExecuteCommand(ISshExecute SshExec, string Command)
        {
            bool readSuccess = true;

            try
            {
                string logData;

                m_executionValue = SshExec.RunCommand(Command, out logData);

                // The exit code decides where the single returned text goes. With exit code 0, it
                // becomes StdOut and StdError is empty; with exit code 2, StdOut is empty and
                // StdError receives the text.
                string StdOut = (m_executionValue == 0) ? logData : string.Empty;
                string StdError = (m_executionValue != 0) ? logData : string.Empty;

                // Each named variable is locked for write before GetVariables collects the locked
                // set. They are then written and released together by Unlock.
                if (!string.IsNullOrEmpty(this.Output))
                    m_helper.VariableDispenser.LockForWrite(this.Output);
                if (!string.IsNullOrEmpty(this.Error))
                    m_helper.VariableDispenser.LockForWrite(this.Error);

                Variables vars = null;
                m_helper.VariableDispenser.GetVariables(ref vars);

                if (!string.IsNullOrEmpty(this.Output))
                    vars[this.Output].Value = StdOut;
                if (!string.IsNullOrEmpty(this.Error))
                    vars[this.Error].Value = StdError;

                vars.Unlock();
            }
            catch (Exception e)
            {
                readSuccess = false;
                m_helper.FireErrorWithArgs(ExceptionErrorCode, e.Message);
            }

            return readSuccess;
        }
    }
}
