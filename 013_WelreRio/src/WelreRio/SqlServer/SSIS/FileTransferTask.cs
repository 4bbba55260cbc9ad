/*
 * Implements an SSIS control-flow task that runs one remote file operation per execution: upload,
 * download, creating or removing a remote directory, deleting files, renaming, or listing. It
 * works over a connection manager of a supported type. Validate checks the properties, the
 * variables and a subfolder rule. Execute acquires the connection, connects with retry, and runs
 * the chosen action under a lock on the client. It then closes the client, unless streams handed
 * to a variable still need it open. Local and remote targets can be literal paths,
 * connection-manager files, or package variables holding paths, streams or file-info objects.
 * Settings persist as XML attributes, and most remote calls go through RunWithRetry, driven by
 * Retry, RetryPause and RetryOnError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Threading;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The class persists its settings through IDTSComponentPersist. It hands breakpoint, debug and
    /// suspend handling to the shared TaskHelper instance.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsTask(
        DisplayName = "File Transfer Task",
        IconResource = "FileTransfer.Icon.ico",
        TaskContact = "File Transfer Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        TaskType = "DTS100",
        LocalizationType = typeof(FileTransferTask),
        UITypeName = "WelreRio.SqlServer.SSIS.FileTransferTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")
    ]
    [Guid("6349143E-378A-4364-810D-2E765F3F1FBB")]
    public class FileTransferTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        internal static class Consts
        {
            /// <summary>
            /// Connection-manager creation names accepted for the task connection;
            /// ValidateProperties checks Connection against this list.
            /// </summary>
            public static string[] SupportedConnections =
            {
                "FILE",
                "MULTIFILE",
                "FTPWELRERIO",
                "SFTPWELRERIO",
                "FTPSWELRERIO"
            };

            public static string[] RestConfigurationsWithFileManager =
            {
                "FILE",
                "REST",
                "DROPBOX",
                "WEBDAV",
                "SHAREPOINTV3",
                "SHAREPOINTV2",
                "OFFICE365",
                "GOOGLEDRIVE",
                "ONEDRIVE",
                "AMAZONS3",
                "OPENSTACKS3",
                "AZUREBLOB",
                "BOX",
                "OPENSTACKSWIFT",
                "GLACIER",
                "OPENSTACKSWIFTOS",
            };

            /// <summary>
            /// Default pause between retry attempts, in seconds, since RunWithRetry converts it
            /// with TimeSpan.FromSeconds.
            /// </summary>
            public const int DefaultRetryPause = 30;
        }

        /// <summary>
        /// Actions are saved to XML by name and read back with Enum.Parse, so renaming a member
        /// stops saved packages from loading.
        /// </summary>
        public enum ActionTypes
        {
            SendFiles,
            ReceiveFiles,
            CreateRemoteDir,
            RemoveRemoteDir,
            RemoveRemoteFiles,
            RenameRemoteFile,
            GetRemoteFilesList
        }

        /// <summary>
        /// Event codes passed to the helper's error and warning methods; each is raised by the
        /// validation or execution step that uses it.
        /// </summary>
        const int TaskExecutionFatalError = -1073548540;
        const int TaskConnectionMissing = -1073548526;
        const int TaskExecutionContinueOnFailure = -2147350248;
        const int RemoteRequired = -1073573522;
        const int SourceNotFound = -1073573501;

        Connections taskConnections;
        TaskHelper helper;
        /// <summary>
        /// Passed by reference to FireProgress, which can set it again; Validate and Execute reset
        /// it to true so one progress event fires per run.
        /// </summary>
        bool needsAnotherTimeUpdate = true;
        /// <summary>
        /// Exposed through ExecutionValue: 1 after a successful action, otherwise left at 0 by
        /// Execute.
        /// </summary>
        int executionValue;

        /// <summary>
        /// Holds the connection ID, not its name; the Connection property converts in both
        /// directions using taskConnections.
        /// </summary>
        string connection = string.Empty;
        bool stopOnFailure = true;
        ActionTypes action;
        bool isLocalVariable;
        /// <summary>
        /// Holds a variable name, a rename source, or a connection ID, depending on IsLocalVariable
        /// and Action (see the Local property).
        /// </summary>
        string local = string.Empty;
        bool isRemoteVariable;
        string remote = string.Empty;
        bool overwriteExisting;
        string result = string.Empty;
        bool extendedRemoteFileInfo = true;
        bool isRemoteWildcard = true;
        bool includeSubfolders = false;
        bool isFilterVariable = false;
        string filter = string.Empty;
        /// <summary>
        /// Defaults to "/"; Execute pushes it to FTPS connections only when it has been changed
        /// from that value.
        /// </summary>
        string remotePathSeparator = string.Empty + Path.AltDirectorySeparatorChar;
        bool noFilesFail = true;
        string additionalOptions = string.Empty;
        string retryOnError = string.Empty;
        int retryPause = Consts.DefaultRetryPause;
        /// <summary>
        /// Number of extra attempts; RunWithRetry passes Retry + 1 as the total, so 0 means one
        /// attempt.
        /// </summary>
        int retry;
        /// <summary>
        /// Set when received streams are handed to a variable and the client must stay open until
        /// they are read; Execute's finally then skips Close.
        /// </summary>
        bool delayedClose;

        public FileTransferTask()
        {
            // The helper is created here because the XML load, debug and suspend members use it
            // before InitializeTask runs.
            helper = new TaskHelper(Res.FileTransfer.Task);
        }

        public override void InitializeTask(Connections connections,
            VariableDispenser variableDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
        {
            // Stored before anything else so the Connection and Local properties can map names to
            // IDs during load and at design time.
            taskConnections = connections;

            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            helper.TrackInitialize();

            // Define log entries.
            logEntryInfos.Add(Res.FileTransfer.Task, Res.FileTransfer.LogEntryDesc, DTSLogEntryFrequency.Occasional);
        }

        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            DTSExecResult result = base.Validate(connections, variableDispenser, events, log);
            needsAnotherTimeUpdate = true;

            try
            {
                helper.Init(connections, variableDispenser, events, log, false);

                // Short-circuit order: variables are checked only if the properties pass, and the
                // special conditions only if both earlier checks pass.
                if (!ValidateProperties() || !ValidateVariables() || !ValidateSpecialConditions())
                {
                    result = DTSExecResult.Failure;
                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception during validation is reported as a single fatal error,
                // and validation fails instead of throwing.
                helper.FireErrorWithArgs(TaskExecutionFatalError, ex.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                // Release runs on every path, so each Init is paired with a Release even when
                // validation throws.
                helper.Release();
            }

            return result;
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            DTSExecResult success = base.Execute(connections, variableDispenser, events, log, transaction);
            needsAnotherTimeUpdate = true;
            delayedClose = false;

            IFtpClient ftpClient = null;
            try
            {
                helper.Init(connections, variableDispenser, events, log, true);

                // Get connection
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = connections[Connection];

                // Connection managers that do not produce a BaseConnection are rejected with the
                // missing-connection error instead of a cast exception.
                BaseConnection conn = cm.AcquireConnection(null) as BaseConnection;
                if (conn == null)
                {
                    helper.FireErrorWithArgs(TaskConnectionMissing, Connection);
                    return DTSExecResult.Failure;
                }

                helper.WriteLog(Res.FileTransfer.AttemptingToConnectToServer);

                try
                {
                    // Connecting is retried like the other remote steps. If the retry wrapper
                    // surfaces a wrapped exception, the inner exception is rethrown with its
                    // original stack, so the fatal-error message below shows the real cause.
                    ftpClient = RunWithRetry(() => (IFtpClient)conn.Connect());
                }
                catch (Exception ex)
                {
                    if (ex.InnerException != null)
                        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }

                // Only applies when the deprecated separator was set to something other than "/"
                // and the connection supports FTPS path settings.
                if (remotePathSeparator != Path.AltDirectorySeparatorChar.ToString()
                    && conn is IFtpsClientConnection conn_ftps)
                {
                    conn_ftps.PathSeparator = remotePathSeparator;
                }

                executionValue = 0;

                // Execute action
                helper.WriteLog(string.Format(Res.FileTransfer.ExecutingAction_1P, Action.ToString()));
                {
                    // Progress is reported as a single step, so (1 * 100) / 1 gives 100 percent
                    // complete.
                    int i = 1;

                    if (ExecuteAction(ftpClient))
                    {
                        ++executionValue; //we say, we have transferred files - by default, even if we transferred 0!
                    }
                    else
                    {
                        // When StopOnFailure is false, a failed action only raises a warning, and
                        // the task still ends with Success.
                        if (StopOnFailure)
                            return DTSExecResult.Failure;
                        helper.ErrorSupport.FireWarningWithArgs(TaskExecutionContinueOnFailure, Action.ToString());
                    }

                    if (events != null)
                    {
                        if (needsAnotherTimeUpdate)
                        {
                            needsAnotherTimeUpdate = false;
                            events.FireProgress(Res.FileTransfer.ActionComplete, (i * 100) / 1, 0, 1, null, ref needsAnotherTimeUpdate);
                        }

                        // Cancellation is checked only after the action has finished; it does not
                        // interrupt a transfer in progress.
                        if (events.FireQueryCancel())
                            return DTSExecResult.Canceled;
                    }
                }

                success = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                success = DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                helper.FireErrorWithArgs(TaskExecutionFatalError, ex.Message);
                success = DTSExecResult.Failure;
            }
            finally
            {
                // When delayedClose is set, a ReadCompleted handler on the handed-out streams
                // closes the client later instead.
                if (ftpClient != null && !delayedClose)
                    ftpClient.Close();
                helper.Release();
            }

            return success;
        }

        public override object ExecutionValue => executionValue;

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Attributes are read back through the public setters, so Connection and Local names
            // are converted to IDs here.
            helper.LoadFromXml(rootElement, "FileTransferTask");

            // Both "connection" and "Connection" attribute spellings are accepted; SaveToXML
            // writes only the capitalised form.
            if (rootElement.HasAttribute("connection", ""))
                Connection = rootElement.GetAttribute("connection", "");
            else
                Connection = rootElement.GetAttribute("Connection", "");

            // StopOnFailure, Action, IsLocalVariable, IsRemoteVariable and OverwriteExisting have
            // no fallback. An absent attribute yields an empty string, which Convert.ToBoolean and
            // Enum.Parse reject.
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", ""));
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", ""));
            IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute("IsLocalVariable", ""));
            Local = rootElement.GetAttribute("Local", "");
            IsRemoteVariable = Convert.ToBoolean(rootElement.GetAttribute("IsRemoteVariable", ""));
            Remote = rootElement.GetAttribute("Remote", "");
            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", ""));
            if (rootElement.HasAttribute("Result", ""))
                Result = rootElement.GetAttribute("Result", "");
            // A missing attribute means false, not the field's default of true.
            if (rootElement.HasAttribute("ExtendedRemoteFileInfo", ""))
                ExtendedRemoteFileInfo = Convert.ToBoolean(rootElement.GetAttribute("ExtendedRemoteFileInfo", ""));
            else
                ExtendedRemoteFileInfo = false;
            if (rootElement.HasAttribute("IsRemoteWildcard", ""))
                IsRemoteWildcard = Convert.ToBoolean(rootElement.GetAttribute("IsRemoteWildcard", ""));
            // NoFilesFail falls back to the older NoRemoteFilesFail attribute, and to false when
            // neither is present.
            if (rootElement.HasAttribute("NoFilesFail", ""))
                NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute("NoFilesFail", ""));
            else if (rootElement.HasAttribute("NoRemoteFilesFail", ""))
                NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute("NoRemoteFilesFail", ""));
            else
                NoFilesFail = false;
            if (rootElement.HasAttribute("IncludeSubfolders", ""))
                IncludeSubfolders = Convert.ToBoolean(rootElement.GetAttribute("IncludeSubfolders", ""));
            if (rootElement.HasAttribute("IsFilterVariable", ""))
                IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute("IsFilterVariable", ""));
            if (rootElement.HasAttribute("Filter", ""))
                Filter = rootElement.GetAttribute("Filter", "");
            // Assigned to the field directly, bypassing the obsolete property setter.
            if (rootElement.HasAttribute("RemotePathSeparator", ""))
                remotePathSeparator = rootElement.GetAttribute("RemotePathSeparator", "");
            if (rootElement.HasAttribute("AdditionalOptions", ""))
                AdditionalOptions = rootElement.GetAttribute("AdditionalOptions", "");
            if (rootElement.HasAttribute("RetryErrors", ""))
                RetryOnError = rootElement.GetAttribute("RetryErrors", "");
            // A missing RetryPause restores the 30-second default; a missing Retry leaves the
            // current value.
            if (rootElement.HasAttribute("RetryPause"))
                RetryPause = Convert.ToInt32(rootElement.GetAttribute("RetryPause", ""));
            else
                RetryPause = Consts.DefaultRetryPause;
            if (rootElement.HasAttribute("Retry"))
                Retry = Convert.ToInt32(rootElement.GetAttribute("Retry", ""));
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = helper.CreateRootElement(doc, "FileTransferTask");
            // The raw connection and local fields are written, so the XML stores connection IDs
            // rather than display names.
            rootElement.SetAttribute("Connection", null, connection);
            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("Action", null, Action.ToString());
            rootElement.SetAttribute("IsLocalVariable", null, IsLocalVariable.ToString());
            rootElement.SetAttribute("Local", null, local);
            rootElement.SetAttribute("IsRemoteVariable", null, IsRemoteVariable.ToString());
            rootElement.SetAttribute("Remote", null, Remote);
            rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
            rootElement.SetAttribute("Result", null, Result);
            rootElement.SetAttribute("ExtendedRemoteFileInfo", null, ExtendedRemoteFileInfo.ToString());
            rootElement.SetAttribute("IsRemoteWildcard", null, IsRemoteWildcard.ToString());
            rootElement.SetAttribute("NoFilesFail", null, NoFilesFail.ToString());
            rootElement.SetAttribute("IncludeSubfolders", null, IncludeSubfolders.ToString());
            rootElement.SetAttribute("IsFilterVariable", null, IsFilterVariable.ToString());
            rootElement.SetAttribute("Filter", null, Filter);
            rootElement.SetAttribute("AdditionalOptions", null, AdditionalOptions);
            rootElement.SetAttribute("RetryErrors", null, RetryOnError);
            rootElement.SetAttribute("RetryPause", null, RetryPause.ToString());
            rootElement.SetAttribute("Retry", null, Retry.ToString());
        }

        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            helper.BreakpointManager = manager;
        }

        /// <summary>
        /// Debug mode and suspend state live in the helper, which also holds the breakpoint manager
        /// handed in above.
        /// </summary>
        public bool DebugMode
        {
            get => helper.DebugMode;
            set => helper.DebugMode = value;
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
            get => helper.SuspendRequired;
            set => helper.SuspendRequired = value;
        }

        #region Properties

        [Browsable(false)]
        public static string TaskDisplayName { get => Res.FileTransfer.Task; }

        [Browsable(false)]
        public static string TaskDescription { get => Res.FileTransfer.TaskDescription; }

        /// <summary>
        /// The getter resolves the stored ID to the current connection name, so renaming the
        /// connection manager does not break the task.
        /// </summary>
        public string Connection
        {
            get => GetConnectionName(taskConnections, connection);
            set => connection = GetConnectionID(taskConnections, value);
        }

        public bool StopOnFailure { get => stopOnFailure; set => stopOnFailure = value; }

        public ActionTypes Action { get => action; set => action = value; }

        public bool IsLocalVariable { get => isLocalVariable; set => isLocalVariable = value; }

        /// <summary>
        /// Only a non-variable local target that is not a rename source is a connection manager;
        /// for variables and RenameRemoteFile the text is stored as given.
        /// </summary>
        public string Local { get => (IsLocalVariable || Action == ActionTypes.RenameRemoteFile) ? local : GetConnectionName(taskConnections, local); set => local = (IsLocalVariable || Action == ActionTypes.RenameRemoteFile) ? value : GetConnectionID(taskConnections, value); }

        public bool IsRemoteVariable { get => isRemoteVariable; set => isRemoteVariable = value; }

        public string Remote
        {
            get => remote;
            set => remote = value;
        }

        public bool OverwriteExisting { get => overwriteExisting; set => overwriteExisting = value; }

        public string Result { get => result; set => result = value; }

        public bool ExtendedRemoteFileInfo { get => extendedRemoteFileInfo; set => extendedRemoteFileInfo = value; }

        public bool IsRemoteWildcard { get => isRemoteWildcard; set => isRemoteWildcard = value; }

        /// <summary>
        /// Alias kept for older callers; reads and writes NoFilesFail.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Deprecated. Use NoFilesFail property instead.")]
        public bool NoRemoteFilesFail { get => NoFilesFail; set => NoFilesFail = value; }

        public bool IncludeSubfolders { get => includeSubfolders; set => includeSubfolders = value; }

        public bool IsFilterVariable { get => isFilterVariable; set => isFilterVariable = value; }

        public string Filter { get => filter; set => filter = value; }

        [Obsolete("Deprecated. Set connection manager property instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string RemotePathSeparator { get => remotePathSeparator; set => remotePathSeparator = value; }

        public bool NoFilesFail { get => noFilesFail; set => noFilesFail = value; }

        public string AdditionalOptions { get => additionalOptions; set => additionalOptions = value; }

        public string RetryOnError { get => retryOnError; set => retryOnError = value; }

        public int RetryPause { get => retryPause; set => retryPause = value; }

        public int Retry { get => retry; set => retry = value; }
        #endregion

        #region Validation

        /// <summary>
        /// Validates properties.
        /// </summary>
        /// <returns>Validation result.</returns>
        bool ValidateProperties()
        {
            bool success = true;

            if (RequireLocal() && !IsLocalVariable)
            {
                if (Action == ActionTypes.SendFiles)
                    success = helper.ValidateConnection(Local, new[] { "FILE", "MULTIFILE" });
                else if (Action == ActionTypes.ReceiveFiles)
                    success = helper.ValidateFileUsageType(Local, DTSFileConnectionUsageType.CreateFile);
            }

            if (success)
                success = helper.ValidateConnection(Connection, Consts.SupportedConnections);

            if (success && !IsRemoteVariable)
                success = ValidateRemote(Remote);

            return success;
        }

        static bool ValidateMultiserverSettings(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
        {
            // True for any connection type other than FILE and MULTIFILE, or when
            // UseCentralConnectionManager is set. When false, received streams keep the client
            // open until they are read.
            return cm.CreationName != "FILE" && cm.CreationName != "MULTIFILE"
                   || Convert.ToBoolean(cm.Properties["UseCentralConnectionManager"].GetValue(cm));
        }

        /// <summary>
        /// Validates varaibles.
        /// </summary>
        /// <returns>Validation result.</returns>
        bool ValidateVariables()
        {
            bool success = true;

            if (RequireLocal() && IsLocalVariable)
            {
                object name = helper.GetVariable(Local, TypeCode.String, TypeCode.Object);
                if (name.GetType() == typeof(string))
                    success = !string.IsNullOrEmpty(name.ToString());
                if (!success)
                    helper.FireError(Res.FileTransfer.LocalInvalid);
            }

            if (success && IsRemoteVariable)
            {
                object name = helper.GetVariable(Remote, TypeCode.String, TypeCode.Object);
                if (name is string varRemote)
                    success = ValidateRemote(varRemote);
                else if (name == null)
                    helper.FireError(Res.FileTransfer.RemoteInvalid);
            }

            if (success && RequireResult())
                success = helper.GetVariable(Result, TypeCode.String, TypeCode.Object) != null;

            return success;
        }

        /// <summary>
        /// Validates remote entity.
        /// </summary>
        /// <param name="remote">Remote entity.</param>
        /// <returns>Validation result.</returns>
        bool ValidateRemote(string remote)
        {
            bool success = false;
            ActionTypes action = Action;

            if (string.IsNullOrEmpty(remote)
                && (action == ActionTypes.CreateRemoteDir
                    || action == ActionTypes.RemoveRemoteDir
                    || action == ActionTypes.RemoveRemoteFiles
                    || action == ActionTypes.RenameRemoteFile)
            ) {
                helper.FireError(RemoteRequired);
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// When sending with IncludeSubfolders, no line of the local spec may name an existing
        /// single file. For example, an existing "C:\data\a.csv" fails, while "C:\data\*.csv"
        /// passes.
        /// </summary>
        bool ValidateSpecialConditions()
        {
            bool success = true;

            if (Action == ActionTypes.SendFiles)
            {
                if (IncludeSubfolders)
                {
                    var name = IsLocalVariable ? helper.GetVariable(Local) : helper.GetConnectionFile(Local);
                    foreach (var path in name.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Takes the text up to and including the last slash or backslash and
                        // resolves it to a full path, then recombines it with the file name to
                        // test for an exact file.
                        string directory = Path.GetFullPath(path.Substring(0, 1 + path.LastIndexOfAny(@"\/".ToCharArray())));
                        string file = Path.GetFileName(path);

                        string targetFile = Path.Combine(directory, file);

                        if (File.Exists(targetFile))
                        {
                            success = false;
                            helper.FireError(string.Format(Res.FileTransfer.SingleFileIsNotAllowed_1P, targetFile));
                            break;
                        }
                    }
                }
            }

            return success;
        }

        #endregion

        /// <summary>
        /// Executes file transfer.
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        /// <returns><c>True</c> if succcessful, <c>false</c> - otherwise.</returns>
        bool ExecuteAction(IFtpClient ftpClient)
        {
            bool success = true;

            try
            {
                // The lock keeps the option changes and the action together if the same client
                // object is used elsewhere at the same time.
                lock (ftpClient)
                {
                    // Options from AdditionalOptions are applied just for this action and cleared
                    // afterwards with SetOptions(null).
                    SetAdditionalOptions(ftpClient);

                    switch (Action)
                    {
                        case ActionTypes.SendFiles:
                            SendFiles(ftpClient);
                            break;
                        case ActionTypes.ReceiveFiles:
                            ReceiveFiles(ftpClient);
                            break;
                        case ActionTypes.CreateRemoteDir:
                            CreateDir(ftpClient);
                            break;
                        case ActionTypes.RemoveRemoteDir:
                            RemoveRemoteDir(ftpClient);
                            break;
                        case ActionTypes.RemoveRemoteFiles:
                            RemoveRemoteFiles(ftpClient);
                            break;
                        case ActionTypes.RenameRemoteFile:
                            RenameFile(ftpClient);
                            break;
                        case ActionTypes.GetRemoteFilesList:
                            GetFileList(ftpClient);
                            break;
                        default:
                            throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                    }

                    ResetAdditionalOptions(ftpClient);
                }
                
                helper.WriteLog(string.Format(Res.FileTransfer.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                success = false;
            }
            catch (Exception ex)
            {
                success = false;
                helper.FireErrorWithArgs(TaskExecutionFatalError, Utils.GetExceptionMessage(ex));
            }

            return success;
        }

        #region Actions

        /// <summary>
        /// Sends file(s).
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        void SendFiles(IFtpClient ftpClient)
        {
            if (IsLocalVariable)
            {
                object value = helper.GetVariable(Local, false)[Local].Value;
                if (value is IEnumerable && value.GetType() != typeof(string) && value.GetType() != typeof(byte[]))
                {
                    IEnumerable enumerable = (IEnumerable)value;
                    // Each element is cast to FileInfoStream, so a collection of any other element
                    // type fails here with an invalid cast.
                    foreach (FileInfoStream fis in enumerable)
                    {
                        RunWithRetry(() => { SendFileStream(ftpClient, fis); });
                    }

                    return;
                }
            }

            Stream input = helper.LoadStream(Local, IsLocalVariable);
            if (input != null)
            {
                try
                {
                    var fileInfoStream = FileInfoStream.PrepareToSendAsFile(input);
                    // The input stream is closed in the finally block even if every retry fails.
                    RunWithRetry(() => { SendFileStream(ftpClient, fileInfoStream); });
                }
                finally
                {
                    input.Close();
                }
            }
            else
            {
                string localFile = IsLocalVariable ? helper.GetVariable(Local) : helper.GetConnectionFile(Local);

                if (string.IsNullOrEmpty(localFile))
                    throw new Exception(Res.FileTransfer.LocalInvalid);

                var remote = GetRemote().ToString();
                helper.WriteLog(string.Format(Res.FileTransfer.LogSetRemoteFolder_1P, remote));
                // The filter comes from a variable only when IsFilterVariable is set and a name is
                // given; otherwise the Filter text goes through helper.GetFleeParameterValue.
                string filter = IsFilterVariable && !string.IsNullOrEmpty(Filter) ? helper.GetVariable(Filter) : helper.GetFleeParameterValue(Filter);
                // The whole spec is checked for matches first. With no matches, the task either
                // fails with a message naming the spec, subfolder flag and filter, or quietly
                // sends nothing, depending on NoFilesFail.
                if (Utils.GetFilesForSpec(localFile, IncludeSubfolders, filter).Length == 0)
                {
                    if (NoFilesFail)
                    {
                        if (string.IsNullOrEmpty(filter))
                            helper.FireError(Res.FileTransfer.LocalNotFound_2P, localFile, IncludeSubfolders);
                        else
                            helper.FireError(Res.FileTransfer.LocalNotFoundFilter_3P, localFile, IncludeSubfolders, filter);
                        throw new ApplicationException();
                    }

                    return;
                }

                foreach (var p in localFile.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] localFiles = Utils.GetFilesForSpec(p, IncludeSubfolders, filter);

                    // With subfolders, folderLength marks where the relative part of each match
                    // starts. The base is the line itself when it is a directory, otherwise the
                    // part up to its last separator.
                    int folderLength = 0;
                    if (IncludeSubfolders)
                    {
                        string folder = p;
                        if (!Directory.Exists(folder))
                        {
                            folder = Path.GetFullPath(p.Substring(0, 1 + p.LastIndexOfAny(@"\/".ToCharArray())));
                        }

                        folderLength = folder.Length;
                    }

                    foreach (var localFile1 in localFiles)
                    {
                        string remoteFull = string.Empty;

                        // remoteFull is assigned inside the retried lambda so the SetFileTime call
                        // below can use the final remote path.
                        long transferredBytes = RunWithRetry(() =>
                        {
                            if (IncludeSubfolders)
                            {
                                // Example: spec "C:\data\*.csv" gives folder "C:\data\" (length
                                // 8). The match "C:\data\sub\a.csv" becomes "sub/a.csv", so remote
                                // "/in" yields "/in/sub/a.csv". TrimStart handles a directory spec
                                // without a trailing separator.
                                var subPath = Utils.GetAltDirectoryPath(localFile1.Substring(folderLength)).TrimStart(Path.AltDirectorySeparatorChar);
                                remoteFull = Utils.GetAltDirectoryPath(Path.Combine(remote, subPath));
                                CreateDirIfNotExist(ftpClient, remoteFull);
                            }
                            else
                            {
                                string file = Path.GetFileName(localFile1);
                                remoteFull = Utils.GetAltDirectoryPath(Path.Combine(remote, file));
                            }

                            return ftpClient.SendFile(localFile1, remoteFull, OverwriteExisting);
                        });

                        // Copying the local modification time is best effort; servers that reject
                        // it do not fail the transfer.
                        try
                        {
                            var mTime = File.GetLastWriteTime(localFile1).ToUniversalTime();
                            ftpClient.SetFileTime(remoteFull, mTime);
                        }
                        catch (Exception)
                        {
                        }

                        helper.WriteLog(string.Format(Res.FileTransfer.LogSentFile_2P, localFile1, transferredBytes));
                    }
                }
            }
        }

        /// <summary>
        /// Receives file(s).
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        void ReceiveFiles(IFtpClient ftpClient)
        {
            var remoteFiles = GetRemoteFiles(ftpClient, IncludeSubfolders, false);
            if (remoteFiles.Length == 0)
            {
                if (NoFilesFail)
                {
                    // Multi-line remote specs are shown one per line in the error; non-string
                    // remotes fall back to the generic not-found error.
                    if ((IsRemoteVariable ? helper.GetVariable(Remote, TypeCode.String, TypeCode.Object) : Remote) is string varRemote)
                    {
                        string filter = IsFilterVariable ? helper.GetVariable(Filter) : Filter;
                        if (string.IsNullOrEmpty(filter))
                            helper.FireError(Res.FileTransfer.RemoteNotFound_1P, string.Join(Environment.NewLine, varRemote.Split('\n')));
                        else
                            helper.FireError(Res.FileTransfer.RemoteNotFoundFilter_2P, string.Join(Environment.NewLine, varRemote.Split('\n')), filter);
                    }
                    else
                        helper.FireErrorWithArgs(SourceNotFound, Remote);

                    throw new ApplicationException();
                }

                return;
            }

            // An Object-typed local variable receives streams instead of files. It gets one stream
            // when a single file was requested by name, and an enumerable of streams otherwise.
            if (IsLocalVariable && helper.GetVariableType(Local) == TypeCode.Object)
            {
                if (remoteFiles.Length == 1 && !remoteFiles[0].IsDirectory && !IsRemoteDirectory(ftpClient))
                {
                    RunWithRetry(() => { ReceiveFileStream(ftpClient, remoteFiles[0]); });
                }
                else
                {
                    ReceiveFilesAsStreams(ftpClient, remoteFiles);
                }

                return;
            }

            // Only a string remote contributes its lines, with backslashes turned into forward
            // slashes, to help Utils.GetLocalFile map each remote path to a local one.
            var remoteItems = GetRemote() is string ? GetRemote().ToString().Replace(Path.DirectorySeparatorChar.ToString(), Path.AltDirectorySeparatorChar.ToString()).Split('\n') : new string[] { };
            var localEntity = IsLocalVariable ? helper.GetVariable(Local) : helper.GetConnectionFile(Local);

            long totalTransferred = 0;
            foreach (var remote in remoteFiles)
            {
                var localFile = Utils.GetLocalFile(remoteItems, remote.FullName, localEntity);

                // An existing local file is passed with overwrite false unless OverwriteExisting
                // is set; a missing file is always created.
                bool isOverwrite = OverwriteExisting || !File.Exists(localFile);
                long transferredBytes = RunWithRetry(() => ftpClient.ReceiveFile(remote.FullName, localFile, isOverwrite));

                totalTransferred += transferredBytes;

                // The remote modification time is copied only when the file was written in
                // overwrite mode.
                if (isOverwrite)
                    File.SetLastWriteTime(localFile, remote.ModifiedTime);

                helper.WriteLog(string.Format(Res.FileTransfer.LogReceivedFile_2P, remote.FullName, transferredBytes));
            }

            // Logs the file count and the total bytes summed from each transfer.
            helper.WriteLog(string.Format(Res.FileTransfer.LogReceivedSummary_2P, remoteFiles.Length, totalTransferred));
        }

        /// <summary>
        /// Creates/checks specific path.
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        void CreateDir(IFtpClient ftpClient)
        {
            var remote = GetRemote().ToString();
            RunWithRetry(() => { ftpClient.CreateDirectory(remote); });
        }

        /// <summary>
        /// Ensures the parent folder of a remote file path exists. For example, "/in/sub/a.csv"
        /// leads to a check on "/in/sub/", and the folder is created only if the server does not
        /// report it as a directory. Empty paths and paths without a parent are ignored.
        /// </summary>
        void CreateDirIfNotExist(IFtpClient ftpClient, string remoteFull)
        {
            if (string.IsNullOrEmpty(remoteFull))
                return;

            var directory = Utils.GetAltDirectoryPath(Path.GetDirectoryName(remoteFull));

            if (string.IsNullOrEmpty(directory))
                return;

            if (!directory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                directory += Path.AltDirectorySeparatorChar;

            if (!ftpClient.IsDirectory(directory))
                ftpClient.CreateDirectory(directory);
        }

        /// <summary>
        /// Removes remote path(s).
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        void RemoveRemoteDir(IFtpClient ftpClient)
        {
            var remote = GetRemote().ToString();
            RunWithRetry(() => { ftpClient.DeleteDirectory(remote); });
        }

        /// <summary>
        /// Removes remote file(s).
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        void RemoveRemoteFiles(IFtpClient ftpClient)
        {
            var remoteFiles = GetRemoteFiles(ftpClient, IncludeSubfolders, false);
            if (remoteFiles.Length == 0 && NoFilesFail)
            {
                helper.FireErrorWithArgs(SourceNotFound, Remote);
                throw new ApplicationException();
            }

            foreach (var remoteFile in remoteFiles)
            {
                RunWithRetry(() => { ftpClient.DeleteFile(remoteFile.FullName); });

                helper.WriteLog(string.Format(Res.FileTransfer.LogDeletedFile_1P, remoteFile.FullName));
            }
        }

        /// <summary>
        /// Renames file.
        /// </summary>
        /// <remarks>
        /// If the remote entity is a folder, and there are many sub levels, flatten the recursion, and start renaming the inner levels first. 
        /// That way we make sure that files are moved before the source folder is attempted to be deleted.
        /// </remarks>
        /// <param name="ftpClient">Client.</param>
        void RenameFile(IFtpClient ftpClient)
        {
            // The old name may be a string or an IFileInfo from a variable; GetRemoteString later
            // turns either into a path.
            object oldFile = IsLocalVariable ? helper.GetVariable(Local, TypeCode.String, TypeCode.Object) : Local;
            if (oldFile == null)
                throw new Exception(Res.FileTransfer.OldNameInvalid);

            string newFile = IsRemoteVariable ? helper.GetVariable(Remote) : Remote;
            if (string.IsNullOrEmpty(newFile))
                throw new Exception(Res.FileTransfer.NewNameInvalid);

            // A target that is not an existing directory is treated as the new name of a single
            // entry.
            if (!ftpClient.IsDirectory(newFile))
            {
                RunWithRetry(() => { RenameFile(ftpClient, GetRemoteString(oldFile), newFile); });
            }
            else
            {
                // When the target is a directory, every file under the old spec is listed
                // recursively and moved into it, keeping its relative subfolder path.
                var remoteFiles = GetRemoteFiles(ftpClient, oldFile, true, false);
                if (remoteFiles.Length == 0 && NoFilesFail)
                {
                    helper.FireErrorWithArgs(SourceNotFound, oldFile);
                    throw new ApplicationException();
                }

                string oldPath = GetRemoteString(oldFile);

                string foldersLevel = oldPath;
                var separatorPos = oldPath.LastIndexOf(Path.AltDirectorySeparatorChar.ToString());
                if (separatorPos >= 0)
                {
                    foldersLevel = oldPath.Substring(0, separatorPos + 1);
                }

                // The top source folder is always a deletion candidate, even when no file lies in
                // a subfolder.
                var foldersToDelete = new List<string>() { foldersLevel };
                var foldersToCreate = new List<string>();
                foreach (var remoteFile in remoteFiles)
                {
                    var localPath = remoteFile.FullName.Substring(foldersLevel.Length);
                    separatorPos = localPath.LastIndexOf(Path.AltDirectorySeparatorChar.ToString());
                    if (separatorPos >= 0)
                    {
                        string subFolders = localPath.Substring(0, separatorPos + 1);
                        string folderToDelete = Utils.GetAltDirectoryPath(Path.Combine(foldersLevel, subFolders));
                        if (!foldersToDelete.Contains(folderToDelete))
                            foldersToDelete.Add(folderToDelete);
                        string folderToCreate = Utils.GetAltDirectoryPath(Path.Combine(newFile, subFolders));
                        if (!foldersToCreate.Contains(folderToCreate))
                            foldersToCreate.Add(folderToCreate);
                    }
                }

                foldersToDelete.Sort(delegate (string s, string b) { return (b.CompareTo(s)); }); // descending order to flatten recursion to delete inner folders first
                // Ascending order creates parent folders before their children.
                foldersToCreate.Sort();

                foreach (string folderToCreate in foldersToCreate)
                {
                    if (!ftpClient.IsDirectory(folderToCreate))
                    {
                        ftpClient.CreateDirectory(folderToCreate);
                    }
                }

                foreach (var remoteFile in remoteFiles)
                {
                    var localPath = remoteFile.FullName.Substring(foldersLevel.Length);

                    var newFullName = Utils.GetAltDirectoryPath(Path.Combine(newFile, localPath));

                    RunWithRetry(() =>
                    {
                        RenameFile(ftpClient, remoteFile.FullName, newFullName);
                    });

                }

                // Only folders whose listing is empty are deleted, and deletion errors are
                // ignored, so leftover content keeps a folder in place.
                foreach (string folderToDelete in foldersToDelete)
                {
                    if (GetRemoteFiles(ftpClient, folderToDelete, false, false).Length == 0)
                    {
                        try
                        {
                            ftpClient.DeleteDirectory(folderToDelete);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a string path or an IFileInfo (using its FullName); any other type throws the
        /// old-name-invalid error.
        /// </summary>
        static string GetRemoteString(object old)
        {
            string oldPath;
            if (old is string)
                oldPath = (string)old;
            else if (old is IFileInfo)
                oldPath = ((IFileInfo)old).FullName;
            else
                throw new Exception(Res.FileTransfer.OldNameInvalid);
            return oldPath;
        }

        /// <summary>
        /// With OverwriteExisting, the target is deleted first, ignoring errors. The rename then
        /// throws if the target still lists any entry, and a failed listing counts as not existing.
        /// </summary>
        void RenameFile(IFtpClient ftpClient, string oldFile, string newFile)
        {
            if (OverwriteExisting)
            {
                try
                {
                    ftpClient.DeleteFile(newFile);
                }
                catch
                {
                }
            }

            bool newNameExists = false;
            try
            {
                newNameExists = GetRemoteFiles(ftpClient, newFile, false, false).Length != 0;
            }
            catch
            {
            }

            if (newNameExists)
                throw new Exception(string.Format(Res.FileTransfer.FileExists_1P, newFile));

            ftpClient.RenameFile(oldFile, newFile);
        }

        /// <summary>
        /// Stores the list of remote files in the result variable.
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        void GetFileList(IFtpClient ftpClient)
        {
            if (string.IsNullOrEmpty(Result))
                throw new Exception(Res.FileTransfer.ResultInvalid);

            var remoteFiles = GetRemoteFiles(ftpClient, IncludeSubfolders, true);

            var var = helper.GetVariable(Result, true);
            try
            {
                // Extended mode stores the IFileInfo objects themselves; otherwise the variable
                // gets their full names joined with "\n".
                if (ExtendedRemoteFileInfo)
                {
                    var[Result].Value = new EnumerableResult(remoteFiles);
                }
                else
                {
                    var[Result].Value = string.Join("\n", Array.ConvertAll(remoteFiles, d => d.FullName));
                }
            }
            finally
            {
                var.Unlock();
            }
        }

        #endregion

        /// <summary>
        /// Rename needs the local setting as well, because it holds the old name.
        /// </summary>
        bool RequireLocal()
        {
            return Action == ActionTypes.SendFiles || Action == ActionTypes.ReceiveFiles || Action == ActionTypes.RenameRemoteFile;
        }

        bool RequireResult()
        {
            return Action == ActionTypes.GetRemoteFilesList;
        }

        /// <summary>
        /// Gets remote property.
        /// </summary>
        /// <returns>Remote property.</returns>
        object GetRemote()
        {
            object remoteEntity = IsRemoteVariable ? helper.GetVariable(Remote, TypeCode.String, TypeCode.Object) : Remote;

            if (remoteEntity == null)
                throw new Exception(Res.FileTransfer.RemoteInvalid);
            return remoteEntity;
        }

        /// <summary>
        /// Sends specified file stream.
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        /// <param name="fis">File stream.</param>
        void SendFileStream(IFtpClient ftpClient, FileInfoStream fis)
        {
            SendFileStream(ftpClient, fis, fis.DestinationPath, fis.ModifiedTime);
        }

        /// <summary>
        /// Sends specified file stream.
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        /// <param name="stream">Stream.</param>
        /// <param name="destinationPath">Destination path.</param>
        /// <param name="modifiedTime">Modification time.</param>
        void SendFileStream(IFtpClient ftpClient, Stream stream, string destinationPath, DateTime modifiedTime)
        {
            string remoteFile = Utils.GetAltDirectoryPath(GetRemote().ToString());

            if (remoteFile.EndsWith(Path.AltDirectorySeparatorChar.ToString()) || !Path.HasExtension(remoteFile))
            {
                remoteFile = Utils.GetAltDirectoryPath(Path.Combine(remoteFile, destinationPath));
            }

            CreateDirIfNotExist(ftpClient, remoteFile);

            long transferSize = ftpClient.SendStream(stream, remoteFile, OverwriteExisting);

            try
            {
                // The timestamp is set only when bytes were sent and a real time is known;
                // failures are ignored.
                if (transferSize > 0 && modifiedTime != DateTime.MinValue)
                {
                    ftpClient.SetFileTime(remoteFile, modifiedTime);
                }
            }
            catch (Exception)
            {
            }

            helper.WriteLog(string.Format(Res.FileTransfer.LogSentFile_2P, remoteFile, transferSize));
        }

        /// <summary>
        /// Receives a file as a stream.
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        /// <param name="remoteFile">Remote file.</param>
        void ReceiveFileStream(IFtpClient ftpClient, IFileInfo remoteFile)
        {
            helper.WriteLog(string.Format(Res.FileTransfer.LogReceiveFileAsStream_2P, remoteFile.FullName, remoteFile.Size));

            var fileInfoStream = new FileInfoStream(ftpClient.ReceiveStream(remoteFile.FullName), remoteFile);

            var cm = helper.GetConnectionManager(Connection);
            if (!ValidateMultiserverSettings(cm))
            {
                delayedClose = true;
                fileInfoStream.ReadCompleted += delegate { ftpClient.Close(); };
            }

            helper.SetupOutputStream(Local, IsLocalVariable, () => fileInfoStream);
        }

        /// <summary>
        /// Receives files as enumerable with message streams.
        /// </summary>
        /// <param name="ftpClient">Client.</param>
        /// <param name="remoteFiles">Remote files.</param>
        void ReceiveFilesAsStreams(IFtpClient ftpClient, IFileInfo[] remoteFiles)
        {
            var cm = helper.GetConnectionManager(Connection);

            var fileInfoStreams = new List<FileInfoStream>(remoteFiles.Length);
            int remainingStreams = remoteFiles.Length;

            bool isDelayed = !ValidateMultiserverSettings(cm);
            delayedClose = isDelayed;

            try
            {
                foreach (var remoteFile in remoteFiles)
                {
                    helper.WriteLog(string.Format(Res.FileTransfer.LogReceiveFileAsStream_2P, remoteFile.FullName, remoteFile.Size));

                    var fileInfoStream = new FileInfoStream(RunWithRetry(() => ftpClient.ReceiveStream(remoteFile.FullName)), remoteFile);

                    if (isDelayed)
                    {
                        // Interlocked keeps the count exact when completions overlap. For example,
                        // with three streams the third ReadCompleted brings the counter to 0 and
                        // closes the client.
                        fileInfoStream.ReadCompleted += (s, e) =>
                        {
                            if (Interlocked.Decrement(ref remainingStreams) == 0)
                                ftpClient.Close();
                        };
                    }

                    fileInfoStreams.Add(fileInfoStream);
                }

                var cont = helper.GetVariable(Local, true);
                try
                {
                    cont[Local].Value = new EnumerableResult(fileInfoStreams);
                }
                finally
                {
                    cont.Unlock();
                }
            }
            catch
            {
                foreach (var f in fileInfoStreams)
                    f.Dispose();
                delayedClose = false;
                throw;
            }
        }

        /// <summary>
        /// Decides whether the remote spec names more than one item. A collection, several lines,
        /// or a wildcard line (when IsRemoteWildcard is set) count as a directory without asking
        /// the server. A single plain path is checked on the server.
        /// </summary>
        bool IsRemoteDirectory(IFtpClient ftpClient)
        {
            var remote = GetRemote();
            if (remote is IEnumerable && !(remote is string))
                return true;

            if (remote is string varRemote)
            {
                var remoteItems = varRemote.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (remoteItems.Length != 1)
                    return true;

                string remoteItem = remoteItems[0];
                if (IsRemoteWildcard && remoteItem.IndexOfAny(new[] { '*', '?' }) >= 0)
                    return true;

                return RunWithRetry(() => ftpClient.IsDirectory(remoteItem));
            }

            if (remote is IFileInfo varRemote1)
                return varRemote1.IsDirectory;

            return false;
        }

        IFileInfo[] GetRemoteFiles(IFtpClient ftpClient, bool recursive, bool includeDir)
        {
            return GetRemoteFiles(ftpClient, GetRemote(), recursive, includeDir);
        }

        /// <summary>
        /// A string is split on "\n" and each line is listed on the server with the wildcard
        /// setting and filter. IFileInfo entries are kept unless they are directories and
        /// includeDir is false. Entries of any other type are rejected.
        /// </summary>
        IFileInfo[] GetRemoteFiles(IFtpClient ftpClient, object varRemote, bool recursive, bool includeDir)
        {
            IFileInfo[] remoteFiles = null;

            if (varRemote is string s)
                varRemote = s.Split(new[] { '\n' });

            if (varRemote is IEnumerable enumerable)
            {
                // Keyed by FullName, so overlapping specs yield each file once; the result is then
                // sorted by FullName.
                var list = new Hashtable();

                string filter = IsFilterVariable && !string.IsNullOrEmpty(Filter) ? helper.GetVariable(Filter) : helper.GetFleeParameterValue(Filter);
                foreach (var remote in enumerable)
                {
                    if (remote is string s1)
                    {
                        foreach (var fileInfo in GetRemoteFiles(ftpClient, s1, IsRemoteWildcard, includeDir, recursive, filter))
                        {
                            list[fileInfo.FullName] = fileInfo;
                        }
                    }
                    else if (remote is IFileInfo info)
                    {
                        var fileInfo = info;
                        if (!fileInfo.IsDirectory || includeDir)
                        {
                            list[fileInfo.FullName] = remote;
                        }
                    }
                    else
                    {
                        throw new Exception(Res.FileTransfer.RemoteInvalid);
                    }
                }

                remoteFiles = new IFileInfo[list.Count];
                list.Values.CopyTo(remoteFiles, 0);
                Array.Sort(remoteFiles,
                    delegate (IFileInfo f1, IFileInfo f2)
                    {
                        return (f1.FullName.CompareTo(f2.FullName));
                    }
                );
            }
            else if (varRemote is IFileInfo)
            {
                remoteFiles = new IFileInfo[1];
                remoteFiles[0] = (IFileInfo)varRemote;
            }
            else
            {
                throw new Exception(Res.FileTransfer.RemoteInvalid);
            }

            return remoteFiles;
        }

        /// <summary>
        /// Lists a single path with filter and recursion, retried as one unit.
        /// </summary>
        IFileInfo[] GetRemoteFiles(IFtpClient ftpClient, string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter)
        {
            return RunWithRetry(() => ftpClient.GetListing(searchPath, isWildcard, includeDir, recursive, filter));
        }

        /// <summary>
        /// Non-recursive listing without a filter, used to test whether a name or folder exists.
        /// </summary>
        IFileInfo[] GetRemoteFiles(IFtpClient ftpClient, string searchPath, bool isWildcard, bool includeDir)
        {
            return RunWithRetry(() => ftpClient.GetListing(searchPath, isWildcard, includeDir));
        }

        /// <summary>
        /// AdditionalOptions is parsed by Utils.LoadSimpleKeyValueList and passed to the client;
        /// blank text leaves the client options untouched.
        /// </summary>
        void SetAdditionalOptions(IFtpClient ftpClient)
        {
            if (string.IsNullOrWhiteSpace(AdditionalOptions))
                return;

            var hash = Utils.LoadSimpleKeyValueList(AdditionalOptions);
            ftpClient.SetOptions(hash);
        }

        void ResetAdditionalOptions(IFtpClient ftpClient)
        {
            if (string.IsNullOrWhiteSpace(AdditionalOptions))
                return;

            ftpClient.SetOptions(null);
        }

        /// <summary>
        /// Every retried step gets Retry + 1 attempts with RetryPause seconds between them, and
        /// RetryOnError is passed along; with Retry = 2 that is three attempts.
        /// </summary>
        void RunWithRetry(Action action)
        {
            WelreRio.SqlServer.SSIS.Retry.Do(action, TimeSpan.FromSeconds(retryPause), Retry + 1, retryOnError);
        }

        T RunWithRetry<T>(Func<T> action)
        {
            return WelreRio.SqlServer.SSIS.Retry.Do(action, TimeSpan.FromSeconds(retryPause), Retry + 1, retryOnError);
        }
    }
}
