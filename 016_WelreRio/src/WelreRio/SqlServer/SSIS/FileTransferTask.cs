/*
 * Runs one configured remote file action per execution: sending, receiving, listing, renaming or
 * removing remote files, or creating and removing remote directories, through a client obtained
 * from a connection manager. Validate and Execute each initialize the shared TaskHelper before use
 * and release it in a finally block, so helper calls are only valid between those points. Execute
 * acquires the connection, connects, and dispatches through ExecuteTransfer to one action method
 * chosen by Action. The local side comes from a file connection, a variable or a stream, and the
 * remote side from the Remote property or a variable. Client calls are wrapped in RunWithRetry,
 * which is driven by Retry, RetryPause and RetryOnError. Settings round-trip through LoadFromXML
 * and SaveToXML, and the noCloudLeak field lets stream-receiving paths hand closing of the client
 * over to stream readers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The DtsTask attribute supplies the display name, icon resource and designer UI type.
    /// LocalizationType points back at this class, which exposes the static TaskDisplayName and
    /// TaskDescription properties.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsTask(
     DisplayName = "File Transfer Task",
     IconResource = "FileTransfer.Icon.ico",
     TaskContact = "File Transfer Task; Example Vendor LLC; SSIS+; All Rights Reserved; http://www.vendor.example/;",
     TaskType = "DTS100",
     LocalizationType = typeof(FileTransferTask),
     UITypeName = "WelreRio.SqlServer.SSIS.FileTransferTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [Guid("49E42CBB-4710-43B8-903A-0DC1E8FCEC23")]
    public class FileTransferTask : Microsoft.SqlServer.Dts.Runtime.Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region Fields

        /// <summary>
        /// Holds connection managers at runtime. We need to access those that are not assigned to task properties.
        /// </summary>
        Connections connections = null;

        /// <summary>
        /// Holds per-call runtime context such as variables, events and logging. Init must run
        /// before any helper call in Validate or Execute, and Release runs in each finally block.
        /// </summary>
        TaskHelper th = null;
        /// <summary>
        /// Passed by reference to FireProgress and reset at the start of Validate and Execute.
        /// Execute clears it just before firing, so at most one progress event is raised per run.
        /// </summary>
        bool propagate = true;

        /// <summary>
        /// Stores the connection identifier, not the name; the Connection property converts between
        /// the two in each direction.
        /// </summary>
        string taskConn = String.Empty;
        bool stopOnFailure = true;
        ActionTypes taskAction;
        bool taskIsLocalVariable = false;
        /// <summary>
        /// Holds a connection identifier, a variable name or a literal old remote path, depending
        /// on IsLocalVariable and Action (see the Local property).
        /// </summary>
        string taskLocal = String.Empty;
        bool taskIsRemoteVariable = false;
        string taskRemote = String.Empty;
        bool taskOverwriteExisting = false;
        /// <summary>
        /// Name of the variable that GetRemoteFilesList writes its output to; it is only validated
        /// when Action is GetRemoteFilesList.
        /// </summary>
        string taskResult = string.Empty;
        bool taskExtendedRemoteFileInfo = true;
        bool taskIsRemoteWildcard = true;
        bool taskIncludeSubfolders = false;
        bool taskIsFilterVariable = false;
        string taskFilter = string.Empty;
        bool taskNoFilesFail = true;
        string taskAdditionalOptions = string.Empty;
        string taskRetryOnError = string.Empty;
        /// <summary>
        /// Seconds to wait between attempts, converted with TimeSpan.FromSeconds in RunWithRetry.
        /// </summary>
        int taskRetryPause = Consts.DefaultRetryPause;

        /// <summary>
        /// Reported through ExecutionValue. It is reset to 0 at the start of Execute and
        /// incremented once after a successful action, so it ends as 0 or 1.
        /// </summary>
        int taskReceivedFilesCount;

        /// <summary>
        /// Number of extra attempts; RunWithRetry passes Retry + 1 as the total, so a value of 2
        /// allows 3 attempts.
        /// </summary>
        int m_retryCount;

        #endregion

        #region Constructors

        /// <summary>
        /// Create new instance.
        /// </summary>
        public FileTransferTask()
        {
            // The helper is created once per instance and reused across every Validate and Execute
            // call.
            th = new TaskHelper(Res.FileTransfer.Task);
        }

        #endregion

        #region Internal Members

        /// <summary>
        /// Supported connection names for this task.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Used both as the field initializer and as the fallback when a saved package has no
            /// RetryPause attribute.
            /// </summary>
            public const int DefaultRetryPause = 30;

            /// <summary>
            /// Connection manager kinds that ValidateConnections accepts for the Connection
            /// property.
            /// </summary>
            public static string[] SupportedConnections = new string[] {
                /* 00 */ TaskHelper.ConnectionKind.File,
                /* 01 */ TaskHelper.ConnectionKind.Flat_File,
                /* 02 */ TaskHelper.ConnectionKind.Multi_Flat_File,
                /* 03 */ TaskHelper.ConnectionKind.File_Advanced,
                /* 04 */ TaskHelper.ConnectionKind.WelreRio_File_Advanced,
            };

            public static string[] RestConfigurationsWithFileManager = new string[] {
                "FtpRestConfiguration",
                "FtpsRestConfiguration",
                "SalesforceFileConfiguration",
                "SftpRestConfiguration",
                "DropboxRestConfiguration",
                "EgnyteRestConfiguration",
                "GoogleDriveRestConfiguration",
                "GoogleCloudStorageRestConfiguration",
                "AzureBlobRestConfiguration",
                "OneDriveRestConfiguration",
                "SharepointRestConfiguration",
                "SharepointODataRestConfiguration",
                "BoxRestConfiguration",
                "S3RestConfiguration",
                "S3v4RestConfiguration",
                "WasabiRestConfiguration"};
        }

        /// <summary>
        /// Actions supported by the task.
        /// </summary>
        public enum ActionTypes : int
        {
            /// <summary>
            /// Actions are saved by name (Action.ToString()) and loaded with Enum.Parse, so
            /// renaming a member breaks previously saved packages, while changing a numeric value
            /// does not.
            /// </summary>
            SendFiles = 0,
            ReceiveFiles = 1,
            CreateRemoteDir = 2,
            RemoveRemoteDir = 3,
            RemoveRemoteFiles = 4,
            RenameRemoteFile = 5,
            GetRemoteFilesList = 6,
        }

        #endregion

        #region Task

        /// <summary>
        /// Called by the IDTSTask::InitializeTask method.
        /// </summary>
        /// <param name="connections">A collection of connection managers of the package that is running the task. It enumerates all the connection managers, not only the connection managers that are used by a task. For example, a task might use only one connection manager, but the packages that contain the task might use additional connection managers. This parameter might be NULL.</param>
        /// <param name="variableDispenser">An IDtsVariableDispenser90 object that helps the task locate, lock, and unlock variables and protect against conflicts.</param>
        /// <param name="events">An IDTSInfoEvents object that the task can use to call methods on the package that is running the task.</param>
        /// <param name="log">An IDTSLogging collection object, which contains connection managers, that the task uses to log task information.</param>
        public override void InitializeTask(
            Connections connections,        // Connection Managers
            VariableDispenser variableDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
        {
            // Hold connections for later validation.
            this.connections = connections;

            // Call partent implementation.
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            // Track initialization.
            th.TrackInitialize();

            // Add log entry.
            logEntryInfos.Add(
                Res.FileTransfer.Task,
                Res.FileTransfer.LogEntryDesc,
                DTSLogEntryFrequency.Occasional);
        }

        /// <summary>
        /// Validates the state of the task, connection managers, and external metadata.
        /// </summary>
        /// <returns>Returns one of the values of the <see cref="DTSExecResult"/> enumeration.</returns>
        public override DTSExecResult Validate(Connections connections,
            VariableDispenser variableDispenser,
            IDTSComponentEvents events,
            IDTSLogging log)
        {
            // The base result is kept unless one of the checks below fails or throws.
            DTSExecResult execResult = base.Validate(connections, variableDispenser, events, log);

            // Need to do complete validation because it may run on seperate domain.
            propagate = true;

            // Any exception raised during validation is reported as an error event and turned into
            // Failure instead of propagating to the runtime.
            try
            {
                // Init helper class (extended propagation is allowed).
                th.Init(connections, variableDispenser, events, log, false);

                // The checks short-circuit, so a later group only runs, and only reports errors,
                // once the earlier groups pass.
                if (!ValidateConnections() || !ValidateLocalAndRemote() || !ValidateIncludeSubfolders())
                {
                    // Failure is set here without an error event because each failing check fires
                    // its own error.
                    execResult = DTSExecResult.Failure;
                }
            }
            catch (Exception ex)
            {
                // Fire error.
                th.FireErrorWithArgs(-1073548540, ex.Message);

                // Indicate failure for graceful exit.
                execResult = DTSExecResult.Failure;
            }
            finally
            {
                // Release helper class.
                th.Release();
            }

            // Return.
            return execResult;
        }

        /// <summary>
        /// Set when received streams outlive Execute and the client must stay open until they are
        /// read. Execute's finally block then skips Close and leaves closing to ReadCompleted
        /// handlers. It is reset to false at the start of every Execute.
        /// </summary>
        bool noCloudLeak;

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="connections">Collection of connection managers.</param>
        /// <param name="variableDispenser">Collection of variables.</param>
        /// <param name="events">Events handler for raising events.</param>
        /// <param name="log">Log provider for writing to logs.</param>
        /// <param name="transaction">The transaction object if this operation is supported.</param>
        /// <returns>One of the <see cref="DTSExecResult"/> enumeration values.</returns>
        public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            // The base result is overwritten with Success only when the whole action path
            // completes.
            DTSExecResult execResult = base.Execute(connections, variableDispenser, events, log, transaction);

            // Need to do cut down propagation because it is known that we are executing in-process.
            propagate = true;
            // Cleared on every run so that a deferred close from a previous execution does not
            // carry over.
            noCloudLeak = false;

            // Declared outside the try block so the finally block can close whatever client was
            // obtained.
            IFtpClient ftpClient = null;

            try
            {
                // Init helper class (cut down propagation checks because we are sure that we are on the same domain).
                th.Init(connections, variableDispenser, events, log, true);

                // 1. Get connection.
                ConnectionManager cm = connections[Connection];

                // AcquireConnection can yield any object; anything other than a BaseConnection
                // becomes null through the "as" cast and is rejected below.
                BaseConnection fc = cm.AcquireConnection(null) as BaseConnection;
                if (fc == null)
                {
                    // Returning here still runs the finally block, which releases the helper; the
                    // client is still null, so nothing is closed.
                    th.FireErrorWithArgs(-1073548526, Connection);
                    return DTSExecResult.Failure;
                }

                // 2. Connect to server.
                th.WriteLog(Res.FileTransfer.AttemptingToConnectToServer);
                try
                {
                    // Connecting is retried like every other remote call, using the same Retry and
                    // RetryPause settings.
                    ftpClient = RunWithRetry(() => (IFtpClient)fc.Connect());
                }
                catch (Exception ex) when (ex.InnerException != null)
                {
                    // Rethrows the inner exception with its original stack trace, so the outer
                    // catch reports the inner message rather than the wrapper's message.
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }

                // Set remote path separator.
                if (RemotePathSeparator != Path.AltDirectorySeparatorChar.ToString() && fc is IFtpsClientConnection)
                {
                    ((IFtpsClientConnection)fc).PathSeparator = RemotePathSeparator;
                }

                // 3. Attemp transfere.
                taskReceivedFilesCount = 0;

                // Engage progress.
                th.WriteLog(string.Format(Res.FileTransfer.ExecutingAction_1P, Action.ToString()));
                // The task treats the action as one unit of work, so progress is 1 of 1 and the
                // percentage computes as 1 * 100 / 1 = 100.
                int progress = 1;

                // ExecuteTransfer catches its own exceptions and reports failure by returning
                // false.
                if (ExecuteTransfer(ftpClient))
                {
                    // Counts the completed action, so a successful run ends with ExecutionValue
                    // equal to 1.
                    taskReceivedFilesCount++;
                }
                else
                {
                    // When StopOnFailure is set, a failed action fails the task. Otherwise a
                    // warning is raised and execution continues on to Success.
                    if (StopOnFailure)
                    {
                        return DTSExecResult.Failure;
                    }
                    // The warning carries the action name; the error itself has already been fired
                    // inside ExecuteTransfer.
                    th.ErrorSupport.FireWarningWithArgs(-2147350248, Action.ToString());
                }

                // Fire progress.
                if (events != null)
                {
                    // Fire progress complete.
                    if (propagate)
                    {
                        // Cleared before the call because FireProgress takes the flag by reference
                        // and may update it.
                        propagate = false;
                        // Reports 100 percent, with 0 and 1 passed as the progress counts for this
                        // single unit.
                        events.FireProgress(Res.FileTransfer.ActionComplete, progress * 100 / 1, 0, 1, null, ref propagate);
                    }

                    // Process events to receive cancels for example.
                    if (events.FireQueryCancel())
                    {
                        // A cancel request ends with Canceled; the finally block still closes the
                        // client and releases the helper.
                        return DTSExecResult.Canceled;
                    }
                }

                execResult = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                // An ApplicationException means the error event was already fired where it was
                // thrown, so only the result changes here.
                execResult = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                // Other exceptions are reported once here with their message.
                th.FireErrorWithArgs(-1073548540, ex.Message);
                execResult = DTSExecResult.Failure;
            }
            finally
            {
                // Close client connection.
                if (ftpClient != null && !noCloudLeak)
                {
                    // The close is skipped when received streams still depend on the open client;
                    // their ReadCompleted handlers close it later.
                    ftpClient.Close();
                }

                // Release helper class.
                th.Release();
            }

            return execResult;
        }

        /// <summary>
        /// The result value stored during execution. The default implementation returns null.
        /// </summary>
        /// <returns>
        /// The value to be stored or null of no value to be stored.
        /// </returns>
        public override object ExecutionValue
        {
            // Exposes the action count to the package after execution.
            get { return taskReceivedFilesCount; }
        }

        #endregion

        #region IDTSComponentPersist

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The helper reads shared state from the root element, which must be named
            // FileTransferTask.
            th.LoadFromXml(rootElement, "FileTransferTask");

            // The "Connection" attribute is preferred when present. Otherwise "FtpConnectionName"
            // is read, which is the attribute SaveToXML writes.
            if (rootElement.HasAttribute("Connection", string.Empty))
                Connection = rootElement.GetAttribute("Connection", string.Empty);
            else
                Connection = rootElement.GetAttribute("FtpConnectionName", string.Empty);

            // GetAttribute returns an empty string for a missing attribute, and Convert.ToBoolean
            // throws FormatException on an empty string, so this attribute and the other unguarded
            // boolean attributes below must be present.
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));

            // Action is loaded before Local because the Local setter depends on Action to decide
            // how to store its value.
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));

            // IsLocalVariable must also be set before Local, because the Local setter converts a
            // connection name to an identifier only when the value is not a variable and the
            // action is not a rename.
            IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute("IsLocalVariable", string.Empty));

            // Goes through the Local setter, so the stored form depends on the two values loaded
            // above.
            Local = rootElement.GetAttribute("LocalPath", string.Empty);

            IsRemoteVariable = Convert.ToBoolean(rootElement.GetAttribute("IsRemoteVariable", string.Empty));
            Remote = rootElement.GetAttribute("Remote", string.Empty);

            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));

            // Optional attributes that are absent leave the current field value unchanged.
            if (rootElement.HasAttribute("Result", string.Empty))
            {
                Result = rootElement.GetAttribute("Result", string.Empty);
            }

            if (rootElement.HasAttribute("ExtendedRemoteFileInfo", string.Empty))
            {
                ExtendedRemoteFileInfo = Convert.ToBoolean(rootElement.GetAttribute("ExtendedRemoteFileInfo", string.Empty));
            }
            else
            {
                // A package without this attribute loads with false, even though the field starts
                // as true.
                ExtendedRemoteFileInfo = false;
            }

            if (rootElement.HasAttribute("IsRemoteWildcard", string.Empty))
            {
                IsRemoteWildcard = Convert.ToBoolean(rootElement.GetAttribute("IsRemoteWildcard", string.Empty));
            }

            // Falls back to the older NoRemoteFilesFail attribute name and then to false, while a
            // freshly created task keeps the field default of true.
            if (rootElement.HasAttribute("NoFilesFail", string.Empty))
            {
                NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute("NoFilesFail", string.Empty));
            }
            else if (rootElement.HasAttribute("NoRemoteFilesFail", string.Empty))
            {
                NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute("NoRemoteFilesFail", string.Empty));
            }
            else
            {
                NoFilesFail = false;
            }

            if (rootElement.HasAttribute("IncludeSubfolders", string.Empty))
            {
                IncludeSubfolders = Convert.ToBoolean(rootElement.GetAttribute("IncludeSubfolders", string.Empty));
            }

            if (rootElement.HasAttribute("IsFilterVariable", string.Empty))
            {
                IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute("IsFilterVariable", string.Empty));
            }

            if (rootElement.HasAttribute("Filter", string.Empty))
            {
                Filter = rootElement.GetAttribute("Filter", string.Empty);
            }

            if (rootElement.HasAttribute("RemotePathSeparator", string.Empty))
            {
                RemotePathSeparator = rootElement.GetAttribute("RemotePathSeparator", string.Empty);
            }

            if (rootElement.HasAttribute("AdditionalOptions", string.Empty))
            {
                AdditionalOptions = rootElement.GetAttribute("AdditionalOptions", string.Empty);
            }

            if (rootElement.HasAttribute("RetryOnError", string.Empty))
            {
                RetryOnError = rootElement.GetAttribute("RetryOnError", string.Empty);
            }

            // Load retry pause.
            if (rootElement.HasAttribute("RetryPause", string.Empty))
            {
                // Convert.ToInt32 throws FormatException when the attribute is not an integer.
                RetryPause = Convert.ToInt32(rootElement.GetAttribute("RetryPause", string.Empty));
            }
            else
            {
                // Resets to the default, so the loaded value does not depend on any earlier state
                // of the instance.
                RetryPause = Consts.DefaultRetryPause;
            }

            // Load retry count.
            if (rootElement.HasAttribute("Retry", string.Empty))
            {
                // When the attribute is absent, the retry count keeps its current value.
                Retry = Convert.ToInt32(rootElement.GetAttribute("Retry", string.Empty));
            }
        }


        /// <summary>
        /// Stores the state of an object as XML.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The helper creates the root element with the same name that LoadFromXML expects.
            XmlElement root = th.CreateRootElement(doc, "FileTransferTask");

            // Common properties.
            root.SetAttribute("FtpConnectionName", null, taskConn);
            // Booleans are written with bool.ToString, as "True" or "False", which
            // Convert.ToBoolean reads back.
            root.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            // Written by name so that Enum.Parse in LoadFromXML can restore it.
            root.SetAttribute("Action", null, Action.ToString());

            // Properties.
            root.SetAttribute("IsLocalVariable", null, IsLocalVariable.ToString());
            // Writes the raw field, not the Local property, so a connection identifier is saved
            // rather than the connection name.
            root.SetAttribute("LocalPath", null, taskLocal);
            root.SetAttribute("IsRemoteVariable", null, IsRemoteVariable.ToString());
            root.SetAttribute("Remote", null, Remote);
            root.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
            // Every optional attribute is always written, so a package saved here never takes the
            // absent-attribute fallbacks on load.
            root.SetAttribute("Result", null, Result);
            root.SetAttribute("ExtendedRemoteFileInfo", null, ExtendedRemoteFileInfo.ToString());
            root.SetAttribute("IsRemoteWildcard", null, IsRemoteWildcard.ToString());
            root.SetAttribute("NoFilesFail", null, NoFilesFail.ToString());
            root.SetAttribute("IncludeSubfolders", null, IncludeSubfolders.ToString());
            root.SetAttribute("IsFilterVariable", null, IsFilterVariable.ToString());
            root.SetAttribute("Filter", null, Filter);
            root.SetAttribute("AdditionalOptions", null, AdditionalOptions);
            root.SetAttribute("RetryOnError", null, RetryOnError);
            root.SetAttribute("RetryPause", null, RetryPause.ToString());
            // RemotePathSeparator is not written, so it reverts to its default unless an attribute
            // is present on load.
            root.SetAttribute("Retry", null, Retry.ToString());
        }

        #endregion

        #region IDTSBreakpointSite Members

        /// <summary>
        /// Breakpoint, debug and suspend support are all delegated to the helper, which holds the
        /// state for them.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            th.BreakpointManager = manager;
        }

        /// <summary>
        /// Both the getter and the setter delegate to the helper.
        /// </summary>
        public bool DebugMode
        {
            get { return th.DebugMode; }
            set { th.DebugMode = value; }
        }

        #endregion

        #region IDTSSuspend Members

        public void ResumeExecution()
        {
            th.ResumeExecution();
        }

        public void SuspendExecution()
        {
            th.SuspendExecution();
        }

        public bool SuspendRequired
        {
            get { return th.SuspendRequired; }
            set { th.SuspendRequired = value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the property grid; it supplies the localized name through the class's
        /// LocalizationType.
        /// </summary>
        [Browsable(false)]
        public static string TaskDisplayName
        {
            get { return Res.FileTransfer.Task; }
        }

        [Browsable(false)]
        public static string TaskDescription
        {
            get { return Res.FileTransfer.TaskDescription; }
        }

        public string Connection
        {
            // Resolves the stored identifier to a name against the connections captured in
            // InitializeTask.
            get { return GetConnectionName(connections, taskConn); }
            set { taskConn = GetConnectionID(connections, value); }
        }

        public bool StopOnFailure
        {
            get { return stopOnFailure; }
            set { stopOnFailure = value; }
        }

        public ActionTypes Action
        {
            get { return taskAction; }
            set { taskAction = value; }
        }

        public bool IsLocalVariable
        {
            get { return taskIsLocalVariable; }
            set { taskIsLocalVariable = value; }
        }

        public string Local
        {
            // A variable name or the old remote path of a rename is kept as is; any other value is
            // treated as a connection. For example, with Action set to RenameRemoteFile,
            // "/in/a.txt" is stored unchanged. Changing Action or IsLocalVariable afterwards
            // changes how the already stored value is read.
            get { return IsLocalVariable || Action == ActionTypes.RenameRemoteFile ? taskLocal : GetConnectionName(connections, taskLocal); }
            set { taskLocal = IsLocalVariable || Action == ActionTypes.RenameRemoteFile ? value : GetConnectionID(connections, value); }
        }

        public bool IsRemoteVariable
        {
            get { return taskIsRemoteVariable; }
            set { taskIsRemoteVariable = value; }
        }

        public string Remote
        {
            get { return taskRemote; }
            set { taskRemote = value; }
        }

        public bool OverwriteExisting
        {
            get { return taskOverwriteExisting; }
            set { taskOverwriteExisting = value; }
        }

        public string Result
        {
            get { return taskResult; }
            set { taskResult = value; }
        }

        public bool ExtendedRemoteFileInfo
        {
            get { return taskExtendedRemoteFileInfo; }
            set { taskExtendedRemoteFileInfo = value; }
        }

        public bool IsRemoteWildcard
        {
            get { return taskIsRemoteWildcard; }
            set { taskIsRemoteWildcard = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Deprecated. Use NoFilesFail property instead.")]
        public bool NoRemoteFilesFail
        {
            // Alias that reads and writes the same field as NoFilesFail.
            get { return NoFilesFail; }
            set { NoFilesFail = value; }
        }

        public bool IncludeSubfolders
        {
            get { return taskIncludeSubfolders; }
            set { taskIncludeSubfolders = value; }
        }

        public bool IsFilterVariable
        {
            get { return taskIsFilterVariable; }
            set { taskIsFilterVariable = value; }
        }

        public string Filter
        {
            get { return taskFilter; }
            set { taskFilter = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Deprecated. Set connection manager property instead.")]
        public string RemotePathSeparator { get; set; } = Path.AltDirectorySeparatorChar.ToString();

        public bool NoFilesFail
        {
            get { return taskNoFilesFail; }
            set { taskNoFilesFail = value; }
        }

        public string AdditionalOptions
        {
            get { return taskAdditionalOptions; }
            set { taskAdditionalOptions = value; }
        }

        public string RetryOnError
        {
            get { return taskRetryOnError; }
            set { taskRetryOnError = value; }
        }

        public int RetryPause
        {
            get { return taskRetryPause; }
            set { taskRetryPause = value; }
        }

        public int Retry
        {
            get { return m_retryCount; }
            set { m_retryCount = value; }
        }

        #endregion

        #region Other methods

        private bool ValidateConnections()
        {
            // Returns true unless a check fails; each check reports its own error through the
            // helper.
            bool flag = true;
            // The local connection is checked only when the action uses a local side and Local
            // names a connection rather than a variable. Rename has no case below, so only send
            // and receive are checked.
            if (CanRemoteUseConfigFileManager() && !IsLocalVariable)
            {
                switch (Action)
                {
                    case ActionTypes.SendFiles:
                        // Sending requires the local connection to be of kind Flat_File or
                        // File_Advanced.
                        flag = th.ValidateConnection(Local, TaskHelper.ConnectionKind.Flat_File, TaskHelper.ConnectionKind.File_Advanced);
                        break;
                    case ActionTypes.ReceiveFiles:
                        // Receiving requires a file connection whose usage type is FolderExists.
                        flag = th.ValidateFileUsageType(Local, DTSFileConnectionUsageType.FolderExists);
                        break;
                }
            }
            if (flag)
            {
                // The remote connection must be one of the kinds in Consts.SupportedConnections.
                flag = th.ValidateConnection(Connection, Consts.SupportedConnections);
            }
            if (flag && !IsRemoteVariable)
            {
                // A literal remote path is checked here; a variable remote is checked against its
                // runtime value in ValidateLocalAndRemote.
                flag = ValidateActionForRemote(Remote);
            }
            return flag;
        }

        /// <summary>
        /// Checks if configuration is applicable.
        /// </summary>
        static bool ValidateFileConfiguration(ConnectionManager conn)
        {
            // Because && binds tighter than ||, any manager that is neither a RestConfiguration
            // nor a ConfigurationRealtime passes. Those two kinds pass only when their
            // PROP_VALID_METHOD property converts to true. A false result makes the
            // receive-to-stream paths keep the client open until the streams are read.
            return conn.CreationName != TaskHelper.ConnectionKind.RestConfiguration && conn.CreationName != TaskHelper.ConnectionKind.ConfigurationRealtime ||
                Convert.ToBoolean(conn.Properties[BaseRestConfiguration.Consts.PROP_VALID_METHOD].GetValue(conn));
        }

        private bool ValidateLocalAndRemote()
        {
            bool flag = true;
            if (CanRemoteUseConfigFileManager() && IsLocalVariable)
            {
                // Only a string value has to be non-empty; an object-typed variable passes
                // whatever it holds.
                object variable = th.GetVariable(Local, TypeCode.String, TypeCode.Object);
                var localVariableType = variable.GetType();
                if (localVariableType == typeof(string))
                {
                    flag = !String.IsNullOrEmpty(variable.ToString());
                }
                if (!flag)
                {
                    th.FireError(Res.FileTransfer.LocalInvalid);
                }
            }
            if (flag && IsRemoteVariable)
            {
                // A string value goes through the same action check as a literal Remote value.
                object variableValue = th.GetVariable(Remote, TypeCode.String, TypeCode.Object);
                if (variableValue is string)
                {
                    flag = ValidateActionForRemote((string)variableValue);
                }
                else if (variableValue == null)
                {
                    th.FireError(Res.FileTransfer.RemoteInvalid);
                }
            }
            if (flag && GetResultVariableIsApplicable())
            {
                // For GetRemoteFilesList, the result variable must exist and be readable as a
                // string or object.
                flag = th.GetVariable(Result, TypeCode.String, TypeCode.Object) != null;
            }
            return flag;
        }

        private bool ValidateActionForRemote(string remote)
        {
            bool status = false;
            ActionTypes taskAction = Action;
            // An empty remote path is rejected for directory creation or removal, file removal and
            // rename, but accepted for send, receive and listing.
            if (string.IsNullOrEmpty(remote) && (taskAction == ActionTypes.CreateRemoteDir || taskAction == ActionTypes.RemoveRemoteDir || taskAction == ActionTypes.RemoveRemoteFiles || taskAction == ActionTypes.RenameRemoteFile))
            {
                th.FireError(-1073573522);
            }
            else
            {
                status = true;
            }
            return status;
        }

        private bool ValidateIncludeSubfolders()
        {
            // Only sends with IncludeSubfolders are checked; for every other combination the
            // method returns true.
            bool result = true;
            if (Action == ActionTypes.SendFiles && IncludeSubfolders)
            {
                // Each non-empty line is one local spec. A line that names an existing single file
                // is rejected, because recursion needs a folder or wildcard. For example, an
                // existing C:\data\a.csv fails, while C:\data\*.csv passes. Checking stops at the
                // first rejected line.
                foreach (string localSpec in (IsLocalVariable ? th.GetVariable(Local) : th.GetConnectionFile(Local)).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Get folder.
                    string dirFullPath = Path.GetFullPath(localSpec.Substring(0, 1 + localSpec.LastIndexOfAny(@"\/".ToCharArray())));

                    // Get file portion.
                    string fileSpec = Path.GetFileName(localSpec);

                    // Build local candidate.
                    string local = Path.Combine(dirFullPath, fileSpec);

                    if (File.Exists(local))
                    {
                        result = false;
                        th.FireError(string.Format(Res.FileTransfer.SingleFileIsNotAllowed_1P, local));
                        break;
                    }
                }
            }
            return result;
        }

        private bool ExecuteTransfer(IFtpClient ftpClient)
        {
            bool status = true;
            try
            {
                // Locking the client keeps setting options, running the action and clearing
                // options together for any other code locking the same client.
                lock (ftpClient)
                {
                    // Options apply only for the duration of the dispatched action and are cleared
                    // right after it.
                    SetAdditionalOptions(ftpClient);
                    switch (Action)
                    {
                        case ActionTypes.SendFiles: SendFiles(ftpClient); break;
                        case ActionTypes.ReceiveFiles: ReceiveFiles(ftpClient); break;
                        case ActionTypes.CreateRemoteDir: CreateRemoteDir(ftpClient); break;
                        case ActionTypes.RemoveRemoteDir: RemoveRemoteDir(ftpClient); break;
                        case ActionTypes.RemoveRemoteFiles: RemoveRemoteFiles(ftpClient); break;
                        case ActionTypes.RenameRemoteFile: RenameRemoteFile(ftpClient); break;
                        case ActionTypes.GetRemoteFilesList: GetRemoteFilesList(ftpClient); break;
                        // Guards against Action values outside the enumeration, such as an integer
                        // cast from a saved or edited value.
                        default: throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                    }
                    UnSetAdditionalOptions(ftpClient);
                }
                // The log entry is written only when the action returns without throwing.
                th.WriteLog(string.Format(Res.FileTransfer.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                // An ApplicationException signals that the error was already fired, so only the
                // status changes here.
                status = false;
            }
            catch (Exception ex)
            {
                status = false;
                // Other exceptions are reported with the message produced by
                // Utils.GetExceptionMessage.
                th.FireErrorWithArgs(-1073548540, Utils.GetExceptionMessage(ex));
            }
            return status;
        }

        private void SendFiles(IFtpClient ftpClient)
        {
            if (IsLocalVariable)
            {
                // A variable holding a collection of FileInfoStream items sends each stream
                // separately. Strings and byte arrays are excluded because they are enumerable but
                // represent a single value.
                var localData = th.GetVariable(Local, false)[Local].Value;
                if (localData is IEnumerable && localData.GetType() != typeof(string) && localData.GetType() != typeof(byte[]))
                {
                    // Each item is cast to FileInfoStream, so a collection containing any other
                    // element type throws an InvalidCastException.
                    foreach (FileInfoStream item in (IEnumerable)localData)
                    {
                        RunWithRetry(() => SendFileStream(ftpClient, item));
                    }
                    return;
                }
            }
            // If the helper yields a stream for the local source, it is sent as one file, and the
            // stream is closed afterwards even if sending fails.
            var stream = th.LoadStream(Local, IsLocalVariable);
            if (stream != null)
            {
                try
                {
                    FileInfoStream fileInfoStream = FileInfoStream.PrepareToSendAsFile(stream);
                    RunWithRetry(() => SendFileStream(ftpClient, fileInfoStream));
                    return;
                }
                finally
                {
                    stream.Close();
                }
            }
            // Otherwise the local side is text with one path spec per line, taken from the
            // variable or from the connection's file.
            string entries = IsLocalVariable ? th.GetVariable(Local) : th.GetConnectionFile(Local);
            if (string.IsNullOrEmpty(entries))
            {
                throw new Exception(Res.FileTransfer.LocalInvalid);
            }

            // The remote value is converted to text, and each file path is built beneath it.
            var remote = GetRemote().ToString();
            th.WriteLog(string.Format(Res.FileTransfer.LogSetRemoteFolder_1P, remote));

            // A filter named by a variable is read from that variable; otherwise the Filter text
            // is passed to th.GetFleeParameterValue.
            string filter = IsFilterVariable && !string.IsNullOrEmpty(Filter) ? th.GetVariable(Filter) : th.GetFleeParameterValue(Filter);

            // All specs are checked together first, so NoFilesFail applies to the whole send and
            // not to each line.
            if (Utils.GetFilesForSpec(entries, IncludeSubfolders, filter).Length == 0)
            {
                if (NoFilesFail)
                {
                    if (string.IsNullOrEmpty(filter))
                    {
                        th.FireError(Res.FileTransfer.LocalNotFound_2P, entries, IncludeSubfolders);
                    }
                    else
                    {
                        th.FireError(Res.FileTransfer.LocalNotFoundFilter_3P, entries, IncludeSubfolders, filter);
                    }

                    // Thrown after the error event so that callers mark failure without firing a
                    // second error.
                    throw new ApplicationException();
                }
                else
                {
                    return;
                }
            }
            foreach (string localSpec in entries.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] localFiles = Utils.GetFilesForSpec(localSpec, IncludeSubfolders, filter);
                // With IncludeSubfolders, folderLength marks where the relative part of each file
                // path begins. For the spec C:\in\*.csv, which is not a directory, the folder is
                // C:\in\ with length 6, so C:\in\sub\a.csv yields sub\a.csv, which is placed
                // beneath the remote path.
                int folderLength = 0;
                if (IncludeSubfolders)
                {
                    var folder = localSpec;
                    if (!Directory.Exists(folder))
                    {
                        folder = Path.GetFullPath(localSpec.Substring(0, 1 + localSpec.LastIndexOfAny(@"\/".ToCharArray())));
                    }
                    folderLength = folder.Length;
                }
                foreach (string localFile in localFiles)
                {
                    string remoteFull = string.Empty;

                    // The remote path is rebuilt and its parent directory ensured inside the
                    // retried delegate, so every attempt repeats both steps.
                    long num = RunWithRetry(() =>
                    {
                        if (IncludeSubfolders)
                        {
                            // The relative part is trimmed of leading '/' so that Path.Combine
                            // appends it to remote instead of treating it as rooted.
                            string linkedFileRemote = Utils.GetAltDirectoryPath(localFile.Substring(folderLength)).TrimStart(Path.AltDirectorySeparatorChar);
                            remoteFull = Utils.GetAltDirectoryPath(Path.Combine(remote, linkedFileRemote));

                            EnsureRemoteDirectoryExists(ftpClient, remoteFull);
                        }
                        else
                        {
                            string fileName = Path.GetFileName(localFile);
                            // Without recursion, only the file name is kept, so files from
                            // different local folders land in the same remote folder.
                            remoteFull = Utils.GetAltDirectoryPath(Path.Combine(remote, fileName));
                        }
                        return ftpClient.SendFile(localFile, remoteFull, OverwriteExisting);
                    });

                    // Try to preserve timestamp.
                    try
                    {
                        // Copying the timestamp is best effort; any failure is ignored and the
                        // file still counts as sent.
                        DateTime stampUtc = File.GetLastWriteTime(localFile).ToUniversalTime();
                        ftpClient.SetFileTime(remoteFull, stampUtc);
                    }
                    catch (Exception)
                    {
                    }

                    // Logs the local path together with the byte count returned by SendFile.
                    th.WriteLog(string.Format(Res.FileTransfer.LogSentFile_2P, localFile, num));
                }
            }
        }

        private void ReceiveFiles(IFtpClient ftpClient)
        {
            // Lists only files (no directories), recursing when IncludeSubfolders is set.
            IFileInfo[] remoteFiles = GetRemoteFilesList(ftpClient, IncludeSubfolders, false);
            if (remoteFiles.Length == 0)
            {
                if (NoFilesFail)
                {
                    string remoteSpec;

                    // When the remote value is a string, the error names each line of it, joined
                    // with commas; any other remote value gets the generic error with the Remote
                    // name.
                    if ((remoteSpec = ((IsRemoteVariable ? th.GetVariable(Remote, TypeCode.String, TypeCode.Object) : Remote) as string)) != null)
                    {
                        string filter = IsFilterVariable ? th.GetVariable(Filter) : Filter;
                        if (string.IsNullOrEmpty(filter))
                        {
                            th.FireError(Res.FileTransfer.RemoteNotFound_1P, string.Join(",", remoteSpec.Split('\n')));
                        }
                        else
                        {
                            th.FireError(Res.FileTransfer.RemoteNotFoundFilter_2P, string.Join(",", remoteSpec.Split('\n')), filter);
                        }
                    }
                    else
                    {
                        th.FireErrorWithArgs(-1073573501, Remote);
                    }

                    throw new ApplicationException();
                }
                else
                {
                    return;
                }
            }
            if (IsLocalVariable)
            {
                // A local variable of type Object receives streams instead of files on disk.
                TypeCode? nullable = th.GetVariableType(Local);
                TypeCode typeCode = TypeCode.Object;
                if (nullable.GetValueOrDefault() == typeCode & nullable.HasValue)
                {
                    // A single remote file whose remote spec is not directory-like becomes one
                    // stream; every other case becomes a collection of streams.
                    if (remoteFiles.Length == 1 && !remoteFiles[0].IsDirectory && !HasRemoteDirs(ftpClient))
                    {
                        RunWithRetry(() => ReceiveFileToStream(ftpClient, remoteFiles[0]));
                    }
                    else
                    {
                        ReceiveFileToStreams(ftpClient, remoteFiles);
                    }
                    return;
                }
            }

            // A string remote spec is normalized to '/' separators and split into lines, which
            // Utils.GetLocalFile uses to map each remote path to a local path. Any other remote
            // value gives an empty array.
            string[] remoteParent = GetRemote() is string ? GetRemote().ToString().Replace(Path.DirectorySeparatorChar.ToString(), Path.AltDirectorySeparatorChar.ToString()).Split('\n') : new string[] { };
            // The local target is taken from the variable or from the connection's file.
            string localTarget = IsLocalVariable ? th.GetVariable(Local) : th.GetConnectionFile(Local);

            long totalSize = 0;

            foreach (IFileInfo file in remoteFiles)
            {
                string localFile = Utils.GetLocalFile(remoteParent, file.FullName, localTarget);

                // Existing files are written only when overwrite is set.
                bool overwrite = OverwriteExisting || !File.Exists(localFile);
                // Each download is retried on its own; with overwrite false, ReceiveFile is told
                // not to replace the existing local file.
                long receivedSize = RunWithRetry(() => ftpClient.ReceiveFile(file.FullName, localFile, overwrite));
                // Sums the byte counts returned by ReceiveFile for the summary log entry.
                totalSize += receivedSize;

                if (overwrite)
                {
                    // Gives the local file the remote modified time, but only when the file was
                    // written in this run.
                    File.SetLastWriteTime(localFile, file.ModifiedTime);
                }

                th.WriteLog(string.Format(Res.FileTransfer.LogReceivedFile_2P, file.FullName, receivedSize));
            }
            // The summary logs the number of files and the total byte count.
            th.WriteLog(string.Format(Res.FileTransfer.LogReceivedSummary_2P, remoteFiles.Length, totalSize));
        }

        private void CreateRemoteDir(IFtpClient ftpClient)
        {
            // A non-string variable value is turned into a path with ToString.
            string remote = GetRemote().ToString();
            RunWithRetry(() => ftpClient.CreateDirectory(remote));
        }

        // Make sure directories on server exist.
        private void EnsureRemoteDirectoryExists(IFtpClient ftpClient, string remote)
        {
            // Empty paths and paths without a parent folder need no directory and are skipped.
            if (string.IsNullOrEmpty(remote))
            {
                return;
            }
            // Takes the parent of the file path; for example, /out/sub/a.csv yields /out/sub/,
            // which is created if missing. Only this immediate parent is checked.
            var folderPath = Utils.GetAltDirectoryPath(Path.GetDirectoryName(remote));
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }
            // Adds a trailing '/' so the client tests and creates a folder path.
            if (!folderPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                folderPath += Path.AltDirectorySeparatorChar;
            }
            if (!ftpClient.IsDirectory(folderPath))
            {
                ftpClient.CreateDirectory(folderPath);
            }
        }

        private void RemoveRemoteDir(IFtpClient ftpClient)
        {
            // Removes the single directory named by the remote value, with retry.
            string remote = GetRemote().ToString();
            RunWithRetry(() => ftpClient.DeleteDirectory(remote));
        }

        private void RemoveRemoteFiles(IFtpClient ftpClient)
        {
            // Lists files only, recursing when IncludeSubfolders is set.
            IFileInfo[] remoteFiles = GetRemoteFilesList(ftpClient, IncludeSubfolders, false);
            // With NoFilesFail off, an empty listing simply deletes nothing.
            if (remoteFiles.Length == 0 && NoFilesFail)
            {
                th.FireErrorWithArgs(-1073573501, Remote);
                throw new ApplicationException();
            }

            foreach (var remoteFile in remoteFiles)
            {
                // Each deletion is retried separately, and the file is logged only after its
                // delete succeeds.
                RunWithRetry(() => ftpClient.DeleteFile(remoteFile.FullName));
                th.WriteLog(string.Format(Res.FileTransfer.LogDeletedFile_1P, remoteFile.FullName));
            }
        }

        private void RenameRemoteFile(IFtpClient ftpClient)
        {
            // Get the old name.
            var oldFile = IsLocalVariable ? th.GetVariable(Local, TypeCode.String, TypeCode.Object) : Local;
            // The old name may be a string or an IFileInfo; GetOldFileName rejects anything else
            // later.
            if (oldFile == null)
            {
                throw new Exception(Res.FileTransfer.OldNameInvalid);
            }

            // Get new name/path.
            string newFile = IsRemoteVariable ? th.GetVariable(Remote) : Remote;
            // The new name is read as a string, and an empty value stops the rename.
            if (string.IsNullOrEmpty(newFile))
            {
                throw new Exception(Res.FileTransfer.NewNameInvalid);
            }

            // Check if new name is file or folder.
            if (!ftpClient.IsDirectory(newFile))
            {
                // When the new name is not an existing directory, this is a single rename or move
                // of the old path.
                RunWithRetry(() => RenameFile(ftpClient, GetOldFileName(oldFile), newFile));
            }
            else
            {
                // When the target is a directory, every file under the old path is listed
                // recursively and moved into it.
                IFileInfo[] remoteFiles = GetRemoteFilesList(ftpClient, oldFile, true, false);

                if (remoteFiles.Length == 0 && NoFilesFail)
                {
                    th.FireErrorWithArgs(-1073573501, oldFile);
                    throw new ApplicationException();
                }

                string sourceFolder = GetOldFileName(oldFile);
                string pattern = sourceFolder;
                int indexof = sourceFolder.LastIndexOf(Path.AltDirectorySeparatorChar.ToString());
                if (indexof >= 0)
                    pattern = sourceFolder.Substring(0, indexof + 1);

                // Prepare sources and targets folders.
                List<string> sourceFolders = new List<string>() { pattern };
                // Target folders are collected so they can be created before any file moves.
                List<string> targetFolders = new List<string>();

                // Folders can be only part of paths since remote files are not containers.
                foreach (IFileInfo file in remoteFiles)
                {
                    // Split dir path on pattern.
                    var folderRemote = file.FullName.Substring(pattern.Length);

                    // Strip filename part to get dir part.
                    indexof = folderRemote.LastIndexOf(Path.AltDirectorySeparatorChar.ToString());
                    if (indexof >= 0)
                    {
                        var folderPartRemote = folderRemote.Substring(0, indexof + 1);

                        // Build source folder.
                        var fromFolder = Utils.GetAltDirectoryPath(Path.Combine(pattern, folderPartRemote));
                        // Folders are added once each; several files in the same folder share one
                        // entry.
                        if (!sourceFolders.Contains(fromFolder))
                        {
                            sourceFolders.Add(fromFolder);
                        }

                        // Build target folder.
                        var toFolder = Utils.GetAltDirectoryPath(Path.Combine(newFile, folderPartRemote));
                        if (!targetFolders.Contains(toFolder))
                        {
                            targetFolders.Add(toFolder);
                        }
                    }
                }

                // Sort source folders in descending order.
                sourceFolders.Sort((s, b) => b.CompareTo(s));

                // Sort target foldes in ascending order.
                targetFolders.Sort();

                // Create target folders.
                foreach (var targetFolder in targetFolders)
                {
                    // Only folders that do not exist yet are created.
                    if (!ftpClient.IsDirectory(targetFolder))
                        ftpClient.CreateDirectory(targetFolder);
                }

                // Move files.
                foreach (IFileInfo file in remoteFiles)
                {
                    // Build destination full path.
                    var folder = file.FullName.Substring(pattern.Length);
                    // The target path keeps the file's position relative to the pattern.
                    var newFullName = Utils.GetAltDirectoryPath(Path.Combine(newFile, folder));

                    // Each move goes through RenameFile, which applies the overwrite and exists
                    // checks.
                    RunWithRetry(() => RenameFile(ftpClient, file.FullName, newFullName));
                }

                // Remove source folders once all files have been moved.
                foreach (var sourceFolder2 in sourceFolders)
                {
                    // A source folder is deleted only when a listing of it comes back empty, and
                    // deletion failures are ignored.
                    if (GetRemoteFilesList(ftpClient, sourceFolder2, false, false).Length == 0)
                    {
                        try
                        {
                            ftpClient.DeleteDirectory(sourceFolder2);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a path string or an IFileInfo, whose FullName is used; any other type throws.
        /// </summary>
        private static string GetOldFileName(object oldFile)
        {
            string result;
            if (oldFile is string)
            {
                result = (string)oldFile;
            }
            else
            {
                if (!(oldFile is IFileInfo))
                {
                    throw new Exception(Res.FileTransfer.OldNameInvalid);
                }
                result = ((IFileInfo)oldFile).FullName;
            }
            return result;
        }

        private void RenameFile(IFtpClient ftpClient, string oldName, string newName)
        {
            // Delete target where applicable.
            if (OverwriteExisting)
            {
                // With OverwriteExisting set, the target is deleted first, and any error, such as
                // the target not existing, is ignored.
                try
                {
                    ftpClient.DeleteFile(newName);
                }
                catch { };
            }

            // Target should not exist.
            bool targetExists = false;
            try
            {
                // NOTE: Since there is no such thing as "does file" exist, simulate
                // the check by simply trying to retrieving it's stats.
                targetExists = GetRemoteFilesList(ftpClient, newName, false, false).Length > 0;
            }
            catch { }
            if (targetExists)
            {
                // Reaching this point with an existing target stops the rename with an error
                // naming the target.
                throw new Exception(string.Format(Res.FileTransfer.FileExists_1P, newName));
            }

            ftpClient.RenameFile(oldName, newName);
        }

        private void GetRemoteFilesList(IFtpClient ftpClient)
        {
            if (string.IsNullOrEmpty(Result))
            {
                // Listing requires a result variable name.
                throw new Exception(Res.FileTransfer.ResultInvalid);
            }
            // This listing includes directories, unlike the receive and remove paths.
            IFileInfo[] items = GetRemoteFilesList(ftpClient, IncludeSubfolders, true);
            // The variable is locked for writing here and unlocked in the finally block, even if
            // the assignment throws.
            var resultVar = th.GetVariable(Result, true);
            try
            {
                if (ExtendedRemoteFileInfo)
                {
                    // Return IFileInfo array.
                    resultVar[Result].Value = new EnumerableResult(items);
                }
                else
                {
                    // Return concatenated file names.
                    resultVar[Result].Value = string.Join("\n", Array.ConvertAll(items, (d) => d.FullName));
                }
            }
            finally
            {
                resultVar.Unlock();
            }
        }

        private bool GetResultVariableIsApplicable()
        {
            // Only the listing action writes to the result variable, so only it requires one.
            return Action == ActionTypes.GetRemoteFilesList;
        }

        private object GetRemote()
        {
            // A literal Remote is a string. A variable may hold a string, an IFileInfo or a
            // collection.
            object remote = IsRemoteVariable ? th.GetVariable(Remote, TypeCode.String, TypeCode.Object) : Remote;
            if (remote == null)
            {
                // A null variable value stops the action with the RemoteInvalid message.
                throw new Exception(Res.FileTransfer.RemoteInvalid);
            }
            return remote;
        }

        private void SendFileStream(IFtpClient ftpClient, FileInfoStream stream)
        {
            // Uses the destination path and modified time carried by the stream itself.
            SendFileStream(ftpClient, stream, stream.DestinationPath, stream.ModifiedTime);
        }

        private void SendFileStream(IFtpClient ftpClient, Stream stream, string destinationPath, DateTime modifiedTime)
        {
            // Get remote folder/path from connection manager.
            string remote = Utils.GetAltDirectoryPath(GetRemote().ToString());

            // A remote value ending in '/' or without an extension is treated as a folder. For
            // example, /out with a.csv becomes /out/a.csv, while /out/b.csv is used as the target
            // name as is.
            if (remote.EndsWith(Path.AltDirectorySeparatorChar.ToString()) || !Path.HasExtension(remote))
            {
                // This is a folder path. Append file name.
                remote = Utils.GetAltDirectoryPath(Path.Combine(remote, destinationPath));
            }

            // Make sure we can send the file in folder.
            EnsureRemoteDirectoryExists(ftpClient, remote);

            // Returns the byte count, which decides whether the timestamp is set and is written to
            // the log.
            long num = ftpClient.SendStream(stream, remote, OverwriteExisting);

            // The timestamp is set only when bytes were sent and a real time is known, and any
            // failure doing so is ignored.
            if (num > 0 && modifiedTime != DateTime.MinValue)
            {
                try
                {
                    ftpClient.SetFileTime(remote, modifiedTime);
                }
                catch (Exception)
                {
                }
            }

            th.WriteLog(string.Format(Res.FileTransfer.LogSentFile_2P, remote, num));
        }

        private void ReceiveFileToStream(IFtpClient ftpClient, IFileInfo remoteFile)
        {
            // Logs the file name and size before the stream is opened.
            th.WriteLog(string.Format(Res.FileTransfer.LogReceiveFileAsStream_2P, remoteFile.FullName, remoteFile.Size));

            // The stream is opened here but read later by whoever consumes the output, so the
            // client must still be open at that point.
            var stream = ftpClient.ReceiveStream(remoteFile.FullName);

            FileInfoStream file = new FileInfoStream(stream, remoteFile);

            // Check connection manager use type - default or flat file.
            if (!ValidateFileConfiguration(th.GetConnectionManager(Connection)))
            {
                // For configuration managers that fail ValidateFileConfiguration, Execute leaves
                // the client open and the reader's ReadCompleted event closes it.
                noCloudLeak = true;
                file.ReadCompleted += (c, i) =>
                {
                    ftpClient.Close();
                };
            }

            // Hands the stream to the helper, which exposes it through the local target.
            th.SetupOutputStream(Local, IsLocalVariable, () => file);
        }

        private void ReceiveFileToStreams(IFtpClient ftpClient, IFileInfo[] remoteFiles)
        {
            // Streams collected so far are disposed if any later step fails.
            List<FileInfoStream> streams = new List<FileInfoStream>(remoteFiles.Length);
            // Shared by every ReadCompleted handler; the handler that brings it to zero closes the
            // client.
            int remainingStreams = remoteFiles.Length;

            // Check connection manager use type - default or flat file.
            bool doNotCloseConnection = noCloudLeak = !ValidateFileConfiguration(th.GetConnectionManager(Connection));

            try
            {
                foreach (IFileInfo file in remoteFiles)
                {
                    th.WriteLog(string.Format(Res.FileTransfer.LogReceiveFileAsStream_2P, file.FullName, file.Size));
                    FileInfoStream item = new FileInfoStream(RunWithRetry(() => ftpClient.ReceiveStream(file.FullName)), file);

                    if (doNotCloseConnection)
                    {
                        item.ReadCompleted += (c, i) =>
                        {
                            // Interlocked keeps the count correct if streams complete on different
                            // threads. For example, with three files, the third completion closes
                            // the client.
                            if (Interlocked.Decrement(ref remainingStreams) == 0)
                            {
                                ftpClient.Close();
                            }
                        };
                    }
                    streams.Add(item);
                }
                // The local variable is locked for writing and unlocked in the finally block.
                var resultVar = th.GetVariable(Local, true);
                try
                {
                    resultVar[Local].Value = new EnumerableResult(streams);
                }
                finally
                {
                    resultVar.Unlock();
                }
            }
            catch
            {
                // On any failure, the streams already opened are disposed and noCloudLeak is
                // cleared so Execute's finally block closes the client; the exception is then
                // rethrown.
                foreach (var item in streams)
                {
                    item.Dispose();
                }
                noCloudLeak = false;
                throw;
            }
        }

        private bool HasRemoteDirs(IFtpClient ftpClient)
        {
            // Get remote.
            object remote = GetRemote();

            // A collection remote counts as directory-like, so receive uses the multi-stream path.
            if (remote is IEnumerable && !(remote is string))
            {
                return true;
            }

            if (remote is string remotes)
            {
                // Split paths.
                string[] remoteArr = remotes.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // More than one line also counts as directory-like.
                if (remoteArr.Length != 1)
                    return true;

                string remoteItem = remoteArr[0];

                // Wildcard characters count only when IsRemoteWildcard is set; otherwise the
                // server is asked whether the path is a directory.
                if (IsRemoteWildcard && remoteItem.IndexOfAny(new char[] { '*', '?' }) >= 0)
                    return true;

                return RunWithRetry(() => ftpClient.IsDirectory(remoteItem));
            }

            if (remote is IFileInfo file)
            {
                return file.IsDirectory;
            }

            // Any other remote type is treated as a single file.
            return false;
        }

        private IFileInfo[] GetRemoteFilesList(IFtpClient ftpClient, bool recursive, bool includeDir)
        {
            // Resolves the remote value first, which throws when it is null.
            return GetRemoteFilesList(ftpClient, GetRemote(), recursive, includeDir);
        }

        private IFileInfo[] GetRemoteFilesList(IFtpClient ftpClient, object remote2, bool recursive, bool includeDir)
        {
            IFileInfo[] items = null;
            if (remote2 is string)
            {
                // A string is split into lines, one search spec per line.
                remote2 = remote2.ToString().Split('\n');
            }

            if (remote2 is IEnumerable)
            {
                // Keyed by FullName, so a file matched by several specs appears only once, and the
                // last entry stored for a name wins.
                Hashtable table = new Hashtable();
                // The filter is resolved the same way as in SendFiles.
                string filter = IsFilterVariable && !string.IsNullOrEmpty(Filter) ? th.GetVariable(Filter) : th.GetFleeParameterValue(Filter);

                foreach (object item in (IEnumerable)remote2)
                {
                    if (item is string)
                    {
                        // Each line is listed with the wildcard setting, directory option,
                        // recursion and filter.
                        foreach (IFileInfo retval in GetRemoteFilesList(ftpClient, item.ToString(), IsRemoteWildcard, includeDir, recursive, filter))
                        {
                            table[retval.FullName] = retval;
                        }
                    }
                    else if (item is IFileInfo)
                    {
                        IFileInfo file = (IFileInfo)item;
                        // IFileInfo items are passed through directly; directories are kept only
                        // when includeDir is set.
                        if (!file.IsDirectory | includeDir)
                        {
                            table[file.FullName] = item;
                        }
                    }
                    else
                    {
                        // Collection elements other than strings and IFileInfo stop the listing.
                        throw new Exception(Res.FileTransfer.RemoteInvalid);
                    }
                }
                items = new IFileInfo[table.Count];
                table.Values.CopyTo(items, 0);
                // Results are sorted by FullName with string.CompareTo, because hashtable order is
                // not stable.
                Array.Sort(items, (n, o) => n.FullName.CompareTo(o.FullName));
            }
            else if (remote2 is IFileInfo)
            {
                items = new IFileInfo[1];
                // A single IFileInfo is returned without contacting the server.
                items[0] = (IFileInfo)remote2;
            }
            else
            {
                throw new Exception(Res.FileTransfer.RemoteInvalid);
            }
            return items;
        }

        private IFileInfo[] GetRemoteFilesList(IFtpClient ftpClient, string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter)
        {
            // Listing with recursion and filter support, used for the main remote spec.
            return RunWithRetry(() => ftpClient.GetListing(searchPath, isWildcard, includeDir, recursive, filter));
        }

        private IFileInfo[] GetRemoteFilesList(IFtpClient ftpClient, string searchPath, bool isWildcard, bool includeDir)
        {
            // Listing without recursion or filter, used by the rename path for exact-path checks.
            return RunWithRetry(() => ftpClient.GetListing(searchPath, isWildcard, includeDir));
        }

        private void SetAdditionalOptions(IFtpClient ftpClient)
        {
            // Blank options leave the client settings untouched.
            if (string.IsNullOrWhiteSpace(AdditionalOptions))
            {
                return;
            }
            // Parses AdditionalOptions into a key/value list and applies it to the client before
            // the action.
            var options = Utils.LoadSimpleKeyValueList(AdditionalOptions);
            ftpClient.SetOptions(options);
        }

        private void UnSetAdditionalOptions(IFtpClient ftpClient)
        {
            if (string.IsNullOrWhiteSpace(AdditionalOptions))
            {
                return;
            }
            // Passing null clears the options set before the action.
            ftpClient.SetOptions(null);
        }

        /// <summary>
        /// Checks if the action works with a local file or variable.
        /// </summary>
        private bool CanRemoteUseConfigFileManager()
        {
            // Lists the actions that involve a local side; ValidateConnections and
            // ValidateLocalAndRemote check the local settings only for these.
            return Action == ActionTypes.SendFiles || Action == ActionTypes.ReceiveFiles || Action == ActionTypes.RenameRemoteFile;
        }

        void RunWithRetry(System.Action action)
        {
            // Retry + 1 is the total number of attempts, with RetryPause seconds between them;
            // RetryOnError is passed through unchanged.
            WelreRio.SqlServer.SSIS.Retry.Do(action, TimeSpan.FromSeconds(RetryPause), Retry + 1, RetryOnError);
        }

        T RunWithRetry<T>(Func<T> action)
        {
            // Same as the overload above, but returns the value produced by the successful
            // attempt.
            return WelreRio.SqlServer.SSIS.Retry.Do(action, TimeSpan.FromSeconds(RetryPause), Retry + 1, RetryOnError);
        }

        #endregion
    }
}
