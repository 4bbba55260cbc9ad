/*
 * Runs a PowerShell script as a package task and routes its output streams into package events and
 * variables. Validate and Execute both resolve a linked script first and fail when the saved
 * properties report an error. InitializeStreams turns each stream setting into either an on/off
 * flag for raising events or a variable name for collecting records. Execute subscribes DataAdded
 * handlers that fill the per-stream lists, runs the script with package variables exposed as
 * $SSISVariables, derives ExecutionValue from the output, and writes the collected lists into the
 * named variables. Settings live in a PowerShellPropertiesStorage pair; the stream and execution
 * properties forward to the saved one.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Xml;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the task with the package runtime: display name, icon, localization type and the
    /// designer UI type that edits it.
    /// </summary>
    [DtsTask(
    DisplayName = "PowerShell Task",
    IconResource = "PowerShell.Icon.ico",
    TaskContact = "PowerShell Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
    TaskType = "DTS100",
    LocalizationType = typeof(PowerShellTask),
    UITypeName = "WelreRio.SqlServer.SSIS.PowerShellTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]//GUID required
    [Guid("07C57A4A-3F84-42E5-9B04-BF7A027D43CA")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PowerShellTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        /// <summary>
        /// Passed to helper.FireErrorWithArgs together with the exception text when Validate or
        /// Execute catches an exception.
        /// </summary>
        private const int ErrorWithMessageCode = -1073548540;

        /// <summary>
        /// The static constructor runs once before the first use of the type, so assembly loading
        /// from the install folder is set up before any instance exists.
        /// </summary>
        static PowerShellTask()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// Per-stream record buffers filled by the DataAdded handlers; Execute replaces all six
        /// before each run.
        /// </summary>
        List<StreamDataRecord> verboseData = new List<StreamDataRecord>();
        List<StreamDataRecord> progressData = new List<StreamDataRecord>();
        List<StreamDataRecord> errorData = new List<StreamDataRecord>();
        List<StreamDataRecord> debugData = new List<StreamDataRecord>();
        List<StreamDataRecord> warningData = new List<StreamDataRecord>();
        List<StreamDataRecord> informationData = new List<StreamDataRecord>();

        TaskHelper helper;
        private PowerShellPropertiesStorage propertiesSaved;
        private PowerShellPropertiesStorage editedProperties = null;

        bool initialFolderUsed = false;

        /// <summary>
        /// Set by InitializeStreams when the stream setting parses as a boolean; true means each
        /// record of that stream is raised as a package event.
        /// </summary>
        bool errorStreamActive = false;
        bool progressStreamActive = false;
        bool verboseStreamActive = false;
        bool debugStreamActive = false;
        bool warningStreamActive = false;
        bool informationStreamActive = false;

        /// <summary>
        /// Set by InitializeStreams when the stream setting is non-blank and not a boolean; the
        /// value is the package variable that receives the collected records.
        /// </summary>
        string errorStreamLogColumn;
        string progressStreamLogColumn;
        string verboseStreamLogColumn;
        string debugStreamLogColumn;
        string warningStreamLogColumn;
        string informationStreamLogColumn;

        public PowerShellTask()
        {
            helper = new TaskHelper(Res.PowerShell.Task);
        }

        public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
        {
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
            helper.TrackInitialize();

            logEntryInfos.Add(Res.PowerShell.Task, Res.PowerShell.LogEntryDescription, DTSLogEntryFrequency.Occasional);
            // Both storages are created here, so SavedProperties and EditedProperties are null
            // until the runtime has called InitializeTask.
            propertiesSaved = new PowerShellPropertiesStorage(this, connections);
            editedProperties = new PowerShellPropertiesStorage(this, connections);
        }

        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log)
        {
            DTSExecResult result = DTSExecResult.Success;

            // Fills in the template script first when none has been set.
            SavedProperties.EnsurePSContent();
            try
            {
                helper.Init(connections, variableDispenser, componentEvents, log, false);

                if (result == DTSExecResult.Success)
                {
                    // Runs even when no link is set; LoadLinkedCode then returns without touching
                    // PropertyError.
                    SavedProperties.LoadLinkedCode(connections, helper);

                    if (SavedProperties.PropertyError != PowerShellPropertyError.None)
                    {
                        result = DTSExecResult.Failure;
                        helper.FireError(SavedProperties.PropertyErrorText);
                    }
                }

                if (result == DTSExecResult.Success)
                {
                    //Strem data
                    InitializeStreams();

                    // Gathers every stream that logs to a variable. Two streams aimed at the same
                    // variable would overwrite each other at the end of Execute, so this is a
                    // validation failure.
                    List<string> variableList = new List<string>();

                    if (!string.IsNullOrEmpty(errorStreamLogColumn))
                        variableList.Add(errorStreamLogColumn);
                    if (!string.IsNullOrEmpty(warningStreamLogColumn))
                        variableList.Add(warningStreamLogColumn);
                    if (!string.IsNullOrEmpty(progressStreamLogColumn))
                        variableList.Add(progressStreamLogColumn);
                    if (!string.IsNullOrEmpty(verboseStreamLogColumn))
                        variableList.Add(verboseStreamLogColumn);
                    if (!string.IsNullOrEmpty(debugStreamLogColumn))
                        variableList.Add(debugStreamLogColumn);
                    if (!string.IsNullOrEmpty(informationStreamLogColumn))
                        variableList.Add(informationStreamLogColumn);

                    // Example: error and warning both set to "User::Log" give the list [User::Log,
                    // User::Log]; the group has count 2, so the message lists "User::Log".
                    var duplicatedVariables = variableList.GroupBy(i => i)
                                                          .Where(x => x.Count() > 1)
                                                          .Select(a => a.Key);
                    if (duplicatedVariables.Any())
                    {
                        result = DTSExecResult.Failure;
                        helper.FireError(string.Format(Res.PowerShell.DuplicateVariableError_1P, string.Join("; ", duplicatedVariables)));
                    }
                }
            }
            catch (Exception ex)
            {
                // Validate reports only ex.Message; Execute reports ex.ToString(), which includes
                // the stack trace.
                helper.FireErrorWithArgs(ErrorWithMessageCode, new object[] { ex.Message });
                result = DTSExecResult.Failure;
            }
            finally
            {
                helper.Release();
            }
            return result;
        }

        /// <summary>
        /// Static, so it is shared by every task instance in the process and, once set by any
        /// Execute, it is never cleared here.
        /// </summary>
        public static bool PSTasksStarted = false;
        public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log, object transaction)
        {
            DTSExecResult result = DTSExecResult.Success;

            PSTasksStarted = true;

            try
            {
                helper.Init(connections, variableDispenser, componentEvents, log, true);

                // The linked script is fetched again at run time; a link error returns Failure
                // without firing an error, and the finally block still releases the helper.
                if (!string.IsNullOrEmpty(SavedProperties.PowerShellLinkedTask))
                {
                    SavedProperties.LoadLinkedCode(connections, helper);

                    if (SavedProperties.PropertyError != PowerShellPropertyError.None)
                        return DTSExecResult.Failure;
                }

                // Creates a separate PowerShell instance only to set
                // $PSModuleAutoLoadingPreference to "none", and disposes it before the main
                // instance is created.
                SuppressAutoLoadModules();
                InitializeStreams();

                // Fresh lists for each run, so records from an earlier execution are not written
                // to the variables again.
                errorData = new List<StreamDataRecord>();
                warningData = new List<StreamDataRecord>();
                progressData = new List<StreamDataRecord>();
                verboseData = new List<StreamDataRecord>();
                debugData = new List<StreamDataRecord>();
                informationData = new List<StreamDataRecord>();

                PowerShellVariables variables = new PowerShellVariables(variableDispenser);
                using (System.Management.Automation.PowerShell powerShell = System.Management.Automation.PowerShell.Create())
                {
                    // Handlers are attached before Invoke so records arrive while the script runs.
                    powerShell.Streams.Error.DataAdded += Error_DataAdded;
                    powerShell.Streams.Progress.DataAdded += Progress_DataAdded;
                    powerShell.Streams.Verbose.DataAdded += Verbose_DataAdded;
                    powerShell.Streams.Debug.DataAdded += Debug_DataAdded;
                    powerShell.Streams.Warning.DataAdded += Warning_DataAdded;

                    // The information stream is subscribed through reflection, and only on engines
                    // of major version 5 or later.
                    AddInformationDataHandlerIfSupported(powerShell);

                    // The script sees the package variables as $SSISVariables.
                    powerShell.Runspace.SessionStateProxy.SetVariable("SSISVariables", variables);

                    // With no parameters the script runs as written; otherwise script and
                    // parameters are merged through a resource format string.
                    String combinedCommand = string.IsNullOrEmpty(SavedProperties.ParametersString) ? SavedProperties.PowerShellCode : string.Format(Res.PowerShell.PowerShellCommandWithParamsFormat_2P, SavedProperties.PowerShellCode, SavedProperties.ParametersString);

                    // The second argument marks the text as a script, so it runs as code instead
                    // of being looked up as a command name.
                    powerShell.Commands.AddCommand(new Command(combinedCommand, true));
                    var psOutputObjectCollection =  powerShell.Invoke();

                    // Output is converted while the PowerShell instance is still alive; the stream
                    // lists are written to variables after disposal.
                    IntiailizeExecutionValue(psOutputObjectCollection);
                }

                // Each stream set to a variable name gets its record list; streams set to "True",
                // "False" or left blank are skipped here.
                if (!string.IsNullOrWhiteSpace(errorStreamLogColumn))
                    variables[errorStreamLogColumn].Value = errorData;
                if (!string.IsNullOrWhiteSpace(warningStreamLogColumn))
                    variables[warningStreamLogColumn].Value = warningData;
                if (!string.IsNullOrWhiteSpace(progressStreamLogColumn))
                    variables[progressStreamLogColumn].Value = progressData;
                if (!string.IsNullOrWhiteSpace(verboseStreamLogColumn))
                    variables[verboseStreamLogColumn].Value = verboseData;
                if (!string.IsNullOrWhiteSpace(debugStreamLogColumn))
                    variables[debugStreamLogColumn].Value = debugData;
                if (!string.IsNullOrWhiteSpace(informationStreamLogColumn))
                    variables[informationStreamLogColumn].Value = informationData;
                // Releases the variable locks taken through PowerShellVariables once all the
                // writes are done.
                variables.Unlock();
            }
            catch (Exception ex)
            {
                helper.FireErrorWithArgs(ErrorWithMessageCode, new object[] { ex.ToString() });
                result = DTSExecResult.Failure;
            }
            finally
            {
                helper.Release();
            }

            return result;
        }

        /// <summary>
        /// Stays null until a run produces a value; ExecutionValueType decides its shape.
        /// </summary>
        object executionValue = null;
        public override object ExecutionValue => executionValue;

        /// <summary>
        /// Each handler reads the new record at e.Index from the sending collection, raises it as
        /// an event when the stream is active, and stores it when a log variable is named. Errors
        /// become package errors, warnings become warnings, and the rest become information.
        /// </summary>
        private void Error_DataAdded(object sender, DataAddedEventArgs e)
        {
            ErrorRecord errRecord = ((PSDataCollection<ErrorRecord>)sender)[e.Index];
            if (errorStreamActive)
                helper.FireError(errRecord.ToString());

            if (!string.IsNullOrWhiteSpace(errorStreamLogColumn))
                errorData.Add(new StreamDataRecord(errRecord));
        }

        private void Progress_DataAdded(object sender, DataAddedEventArgs e)
        {
            ProgressRecord progRecord = ((PSDataCollection<ProgressRecord>)sender)[e.Index];
            if (progressStreamActive)
                helper.FireInformation(progRecord.ToString());

            if (!string.IsNullOrWhiteSpace(progressStreamLogColumn))
                progressData.Add(new StreamDataRecord(progRecord));
        }

        private void Verbose_DataAdded(object sender, DataAddedEventArgs e)
        {
            VerboseRecord verRecord = ((PSDataCollection<VerboseRecord>)sender)[e.Index];
            if (verboseStreamActive)
                helper.FireInformation(verRecord.ToString());

            if (!string.IsNullOrWhiteSpace(verboseStreamLogColumn))
                verboseData.Add(new StreamDataRecord(verRecord));
        }

        private void Debug_DataAdded(object sender, DataAddedEventArgs e)
        {
            DebugRecord debRecord = ((PSDataCollection<DebugRecord>)sender)[e.Index];
            if (debugStreamActive)
                helper.FireInformation(debRecord.ToString());

            if (!string.IsNullOrWhiteSpace(debugStreamLogColumn))
                debugData.Add(new StreamDataRecord(debRecord));
        }

        private void Warning_DataAdded(object sender, DataAddedEventArgs e)
        {
            WarningRecord warRecord = ((PSDataCollection<WarningRecord>)sender)[e.Index];
            if (warningStreamActive)
                helper.FireWarning(warRecord.ToString());

            if (!string.IsNullOrWhiteSpace(warningStreamLogColumn))
                warningData.Add(new StreamDataRecord(warRecord));
        }

        /// <summary>
        /// Bound by reflection in AddInformationDataHandlerIfSupported, so it takes the sender as a
        /// non-generic IList and the record as an object, avoiding any compile-time reference to
        /// the information record type.
        /// </summary>
        private void Information_DataAdded(object sender, DataAddedEventArgs e)
        {
            var information = ((System.Collections.IList)sender)[e.Index];
            if (informationStreamActive)
                helper.FireInformation(information.ToString());

            if (!string.IsNullOrWhiteSpace(informationStreamLogColumn))
                informationData.Add(new StreamDataRecord(information));
        }

        /// <summary>
        /// Assigns the reference, so afterwards SavedProperties and EditedProperties are the same
        /// storage object.
        /// </summary>
        public void ApplyUserEdits()
        {
            SavedProperties = EditedProperties;
        }

        /// <summary>
        /// Caches the engine check; null means it has not run yet.
        /// </summary>
        static bool? isInformationStreamSupported = null;

        [Browsable(false)]
        public static bool IsInformationStreamSupported
        {
            get
            {
                if (isInformationStreamSupported.HasValue)
                    return isInformationStreamSupported.Value;

                // Reads the static Version property of PSEngineVersion through reflection from the
                // assembly that defines the PowerShell class.
                var engineType = typeof(System.Management.Automation.PowerShell).Assembly.GetType("System.Management.Automation.PSEngineVersion");
                Version engineVersion = Utils.GetStaticProperty(engineType, "Version") as Version;

                // Example: engine 4.0 gives false and 5.1 gives true; the result is kept for the
                // life of the process.
                isInformationStreamSupported = engineVersion.Major >= 5;

                return isInformationStreamSupported.Value;
            }
        }

        private void SuppressAutoLoadModules()
        {
            using (System.Management.Automation.PowerShell powerShell = System.Management.Automation.PowerShell.Create())
            {
                powerShell.Commands.AddCommand(new Command("$PSModuleAutoLoadingPreference=\"none\"", true));
                powerShell.Invoke();
            }
        }

        private void InitializeStreams()
        {
            //Samples of inputs to match: "true", "false", "FalseMeanIsVariableName"
            if (!string.IsNullOrWhiteSpace(SavedProperties.ErrorStreamLog))
            {
                if (!bool.TryParse(SavedProperties.ErrorStreamLog, out errorStreamActive))
                {
                    errorStreamActive = false;
                    errorStreamLogColumn = SavedProperties.ErrorStreamLog;
                }
            }

            if (!string.IsNullOrWhiteSpace(SavedProperties.WarningStreamLog))
            {
                if (!bool.TryParse(SavedProperties.WarningStreamLog, out warningStreamActive))
                {
                    warningStreamActive = false;
                    warningStreamLogColumn = SavedProperties.WarningStreamLog;
                }
            }

            if (!string.IsNullOrWhiteSpace(SavedProperties.ProgressStreamLog))
            {
                if (!bool.TryParse(SavedProperties.ProgressStreamLog, out progressStreamActive))
                {
                    progressStreamActive = false;
                    progressStreamLogColumn = SavedProperties.ProgressStreamLog;
                }
            }

            if (!string.IsNullOrWhiteSpace(SavedProperties.VerboseStreamLog))
            {
                if (!bool.TryParse(SavedProperties.VerboseStreamLog, out verboseStreamActive))
                {
                    verboseStreamActive = false;
                    verboseStreamLogColumn = SavedProperties.VerboseStreamLog;
                }
            }

            if (!string.IsNullOrWhiteSpace(SavedProperties.DebugStreamLog))
            {
                if (!bool.TryParse(SavedProperties.DebugStreamLog, out debugStreamActive))
                {
                    debugStreamActive = false;
                    debugStreamLogColumn = SavedProperties.DebugStreamLog;
                }
            }

            if (!string.IsNullOrWhiteSpace(SavedProperties.InformationStreamLog))
            {
                if (!bool.TryParse(SavedProperties.InformationStreamLog, out informationStreamActive))
                {
                    informationStreamActive = false;
                    informationStreamLogColumn = SavedProperties.InformationStreamLog;
                }
            }
        }

        /// <summary>
        /// Three modes are handled. LastItem keeps the base object of the last output; LastSequence
        /// keeps the trailing run of outputs that share one runtime type; Full keeps every base
        /// object in order. Any other ExecutionValueType leaves executionValue unchanged.
        /// </summary>
        private void IntiailizeExecutionValue(Collection<PSObject> psOutputObjectCollection)
        {
            if (SavedProperties.ExecutionValueType == Res.PowerShell.ExecutionValueLastItem)
            {
                // With no output the earlier value is kept; it is not reset to null.
                if (psOutputObjectCollection.Count > 0)
                    executionValue = psOutputObjectCollection.Last().BaseObject;
            }
            else if (SavedProperties.ExecutionValueType == Res.PowerShell.ExecutionValueLastSequence)
            {
                List<object> executedValues = new List<object>();
                if (psOutputObjectCollection.Count > 0)
                {
                    object lastObject = psOutputObjectCollection.Last().BaseObject;
                    if (lastObject != null)
                    {
                        var itemType = lastObject.GetType();

                        // Walks backward from the end and stops at the first null or type change.
                        // Example: outputs 1, "a", 2, 3 give itemType Int32; 3 and 2 are taken,
                        // "a" stops the walk, and the result after reversing is [2, 3].
                        for (int i = psOutputObjectCollection.Count - 1; i >= 0; i--)
                        {
                            object pi = psOutputObjectCollection[i].BaseObject;
                            if (pi == null)
                                break;
                            object temp = pi;
                            if (temp.GetType() != itemType)
                                break;

                            executedValues.Add(temp);
                        }
                    }
                }
                // Restores output order after the backward walk; no output or a null last item
                // gives an empty list.
                executedValues.Reverse();
                executionValue = executedValues;
            }
            else if (SavedProperties.ExecutionValueType == Res.PowerShell.ExecutionValueFull)
            {
                List<object> executedValues = new List<object>();
                foreach (PSObject item in psOutputObjectCollection)
                {
                    executedValues.Add(item.BaseObject);
                }
                executionValue = executedValues;
            }
        }

        /// <summary>
        /// Does nothing on engines without the information stream; otherwise finds the
        /// Streams.Information collection and its DataAdded event by reflection and attaches
        /// Information_DataAdded as a delegate of the event's own handler type.
        /// </summary>
        private void AddInformationDataHandlerIfSupported(System.Management.Automation.PowerShell powerShell)
        {
            if (!IsInformationStreamSupported)
                return;

            //cannot be accessed normally as we support multiple version of powershell beside 4.0
            var streams = powerShell.Streams;

            object informationOutpurQueue = Utils.GetProperty(streams, "Information");

            EventInfo informationEvent = informationOutpurQueue.GetType().GetEvent("DataAdded");

            // The lookup is by method name with non-public instance binding, so renaming
            // Information_DataAdded breaks this subscription at run time.
            MethodInfo method = this.GetType().GetMethod("Information_DataAdded", BindingFlags.NonPublic | BindingFlags.Instance);

            Delegate informationDataAdded = Delegate.CreateDelegate(informationEvent.EventHandlerType, this, method);

            informationEvent.AddEventHandler(informationOutpurQueue, informationDataAdded);
        }

        #region IDTSComponentPersist

        /// <summary>
        /// Reads the settings into the saved storage, then lets the helper read the designed
        /// version from the same element.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            SavedProperties.LoadFromXML(rootElement, events);
            helper.LoadDesignedVersionFromXml(rootElement);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            SavedProperties.SaveToXML(doc, events);
        }

        #endregion

        #region IDTSBreakpointSite
        public void AcceptBreakpointManager(BreakpointManager manager)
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
        #endregion

        #region IDTSSuspend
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

        [Browsable(false)]
        public static string TaskDisplayName
        {
            get
            {
                return Res.PowerShell.Task;
            }
        }

        [Browsable(false)]
        public static string TaskDescription
        {
            get
            {
                return Res.PowerShell.TaskDescription;
            }
        }

        /// <summary>
        /// Execute, Validate and every forwarding property below read and write this storage, not
        /// EditedProperties.
        /// </summary>
        [Browsable(false)]
        public PowerShellPropertiesStorage SavedProperties
        {
            get => propertiesSaved;
            set => propertiesSaved = value;
        }

        /// <summary>
        /// Separate storage that ApplyUserEdits copies into SavedProperties by reference.
        /// </summary>
        public PowerShellPropertiesStorage EditedProperties
        {
            get => editedProperties;
            set => editedProperties = value;
        }

        [Browsable(false)]
        public bool InitialFolderUsed
        {
            get
            {
                return initialFolderUsed;
            }
            set
            {
                initialFolderUsed = value;
            }
        }

        /// <summary>
        /// Each stream property accepts "True" or "False" to switch event raising, or a variable
        /// name to collect that stream's records, as interpreted by InitializeStreams.
        /// </summary>
        [LocalizablePropertyDescription(typeof(Res.PowerShell), "ErrorStreamDescription")]
        public string ErrorStreamLog
        {
            get => SavedProperties.ErrorStreamLog;
            set => SavedProperties.ErrorStreamLog = value;
        }

        [LocalizablePropertyDescription(typeof(Res.PowerShell), "ProgressStreamDescription")]
        public string ProgressStreamLog
        {
            get => SavedProperties.ProgressStreamLog;
            set => SavedProperties.ProgressStreamLog = value;
        }

        [LocalizablePropertyDescription(typeof(Res.PowerShell), "VerboseStreamDescription")]
        public string VerboseStreamLog
        {
            get => SavedProperties.VerboseStreamLog;
            set => SavedProperties.VerboseStreamLog = value;
        }

        [LocalizablePropertyDescription(typeof(Res.PowerShell), "DebugStreamDescription")]
        public string DebugStreamLog
        {
            get => SavedProperties.DebugStreamLog;
            set => SavedProperties.DebugStreamLog = value;
        }

        [LocalizablePropertyDescription(typeof(Res.PowerShell), "WarningStreamDescription")]
        public string WarningStreamLog
        {
            get => SavedProperties.WarningStreamLog;
            set => SavedProperties.WarningStreamLog = value;
        }

        [LocalizablePropertyDescription(typeof(Res.PowerShell), "InformationStreamDescription")]
        public string InformationStreamLog
        {
            get => SavedProperties.InformationStreamLog;
            set => SavedProperties.InformationStreamLog = value;
        }

        [LocalizablePropertyDescription(typeof(Res.PowerShell), "ExecutionValueTypeDescription")]
        public string ExecutionValueType
        {
            get => SavedProperties.ExecutionValueType;
            set => SavedProperties.ExecutionValueType = value;
        }

        [LocalizablePropertyDescription(typeof(Res.PowerShell), "ParametersStringDescription")]
        public string ParametersString
        {
            get => SavedProperties.ParametersString;
            set => SavedProperties.ParametersString = value;
        }

        /// <summary>
        /// Lets PowerShellPropertiesStorage build the XML root element through this task's helper.
        /// </summary>
        internal TaskHelper Helper => helper;
    }
}
