/*
 * Defines an SSIS connection manager for SSH and an SSIS task that runs one command over such a
 * connection. The manager keeps every setting in one client-connection object that its properties
 * read and write, and stores the connection string and three secrets in its XML. The task's
 * Execute gets the command text from direct input, a file connection or a variable, then acquires
 * a connection through the package's connection manager and calls Connect("Execute"). It runs the
 * command, keeps the exit code as ExecutionValue and writes the output into the Output or Error
 * variable depending on that code. Name/ID conversions use the connections collection saved in
 * InitializeTask, and CommandType must be set before Command.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
#region SSH Connection Manager
    /// <summary>
    /// The SSH connection manager. Its settings live in sshClientConnection, and its properties
    /// only pass values to and from that object.
    /// </summary>
    [Microsoft.SqlServer.Dts.Runtime.DtsConnection(
        ConnectionType = "SSH",
        IconResource = "Connections.Ssh.ico",
        LocalizationType = typeof(SshConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        UITypeName = "WelreRio.SqlServer.SSIS.SshConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SshConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// The one settings object behind all properties. AcquireConnection hands out this instance
        /// itself when RetainSameConnection is true, and otherwise hands out a copy.
        /// </summary>
        private SshClientConnection2 sshClientConnection = new SshClientConnection2();

        /// <summary>
        /// Kind of remote server, passed straight to the client connection's ServerType.
        /// </summary>
        public enum ServerTypes
        {
            Unknown,
            Windows,
            Unix
        };

        /// <summary>
        /// How the SSH connection is proxied. None means a direct connection, and the proxy host,
        /// port, user and password go with the other values.
        /// </summary>
        public enum ProxyTypes
        {
            None,
            Tunnel,
            SOCKS4,
            SOCKS5
        };

        public SshConnectionManager()
        {
        }

        /// <summary>
        /// Restores the settings from an element named SSH, or throws. The connection string goes
        /// in first, then the three secrets are read on their own through Utils.LoadPassword.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "SSH")
                throw new Exception(Res.Connections.SshInvalidDataNode);
            // Setting ConnectionString goes through the override below into sshClientConnection.
            // This happens before the secrets are loaded, so the connection string does not
            // overwrite them.
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            sshClientConnection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            sshClientConnection.ServerPassphrase = Utils.LoadPassword(rootElement, "ServerPassphrase");
            sshClientConnection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        /// <summary>
        /// Writes an SSH element holding the connection string, and the three secrets stored
        /// separately through Utils.SavePassword. This mirrors LoadFromXML, which reads the same
        /// names back.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = doc.CreateElement(string.Empty, "SSH", string.Empty);
            // The element is appended to the document itself, so it becomes the document's root.
            doc.AppendChild(rootElement);

            rootElement.SetAttribute("xmlns", XmlNamespace);
            rootElement.SetAttribute("ConnectionString", ConnectionString);

            Utils.SavePassword(rootElement, "ServerPassword", sshClientConnection.ServerPassword);
            Utils.SavePassword(rootElement, "ServerPassphrase", sshClientConnection.ServerPassphrase);
            Utils.SavePassword(rootElement, "ProxyPassword", sshClientConnection.ProxyPassword);
        }

        /// <summary>
        /// Checks the license first. It then returns either the shared settings object or, when
        /// RetainSameConnection is false, a fresh one so that each caller gets its own connection.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.SshDisplayName);
            SshClientConnection2 connection = sshClientConnection;
            if (!RetainSameConnection)
            {
                // The copy gets the stored connection string and the three secrets. The secrets
                // are copied one by one, alongside the connection string.
                connection = new SshClientConnection2();

                var t = sshClientConnection.ConnectionString;
                connection.ConnectionString = sshClientConnection.m_connectionString;

                connection.ServerPassword = sshClientConnection.ServerPassword;
                connection.ServerPassphrase = sshClientConnection.ServerPassphrase;
                connection.ProxyPassword = sshClientConnection.ProxyPassword;
            }
            return connection;
        }

        /// <summary>
        /// Disposes whatever object is handed back, if it is IDisposable. An object that is not
        /// IDisposable is left alone.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            (connection as IDisposable)?.Dispose();
        }

        [System.ComponentModel.Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.SshConnectionDescription;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.SshDisplayName;
            }
        }

        /// <summary>
        /// Reads and writes the connection string on sshClientConnection. LoadFromXML and SaveToXML
        /// persist this value.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return sshClientConnection.ConnectionString;
            }
            set
            {
                sshClientConnection.ConnectionString = value;
            }
        }

        public string ServerHost
        {
            get
            {
                return sshClientConnection.ServerHost;
            }
            set
            {
                sshClientConnection.ServerHost = value;
            }
        }

        public int ServerPort
        {
            get
            {
                return sshClientConnection.ServerPort;
            }
            set
            {
                sshClientConnection.ServerPort = value;
            }
        }

        public string ServerUser
        {
            get
            {
                return sshClientConnection.ServerUser;
            }
            set
            {
                sshClientConnection.ServerUser = value;
            }
        }

        /// <summary>
        /// Has a setter only, so the password can be changed but not read back through the manager.
        /// The same holds for ServerPassphrase and ProxyPassword.
        /// </summary>
        [System.ComponentModel.PasswordPropertyText(true)]
        public string ServerPassword
        {
            set
            {
                sshClientConnection.ServerPassword = value;
            }
        }

        public string ServerKeyFile
        {
            get
            {
                return sshClientConnection.ServerKeyFile;
            }
            set
            {
                sshClientConnection.ServerKeyFile = value;
            }
        }

        [System.ComponentModel.PasswordPropertyText(true)]
        public string ServerPassphrase
        {
            set
            {
                sshClientConnection.ServerPassphrase = value;
            }
        }

        public int ServerTimeout
        {
            get
            {
                return sshClientConnection.ServerTimeout;
            }
            set
            {
                sshClientConnection.ServerTimeout = value;
            }
        }

        /// <summary>
        /// Decides in AcquireConnection whether callers share one connection object or each get a
        /// new copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get
            {
                return sshClientConnection.RetainSameConnection;
            }
            set
            {
                sshClientConnection.RetainSameConnection = value;
            }
        }

        public string LogFile
        {
            get
            {
                return sshClientConnection.LogFile;
            }
            set
            {
                sshClientConnection.LogFile = value;
            }
        }

        public bool TransferBinary
        {
            get
            {
                return sshClientConnection.TransferBinary;
            }
            set
            {
                sshClientConnection.TransferBinary = value;
            }
        }

        public ServerTypes ServerType
        {
            get
            {
                return sshClientConnection.ServerType;
            }
            set
            {
                sshClientConnection.ServerType = value;
            }
        }

        public string ServerFingerprint
        {
            get
            {
                return sshClientConnection.ServerFingerprint;
            }
            set
            {
                sshClientConnection.ServerFingerprint = value;
            }
        }

        public bool Compression
        {
            get
            {
                return sshClientConnection.Compression;
            }
            set
            {
                sshClientConnection.Compression = value;
            }
        }

        public ProxyTypes ProxyType
        {
            get
            {
                return sshClientConnection.ProxyType;
            }
            set
            {
                sshClientConnection.ProxyType = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return sshClientConnection.ProxyHost;
            }
            set
            {
                sshClientConnection.ProxyHost = value;
            }
        }

        public int ProxyPort
        {
            get
            {
                return sshClientConnection.ProxyPort;
            }
            set
            {
                sshClientConnection.ProxyPort = value;
            }
        }

        public string ProxyUser
        {
            get
            {
                return sshClientConnection.ProxyUser;
            }
            set
            {
                sshClientConnection.ProxyUser = value;
            }
        }

        [System.ComponentModel.PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set
            {
                sshClientConnection.ProxyPassword = value;
            }
        }
    }
#endregion

#region SSH Task
    /// <summary>
    /// The SSH execute task. Validate checks its settings, Execute runs the command, and XML
    /// persistence keeps the connection ID, the command source and the result variable names.
    /// </summary>
    [System.Runtime.InteropServices.Guid("1E635B18-E999-49C5-B985-2B7E564D6F6A")]
    [DtsTask(
        DisplayName = "SSH Execute Task",
        IconResource = "SshExec.Icon.ico",
        TaskContact = @"SSH Execute Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;",
        LocalizationType = typeof(SshExecTask),
        TaskType = "DTS100",
        UITypeName = "WelreRio.SqlServer.SSIS.SshExecTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SshExecTask : global::Microsoft.SqlServer.Dts.Runtime.Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        /// <summary>
        /// Error code sent with the message of any unexpected exception in Validate, Execute or
        /// runCommand.
        /// </summary>
        private const int UnexpectedErrorInTask = -1073548540;

        private global::Microsoft.SqlServer.Dts.Runtime.Connections connections;
        private TaskHelper helper;
        private int executionValue;
        /// <summary>
        /// Chooses how getCommand reads commandData and whether Command converts between connection
        /// names and IDs.
        /// </summary>
        private CommandTypes commandType;
        /// <summary>
        /// Reset to true at the start of each Validate and Execute so that at most one progress
        /// event is sent per run. FireProgress then gets it by reference.
        /// </summary>
        private bool fireProgressFlag = true;
        /// <summary>
        /// Holds the connection ID, not its name. ExecConnection converts between the two using the
        /// connections collection.
        /// </summary>
        private string connectionID = string.Empty;
        private bool stopOnExecFailure = true;
        /// <summary>
        /// For FileConnection this holds a connection ID. For DirectInput it holds the command
        /// text, and for Variable the variable name.
        /// </summary>
        private string commandData = string.Empty;
        private string output = string.Empty;
        private string error = string.Empty;

        public enum CommandTypes
        {
            DirectInput,
            FileConnection,
            Variable
        }

        public SshExecTask()
        {
            helper = new TaskHelper(Res.SshExec.Task);
        }

        /// <summary>
        /// Keeps the connections collection, which the name/ID conversions in ExecConnection and
        /// Command need. It then registers the task's log entry.
        /// </summary>
        public override void InitializeTask(global::Microsoft.SqlServer.Dts.Runtime.Connections connections, global::Microsoft.SqlServer.Dts.Runtime.VariableDispenser variableDispenser, global::Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events, global::Microsoft.SqlServer.Dts.Runtime.IDTSLogging log, global::Microsoft.SqlServer.Dts.Runtime.EventInfos eventInfos, global::Microsoft.SqlServer.Dts.Runtime.LogEntryInfos logEntryInfos, global::Microsoft.SqlServer.Dts.Runtime.ObjectReferenceTracker refTracker)
        {
            this.connections = connections;
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            helper.TrackInitialize();

            logEntryInfos.Add(Res.SshExec.Task, Res.SshExec.LogEntryDesc, global::Microsoft.SqlServer.Dts.Runtime.DTSLogEntryFrequency.Occasional);
        }

        /// <summary>
        /// Checks the execution connection, the command file or variable, and the result variables.
        /// Any exception turns into UnexpectedErrorInTask and Failure.
        /// </summary>
        public override global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult Validate(global::Microsoft.SqlServer.Dts.Runtime.Connections connections, global::Microsoft.SqlServer.Dts.Runtime.VariableDispenser variableDispenser, global::Microsoft.SqlServer.Dts.Runtime.IDTSComponentEvents events, global::Microsoft.SqlServer.Dts.Runtime.IDTSLogging log)
        {
            global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult dtsExecResult = base.Validate(connections, variableDispenser, events, log);

            fireProgressFlag = true;

            try
            {
                // The false argument here differs from Execute's true. Every Init is matched by
                // the Release in finally.
                helper.Init(connections, variableDispenser, events, log, false);

                // The || short-circuits, so if the connection check fails the variables are not
                // checked.
                if (!validateConnections() || !validateVariables())
                    dtsExecResult = global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Failure;
                else if (CommandType == CommandTypes.DirectInput && string.IsNullOrEmpty(Command))
                    helper.FireError(Res.SshExec.CommandInvalid);
            }
            catch (Exception e)
            {
                helper.FireErrorWithArgs(UnexpectedErrorInTask, e.Message);
                dtsExecResult = global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Failure;
            }
            finally
            {
                helper.Release();
            }

            return dtsExecResult;
        }

        /// <summary>
        /// Resolves the command, connects, runs it and reports progress and cancellation. The
        /// finally block disposes the session and releases the helper on every return path, the
        /// early returns included.
        /// </summary>
        public override global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult Execute(global::Microsoft.SqlServer.Dts.Runtime.Connections connections, global::Microsoft.SqlServer.Dts.Runtime.VariableDispenser variableDispenser, global::Microsoft.SqlServer.Dts.Runtime.IDTSComponentEvents events, global::Microsoft.SqlServer.Dts.Runtime.IDTSLogging log, object transaction)
        {
            global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult dtsExecResult = base.Execute(connections, variableDispenser, events, log, transaction);

            fireProgressFlag = true;

            ISshExecute sshExec = null;
            try
            {
                // Must come before getCommand, which reads variables, connection files and
                // parameter values through the helper.
                helper.Init(connections, variableDispenser, events, log, true);

                // Get command
                string command = getCommand();

                // Execute command
                object connection = connections[ExecConnection].AcquireConnection(null);
                // The connection is cast to ISshClientConnection, and Connect("Execute") must
                // return an ISshExecute. Otherwise the cast throws and the general catch reports
                // it.
                if (connection == null)
                {
                    helper.FireError(Res.SshExec.CantAcquireConnection_1P, ExecConnection);
                    return global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Failure;
                }

                helper.WriteLog(Res.SshExec.AttemptingToConnectToServer);
                sshExec = (ISshExecute)((ISshClientConnection)connection).Connect("Execute");
                helper.WriteLog(string.Format(Res.SshExec.ExecutingCommand_1P, command));
                int progressValue = 1;
                // runCommand returns false only when it has caught an exception. A nonzero exit
                // code alone still counts as success here.
                if (!runCommand(sshExec, command))
                {
                    // Complete execution if task failed and we need to fail on script failure
                    if (StopOnFailure)
                        return global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Failure;

                    // When StopOnFailure is false, the failure is reported as an error event, but
                    // the task goes on and can still return Success.
                    helper.FireError(Res.SshExec.CommandExecuteFailed);
                }

                if (events != null)
                {
                    if (fireProgressFlag)
                    {
                        fireProgressFlag = false;
                        // With progressValue 1, the percentage is 1 * 100 / 1 = 100, so a single
                        // completion event is sent.
                        events.FireProgress(Res.SshExec.ActionComplete, progressValue * 100 / 1, 0, 1, null, ref fireProgressFlag);
                    }
                    // Checked after the command has run, so a cancel can only turn the result into
                    // Canceled. It does not stop the command.
                    if (events.FireQueryCancel())
                        return Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Canceled;
                }

                dtsExecResult = global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Success;
            }
            catch (System.ApplicationException)
            {
                // An ApplicationException becomes Failure without an extra error event. Any other
                // exception sends UnexpectedErrorInTask with its message.
                dtsExecResult = global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Failure;
            }
            catch (Exception e)
            {
                helper.FireErrorWithArgs(UnexpectedErrorInTask, e.Message);
                dtsExecResult = global::Microsoft.SqlServer.Dts.Runtime.DTSExecResult.Failure;
            }
            finally
            {
                // sshExec stays null if the failure happened before Connect, so it is only
                // disposed when a session was opened.
                if (sshExec != null)
                    sshExec.Dispose();

                helper.Release();
            }

            return dtsExecResult;
        }

        /// <summary>
        /// The exit code of the last command run by runCommand, or 0 before any command has run.
        /// </summary>
        public override object ExecutionValue
        {
            get
            {
                return executionValue;
            }
        }

        /// <summary>
        /// Reads the attributes back through the property setters. CommandType is parsed before
        /// Command because the Command setter depends on it to turn a file connection name into an
        /// ID.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            helper.LoadFromXml(rootElement, "SshExecTask");

            ExecConnection = rootElement.GetAttribute("ExecConnection", string.Empty);
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
            // Enum.Parse throws if the attribute is missing or is not one of the three names.
            CommandType = (CommandTypes)Enum.Parse(typeof(CommandTypes), rootElement.GetAttribute("CommandType", string.Empty));
            Command = rootElement.GetAttribute("Command", string.Empty);
            Output = rootElement.GetAttribute("Output", string.Empty);
            Error = rootElement.GetAttribute("Error", string.Empty);
        }

        /// <summary>
        /// Writes the stored connection ID and raw commandData rather than the names the getters
        /// return. LoadFromXML's setters pass these values through GetConnectionID again.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = helper.CreateRootElement(doc, "SshExecTask");
            rootElement.SetAttribute("ExecConnection", connectionID);
            rootElement.SetAttribute("StopOnFailure", StopOnFailure.ToString());
            rootElement.SetAttribute("CommandType", CommandType.ToString());
            rootElement.SetAttribute("Command", commandData);
            rootElement.SetAttribute("Output", Output);
            rootElement.SetAttribute("Error", Error);
        }

        #region BreakpointSiteHelper

        /// <summary>
        /// Breakpoint and suspend support is handled entirely by the helper.
        /// </summary>
        public void AcceptBreakpointManager(Microsoft.SqlServer.Dts.Runtime.BreakpointManager manager)
        {
            helper.BreakpointManager = manager;
        }

        public bool DebugMode
        {
            get
            {
                return helper.DebugMode;
            }
            set
            {
                helper.DebugMode = value;
            }
        }

        public void ResumeExecution()
        {
            helper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            helper.SuspendExecution();
        }

        public bool SuspendRequired
        {
            get
            {
                return helper.SuspendRequired;
            }
            set
            {
                helper.SuspendRequired = value;
            }
        }

        #endregion

        #region AccessProperties

        [System.ComponentModel.Browsable(false)]
        public static string TaskDisplayName
        {
            get
            {
                return Res.SshExec.Task;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public static string TaskDescription
        {
            get
            {
                return Res.SshExec.TaskDescription;
            }
        }

        /// <summary>
        /// The getter returns a name and the setter takes one, but only the ID is stored. Both need
        /// the connections collection set in InitializeTask.
        /// </summary>
        public string ExecConnection
        {
            get
            {
                return GetConnectionName(this.connections, connectionID);
            }
            set
            {
                connectionID = GetConnectionID(this.connections, value);
            }
        }

        public bool StopOnFailure
        {
            get
            {
                return stopOnExecFailure;
            }
            set
            {
                stopOnExecFailure = value;
            }
        }

        public CommandTypes CommandType
        {
            get
            {
                return commandType;
            }
            set
            {
                commandType = value;
            }
        }

        /// <summary>
        /// For FileConnection the getter returns the connection name and the setter stores its ID.
        /// The conversion depends on the CommandType at the moment of the call, so changing
        /// CommandType afterwards leaves commandData unconverted.
        /// </summary>
        public string Command
        {
            get
            {
                // On connection we need to return the name
                if (CommandType == CommandTypes.FileConnection)
                    return GetConnectionName(this.connections, commandData);

                return commandData;
            }
            set
            {
                // On connection we need to store the id
                commandData = (CommandType == CommandTypes.FileConnection) ? GetConnectionID(this.connections, value) : value;
            }
        }

        public string Output
        {
            get
            {
                return output;
            }
            set
            {
                output = value;
            }
        }

        public string Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
            }
        }
        #endregion

        #region Parameter Validation

        /// <summary>
        /// The execution connection must be valid. For FileConnection, the command's file
        /// connection must also validate with the FileExists usage.
        /// </summary>
        private bool validateConnections()
        {
            bool valid = true;

            if (!helper.ValidateConnection(ExecConnection, "ExecConnection"))
                valid = false;

            if (valid && CommandType == CommandTypes.FileConnection)
                valid = helper.ValidateFileUsageType(Command, DTSFileConnectionUsageType.FileExists);

            return valid;
        }

        /// <summary>
        /// For Variable, the named variable's value must be non-empty. Output and Error are checked
        /// only when named, and each must resolve to a variable.
        /// </summary>
        private bool validateVariables()
        {
            bool valid = true;

            // validate Command type variable exist
            if (CommandType == CommandTypes.Variable)
            {
                // A missing variable and a variable with an empty value both fail here with
                // CommandInvalid.
                valid = (!string.IsNullOrEmpty(helper.GetVariable(Command)));
                if (!valid)
                    helper.FireError(Res.SshExec.CommandInvalid);
            }

            // Validate result variables if any
            if (valid && !string.IsNullOrEmpty(Output))
                valid = helper.GetVariable(Output) != null;
            if (valid && !string.IsNullOrEmpty(Error))
                valid = helper.GetVariable(Error) != null;

            return valid;
        }

        /// <summary>
        /// Turns Command into the text to run, according to CommandType. File contents are read
        /// whole, with no changes.
        /// </summary>
        private string getCommand()
        {
            string executableCommand = null;

            switch (CommandType)
            {
                case CommandTypes.DirectInput:
                    // Direct input is passed through GetInvariantParameterValue before it is run.
                    executableCommand = helper.GetInvariantParameterValue(Command, null, null);
                    break;

                case CommandTypes.FileConnection:
                    // GetConnectionFile resolves the connection to a path, and the file's whole
                    // text becomes the command.
                    executableCommand = System.IO.File.ReadAllText(helper.GetConnectionFile(Command));
                    break;

                case CommandTypes.Variable:
                    executableCommand = helper.GetVariable(Command);
                    break;

                default:
                    // Reached only for a CommandType value outside the three named members.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, CommandType));
            }

            return executableCommand;
        }

        /// <summary>
        /// Runs the command and routes its single output string by exit code. Any exception is
        /// reported and turned into a false result.
        /// </summary>
        private bool runCommand(ISshExecute sshExecute, string command)
        {
            bool success = true;

            try
            {
                string output;
                // The exit code becomes ExecutionValue. A failing command is still a completed
                // run, not an exception.
                executionValue = sshExecute.RunCommand(command, out output);

                // With exit code 0, output goes to Output and Error gets an empty string. With
                // exit code 2 and output "x", Output gets an empty string and Error gets "x".
                string singleLineOutput = executionValue == 0 ? output : string.Empty;
                string singleLineError = executionValue != 0 ? output : string.Empty;

                // Set variables if defined
                if (!string.IsNullOrEmpty(Output))
                    helper.VariableDispenser.LockForWrite(Output);
                if (!string.IsNullOrEmpty(Error))
                    helper.VariableDispenser.LockForWrite(Error);

                // GetVariables returns the variables locked for write just above. Both are set
                // before the single Unlock.
                Variables vars = null;
                helper.VariableDispenser.GetVariables(ref vars);

                if (!string.IsNullOrEmpty(Output))
                    vars[Output].Value = singleLineOutput;
                if (!string.IsNullOrEmpty(Error))
                    vars[Error].Value = singleLineError;

                vars.Unlock();
            }
            catch (Exception exception)
            {
                success = false;
                // The caller sees only false, so this error event is the only place the exception
                // message is reported.
                helper.FireErrorWithArgs(UnexpectedErrorInTask, exception.Message);
            }
            return success;
        }
        #endregion
    }
#endregion
}
