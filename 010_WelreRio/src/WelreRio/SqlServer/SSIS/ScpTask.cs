/*
 * Runs as an SSIS control-flow task that copies files over SCP through an SSH connection manager,
 * either sending a local path to a remote one or receiving a remote path into a local one.
 * Settings live in fields, are exposed as properties, and are persisted as attributes of a single
 * ScpData XML element. Validate and Execute each bracket their work between m_helper.Init and
 * m_helper.Release, and the private helpers are called only between those two calls. Execute
 * acquires the connection, opens an SCP client, runs one action, reports progress and disposes the
 * client. ExecutionValue then reports how many actions succeeded.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [DtsTask(
        DisplayName = "SCP Task",
        UITypeName = "WelreRio.SqlServer.SSIS.ScpTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        IconResource = "Scp.Icon.ico",
        TaskContact = "SCP Task; Example Software LLC; SSIS+; © 2006-2018 Example Software LLC; All Rights Reserved; http://www.vendor.example/;",
        TaskType = "DTS90")]
    [Guid("33311658-FE84-4749-8068-EE3C3044E546")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScpTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region Members

        /// <summary>
        /// Connection collection handed to InitializeTask; the ScpConnection and Local accessors
        /// pass it to the ID/name conversions, and it is null until InitializeTask runs.
        /// </summary>
        private Connections m_connections = null;
        TaskHelper m_helper = null;

        /// <summary>
        /// Count of actions that completed in the last Execute; reset to 0 once the SCP client is
        /// open and exposed as ExecutionValue, so with one action per run it ends as 0 or 1.
        /// </summary>
        private int m_numSuccessOperations = 0;

        //properties
        private string m_scpConnection = string.Empty;
        /// <summary>
        /// When true, a failed action ends Execute with Failure at once; when false the failure is
        /// fired as an error and Execute still returns Success.
        /// </summary>
        private bool m_stopOnFail = true;

        private ActionTypes m_action = ActionTypes.SendFiles;

        /// <summary>
        /// When m_isLocalVariable is true, m_local holds a variable name; otherwise it holds a
        /// connection manager ID that the Local accessors map to and from a connection name.
        /// </summary>
        private bool m_isLocalVariable = false;
        private string m_local = string.Empty;

        /// <summary>
        /// When m_isRemoteVariable is true, m_remote names a variable whose value is the remote
        /// path; otherwise it is the remote path itself.
        /// </summary>
        private bool m_isRemoteVariable = false;
        private string m_remote = string.Empty;

        /// <summary>
        /// Progress is fired only while this is true; FireProgress can set it through its ref
        /// argument, and Validate and Execute reset it to true at the start of each run.
        /// </summary>
        private bool m_bFireAgain = true;
        #endregion

        public enum ActionTypes
        {
            SendFiles,
            ReceiveFiles,
        }

        public ScpTask()
        {
            // The helper is created once and reused; Init binds it to the current run's
            // connections, variables and events, and Release ends that binding.
            m_helper = new TaskHelper(Res.Scp.Task);
        }

        #region Overrides
        public override void InitializeTask(Connections connections, VariableDispenser varDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
        {
            // Keeps the collection so the property accessors can resolve connection IDs, then
            // registers the task's custom log entry with consistent frequency.
            m_connections = connections;
            base.InitializeTask(connections, varDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            logEntryInfos.Add(Res.Scp.Task, Res.Scp.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }

        public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser,
            IDTSComponentEvents events, IDTSLogging log)
        {
            // The base result is kept unless a check here fails; any exception from the checks is
            // fired as an error carrying its message and turns the result into Failure.
            DTSExecResult val = base.Validate(connections, varDispenser, events, log);
            m_bFireAgain = true;

            try
            {
                m_helper.Init(connections, varDispenser, events, log);

                // Short-circuits: when a connection check fails the variable checks are skipped,
                // so only the first group of errors is fired.
                if (!_ValidateConnections() || !_ValidateVariables())
                {
                    val = DTSExecResult.Failure;
                }
            }
            catch (System.Exception e)
            {
                m_helper.FireErrorWithArgs(-1073548540, new object[] { e.Message });
                val = DTSExecResult.Failure;
            }
            finally
            {
                // Release runs even when a check throws, pairing the Init above.
                m_helper.Release();
            }

            return val;
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser,
            IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            DTSExecResult execResult = base.Execute(connections, varDispenser, events, log, transaction);
            m_bFireAgain = true;

            // Declared outside the try so the finally block can dispose the client on every exit,
            // including the early returns for failure and cancellation.
            IScpClient sc = null;

            try
            {
                m_helper.Init(connections, varDispenser, events, log);

                // ScpConnection turns the stored ID back into a name, which then indexes the
                // connection collection.
                ConnectionManager cm = connections[ScpConnection];

                object connection = cm.AcquireConnection(null);
                // A null connection is reported with the connection name and ends the run with
                // Failure before any client is created.
                if (connection == null)
                {
                    string message = string.Format(Res.Scp.CantAcquireConnection_1P, ScpConnection);
                    m_helper.FireError(message);
                    return DTSExecResult.Failure;
                }

                m_helper.WriteLog(Res.Scp.AttemptingToConnectToServer);

                // The acquired object must be an SSH client connection; any other type throws
                // InvalidCastException, which the general catch fires as an error. Connect("scp")
                // returns the client used for the transfer.
                ISshClientConnection sshConnection = (ISshClientConnection)connection;
                sc = (IScpClient)sshConnection.Connect("scp");

                m_numSuccessOperations = 0;

                string message1 = string.Format(Res.Scp.ExecutingAction_1P, Action.ToString());
                m_helper.WriteLog(message1);

                int numActions = 1; //for now we have only 1 action per execute
                // _ExecuteAction turns exceptions into a false result instead of throwing, so the
                // outcome is decided here by StopOnFailure.
                if (_ExecuteAction(sc))
                {
                    m_numSuccessOperations++;
                }
                else
                {
                    // With StopOnFailure the run ends with Failure without firing
                    // ActionExecuteFailed; otherwise that error is fired and execution goes on to
                    // progress reporting and Success.
                    if (StopOnFailure)
                    {
                        return DTSExecResult.Failure;
                    }
                    m_helper.FireError(Res.Scp.ActionExecuteFailed);
                }

                if (events != null)
                {
                    if (m_bFireAgain)
                    {
                        m_bFireAgain = false;
                        // Percent complete is numActions * 100 / 1, which gives 100 for the single
                        // action.
                        events.FireProgress(Res.Scp.ActionComplete, numActions * 100 / 1, 0, 1, null, ref m_bFireAgain);
                    }
                    // Cancellation is checked only after the action has run, so a cancel request
                    // lets the transfer finish and then returns Canceled.
                    if (events.FireQueryCancel())
                    {
                        return DTSExecResult.Canceled;
                    }
                }

                execResult = DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                // An ApplicationException ends the run with Failure without firing an error here,
                // unlike other exceptions, which are fired with their message.
                execResult = DTSExecResult.Failure;
            }
            catch (System.Exception e)
            {
                m_helper.FireErrorWithArgs(-1073548540, new object[] { e.Message });
                execResult = DTSExecResult.Failure;
            }
            finally
            {
                if (sc != null)
                    sc.Dispose();

                m_helper.Release();
            }

            return execResult;
        }

        public override object ExecutionValue
        {
            // Returns the success count from the most recent Execute as a boxed int.
            get { return m_numSuccessOperations; }
        }
        #endregion

        #region Persistance
        #region IDTSComponentPersist

        /// <summary>
        /// Reads the ScpData element that SaveToXML writes. A null element throws ArgumentException
        /// and any other element name throws. Missing attributes come back as empty strings, so
        /// Convert.ToBoolean throws FormatException and Enum.Parse throws ArgumentException for
        /// them.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement == null)
            {
                throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);
            }
            if (rootElement.Name != "ScpData")
            {
                throw new Exception(Res.Scp.InvalidDataNode);
            }

            ScpConnection = rootElement.GetAttribute("ScpConnection", string.Empty);
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
            // Parsing is case-sensitive, and a numeric string such as "5" also parses, giving an
            // undefined action that the default branch of _ExecuteAction rejects.
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty), false);
            
            // IsLocalVariable must be set before Local, because the Local setter keeps the value
            // as a variable name or converts it to a connection ID depending on that flag.
            IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute("IsLocalVariable", string.Empty));
            Local = rootElement.GetAttribute("Local", string.Empty);
            
            IsRemoteVariable = Convert.ToBoolean(rootElement.GetAttribute("IsRemoteVariable", string.Empty));
            Remote = rootElement.GetAttribute("Remote", string.Empty);
        }

        /// <summary>
        /// Writes every setting as an attribute of a new ScpData element appended directly to the
        /// document, so doc must not have a root element yet; XmlDocument throws when a second root
        /// is appended.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            if (doc == null)
            {
                throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);
            }


            XmlElement rootElement = doc.CreateElement(null, "ScpData", null);
            doc.AppendChild(rootElement);

            // Connection-backed settings are written from the stored IDs (m_scpConnection,
            // m_local) rather than the names the getters return; Remote is written as entered.
            rootElement.SetAttribute("ScpConnection", null, m_scpConnection);
            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("Action", null, Action.ToString());
            
            rootElement.SetAttribute("IsLocalVariable", null, IsLocalVariable.ToString());
            rootElement.SetAttribute("Local", null, m_local);

            rootElement.SetAttribute("IsRemoteVariable", null, IsRemoteVariable.ToString());
            rootElement.SetAttribute("Remote", null, Remote);
        }
        #endregion

        #region IDTSBreakpointSite
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            // Breakpoint handling, debug mode and suspend/resume are all delegated to m_helper,
            // which holds the related state.
            m_helper.BreakpointManager = manager;
        }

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
            get { return m_helper.SuspendRequired; }
            set { m_helper.SuspendRequired = value; }
        }
        #endregion
        #endregion

        #region Properties
        public string ScpConnection
        {
            // Exposes the SSH connection as a name while storing its ID; both conversions use
            // m_connections, so the value seen depends on the collection given in InitializeTask.
            get { return GetConnectionName(m_connections, m_scpConnection); }
            set { m_scpConnection = GetConnectionID(m_connections, value); }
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

        public bool IsLocalVariable
        {
            get { return m_isLocalVariable; }
            set { m_isLocalVariable = value; }
        }
        public string Local
        {
            // The stored and returned forms depend on IsLocalVariable at the time of each call:
            // set Local to "Files" with the flag false and it is stored as that connection's ID;
            // turn the flag on afterwards and the getter returns the raw ID.
            get 
            {
                return IsLocalVariable ?
                    m_local :
                    GetConnectionName(m_connections, m_local); 
            }
            set 
            {
                m_local = IsLocalVariable ?
                    value :
                    GetConnectionID(m_connections, value); 
            }
        }

        public bool IsRemoteVariable
        {
            get { return m_isRemoteVariable; }
            set { m_isRemoteVariable = value; }
        }
        public string Remote
        {
            // Unlike Local, Remote is stored as given, whether it is a variable name or a literal
            // path.
            get { return m_remote; }
            set { m_remote = value; }
        }
        #endregion

        #region Helpers
        private bool _ValidateConnections()
        {
            // Checks run in order and stop at the first failure: a non-variable local side must be
            // a FILE or FLATFILE connection, the SCP connection must be SSH, and a literal remote
            // path must be non-empty. Variable-based values are checked in _ValidateVariables.
            bool result = true;

            if (!IsLocalVariable)
                result = m_helper.ValidateConnection(Local, new string[] { "FILE", "FLATFILE" });

            if (result && !m_helper.ValidateConnection(ScpConnection, "SSH"))
                result = false;

            if (result && !IsRemoteVariable)
                result = _ValidateRemote(Remote);

            return result;
        }

        private bool _ValidateVariables()
        {
            // Only variable-based settings are checked here: a local variable must hold a
            // non-empty value, and a remote variable's value goes through _ValidateRemote; the
            // remote check is skipped once the local one fails.
            bool result = true;

            if (IsLocalVariable)
            {
                string localVar = m_helper.GetVariable(Local);
                result = !String.IsNullOrEmpty(localVar);
                if (!result)
                {
                    m_helper.FireError(Res.Scp.LocalInvalid);
                }
            }

            if (result && IsRemoteVariable)
            {
                string remoteVar = m_helper.GetVariable(Remote);
                result = _ValidateRemote(remoteVar);
            }

            return result;
        }

        private bool _ValidateRemote(string remote)
        {
            // True for any non-empty string; otherwise a coded error is fired. Only emptiness is
            // checked, not the form of the path.
            bool result = false;
            if (String.IsNullOrEmpty(remote))
            {
                m_helper.FireError(-1073573522);
            }
            else
            {
                result = true;
            }
            return result;
        }

        private bool _ExecuteAction(IScpClient scpClient)
        {
            // Dispatches on Action and turns every exception into false, so no exception from the
            // transfer itself reaches Execute. Exceptions other than ApplicationException are
            // fired with their message, and the success log entry is written only when the
            // transfer returns normally.
            bool result = true;

            try
            {
                switch (Action)
                {
                    case ActionTypes.SendFiles:
                        _ExecuteSend(scpClient);
                        break;
                    case ActionTypes.ReceiveFiles:
                        _ExecuteReceive(scpClient);
                        break;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
                }
                string logString = String.Format(Res.Scp.LogExecutedAction_1P, Action.ToString());
                m_helper.WriteLog(logString);
            }
            catch (ApplicationException)
            {
                result = false;
            }
            catch (Exception e)
            {
                result = false;
                m_helper.FireErrorWithArgs(-1073548540, new object[] { e.Message });
            }

            return result;
        }

        private void _ExecuteSend(IScpClient scpClient)
        {
            // The local path is the variable's value or the file connection's path; an empty
            // result throws, which _ExecuteAction reports.
            string localStr = IsLocalVariable ?
                m_helper.GetVariable(Local) :
                m_helper.GetConnectionFile(Local);

            if (String.IsNullOrEmpty(localStr))
            {
                throw new Exception(Res.Scp.LocalInvalid);
            }

            string remoteStr = _GetRemote().ToString();

            // The third argument is true when the local path is an existing directory or the local
            // file connection is set up as a folder; a FILE connection with usage type
            // CreateFolder gives true even before the folder exists.
            scpClient.Send(localStr, remoteStr, Directory.Exists(localStr) || _IsLocalFolder());
        }

        private void _ExecuteReceive(IScpClient scpClient)
        {
            string localStr = IsLocalVariable ?
                m_helper.GetVariable(Local) :
                m_helper.GetConnectionFile(Local);

            if (String.IsNullOrEmpty(localStr))
            {
                throw new Exception(Res.Scp.LocalInvalid);
            }

            string remoteStr = _GetRemote().ToString();

            // Same as sending, but with the remote path first and the local path second; the
            // folder test uses the same local checks.
            scpClient.Receive(remoteStr, localStr, Directory.Exists(localStr) || _IsLocalFolder());
        }

        private object _GetRemote()
        {
            // The remote path is the variable's value or the literal setting, and an empty value
            // throws; it is returned as object, so callers call ToString on it.
            string remoteStr = IsRemoteVariable ?
                m_helper.GetVariable(Remote) :
                Remote;

            if (String.IsNullOrEmpty(remoteStr))
            {
                throw new Exception(Res.Scp.RemoteInvalid);
            }
            return remoteStr;
        }

        private bool _IsLocalFolder()
        {
            // Only a FILE connection on the local side can mark a folder; a local variable or a
            // FLATFILE connection gives false.
            bool isFolder = false;
            if (!IsLocalVariable)
            {
                ConnectionManager cm = m_helper.GetConnectionManager(Local);
                if (cm.CreationName == "FILE")
                {
                    object obj = cm.Properties["FileUsageType"].GetValue(cm);

                    // FileUsageType is read through the property collection and parsed from its
                    // string form, ignoring case, so either a name or a numeric value maps onto
                    // DTSFileConnectionUsageType.
                    DTSFileConnectionUsageType usageType = (DTSFileConnectionUsageType)Enum.Parse(typeof(DTSFileConnectionUsageType), obj.ToString(), true);

                    isFolder = (usageType == DTSFileConnectionUsageType.ExistingFolder || usageType == DTSFileConnectionUsageType.CreateFolder);
                }
            }

            return isFolder;
        }
        #endregion
    }
}
