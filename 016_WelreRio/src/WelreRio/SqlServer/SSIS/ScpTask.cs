/*
 * Implements an SSIS control-flow task that copies files over SCP in one direction: it sends a
 * local path to a remote path, or receives a remote path into a local one. The designer settings
 * are the connection, the action, the local and remote sources, and stop-on-failure. They live in
 * private fields, are saved as attributes of one XML element by SaveToXML and LoadFromXML, and are
 * exposed through properties that translate connection ids to names. Validate and Execute each
 * initialize the shared helper, run their checks or the transfer, and release the helper in
 * finally. Execute acquires the SCP connection, opens a client, and dispatches on Action through
 * ProcessAction to SendFiles or ReceiveFiles. It records 0 or 1 in rowCount, which ExecutionValue
 * returns.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Microsoft.SqlServer.Dts.Runtime;

using System.ComponentModel;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the task with the SSIS runtime under a display name, an icon resource and a
    /// designer UI type; the Guid attribute fixes the class's COM identity.
    /// </summary>
    [
    EditorBrowsable(EditorBrowsableState.Never),
    Microsoft.SqlServer.Dts.Runtime.DtsTask(
        DisplayName = "SCP Task",
        IconResource = "Scp.Icon.ico",
        TaskContact = "SCP Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        TaskType = "DTS100",
        LocalizationType = typeof(ScpTask),
        UITypeName = "WelreRio.SqlServer.SSIS.ScpTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"),
    System.Runtime.InteropServices.Guid("A16E31D1-608F-4D89-8E0D-8F2B5A225159")
    ]
    public class ScpTask :
        Microsoft.SqlServer.Dts.Runtime.Task,
        Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist,
        Microsoft.SqlServer.Dts.Runtime.IDTSBreakpointSite,
        Microsoft.SqlServer.Dts.Runtime.IDTSSuspend
    {
        // error codes
        private const int ErrorWithMessage = -1073548540;
        /// <summary>
        /// RemoteInvalidError is fired by ValidateRemote when the remote path or remote variable
        /// value is empty.
        /// </summary>
        private const int RemoteInvalidError = -1073573522;

        // actual members that are persisted
        private string scpConnection = string.Empty;
        /// <summary>
        /// With the default true, a failed action makes Execute return Failure; when false, an
        /// error event is fired but Execute goes on and can still return Success.
        /// </summary>
        private bool stopOnFailure = true;
        /// <summary>
        /// Not initialized, so a new task starts with the enum's zero value, SendFiles.
        /// </summary>
        private ActionTypes action;
        /// <summary>
        /// Decides how local is read: as a variable name or as a connection manager id; it has to
        /// be set before Local, because the Local setter branches on it.
        /// </summary>
        private bool isLocalVariable = false;
        private string local = string.Empty; // variable or connectionmanager id
        private bool isRemoteVariable = false;
        /// <summary>
        /// A literal remote path is used as-is; a variable name is resolved through the helper at
        /// validation and run time.
        /// </summary>
        private string remote = string.Empty; // variable or path

        // operational variables
        private Connections connections;
        /// <summary>
        /// Created once per task, then bound by Init at the start of every Validate and Execute and
        /// unbound by Release in their finally blocks.
        /// </summary>
        private TaskHelper helper;
        /// <summary>
        /// Reset to 0 on each Execute and incremented only when the single action succeeds, so it
        /// is always 0 or 1 afterwards.
        /// </summary>
        private int rowCount = 0;
        /// <summary>
        /// Reset to true at the start of Validate and Execute; it gates the one progress event that
        /// Execute fires.
        /// </summary>
        private bool suspend = true;

        public ScpTask()
        {
            helper = new TaskHelper(Res.Scp.Task);
        }

        /// <summary>
        /// Stores connections before anything else, so the ScpConnection and Local properties can
        /// translate ids and names outside Validate and Execute. It also registers this task's log
        /// entry with Occasional frequency.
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
            // store connections
            this.connections = connections;

            // default
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            // IDTSBreakpointSite
            helper.TrackInitialize();

            // log events
            logEntryInfos.Add(Res.Scp.Task, Res.Scp.LogEntryDesc, Microsoft.SqlServer.Dts.Runtime.DTSLogEntryFrequency.Occasional);
        }

        /// <summary>
        /// Validate the property settings.
        /// </summary>
        public override DTSExecResult Validate(
            Connections connections,
            VariableDispenser varDispenser,
            IDTSComponentEvents events,
            IDTSLogging log)
        {
            // The base result is kept unless a check below fails or throws, either of which forces
            // Failure.
            DTSExecResult result = base.Validate(connections, varDispenser, events, log);

            // IDTSBreakpointSite
            suspend = true;

            // The || short-circuits, so variable checks run only after the connection and
            // literal-path checks pass; an exception is reported with its message and becomes
            // Failure.
            try
            {
                // default
                helper.Init(connections, varDispenser, events, log, false);

                // do other validations
                if (!ValidateHandlers() ||
                    !ValidateVariables())
                {
                    result = DTSExecResult.Failure;
                }
            }
            catch (Exception e)
            {
                helper.FireErrorWithArgs(ErrorWithMessage, e.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                // Runs on every path, including the exception path, so each Init is paired with a
                // Release.
                helper.Release();
            }
            return result;
        }

        /// <summary>
        /// Called to explicitly tell the task to execute.
        /// </summary>
        /// <returns>The result of the execution: Success, Failure, or Canceled.</returns>
        public override DTSExecResult Execute(
            Connections connections,
            VariableDispenser varDispenser,
            IDTSComponentEvents events,
            IDTSLogging log,
            object transaction)
        {
            DTSExecResult result = base.Execute(connections, varDispenser, events, log, transaction);

            // IDTSBreakpointSite
            suspend = true;

            // Declared outside the try so the finally block can dispose the client even when an
            // early return leaves the try.
            IScpClient scpClient = null;
            try
            {
                // default
                helper.Init(connections, varDispenser, events, log, true);

                // acquire resources
                object connection = connections[ScpConnection].AcquireConnection(null);
                // A null connection ends the task with Failure; the finally block still releases
                // the helper.
                if (connection == null)
                {
                    helper.FireError(Res.Scp.CantAcquireConnection_1P, ScpConnection);
                    return DTSExecResult.Failure;
                }

                // connect
                helper.WriteLog(Res.Scp.AttemptingToConnectToServer);
                // The casts require the connection manager to yield an ISshClientConnection whose
                // Connect result is an IScpClient; a mismatch throws InvalidCastException, which
                // the general catch reports with its message.
                scpClient = (IScpClient)((ISshClientConnection)connection).Connect(Res.Elem__ScpClientName);

                // execute action
                rowCount = 0;
                helper.WriteLog(string.Format(Res.Scp.ExecutingAction_1P, Action.ToString()));
                // Three outcomes: success counts one row; a failure with StopOnFailure returns
                // Failure; a failure without it only fires an error and carries on toward Success.
                if (ProcessAction(scpClient))
                    ++rowCount;
                else if (StopOnFailure)
                    return DTSExecResult.Failure;
                else
                    helper.FireError(Res.Scp.ActionExecuteFailed);

                // report progress
                if (events != null)
                {
                    // Fires at most once per run, because suspend is cleared before the call; the
                    // handler may write back through the ref argument.
                    if (suspend)
                    {
                        suspend = false;
                        // The arguments trace to one action out of one: percent 1 * 100 / 1 = 100,
                        // with progress counts 0 and 1.
                        events.FireProgress(Res.Scp.ActionComplete, 1 * 100 / 1, 0, 1, null, ref suspend);
                    }

                    // cancellation
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

                // Reached only when no failure return was taken and the query-cancel check did not
                // return Canceled.
                result = DTSExecResult.Success;
            }
            catch (System.ApplicationException)
            {
                // ApplicationException ends the task without firing any further error event; any
                // other exception is reported with its message.
                result = DTSExecResult.Failure;
            }
            catch (Exception e)
            {
                helper.FireErrorWithArgs(ErrorWithMessage, e.Message);
                result = DTSExecResult.Failure;
            }
            finally
            {
                // close connection
                if (scpClient != null)
                    scpClient.Dispose();

                // release resources
                helper.Release();
            }

            return result;
        }

        /// <summary>
        /// Number of successfully executed actions.
        /// </summary>
        /// <returns>Task specific execution result.</returns>
        public override object ExecutionValue
        {
            get
            {
                // Boxed int, 0 or 1, as set by the last Execute.
                return rowCount;
            }
        }

        public void LoadFromXML(
            XmlElement rootElement,
            IDTSInfoEvents events)
        {
            // A missing attribute comes back as an empty string, and Convert.ToBoolean and
            // Enum.Parse throw on that, so every attribute written by SaveToXML is required.
            helper.LoadFromXml(rootElement, Res.Elem__Main);

            ScpConnection = rootElement.GetAttribute(Res.Elem__ScpConnection, string.Empty);
            StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(Res.Elem__StopOnFailure, string.Empty));
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute(Res.Elem__Action, string.Empty));
            // IsLocalVariable is loaded before Local and IsRemoteVariable before Remote, because
            // the Local setter picks id translation based on IsLocalVariable.
            IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute(Res.Elem__IsLocalVariable, string.Empty));
            Local = rootElement.GetAttribute(Res.Elem__Local, string.Empty);
            IsRemoteVariable = Convert.ToBoolean(rootElement.GetAttribute(Res.Elem__IsRemoteVariable, string.Empty));
            Remote = rootElement.GetAttribute(Res.Elem__Remote, string.Empty);
        }

        public void SaveToXML(
            XmlDocument doc,
            IDTSInfoEvents events)
        {
            XmlElement rootElement = helper.CreateRootElement(doc, Res.Elem__Main);
            // The raw fields scpConnection and local are written here, not the name-returning
            // property getters.
            rootElement.SetAttribute(Res.Elem__ScpConnection, null, scpConnection);
            rootElement.SetAttribute(Res.Elem__StopOnFailure, null, StopOnFailure.ToString());
            // Action is stored by enum member name, so renaming an ActionTypes member breaks
            // loading of saved packages.
            rootElement.SetAttribute(Res.Elem__Action, null, Action.ToString());
            rootElement.SetAttribute(Res.Elem__IsLocalVariable, null, IsLocalVariable.ToString());
            rootElement.SetAttribute(Res.Elem__Local, null, local);
            rootElement.SetAttribute(Res.Elem__IsRemoteVariable, null, IsRemoteVariable.ToString());
            rootElement.SetAttribute(Res.Elem__Remote, null, Remote);
        }

        /// <summary>
        /// IDTSBreakpointSite method
        /// </summary>
        public void AcceptBreakpointManager(Microsoft.SqlServer.Dts.Runtime.BreakpointManager manager)
        {
            // This and the following IDTSBreakpointSite and IDTSSuspend members only forward to
            // the helper, which holds the breakpoint and suspend state.
            helper.BreakpointManager = manager;
        }

        /// <summary>
        /// IDTSBreakpointSite property
        /// </summary>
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

        /// <summary>
        /// IDTSSuspend method
        /// </summary>
        public void ResumeExecution()
        {
            helper.ResumeExecution();
        }

        /// <summary>
        /// IDTSSuspend method
        /// </summary>
        public void SuspendExecution()
        {
            helper.SuspendExecution();
        }

        /// <summary>
        /// IDTSSuspend property
        /// </summary>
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

        [Browsable(false)]
        public static string TaskDisplayName
        {
            get
            {
                return Res.Scp.Task;
            }
        }

        [Browsable(false)]
        public static string TaskDescription
        {
            get
            {
                return Res.Scp.TaskDescription;
            }
        }

        public string ScpConnection
        {
            get
            {
                // The field holds a connection id; the getter returns the connection name through
                // connections, and the setter converts a given name back to an id.
                return GetConnectionName(connections, scpConnection);
            }
            set
            {
                scpConnection = GetConnectionID(connections, value);
            }
        }

        public bool StopOnFailure
        {
            get
            {
                return stopOnFailure;
            }
            set
            {
                stopOnFailure = value;
            }
        }

        public ActionTypes Action
        {
            get
            {
                return action;
            }
            set
            {
                action = value;
            }
        }

        public bool IsLocalVariable
        {
            get
            {
                return isLocalVariable;
            }
            set
            {
                isLocalVariable = value;
            }
        }

        public string Local
        {
            get
            {
                // return name or id depending on type
                return IsLocalVariable ? local : GetConnectionName(connections, local);
            }
            set
            {
                // store name or id depending on type
                local = IsLocalVariable ? value : GetConnectionID(connections, value);
            }
        }

        public bool IsRemoteVariable
        {
            get
            {
                return isRemoteVariable;
            }
            set
            {
                isRemoteVariable = value;
            }
        }

        public string Remote
        {
            get
            {
                return remote;
            }
            set
            {
                remote = value;
            }
        }

        private bool ValidateHandlers()
        {
            bool result = true;

            // Local connection manager
            if (!IsLocalVariable)
            {
                // A local connection manager must be of type FILE; later checks run only while
                // result is still true.
                result = helper.ValidateConnection(Local, "FILE", Res.Elem__LocalConnectionType);
            }

            // scp connection manager
            if (result && !helper.ValidateConnection(ScpConnection, Res.Elem__ScpConnectionType))
            {
                result = false;
            }

            // remote path variable
            if (result && !IsRemoteVariable)
            {
                // Only a literal remote path is checked here; a remote variable's value is checked
                // in ValidateVariables.
                result = ValidateRemote(Remote);
            }

            return result;
        }

        private bool ValidateVariables()
        {
            bool result = true;

            // local variable
            if (IsLocalVariable)
            {
                // Checks the variable's current value, not its name: an empty or null value fails
                // with LocalInvalid.
                result = (string.IsNullOrEmpty(helper.GetVariable(Local)) == false);
                if (!result)
                    helper.FireError(Res.Scp.LocalInvalid);
            }

            // remote variable
            if (result && IsRemoteVariable)
            {
                // Resolves the variable to its value first, so an empty value fires
                // RemoteInvalidError through ValidateRemote.
                string remote = helper.GetVariable(Remote);
                result = ValidateRemote(remote);
            }

            return result;
        }

        private bool ValidateRemote(string remote)
        {
            bool result = false;
            if (string.IsNullOrEmpty(remote))
                helper.FireError(RemoteInvalidError);
            else
                result = true;
            return result;
        }

        private bool ProcessAction(IScpClient scpClient)
        {
            bool result = true;

            try
            {
                switch (Action)
                {
                    case ActionTypes.SendFiles:
                        SendFiles(scpClient);
                        break;
                    case ActionTypes.ReceiveFiles:
                        ReceiveFiles(scpClient);
                        break;
                    default:
                        // An unknown Action value throws; the general catch below turns it into an
                        // error event and a false result.
                        throw(new Exception(string.Format(Res.Common.UnhandledType_1P, Action)));
                }
                helper.WriteLog(string.Format(Res.Scp.LogExecutedAction_1P, Action.ToString()));

            }
            catch (System.ApplicationException)
            {
                // Returns false without firing a further error, while other exceptions fire
                // ErrorWithMessage with their message.
                result = false;
            }
            catch (Exception e)
            {
                result = false;
                helper.FireErrorWithArgs(ErrorWithMessage, e.Message);
            }

            return result;
        }

        private void SendFiles(
            IScpClient scpClient)
        {
            // local could be variable or connection manager
            string localStr = IsLocalVariable ? helper.GetVariable(Local) : helper.GetConnectionFile(Local);
            if (string.IsNullOrEmpty(localStr))
                throw(new Exception(Res.Scp.LocalInvalid));

            // remote could be a variable or path
            string remoteStr = GetRemoteString().ToString();

            // The third argument is true when the local path is an existing directory or when a
            // FILE connection manager is set to folder usage; AutoCreate is evaluated only if the
            // directory test is false.
            scpClient.Send(localStr, remoteStr, Directory.Exists(localStr) || AutoCreate());
        }

        private void ReceiveFiles(
            IScpClient scpClient)
        {
            // local could be variable or connection manager
            string localStr = IsLocalVariable ? helper.GetVariable(Local) : helper.GetConnectionFile(Local);
            if (string.IsNullOrEmpty(localStr))
                throw(new Exception(Res.Scp.LocalInvalid));

            // remote is a variable or path name
            string remoteStr = GetRemoteString().ToString();

            // Same flag rule as SendFiles, with source and destination swapped.
            scpClient.Receive(remoteStr, localStr, Directory.Exists(localStr) || AutoCreate());
        }

        private object GetRemoteString()
        {
            // A literal Remote is used directly, and a variable is resolved to its value; an empty
            // result throws RemoteInvalid, which ProcessAction reports.
            string remoteStr = IsRemoteVariable ? helper.GetVariable(Remote) : Remote;
            if (string.IsNullOrEmpty(remoteStr))
                throw(new Exception(Res.Scp.RemoteInvalid));

            return remoteStr;
        }

        private bool AutoCreate()
        {
            bool bAutoCreate = false;

            if (!IsLocalVariable)
            {
                ConnectionManager cm = helper.GetConnectionManager(Local);
                // Only FILE connection managers are inspected: their usage property is parsed
                // case-insensitively into DTSFileConnectionUsageType, and CreateFolder or
                // ExistingFolder yields true.
                if (cm.CreationName == "FILE")
                {
                    object O = cm.Properties[Res.Elem__FileUsageProperty].GetValue(cm);
                    DTSFileConnectionUsageType usageType =
                        (DTSFileConnectionUsageType)Enum.Parse(typeof(DTSFileConnectionUsageType), O.ToString(), true);

                    bAutoCreate =
                        usageType == DTSFileConnectionUsageType.DTSFileUsage_CreateFolder ||
                        usageType == DTSFileConnectionUsageType.DTSFileUsage_ExistingFolder;
                }
            }

            return bAutoCreate;
        }

        public enum ActionTypes
        {
            SendFiles = 0,
            ReceiveFiles = 1
        }
    }
}
