using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.IO.Compression;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip ;
using ICSharpCode.SharpZipLib.Tar ;
using ICSharpCode.SharpZipLib.GZip ;
using ICSharpCode.SharpZipLib.BZip2 ;

using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    #region ZipTask Class
    /// <summary>
    /// Implementation of Zip SSIS Task.
    /// </summary>
    [DtsTask
        (
        DisplayName="Zip Task",
        IconResource = "Zip.Icon.ico",
        TaskContact = "Zip Task; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;",
        UITypeName = "WelreRio.SqlServer.SSIS.ZipTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        TaskType = "DTS100"
        )
    ]
    [Guid("2679D4E3-A85E-43c5-B80A-823B28FDD1BF")]

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ZipTask : Microsoft.SqlServer.Dts.Runtime.Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region Enums
        public enum CompressionTypes
        {
            Zip,
            Tar,
            File,
            // A tar archive (the level names its Tar.CompressionTypes) stored in a zip archive that
            // carries the password.
            TarZip,
        }

        public enum EncryptionTypes
        {
            Zip2,
            AES128,
            AES256
        }
        #endregion

        #region Members
        #region Dependency Properties
        // Connection manager for source or destination connection
        private Connections m_connections;
        private TaskHelper m_helper;
        private int m_numSuccessOperations;

        // Compression type....used for both file and content compression.
        private CompressionTypes m_compressionType = CompressionTypes.Zip;

        // Encryption type.
        private EncryptionTypes m_encryptionType = EncryptionTypes.Zip2;

        // Flag if source is a variable. Default is connection.
        private bool m_isSourceVariable;

        // Flag to walk the tree.
        private bool m_includeSubfolders;

        // Flag indicates to remove the source file/folder.
        private bool m_removeSource;

        // Flag if target is a variable. Default is connection.
        private bool m_isTargetVariable;

        // Flag to allow overwrite
        private bool m_overwriteExisting;
        private bool m_bFireAgain = true;
        #endregion

        #region Dependency properties with defaults
        // Fail task on operation failure.
        private bool m_stopOnFail = true;

        // Compression or Decompression
        private CompressionMode m_action = CompressionMode.Compress;

        // Compression Level to use...
        private string m_compressionLevel = String.Empty;

        // The password to use if valid
        internal string m_password = String.Empty;

        // Source storage. Can be the name of a variable or the name of the connection manager.
        private string m_source = String.Empty;

        // Target storage. Can be the name of a variable or the name of the connection manager.
        private string m_target = String.Empty;
        #endregion
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Constructs the Zip Task and inits the TaskHelper.
        /// </summary>
        public ZipTask()
        {
            m_helper = new TaskHelper(Res.Zip.Task);
        }
        #endregion

        #region Overrides
        #region Initialize
        /// <summary>
        /// Initializes the task by inserting the connections and register the event log.
        /// </summary>
        public override void InitializeTask
            (
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker
            )
        {
            // Get the local connection
            m_connections = connections;

            // Call the base
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            // Register the event log listeners
            logEntryInfos.Add(Res.Zip.Task, Res.Zip.LogEntryDesc, DTSLogEntryFrequency.UsuallyNot);
        }
        #endregion

        #region Validate
        /// <summary>
        /// Overrides the base Validate method.
        /// This method gets called before the execute.
        /// </summary>
        /// <remarks>
        /// Checks the compression level and makes sure that the specified
        /// connection managers and variables are appropriate to the task.
        /// </remarks>
        public override DTSExecResult Validate
            (
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSComponentEvents events,
            IDTSLogging log
            )
        {
            DTSExecResult ret = base.Validate(connections, variableDispenser, events, log);

            
            // The flag is reset so that the first progress event of each run is always fired. The
            // host may clear it through the ref argument.
            m_bFireAgain = true;
            
            try
            {
                m_helper.Init(connections, variableDispenser, events, log, false);

                // Requires proper compression level set.
                if (string.IsNullOrEmpty(CompressionLevel))
                {
                    // A level is required whenever compressing. When decompressing, only a zip
                    // archive can do without one, because tar, tar in zip and single-file use the
                    // level string to pick the algorithm.
                    if ((Action == CompressionMode.Compress) || (Action == CompressionMode.Decompress && CompressionType != CompressionTypes.Zip))
                    {
                        ret = DTSExecResult.Failure;
                        m_helper.FireError(Res.Zip.CompressionLevelInvalid);
                        return ret;
                    }
                }

                // Connections are checked before variables, and short-circuit evaluation skips the
                // variable check once the connection check fails. This keeps a single failure from
                // raising two errors.
                if (!_ValidateConnections() || !_ValidateVariables())
                {
                    ret = DTSExecResult.Failure;
                }
            }
            catch (Exception Exc)
            {
                m_helper.FireErrorWithArgs(-1073548540, Exc.Message);
                ret = DTSExecResult.Failure;
            }
            finally
            {
                m_helper.Release();
            }
            return ret;
        }
        #endregion

        #region Execute
        /// <summary>
        /// Overrides the base Execute method.
        /// </summary>
        /// <remarks>
        /// The task is being executed on the server.
        /// If the current action can not be executed, an error event is fired
        /// or the execution fails, depending on the StopOnFailure property.
        /// The number of successful operations is returned as the execution value.
        /// </remarks>
        public override DTSExecResult Execute
            (
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSComponentEvents events,
            IDTSLogging log,
            object transaction
            )
        {
            DTSExecResult ret = base.Execute(connections, variableDispenser, events, log, transaction);
            m_bFireAgain = true;
            try
            {
                m_helper.Init(connections, variableDispenser, events, log, true);

                // Set status
                m_numSuccessOperations = 0;

                m_helper.WriteLog(string.Format(Res.Zip.ExecutingAction_1P, Action.ToString()));

                // Execute the action and track the number of successful executions.
                int j = 1;
                // Only one action runs per execution, so the execution value is 0 or 1.
                if (_ExecuteAction())
                {
                    m_numSuccessOperations++;
                }
                else
                {
                    // With StopOnFailure set, the task fails without raising ActionExecuteFailed;
                    // the detailed error was already fired inside _ExecuteAction. Without it, the
                    // task still ends with Success once that error is raised.
                    if (StopOnFailure)
                    {
                        // Error. Cease execution.
                        return DTSExecResult.Failure;
                    }
                    m_helper.FireError(Res.Zip.ActionExecuteFailed);
                }

                if (events != null)
                {
                    if (m_bFireAgain)
                    {
                        m_bFireAgain = false;
                        // With a single action, j * 100 / 1 always gives 100 percent.
                        events.FireProgress(Res.Zip.ActionComplete, j * 100 / 1, 0, 1, null, ref m_bFireAgain);
                    }
                    // Cancellation is only checked after the action has finished, so a running
                    // compression cannot be stopped part way.
                    if (events.FireQueryCancel())
                    {
                        return DTSExecResult.Canceled;
                    }
                }
                ret = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                // Already logged and fired when exception thrown.
                ret = DTSExecResult.Failure;
            }
            catch (Exception e)
            {
                m_helper.FireErrorWithArgs(-1073548540, e.Message);
                ret = DTSExecResult.Failure;
            }
            finally
            {
                m_helper.Release();
            }
            return ret;
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Gets the value produced by a successful execution of the task.
        /// </summary>
        public override object ExecutionValue
        {
            get { return m_numSuccessOperations; }
        }

        /// <summary>
        /// Gets the version of the task.
        /// </summary>
        public override int Version
        {
            get { return 1; }
        }
        #endregion

        #region Methods

        #region IDTSComponentPersist Interface
        /// <summary>
        /// Loads all properties from the XML node.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);
            // Both element names are accepted when loading. Saving always writes ZipData.
            if (rootElement.Name != "ZipData" && rootElement.Name != "ZipTaskData")
                throw new Exception(Res.Zip.ZipInvalidDataNode);

            // StopOnFailure and EncryptionType are optional, so packages without them keep the
            // field defaults: stop on failure and Zip2.
            if (rootElement.HasAttribute("StopOnFailure", string.Empty))
            {
                StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
            }

            // Action and CompressionType are required; a missing attribute makes Enum.Parse throw
            // and loading fails.
            Action = (CompressionMode)Enum.Parse(typeof(CompressionMode), rootElement.GetAttribute("Action", string.Empty));
            CompressionType = (CompressionTypes)Enum.Parse(typeof(CompressionTypes), rootElement.GetAttribute("CompressionType", string.Empty));
            CompressionLevel = rootElement.GetAttribute("CompressionLevel", string.Empty);

            Password = Utils.LoadPassword(rootElement, "PassWord");

            if (rootElement.HasAttribute("EncryptionType", string.Empty))
            {
                EncryptionType = (EncryptionTypes) Enum.Parse(typeof(EncryptionTypes), rootElement.GetAttribute("EncryptionType", string.Empty));
            }
            // IsSourceVariable has to be set before Source, because the Source setter uses it to
            // decide between storing a variable name and a connection ID. The same order holds for
            // IsTargetVariable and Target.
            IsSourceVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSourceVariable", string.Empty));
            Source = rootElement.GetAttribute("Source", string.Empty);
            IncludeSubfolders = Convert.ToBoolean(rootElement.GetAttribute("IncludeSubfolders", string.Empty));
            RemoveSource = Convert.ToBoolean(rootElement.GetAttribute("RemoveSource", string.Empty));
            IsTargetVariable = Convert.ToBoolean(rootElement.GetAttribute("IsTargetVariable", string.Empty));
            Target = rootElement.GetAttribute("Target", string.Empty);
            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));

            int iVersion = 0;
            // Data without a Version attribute is treated as version 0.
            if (rootElement.HasAttribute("Version", string.Empty))
            {
                iVersion = Convert.ToInt32(rootElement.GetAttribute("Version", string.Empty));
            }

            switch (iVersion)
            {
                // Version 0 data always recurses into subfolders when decompressing, whatever was
                // saved.
                case 0:
                    // Fix include subfolder.
                    if (Action == CompressionMode.Decompress)
                    {
                        IncludeSubfolders = true;
                    }
                    break;
            }
        }


        /// <summary>
        /// Saves all properties to the XML node.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            if (doc == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);

            // Create the data tags
            XmlElement taskData = doc.CreateElement(null, "ZipData", null);
            doc.AppendChild(taskData);

            // Version
            taskData.SetAttribute("Version", null, Version.ToString());

            taskData.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            taskData.SetAttribute("Action", null, Action.ToString());
            taskData.SetAttribute("CompressionType", null, CompressionType.ToString());
            taskData.SetAttribute("CompressionLevel", null, CompressionLevel);

            // The password is written from the field through Utils.SavePassword rather than as a
            // plain attribute. It is read back with Utils.LoadPassword.
            Utils.SavePassword(taskData, "PassWord", m_password);
            
            taskData.SetAttribute("EncryptionType", null, EncryptionType.ToString());
            taskData.SetAttribute("IsSourceVariable", null, IsSourceVariable.ToString());
            // The raw fields are saved: a variable name or a connection ID. The property getters
            // would turn the ID into a connection name.
            taskData.SetAttribute("Source", null, m_source);
            taskData.SetAttribute("IncludeSubfolders", null, IncludeSubfolders.ToString());
            taskData.SetAttribute("RemoveSource", null, RemoveSource.ToString());
            taskData.SetAttribute("IsTargetVariable", null, IsTargetVariable.ToString());
            taskData.SetAttribute("Target", null, m_target);
            taskData.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
        }
        #endregion

        #region IDTSBreakpointSite Interface
        /// <summary>
        /// Assigns breakpoint manager for debugging.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            m_helper.BreakpointManager = manager;
        }

        /// <summary>
        /// Gets or sets debug mode.
        /// </summary>
        public bool DebugMode
        {
            get { return (m_helper.DebugMode); }
            set { m_helper.DebugMode = value; }
        }
        #endregion

        #region IDTSSuspend Interface
        /// <summary>
        /// Resumes execution after suspend.
        /// </summary>
        public void ResumeExecution()
        {
            m_helper.ResumeExecution();
        }

        /// <summary>
        /// Suspends execution.
        /// </summary>
        public void SuspendExecution()
        {
            m_helper.SuspendExecution();
        }

        /// <summary>
        /// Gets or sets execution suspend flag.
        /// </summary>
        public bool SuspendRequired
        {
            get { return (m_helper.SuspendRequired); }
            set { m_helper.SuspendRequired = value; }
        }
        #endregion

        #region Task Properties
        #region StopOnFail
        /// <summary>
        /// Stop Execution on Failure. Continue otherwise.
        /// </summary>
        public bool StopOnFailure
        {
            get { return m_stopOnFail; }
            set { m_stopOnFail = value; }
        }
        #endregion

        #region Action
        /// <summary>
        /// Get or set the action to perform, compress or decompress.
        /// </summary>
        public CompressionMode Action
        {   get { return m_action; }
            set { m_action = value; }
        }
        #endregion

        #region CompressionType
        /// <summary>
        /// Gets or sets the compression type: zip, tar or single file.
        /// </summary>
        public CompressionTypes CompressionType
        {   get { return m_compressionType; }
            set { m_compressionType = value; }
        }
        #endregion

        #region Compression Level
        public string CompressionLevel
        {
            get { return m_compressionLevel; }
            set { m_compressionLevel = value; }
        }
        #endregion

        #region Password
        [PasswordPropertyText(true)]
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }
        #endregion

        #region EncryptionType
        public EncryptionTypes EncryptionType
        {   get { return m_encryptionType; }
            set { m_encryptionType = value; }
        }
        #endregion

        #region Source
        #region SourceIsVariable
        /// <summary>
        /// Denotes if Source property refers to a variable name.
        /// </summary>
        public bool IsSourceVariable
        {   get { return m_isSourceVariable; }
            set { m_isSourceVariable = value; }
        }
        #endregion

        #region Source
        /// <summary>
        /// Gets or sets the source location.
        /// Either the name of a variable or the name of a connection manager.
        /// </summary>
        public string Source
        {
            // For a connection, the field keeps the connection ID, so renaming the connection
            // manager does not break the reference. The property exposes the connection's name.
            get { return IsSourceVariable ? m_source : GetConnectionName(m_connections, m_source); }
            set { m_source = IsSourceVariable ? value : GetConnectionID(m_connections, value); }
        }
        #endregion

        #region IncludeSubFolders
        /// <summary>
        /// Denotes if Source is recursive.
        /// </summary>
        public bool IncludeSubfolders
        {   get { return m_includeSubfolders; }
            set { m_includeSubfolders = value; }
        }
        #endregion

        #region RemoveSource
        /// <summary>
        /// Denotes if the source is removed after compression.
        /// </summary>
        public bool RemoveSource
        {   get { return m_removeSource; }
            set { m_removeSource = value; }
        }
        #endregion
        #endregion

        #region Target
        #region TargetIsVariable
        /// <summary>
        /// Denotes if Target property refers to a variable name.
        /// </summary>
        public bool IsTargetVariable
        {   get { return m_isTargetVariable; }
            set { m_isTargetVariable = value; }
        }
        #endregion

        #region Target
        /// <summary>
        /// Gets or sets the target location.
        /// Either the name of a variable or the name of a connection manager.
        /// </summary>
        public string Target
        {
            get { return IsTargetVariable ? m_target : GetConnectionName(m_connections, m_target); }
            set { m_target = IsTargetVariable ? value : GetConnectionID(m_connections, value); }
        }
        #endregion

        #region OverwriteExisting
        /// <summary>
        /// Denotes if existing files are overwritten.
        /// </summary>
        public bool OverwriteExisting
        {   get { return m_overwriteExisting; }
            set { m_overwriteExisting = value; }
        }
        #endregion
        #endregion
        #endregion

        #region Helper Methods
        #region _ExecuteAction
        /// <summary>
        /// Does the actual executing of the task.
        /// </summary>
        /// <remarks>
        /// It requires that the connections and operation is set properly first by calling _ValidateConnections().
        /// </remarks>
        private bool _ExecuteAction()
        {
            bool ret = true;

            try
            {
                // A new CompressionTypes member must get a case here; otherwise the default throws
                // and the action is reported as failed.
                switch (CompressionType)
                {
                    case CompressionTypes.Zip:
                        _ExecuteZip();
                        break;

                    case CompressionTypes.Tar:
                        _ExecuteTar();
                        break;

                    case CompressionTypes.File:
                        _ExecuteFile();
                        break;

                    case CompressionTypes.TarZip:
                        _ExecuteTarZip();
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, CompressionType));
                }
                // This is logged only after the chosen handler returns without throwing.
                m_helper.WriteLog(string.Format(Res.Zip.LogExecutedAction_1P, Action.ToString()));
            }
            catch (SharpZipBaseException le)
            {
                ret = false;
                m_helper.FireErrorWithArgs(-1073548540, le.Message);
            }
            catch (ApplicationException)
            {
                // Already logged and fired when exception thrown.
                ret = false;
            }
            catch (Exception ex)
            {
                ret = false;
                m_helper.FireErrorWithArgs(-1073548540, ex.Message);
            }
            return ret;
        }
        #endregion

        private void _ExecuteZip()
        {
            using (Zip unzip = new Zip())
            {
                string sSource = IsSourceVariable ? m_helper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Source);
                string sTarget = IsTargetVariable ? m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Target);

                Stream inStream = m_helper.LoadStream(Source, IsSourceVariable);

                if (inStream != null)
                {
                    unzip.SourceStream = inStream;
                }
                else
                {
                    unzip.Source = sSource;
                }

                bool bOwnStream;
                // StoreStream reports through bOwnStream whether this method opened the stream and
                // so must close it. A variable-backed stream is left open for its owner.
                Stream outStream = m_helper.StoreStream(Target, IsTargetVariable, out bOwnStream);
                // Decompressing zip or tar writes into a folder, so a file stream opened on the
                // target path is closed and the file deleted. The archive is then given the target
                // path instead of a stream. Leaving the stream open would hold a lock on the path
                // and leave a stray empty file where the folder goes.
                if (bOwnStream && Action == CompressionMode.Decompress)
                {
                    outStream.Dispose();
                    outStream = null;
                    File.Delete(sTarget);
                    bOwnStream = false;
                }

                if (outStream != null)
                {
                    unzip.TargetStream = outStream;
                }
                else
                {
                    unzip.Target = sTarget;
                }

                unzip.Log += new Zip.LogHandler(m_helper.WriteLog);

                // Set the password
                unzip.Password = m_password;

                unzip.IncludeSubfolders = IncludeSubfolders;

                try
                {
                    if (Action == CompressionMode.Compress)
                    {
                        // The compression level is the index of the saved level name in
                        // Zip.Compressions. A name not found in that array gives -1.
                        unzip.CompressionLevel = Array.FindIndex(Zip.Compressions, item => item.Equals(CompressionLevel));

                        // Encryption is only applied when compressing. Zip2 maps to 0, and the AES
                        // types map to their key size in bits, 128 or 256.
                        switch(EncryptionType)
                        {
                            case EncryptionTypes.Zip2:
                                unzip.EncryptionType = 0;
                                break;

                            case EncryptionTypes.AES128:
                                unzip.EncryptionType = 128;
                                break;

                            case EncryptionTypes.AES256:
                                unzip.EncryptionType = 256;
                                break;

                            default:
                                throw new Exception(string.Format(Res.Common.UnhandledType_1P, EncryptionType));
                        }

                        unzip.RemoveSource = RemoveSource;
                        unzip.Compress();
                    }
                    else
                    {
                        // Overwrite only matters when extracting. When compressing, the archive
                        // target is always recreated.
                        unzip.OverwriteExisting = OverwriteExisting;
                        unzip.Decompress();
                    }
                    // The output is flushed before the owned stream is closed, so buffered archive
                    // bytes reach a variable-held stream as well as a file.
                    Utils.FlushStream(outStream);

                    if (bOwnStream)
                    {
                        outStream.Close();
                    }
                }
                catch
                {
                    // On any failure the stream this method owns is closed first, so the partial
                    // target file is no longer locked and can be deleted. The exception is then
                    // rethrown and _ExecuteAction reports it.
                    if (bOwnStream)
                    {
                        outStream.Close();
                    }
                    // A partly written archive is removed so a later run never finds a corrupt
                    // target. This also runs when the target was a variable path.
                    if (File.Exists(sTarget))
                    {
                        File.Delete(sTarget);
                    }
                    throw;
                }
            }
        }

        #region _ExecuteTar
        private void _ExecuteTar()
        {
            using (Tar unzip = new Tar())
            {
                string sSource = IsSourceVariable ? m_helper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Source);
                string sTarget = IsTargetVariable ? m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Target);

                Stream inStream = m_helper.LoadStream(Source, IsSourceVariable);

                if (inStream != null)
                {
                    unzip.SourceStream = inStream;
                }
                else
                {
                    unzip.Source = sSource;
                }

                bool bOwnStream;
                Stream outStream = m_helper.StoreStream(Target, IsTargetVariable, out bOwnStream);
                if (bOwnStream && Action == CompressionMode.Decompress)
                {
                    outStream.Dispose();
                    outStream = null;
                    File.Delete(sTarget);
                    bOwnStream = false;
                }

                if (outStream != null)
                {
                    unzip.TargetStream = outStream;
                }
                else
                {
                    unzip.Target = sTarget;
                }

                unzip.Log += new Tar.LogHandler(m_helper.WriteLog);

                // For tar, the level string holds a Tar.CompressionTypes name. An empty or unknown
                // name makes Enum.Parse throw, and this is why Validate insists on a level for
                // tar.
                unzip.CompressionType = (Tar.CompressionTypes) Enum.Parse(typeof(Tar.CompressionTypes), CompressionLevel);
                unzip.IncludeSubfolders = IncludeSubfolders;

                try
                {
                    if (Action == CompressionMode.Compress)
                    {
                        unzip.RemoveSource = RemoveSource;
                        unzip.Compress();
                    }
                    else
                    {
                        unzip.OverwriteExisting = OverwriteExisting;
                        unzip.Decompress();
                    }
                    Utils.FlushStream(outStream);

                    if (bOwnStream)
                    {
                        outStream.Close();
                    }
                }
                catch
                {
                    if (bOwnStream)
                    {
                        outStream.Close();
                    }
                    if (File.Exists(sTarget))
                    {
                        File.Delete(sTarget);
                    }
                    throw;
                }
            }
        }
        #endregion

        #region _ExecuteTarZip
        /// <summary>
        /// Tar in zip: compressing tars the source into a work folder and zips that tar with the
        /// password; decompressing unzips the tar into the work folder and extracts it to the target.
        /// </summary>
        private void _ExecuteTarZip()
        {
            string sSource = IsSourceVariable ? m_helper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Source);
            string sTarget = IsTargetVariable ? m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Target);
            Tar.CompressionTypes tarType = (Tar.CompressionTypes)Enum.Parse(typeof(Tar.CompressionTypes), CompressionLevel);
            string workDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(workDir);

            Stream inStream = m_helper.LoadStream(Source, IsSourceVariable);
            Stream outStream = m_helper.SetupOutputStream(Target, IsTargetVariable);
            bool bOwnStream = !(IsTargetVariable && m_helper.GetVariableType(Target) == TypeCode.Object);
            if (bOwnStream && Action == CompressionMode.Decompress)
            {
                outStream.Dispose();
                outStream = null;
                File.Delete(sTarget);
                bOwnStream = false;
            }

            try
            {
                using (Tar tar = new Tar())
                using (Zip zip = new Zip())
                {
                    tar.Log += new Tar.LogHandler(m_helper.WriteLog);
                    zip.Log += new Zip.LogHandler(m_helper.WriteLog);
                    tar.CompressionType = tarType;
                    tar.IncludeSubfolders = IncludeSubfolders;
                    zip.Password = m_password;

                    if (Action == CompressionMode.Compress)
                    {
                        string name = string.IsNullOrEmpty(sTarget) || sTarget.Equals("System.Object") ? "archive" : Path.GetFileNameWithoutExtension(sTarget);
                        tar.Target = Path.Combine(workDir, name + ".tar");
                        if (inStream != null)
                            tar.SourceStream = inStream;
                        else
                            tar.Source = sSource;
                        tar.RemoveSource = RemoveSource;
                        tar.Compress();

                        zip.Source = tar.Target;
                        // The zip level is the default one: the level property names the tar's compression.
                        zip.CompressionLevel = -1;
                        zip.EncryptionType = EncryptionType == EncryptionTypes.AES128 ? 128 : EncryptionType == EncryptionTypes.AES256 ? 256 : 0;
                        if (outStream != null)
                            zip.TargetStream = outStream;
                        else
                            zip.Target = sTarget;
                        zip.Compress();
                    }
                    else
                    {
                        if (inStream != null)
                            zip.SourceStream = inStream;
                        else
                            zip.Source = sSource;
                        zip.Target = workDir;
                        zip.IncludeSubfolders = true;
                        zip.OverwriteExisting = true;
                        zip.Decompress();

                        foreach (string tarFile in Directory.GetFiles(workDir, "*", SearchOption.AllDirectories))
                        {
                            tar.Source = tarFile;
                            if (outStream != null)
                                tar.TargetStream = outStream;
                            else
                                tar.Target = sTarget;
                            tar.OverwriteExisting = OverwriteExisting;
                            tar.Decompress();
                        }
                    }
                }
                Utils.FlushStream(outStream);

                if (bOwnStream)
                {
                    outStream.Close();
                }
            }
            catch
            {
                if (bOwnStream)
                {
                    outStream.Close();
                }
                if (Action == CompressionMode.Compress && File.Exists(sTarget))
                {
                    File.Delete(sTarget);
                }
                throw;
            }
            finally
            {
                Directory.Delete(workDir, true);
            }
        }
        #endregion

        #region _ExecuteFile
        private void _ExecuteFile()
        {
            using (FilePkg unzip = new FilePkg())
            {
                string sSource = IsSourceVariable ? m_helper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Source);
                string sTarget = IsTargetVariable ? m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString() : m_helper.GetConnectionFile(Target);
                // For a single file, an existing target with overwrite off skips the whole action
                // without error. It still counts as one successful operation.
                if (!OverwriteExisting && File.Exists(sTarget))
                {
                    m_helper.WriteLog(string.Format(Res.Zip.LogSkippedFileOverwrite_1P, sTarget));
                    return;
                }

                Stream inStream = m_helper.LoadStream(Source, IsSourceVariable);

                if (inStream != null)
                {
                    unzip.SourceStream = inStream;
                }
                else
                {
                    unzip.Source = sSource;
                }

                bool bOwnStream;
                Stream outStream = m_helper.StoreStream(Target, IsTargetVariable, out bOwnStream);
                if (outStream != null)
                {
                    unzip.TargetStream = outStream;
                }
                else
                {
                    unzip.Target = sTarget;
                }

                unzip.Log += new FilePkg.LogHandler(m_helper.WriteLog);

                // For a single file, the level string selects the FilePkg algorithm by enum name,
                // so it must be a FilePkg.CompressionTypes member.
                unzip.CompressionType = (FilePkg.CompressionTypes)Enum.Parse(typeof(FilePkg.CompressionTypes), CompressionLevel);

                try
                {
                    if (Action == CompressionMode.Compress)
                    {
                        unzip.RemoveSource = RemoveSource;
                        unzip.Compress();
                    }
                    else
                    {
                        unzip.Decompress();
                    }
                    Utils.FlushStream(outStream);

                    // The last write time is copied only when this method owned the target file
                    // and the source is a real file on disk. It is copied after Close so the close
                    // does not overwrite the time again.
                    if (bOwnStream)
                    {
                        outStream.Close();

                        // Set the last write time based on the original file...
                        if (File.Exists(sSource))
                        {
                            File.SetLastWriteTime(sTarget, File.GetLastWriteTime(sSource));
                        }
                    }
                }
                catch
                {
                    if (bOwnStream)
                    {
                        outStream.Close();
                    }
                    if (File.Exists(sTarget))
                    {
                        File.Delete(sTarget);
                    }
                    throw;
                }
            }
        }
        #endregion

        #region _ValidateConnections
        private bool _ValidateConnections()
        {
            // Local Var to store OK status
            bool ret = true;

            // Check source
            if (!IsSourceVariable)
            {
                // Different behaviors based on operation selected.
                if (Action == CompressionMode.Decompress)
                {
                    // Get the connection. If not set or invalid returns false and event error fired.
                    ret = m_helper.ValidateFileUsageType(Source, DTSFileConnectionUsageType.FileExists);
                }
                else
                {
                    // Check the file connection 
                    ret = m_helper.ValidateConnection(Source, "FILE", "FLATFILE");
                }
            }

            // Check target
            if (ret && !IsTargetVariable)
            {
                // Different behaviors based on operation selected.
                if (Action == CompressionMode.Compress)
                {
                    // Get the connection. If not set or invalid returns false and event error fired.
                    ret = m_helper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.CreateFile);
                }
                else
                {
                    // Different behaviors based on target selected.
                    switch (CompressionType)
                    {
                        case CompressionTypes.Zip:
                        case CompressionTypes.Tar:
                        case CompressionTypes.TarZip:
                            // Extracting zip or tar needs a folder target, either one the task
                            // creates or one that exists. A single-file target is an ordinary file
                            // connection.
                            ret = m_helper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.CreateFolder, DTSFileConnectionUsageType.FolderExists);
                            break;

                        case CompressionTypes.File:
                            ret = m_helper.ValidateConnection(Target, "FILE", "FLATFILE");
                            break;
                    }
                }

            }
            return ret;
        }
        #endregion

        #region _ValidateVariables
        private bool _ValidateVariables()
        {
            // Local Var to store OK status
            bool ret = true;

            if (IsSourceVariable)
            {
                // Get the variable. If not set or invalid returns false and event error fired.
                string fSource = m_helper.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString();

                // Check empty
                ret = !string.IsNullOrEmpty(fSource);

                // Object won't do this check
                if (ret && !fSource.Equals("System.Object"))
                {
                    // Different behaviors based on action selected.
                    if (Action == CompressionMode.Decompress)
                    {
                        // When decompressing, a variable source is rejected only if it names a
                        // folder; a nonexistent path still passes.
                        ret = !Directory.Exists(fSource);
                    }
                    else
                    {
                        // Can't check inbound file since zip or other may be in memory.
                        ret = true;
                    }
                }
                if (!ret)
                {
                    m_helper.FireError(Res.Zip.SourceInvalid);
                }
            }

            // Check target
            if (ret && IsTargetVariable)
            {
                // Get the variable. If not set or invalid returns false and event error fired.
                string fTarget = m_helper.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString();

                // Check empty
                ret = !string.IsNullOrEmpty(fTarget);

                // Object won't do this check
                if (ret && !fTarget.Equals("System.Object"))
                {
                    // Different behaviors based on target selected.
                    if (Action == CompressionMode.Compress)
                    {
                        // A compressed target must not be a folder. Extracting zip or tar must not
                        // target an existing file, while single-file extraction must not target a
                        // folder.
                        ret = !Directory.Exists(fTarget);
                    }
                    else
                    {
                        switch (CompressionType)
                        {
                            case CompressionTypes.Zip:
                            case CompressionTypes.Tar:
                            case CompressionTypes.TarZip:
                                ret = !File.Exists(fTarget);
                                break;
                            case CompressionTypes.File:
                                ret = !Directory.Exists(fTarget);
                                break;
                        }
                    }
                }
                if (!ret)
                {
                    m_helper.FireError(Res.Zip.TargetInvalid);
                }
            }
            return ret;
        }
        #endregion

        #endregion
        #endregion
    }
    #endregion
}
