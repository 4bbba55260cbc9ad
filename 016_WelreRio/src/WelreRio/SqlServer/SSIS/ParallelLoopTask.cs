/*
 * Runs the iterations of a Foreach loop found in another package in parallel instead of one after
 * another. Execute acquires the package connection and hands it to ExecuteParallelLoop. That
 * method finds the loop by name and requires it to be disabled and to have an enumerator. It takes
 * a snapshot of the parent's variables, clones the root package into several loop packages with
 * ParallelPackageCloner, and runs each clone on its own thread. After every join it copies changed
 * variable values back to the loop's parent. The TaskHelper th is set up with Init at the start of
 * Validate and Execute and released in their finally blocks.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Xml;
    using WelreRio.SqlServer.SSIS.Forms;
    using Microsoft.SqlServer.Dts.Runtime;

    [System.Runtime.InteropServices.Guid("A7839D13-BFEC-49FD-A018-C316823996CA")]
    [DtsTask(
    DisplayName = "Parallel Loop Task",
    IconResource = "ParallelLoop.Icon.ico",
    TaskContact = "Parallel Loop Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.vendor.example/;",
    TaskType = "DTS100",
    UITypeName = "WelreRio.SqlServer.SSIS.ParallelLoopTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
    LocalizationType = typeof(ParallelLoopTask))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ParallelLoopTask
        : Microsoft.SqlServer.Dts.Runtime.Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region | Members

        /// <summary>
        /// Saved by InitializeTask; the PackageConnection property uses it to map between
        /// connection names and IDs.
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.Connections connections;
        private TaskHelper th;

        /// <summary>
        /// Set to 0 before the loop runs and raised to 1 only when the whole parallel loop
        /// succeeds; exposed as ExecutionValue.
        /// </summary>
        private int executionValue;
        /// <summary>
        /// Reset by Validate and Execute so the completion progress event is fired at most once per
        /// run.
        /// </summary>
        private bool firstTime = true;

        private bool stopOnFailure = true;

        private string pkConnection = string.Empty;
        private string loopName = string.Empty;
        /// <summary>
        /// -1 means the task sets no limit of its own; GetMaxConcurrentExecutables then falls back
        /// to the package setting or the processor count.
        /// </summary>
        private int maxExecs = -1;
        #endregion

        public ParallelLoopTask()
            : base()
        {
            th = new TaskHelper(Res.ParallelLoop.Task);
        }

        #region | Initialization

        public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
        {
            this.connections = connections;

            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            th.TrackInitialize();

            // Registers this task's log entry type so th.WriteLog entries are accepted by the
            // runtime.
            logEntryInfos.Add(Res.ParallelLoop.Task, Res.ParallelLoop.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }

        public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            var ret = base.Validate(connections, varDispenser, events, log);
            firstTime = true;
            try
            {
                th.Init(connections, varDispenser, events, log, false);

                // The checks short-circuit, so a bad MaxExecutables value stops validation before
                // the connection is checked.
                if (!ValidateConfig() || !ValidatePackageConnection() || !ValidateForEachLoop())
                    ret = DTSExecResult.Failure;
            }
            catch (Exception e)
            {
                th.FireErrorWithArgs(-1073548540, e.Message);
                ret = DTSExecResult.Failure;
            }
            finally
            {
                // Runs on both success and exception paths, so th never keeps the validation-time
                // connections and events.
                th.Release();
            }
            return ret;
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            var ret = base.Execute(connections, varDispenser, events, log, transaction);
            firstTime = true;

            Microsoft.SqlServer.Dts.Runtime.IPackageConnection p = null;
            try
            {
                th.Init(connections, varDispenser, events, log, true);

                // PackageConnection returns the connection name, which is used here as the key
                // into the connections collection.
                var obj = connections[this.PackageConnection].AcquireConnection(null);
                if (obj == null)
                {
                    th.FireError(Res.ParallelLoop.CantAcquireConnection_1P, PackageConnection);
                    return DTSExecResult.Failure;
                }
                th.WriteLog(Res.ParallelLoop.AttemptingToConnectToPackage);
                p = (IPackageConnection)obj;
                p.Execute();

                executionValue = 0;

                th.WriteLog(Res.ParallelLoop.ExecutingAction);

                var taskCount = 1; // This is a single executable, thus contributing a single task to progress.
                bool r = ExecuteParallelLoop(p, transaction);

                if (r)
                    executionValue++;
                else
                {
                    // When StopOnFailure is true the task fails quietly here, relying on errors
                    // already fired inside ExecuteParallelLoop; otherwise it fires
                    // ActionExecuteFailed and still ends in Success.
                    if (StopOnFailure)
                        return DTSExecResult.Failure;
                    
                    th.FireError(Res.ParallelLoop.ActionExecuteFailed);
                }

                if (events != null)
                {
                    if (firstTime)
                    {
                        firstTime = false;
                        // With taskCount 1 the percentage is 100 * 1 / 1 = 100, so one completion
                        // event is reported.
                        events.FireProgress(Res.ParallelLoop.ActionComplete, 100 * taskCount / 1,
                            0, 1, null, ref firstTime);
                    }

                    // A cancel request is only checked after the parallel loop has finished.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

                return DTSExecResult.Success;
            }
            catch (ApplicationException)
            {
                // Returns Failure without firing a further error event.
                return DTSExecResult.Failure;
            }
            catch (Exception ex)
            {
                th.FireErrorWithArgs(-1073548540, ex.Message);
                return DTSExecResult.Failure;
            }
            finally
            {
                if (p != null)
                {
                    // Waits for the package connection even when the run fails or throws, then
                    // drops the reference.
                    p.WaitToFinish();
                    p = null;
                }
                th.Release();
            }
        }

        /// <summary>
        /// Returns 1 after a successful loop and 0 otherwise.
        /// </summary>
        public override Object ExecutionValue
        {
            get
            {
                return executionValue;
            }
        }

        #endregion

        #region | Serialization

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            th.LoadFromXml(rootElement, "ParallelLoop");

            // Missing attributes come back as empty strings; Convert.ToBoolean and Convert.ToInt32
            // throw FormatException on an empty string, so StopOnFailure and MaxExecs must both be
            // present.
            StopOnFailure = System.Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
            // The setter turns the stored name into a connection ID using the connections saved by
            // InitializeTask.
            PackageConnection = rootElement.GetAttribute("PackageConnection", string.Empty);
            ForEachLoop = rootElement.GetAttribute("ForEachLoop", string.Empty);
            MaxExecutables = Convert.ToInt32(rootElement.GetAttribute("MaxExecs", string.Empty));
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Writes everything as attributes of one "ParallelLoop" root element, matching the
            // names LoadFromXML reads.
            var parent = th.CreateRootElement(doc, "ParallelLoop");

            parent.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            parent.SetAttribute("PackageConnection", null, PackageConnection);
            parent.SetAttribute("ForEachLoop", null, ForEachLoop);
            parent.SetAttribute("MaxExecs", null, MaxExecutables.ToString());
        }

        #endregion

        #region IDTSBreakpointSite Members

        /// <summary>
        /// The breakpoint and suspend members below all forward to th, which holds that state.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            th.BreakpointManager = manager;
        }

        public bool DebugMode
        {
            get
            {
                return th.DebugMode;
            }
            set
            {
                th.DebugMode = value;
            }
        }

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
            get
            {
                return th.SuspendRequired;
            }
            set
            {
                th.SuspendRequired = value;
            }
        }

        #endregion

        #region | Public Properties

        [Browsable(false)]
        public static string TaskDisplayName
        {
            get
            {
                return Res.ParallelLoop.Task;
            }
        }

        [Browsable(false)]
        public static string TaskDescription
        {
            get
            {
                return Res.ParallelLoop.TaskDescription;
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

        /// <summary>
        /// The field stores the connection ID, while the property gets and sets the connection
        /// name, so renaming the connection does not break the link.
        /// </summary>
        public string PackageConnection
        {
            get 
            {
                return GetConnectionName(connections, pkConnection);
            }
            set
            {
                pkConnection = GetConnectionID(connections, value);
            }
        }

        public string ForEachLoop
        {
            get
            {
                return loopName;
            }
            set
            {
                loopName = value;
            }
        }

        public int MaxExecutables
        {
            get 
            {
                return maxExecs;
            }
            set
            {
                maxExecs = value;
            }
        }

        #endregion

        #region | Validation

        private bool ValidateConfig()
        {
            var success = false;
            // Accepts -1 (no limit) or any positive count; for example 0 and -2 both fail with
            // MaxExecsInvalid.
            if (MaxExecutables < -1 || MaxExecutables == 0)
            {
                th.FireError(Res.ParallelLoop.MaxExecsInvalid);
            }
            else
                success = true;
            return success;
        }

        private bool ValidatePackageConnection()
        {
            return th.ValidateConnection(PackageConnection, ConnectionUIHandler.PACKAGE_CONNECTION_KEY);
        }

        private bool ValidateForEachLoop()
        {
            return true;
        }

        #endregion

        #region | Actions

        /// <summary>
        /// Returns false on failure. An ApplicationException, which a worker stores when its
        /// package does not succeed, fails without a new error event. Any other exception is
        /// reported through th.
        /// </summary>
        private bool ExecuteParallelLoop(IPackageConnection p, object tx)
        {
            var success = true;

            try
            {
                // The loop is looked up by the name in ForEachLoop; a missing loop raises
                // LoopInvalid.
                var thisForEachLoop = (Microsoft.SqlServer.Dts.Runtime.ForEachLoop)p.GetObjectFromPackage(ForEachLoop);
                if (thisForEachLoop == null)
                    throw new Exception(Res.ParallelLoop.LoopInvalid);

                // The loop must be marked Disable; an enabled loop raises DisableLoop.
                if (!thisForEachLoop.Disable)
                    throw new Exception(Res.ParallelLoop.DisableLoop);

                if (thisForEachLoop.ForEachEnumerator == null)
                    throw new Exception(Res.ParallelLoop.LoopEnumNotInitialized);

                // Holds each non-skippable variable's value before the run; GetVarChangesFromPkg
                // copies back only values that differ from it.
                var savedVars = new Hashtable();
                foreach (Variable v in thisForEachLoop.Parent.Variables)
                {
                    if (IsSkippableVariable(v))
                        continue;
                    savedVars[v.Name] = v.Value;
                }

                // Get the root.
                var node = (DtsContainer)thisForEachLoop;
                // Climbs parent links to the topmost container, which is cast to Package and
                // handed to the cloner.
                while (node.Parent != null)
                    node = node.Parent;
                var pkg = (Package)node;

                var s = new Stopwatch();
                s.Start();

                // The resulting count is passed to SetupLoopsPkg along with the root package and
                // the loop.
                int maxConcurrentExecutables = GetMaxConcurrentExecutables(pkg, MaxExecutables);

                var loopPackages = ParallelPackageCloner.SetupLoopsPkg(
                    pkg,
                    thisForEachLoop,
                    maxConcurrentExecutables);
                // The stopwatch measures only the cloning time reported in this information
                // message.
                th.FireInformation(string.Format(Res.ParallelLoop.ClonedPackage, maxConcurrentExecutables, s.Elapsed.TotalSeconds));

                // Need to execute a bit like a parallel container.
                var threads = new List<LoopPackageExecSettings>();
                // Each cloned loop package gets its own thread, and all of them are started before
                // any is joined.
                foreach (var loopPackage in loopPackages)
                {
                    var execSettings = new LoopPackageExecSettings
                    {
                        Thread = new System.Threading.Thread(ExecuteThread),
                        Package = loopPackage,
                        Transaction = tx
                    };
                    execSettings.Thread.Start(execSettings);

                    threads.Add(execSettings);
                }

                // Threads are joined in start order and their changes merged one by one. If
                // several clones change the same variable, the value from the last merged clone
                // wins.
                foreach (var thread in threads)
                {
                    thread.Thread.Join();
                    GetVarChangesFromPkg(thread.Package, thisForEachLoop.Parent, savedVars);
                }

                // Errors are rethrown only after every thread has been joined and merged, and only
                // the first recorded exception is raised.
                foreach (var thread in threads)
                    if (thread.Exception != null)
                        throw thread.Exception;
                return success;
            }
            catch (ApplicationException)
            {
                return false;
            }
            catch (Exception ex)
            {
                success = false;
                th.FireErrorWithArgs(-1073548540, ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Uses the smaller limit when both are set; for example package 4 and config 8 give 4. If
        /// only one is set, that one is used. If both are -1 the result is ProcessorCount + 2, for
        /// example 8 + 2 = 10.
        /// </summary>
        private int GetMaxConcurrentExecutables(Package package, int configMaxConcurrentExecutables)
        {
            var r = -1;
            if (package.MaxConcurrentExecutables != -1 && configMaxConcurrentExecutables != -1)
                r = Math.Min(package.MaxConcurrentExecutables, configMaxConcurrentExecutables);
            else if (package.MaxConcurrentExecutables != -1)
                r = package.MaxConcurrentExecutables;
            else
                r = configMaxConcurrentExecutables;

            if (r == -1) // If after searching for concurrent executables setting the value is still not setup then 
            {
                r = Environment.ProcessorCount + 2;
            }

            return r;
        }

        /// <summary>
        /// Locks every non-skippable source variable for read and the same name in the target for
        /// write. It then fetches both locked sets, copies each source value that differs from the
        /// snapshot, and unlocks both sets in finally.
        /// </summary>
        private void GetVarChangesFromPkg(DtsContainer source, DtsContainer target, Hashtable saved)
        {
            // Lock the variables for the whole process.
            foreach (Variable v in source.Variables)
            {
                if (IsSkippableVariable(v))
                    continue;
                source.VariableDispenser.LockForRead(v.Name);
                target.VariableDispenser.LockForWrite(v.Name);
            }

            // Prep stuff.
            Microsoft.SqlServer.Dts.Runtime.Variables fromVars = null;
            source.VariableDispenser.GetVariables(ref fromVars);
            Microsoft.SqlServer.Dts.Runtime.Variables toVars = null;
            target.VariableDispenser.GetVariables(ref toVars);

            try
            {
                foreach (Variable v in fromVars)
                {
                    // object.Equals treats two nulls as equal and otherwise compares values, so an
                    // unchanged value is never written back.
                    if (!object.Equals(v.Value, saved[v.Name]))
                        toVars[v.Name].Value = v.Value;
                }
            }
            finally
            {
                toVars.Unlock();
                fromVars.Unlock();
            }
        }

        /// <summary>
        /// Runs on a worker thread and never lets an exception escape. A non-success result is
        /// stored as a plain ApplicationException, and any thrown exception is stored as is, for
        /// the joining thread to rethrow.
        /// </summary>
        private void ExecuteThread(object tx)
        {
            var execSettings = (LoopPackageExecSettings)tx;

            try
            {
                // Events and logging from the cloned package are forwarded through th, so they
                // appear under this task.
                if (execSettings.Package.Execute(null, null, new EventHandler(th.Events), th.Log, execSettings.Transaction) != DTSExecResult.Success)
                {
                    execSettings.Exception = new ApplicationException();
                }
            }
            catch (Exception ex)
            {
                execSettings.Exception = ex;
            }
        }

        #endregion

        #region | Helpers

        private bool IsSkippableVariable(Variable variable)
        {
            // Leaves out system variables, expression-evaluated variables, the System namespace
            // and one fixed variable name from both the snapshot and the copy-back.
            return variable.SystemVariable || variable.EvaluateAsExpression || (variable.Namespace == "System") || (variable.Name == "{54EC8B99-8C94-4E2B-8FAE-7DF22AE6CE83}");
        }

        #endregion

        #region | Event Sink

        /// <summary>
        /// Forwards breakpoint, custom, error, information, progress, cancel and warning events
        /// from cloned packages to this task's component events; execution-status, pre/post,
        /// task-failed and variable-changed notifications are dropped.
        /// </summary>
        private sealed class EventHandler : IDTSEvents
        {
            private IDTSComponentEvents events;

            public EventHandler(IDTSComponentEvents events)
            {
                this.events = events;
            }

            public void OnBreakpointHit(IDTSBreakpointSite breakpointSite, BreakpointTarget breakpointTarget)
            {
                events.FireBreakpointHit(breakpointTarget);
            }

            public void OnCustomEvent(TaskHost taskHost, string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain)
            {
                events.FireCustomEvent(eventName, eventText, ref arguments, subComponent, ref fireAgain);
            }

            public bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
            {
                return events.FireError(errorCode, subComponent, description, helpFile, helpContext);
            }

            public void OnExecutionStatusChanged(Executable exec, DTSExecStatus newStatus, ref bool fireAgain)
            {
            }

            public void OnInformation(DtsObject source, int informationCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError, ref bool fireAgain)
            {
                events.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
            }

            public void OnPostExecute(Executable exec, ref bool fireAgain)
            {
            }

            public void OnPostValidate(Executable exec, ref bool fireAgain)
            {
            }

            public void OnPreExecute(Executable exec, ref bool fireAgain)
            {
            }

            public void OnPreValidate(Executable exec, ref bool fireAgain)
            {
            }

            public void OnProgress(TaskHost taskHost, string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
            {
                events.FireProgress(progressDescription, percentComplete, progressCountLow, progressCountHigh, subComponent, ref fireAgain);
            }

            public bool OnQueryCancel()
            {
                return events.FireQueryCancel();
            }

            public void OnTaskFailed(TaskHost taskHost)
            {
            }

            public void OnVariableValueChanged(DtsContainer container, Variable variable, ref bool fireAgain)
            {
            }

            public void OnWarning(DtsObject source, int warningCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
            {
                events.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
            }
        }

        /// <summary>
        /// Shared between the starting thread and its worker; the worker writes Exception, which is
        /// read only after Thread.Join.
        /// </summary>
        private sealed class LoopPackageExecSettings
        {
            public System.Threading.Thread Thread;
            public Package Package;
            public object Transaction;
            public Exception Exception;
        }
        #endregion
    }
}
