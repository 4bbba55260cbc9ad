using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows.Forms;
using Jurassic;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// JavaScript Task
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsTask(
            DisplayName = "JavaScript Task",
            IconResource = "JavaScript.Task.Icon.ico",
            TaskContact = "JavaScript Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
            TaskType = "DTS100",
            LocalizationType = typeof(JavaScriptTask),
            UITypeName = "WelreRio.SqlServer.SSIS.JavaScriptTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [Guid("670DE2DA-2237-4642-ACD3-C04F5E3D40B1")]
    public class JavaScriptTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        bool disableValidation = false;

        #region Fields
        private TaskHelper taskHelper;
        private JavaScriptPropertiesStorage propertiesStorageSaved;
        private JavaScriptPropertiesStorage propertiesStorageEdited;
        private JavaScriptParametersStorage parametersStorage;
        private string fileNameForVSTADebugger;
        private bool fileNameForDebugCreated;
        private bool initialFolderUsed;

        private object ScriptExecutionValue;
        #endregion

        #region Constructors and Cleanup
        /// <summary>
        /// Constructs a new JavaScriptTask.
        /// </summary>
        public JavaScriptTask()
        {
            // Initialize shared common properties and methods.
            taskHelper = new TaskHelper(Res.JavaScript.Task);
        }
        #endregion

        #region Design Time

        /// <summary>
        /// Initializes the task.
        /// </summary>
        /// <param name="connections">Connections defined on the package.</param>
        /// <param name="variableDispenser"><see cref="VariableDispenserClass"/> to support handling variables.</param>
        /// <param name="events"><see cref="IDTSInfoEvents"/> to log events.</param>
        /// <param name="log"><see cref="IDTSLogging"/> to log entries.</param>
        /// <param name="eventInfos">Info about the events that can be logged.</param>
        /// <param name="logEntryInfos">Info about the log entries that can be logged.</param>
        /// <param name="refTracker">Used to track references.</param>
        public override void InitializeTask(
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSInfoEvents events,
            IDTSLogging log,
            EventInfos eventInfos,
            LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
        {
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            taskHelper.TrackInitialize();

            logEntryInfos.Add(
                Res.JavaScript.Task,
                Res.JavaScript.LogEntryDescription,
                DTSLogEntryFrequency.Rare);

            propertiesStorageSaved = new JavaScriptPropertiesStorage(this, connections);
            propertiesStorageEdited = new JavaScriptPropertiesStorage(this, connections);
        }

        /// <summary>
        /// Validates that the task is configured correctly to allow package validation.
        /// </summary>
        /// <param name="connections">Connections defined on the package.</param>
        /// <param name="variableDispenser"><see cref="VariableDispenserClass"/> to support handling variables.</param>
        /// <param name="componentEvents"><see cref="IDTSComponentEvents"/> interface to fire events.</param>
        /// <param name="log"><see cref="IDTSLogging"/> to log entries.</param>
        /// <returns>Success or failure.</returns>
        public override DTSExecResult Validate(
            Connections connections,
            VariableDispenser variableDispenser,
            IDTSComponentEvents componentEvents,
            IDTSLogging log)
        {
            DTSExecResult validationResult = DTSExecResult.Success;

            // Validation can be turned off through _DisableValidation, in which case the task
            // always validates as Success without touching its properties.
            if (disableValidation)
                return validationResult;
                        
            // Runs before the try block, so any exception it throws leaves Validate without firing
            // an error or releasing the helper.
            SavedProperties.EnsureJSContent();

            try
            {
                taskHelper.Init(connections, variableDispenser, componentEvents, log, false);

                if (validationResult == DTSExecResult.Success)
                {
                    SavedProperties.LoadLinkedProperties(connections, taskHelper, false);
                    if (SavedProperties.PropertyError != JavaScriptPropertyError.None)
                    {
                        validationResult = DTSExecResult.Failure;
                        taskHelper.FireError(SavedProperties.PropertyErrorText);
                    }
                }

                if (validationResult == DTSExecResult.Success)
                {
                    SetupVariablesAndParameters(connections, variableDispenser);
                    if (parametersStorage.Errors.Count > 0)
                    {
                        validationResult = DTSExecResult.Failure;

                        foreach (string error in parametersStorage.Errors)
                            taskHelper.FireError(error);
                    }
                    // An empty expression is reported only when the parameters loaded without an
                    // exception, so a load failure is not reported twice.
                    if (parametersStorage.ExceptionOnLoad == null && string.IsNullOrEmpty(GetExpression()))
                    {
                        validationResult = DTSExecResult.Failure;
                        taskHelper.FireError(string.Format(Res.JavaScript.NoExpression_1P, JavaScriptConst.DefaultExecuteExpressionFullName));
                    }
                }
            }
            catch (Exception e)
            {
                taskHelper.FireErrorWithArgs(-1073548540, e.Message);
                validationResult = DTSExecResult.Failure;
            }
            finally
            {
                // The helper is released on every path, including the early failure branches
                // above.
                taskHelper.Release();
            }

            return validationResult;
        }

        #endregion

        #region Run Time

        /// <summary>
        /// Executes the Task.
        /// </summary>
        /// <param name="connections">Connections defined on the package.</param>
        /// <param name="variableDispenser"><see cref="VariableDispenserClass"/> to support handling variables.</param>
        /// <param name="componentEvents"><see cref="IDTSComponentEvents"/> interface to fire events.</param>
        /// <param name="log"><see cref="IDTSLogging"/> to log entries.</param>
        /// <param name="transaction">Transaction object of the container.</param>
        /// <returns>Success or Failure.</returns>
        public override DTSExecResult Execute(
            Connections connections, VariableDispenser variableDispenser,
            IDTSComponentEvents componentEvents, IDTSLogging log, object transaction)
        {
            DTSExecResult execResult = DTSExecResult.Failure;
            bool debugInitialized = false;

            ScriptObjectModel scm;

            try
            {
                taskHelper.Init(connections, variableDispenser, componentEvents, log, true);

                // Linked properties are reloaded at run time only when a linked task is named, so
                // an unlinked task runs exactly what was saved.
                if (!string.IsNullOrEmpty(SavedProperties.JavaScriptLinkedTask))
                {
                    SavedProperties.LoadLinkedProperties(connections, taskHelper, false);
                    if (SavedProperties.PropertyError != JavaScriptPropertyError.None)
                    {
                        return DTSExecResult.Failure;
                    }
                }

                scm = ScriptObjectModelExtension.CreateScriptObjectModel(connections, variableDispenser, componentEvents, log, transaction);

                // Execute may run without a prior Validate in the same session; in that case
                // storage is built here, otherwise only the variables are rebound to this run's
                // dispenser.
                if (parametersStorage == null)
                {
                    SetupVariablesAndParameters(connections, variableDispenser);
                }
                else
                {
                    parametersStorage.ExecutionHelper.SetupVariables(variableDispenser);
                }

                // Any configuration error ends the run as Failure before the script engine sees
                // code; the errors are fired by ValidateParametersConfiguration.
                if (!ValidateParametersConfiguration())
                {
                    return DTSExecResult.Failure;
                }                                 

                // Setup the global object
                JavaScriptExecutionHelper exHelper = parametersStorage.ExecutionHelper;
                exHelper.SetupVariables(scm.VariableDispenser);
                exHelper.SetupDtsConsole(scm, Utils.GetTaskName(variableDispenser));

                // The debugger path runs only in interactive debug mode with at least one enabled
                // breakpoint; any failure along it falls back to the plain run below.
                if (CheckInitializeVSTADebugger(variableDispenser))
                {
                    // Create file for VSTA debugger.
                    try
                    {
                        Utils.CreateFile(fileNameForVSTADebugger, SavedProperties.JavaScriptCode);
                        taskHelper.FireInformation(Res.JavaScript.DebuggerConfigured);
                        fileNameForDebugCreated = true;
                    }
                    catch                     
                    {
                        taskHelper.FireWarning(string.Format(Res.JavaScript.CannotCreateTempFileDebug_1P, fileNameForVSTADebugger));
                    }

                    // When the temp file could not be written the warning above has already fired,
                    // and the script runs without the debugger.
                    if (fileNameForDebugCreated)
                    {
                        VSTATaskScriptDebuggingUtils vstaDebuggingUtils =
                            new VSTATaskScriptDebuggingUtils(SavedProperties.JavaScriptCode,
                                SavedProperties.Breakpoints, fileNameForVSTADebugger, taskHelper);
                        debugInitialized = vstaDebuggingUtils.InitDebugger();
                        if (debugInitialized)
                        {
                            exHelper.CanDebug = true;
                            execResult = ExecuteScript();
                            // Reached only if the script returns normally; when it throws, cleanup
                            // relies on CompleteVSTADebugging in the finally block.
                            vstaDebuggingUtils.StopDebugger();
                        }
                    }
                }

                if (!debugInitialized)
                {
                    exHelper.CanDebug = false;
                    execResult = ExecuteScript();
                }
            }
            catch (Jurassic.JavaScriptException jsEx)
            {
                string message = JavaScriptUtils.GetExceptionMessage(Utils.GetTaskName(variableDispenser), jsEx);
                taskHelper.FireErrorWithArgs(-1073548540, message);
                execResult = DTSExecResult.Failure;
            }
            catch (Exception e)
            {
                taskHelper.FireErrorWithArgs(-1073548540, e.ToString());
                execResult = DTSExecResult.Failure;
            }
            finally
            {
                // Runs before the telemetry and release steps so the temporary debug folder is
                // removed even when the script or the debugger setup fails.
                CompleteVSTADebugging();

                Telemetry.TrackEvent(Telemetry.JavaScriptTaskKey, new System.Collections.Generic.Dictionary<string, string>() {
                    {Telemetry.DebugInitializedKey, debugInitialized.ToString()},
                    {Telemetry.ExecutionResultKey, execResult.ToString()},
                    {Telemetry.PlatformKey, ".NET3.5"},
                    {Telemetry.CustomScriptKey, JavaScriptUtils.IsCustomScript(SavedProperties.JavaScriptCode).ToString()},
                }, null);

                taskHelper.Release();
                // parametersStorage is dropped after every run, so the next Validate or Execute
                // rebuilds it from the saved properties instead of reusing state from this run.
                if (parametersStorage != null)
                    parametersStorage.ExecutionHelper.UnlockVariables();
                parametersStorage = null;
            }

            return execResult;
        }

        /// <summary>
        /// Returns execution value.
        /// </summary>
        public override object ExecutionValue
        {
            get
            {
                return ScriptExecutionValue;
            }
        }

        /// <summary>
        /// Builds a fresh parameter store from the saved properties. The debugger file name is
        /// generated first because the store takes it as an argument.
        /// </summary>
        private void SetupVariablesAndParameters(Connections connections, VariableDispenser variableDispenser)
        {
            // Setup variables and parameters.
            if (CheckInitializeVSTADebugger(variableDispenser))
                fileNameForVSTADebugger = Utils.GenerateTempFileName(Res.JavaScript.ScriptNameIntoDebugger);            

            parametersStorage = new JavaScriptParametersStorage(
                    true,
                    Utils.GetTaskName(variableDispenser),
                    SavedProperties.JavaScriptCode,
                    fileNameForVSTADebugger,
                    SavedProperties.ParametersValues,
                    SavedProperties.Validation,
                    connections,
                    Utils.IsInteractiveMode(variableDispenser));

            parametersStorage.ExecutionHelper.SetupVariables(variableDispenser);
            // Parameter values are loaded only after the store exists, since the store supplies
            // the property names to read.
            SavedProperties.LoadParametersValues(parametersStorage.PropertyNames(), variableDispenser);
            parametersStorage.CheckParametersConfiguration();
        }

        private void CompleteVSTADebugging()
        {
            if(fileNameForDebugCreated)
            {
                try
                {
                    // The whole containing folder is deleted, not just the file, so the temp name
                    // must live in its own directory. Deletion errors are ignored so cleanup never
                    // masks the run result.
                    Directory.Delete(Path.GetDirectoryName(fileNameForVSTADebugger), true);
                }
                catch (Exception) { }
                fileNameForVSTADebugger = null;
                fileNameForDebugCreated = false;
            }
        }

        /// <summary>
        /// Every error is fired, not just the first, so the user sees the full list in a single
        /// run.
        /// </summary>
        private bool ValidateParametersConfiguration()
        {
            bool bRet = true;
            parametersStorage.Validate();
            if (parametersStorage.Errors.Count > 0)
            {
                foreach (string error in parametersStorage.Errors)
                {
                    taskHelper.FireError(error);
                    bRet = false;
                }
            }

            return bRet;
        }

        private DTSExecResult ExecuteScript()
        {
            // Cleared first so a run that throws or returns a named outcome never exposes the
            // value from an earlier run.
            ScriptExecutionValue = null;

            string expression = GetExpression(); 

            Jurassic.ScriptEngine e = parametersStorage.ExecutionHelper.Engine;
            object result = e.Evaluate(expression);                                    

            // The script may return the name of a DTSExecResult member, for example "Failure", to
            // set the task outcome directly. Any other result maps to 0 (Success) and is kept as
            // the execution value; a named outcome leaves the execution value null. Evaluation
            // throws on a null result because of ToString.
            int scriptValue = Enum.IsDefined(typeof(DTSExecResult), result.ToString()) ? (int)Enum.Parse(typeof(DTSExecResult), result.ToString()) : 0;
            if (scriptValue == 0)
                ScriptExecutionValue = ConvertToDotNetPrimitives(result);

            return (DTSExecResult)scriptValue;
        }

        /// <summary>
        /// Unwraps engine boxes so the package sees plain .NET values. Undefined, null and invalid
        /// dates become null; CLR value types and strings pass through unchanged; any other object
        /// is returned as is.
        /// </summary>
        static object ConvertToDotNetPrimitives(object val)
        {
            if (JavaScriptUtils.IsUndefinedValue(val))
                return null;

            Type valueType = val.GetType();
            if (valueType.IsValueType || valueType == typeof(string))
                return val;

            switch (val)
            {
                case Jurassic.Library.NumberInstance nResult: return nResult.Value;
                case Jurassic.Library.BooleanInstance nResult: return nResult.Value;
                case Jurassic.Library.DateInstance nResult: return nResult.Value;
                case Jurassic.Library.StringInstance nResult: return nResult.Value;
                // ConcatenatedString is the engine's lazy string builder, so it is flattened into
                // an ordinary string here.
                case Jurassic.ConcatenatedString nResult: return nResult.ToString();
            }

            return val;
        }

        #endregion

        #region Save and Load

        /// <summary>
        /// Loads the task from XML.
        /// </summary>
        /// <remarks>Occurs while the package is loading, after Microsoft.SqlServer.Dts.Runtime.Package.LoadFromXML(System.Xml.XmlElement,Microsoft.SqlServer.Dts.Runtime.IDTSEventInfos100) was called.</remarks>
        /// <param name="rootElement">The loaded XML element.</param>
        /// <param name="events"><see cref="IDTSInfoEvents"/>to log events.</param>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            SavedProperties.LoadFromXML(rootElement, events);
            taskHelper.LoadDesignedVersionFromXml(rootElement);
        }

        /// <summary>
        /// Saves the task to XML.
        /// </summary>
        /// <param name="doc">Represents the current XML document where the task is saved to.</param>
        /// <param name="events"><see cref="IDTSInfoEvents"/> to log events.</param>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            SavedProperties.SaveToXML(doc, events);
        }

        #endregion

        #region Breakpoints

        internal void ReportBreakpointChanges()
        {
            // Rebuild the breakpoint targets from the saved breakpoints.
            taskHelper.BreakpointManager.ClearBreakpointTargets();

            if (SavedProperties.Breakpoints != null)
            {
                for (int i = 0; i < SavedProperties.Breakpoints.Count; i++)
                {
                    JavaScriptBreakpoint jsBp = SavedProperties.Breakpoints[i];
                    string bpTarget = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}_line_{1}_column_{2}", jsBp.FileName, jsBp.LineNumber, jsBp.ColumnNumber);
                    IDTSBreakpointTarget target = taskHelper.BreakpointManager.CreateBreakpointTarget(i, bpTarget);
                    target.Enabled = jsBp.Enabled;
                }
            }
        }

        bool CheckInitializeVSTADebugger(VariableDispenser variableDispenser)
        {
            if (DebugMode && Utils.IsInteractiveMode(variableDispenser) && SavedProperties.Breakpoints != null)
            {
                return SavedProperties.Breakpoints.Any(b => b.Enabled);
            }

            return false;
        }

        /// <summary>
        /// An explicit Expression always wins. Without one, the default execute expression is used
        /// only when the script defined the custom script variable on its root object; otherwise
        /// the result stays null or empty.
        /// </summary>
        string GetExpression()
        {
            string ret = SavedProperties.Expression;

            if (string.IsNullOrEmpty(ret))
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue(JavaScriptConst.DefaultCustomScriptVariableName) != null)
                    ret = JavaScriptConst.DefaultExecuteExpressionFullName;

            return ret;
        }

        /// <summary>
        /// Replaces the saved storage by reference, so both properties share one object until a new
        /// edited copy is assigned.
        /// </summary>
        public void ApplyUserEdits()
        {
            SavedProperties = EditedProperties;
        }

        internal bool _DisableValidation
        {
            get { return disableValidation; }
            set { disableValidation = value; }
        }
        #endregion

        #region IDTSBreakpointSite Members

        /// <summary>
        /// Gets a given breakpoint manager, which can be used to add or delete breakpoints from breakpoint targets.
        /// </summary>
        /// <param name="manager">An instance of the BreakpointManager.</param>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            taskHelper.BreakpointManager = manager;
        }

        #endregion

        #region IDTSSuspend Members

        /// <summary>
        /// Permits the debugger to set breakpoints on tasks.
        /// </summary>
        public bool DebugMode
        {
            get
            {
                return taskHelper.DebugMode;
            }
            set
            {
                taskHelper.DebugMode = value;
            }
        }

        /// <summary>
        /// Either resumes an execution that was unexpectedly suspended, or resumes execution at a different breakpoint.
        /// </summary>
        public void ResumeExecution()
        {
            taskHelper.ResumeExecution();
        }

        /// <summary>
        /// Suspends execution of a task.
        /// </summary>
        public void SuspendExecution()
        {
            taskHelper.SuspendExecution();
        }

        /// <summary>
        /// Gets or sets whether the task is suspended by a breakpoint.
        /// </summary>
        public bool SuspendRequired
        {
            get
            {
                return taskHelper.SuspendRequired;
            }
            set
            {
                taskHelper.SuspendRequired = value;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value representing the name of the task.
        /// </summary>
        [Browsable(false)]
        public static string TaskDisplayName
        {
            get { return Res.JavaScript.Task; }
        }

        /// <summary>
        /// Gets a value representing the description of the task.
        /// </summary>
        [Browsable(false)]
        public static string TaskDescription
        {
            get { return Res.JavaScript.TaskDescription; }
        }

        /// <summary>
        /// Stores the data saved to the package.
        /// </summary>
        [Browsable(false)]
        public JavaScriptPropertiesStorage SavedProperties
        {
            get { return propertiesStorageSaved; }
            set { propertiesStorageSaved = value; }
        }

        /// <summary>
        /// Stores the data being edited by the user.
        /// </summary>
        [Browsable(false)]
        public JavaScriptPropertiesStorage EditedProperties
        {
            get { return propertiesStorageEdited; }
            set { propertiesStorageEdited = value; }
        }

        /// <summary>
        /// Gets or sets the expression evaluated by the task.
        /// </summary>
        [LocalizablePropertyDescriptionAttribute(typeof(Res.JavaScript), "ExpressionDescription")]
        public string Expression
        {
            get { return SavedProperties.Expression; }
            set { SavedProperties.Expression = value; }
        }

        /// <summary>
        /// Gets or sets the validation setting of the task.
        /// </summary>
        [LocalizablePropertyDescriptionAttribute(typeof(Res.JavaScript), "ValidationDescription")]
        public string Validation
        {
            get { return SavedProperties.Validation; }
            set { SavedProperties.Validation = value; }
        }

        /// <summary>
        /// Gets the connection manager associated with this task.
        /// </summary>
        [LocalizablePropertyDescriptionAttribute(typeof(Res.JavaScript), "PkgConnectionDescription")]
        public string PackageConnection
        {
            get { return SavedProperties.PackageConnection; }
        }

        /// <summary>
        /// Gets the linked task.
        /// </summary>
        [LocalizablePropertyDescriptionAttribute(typeof(Res.JavaScript), "JavaScriptLinkDescription")]
        public string JavaScriptLinkedTask
        {
            get { return SavedProperties.JavaScriptLinkedTask; }
        }

        /// <summary>
        /// Gets whether we should ask the user for an initial folder.
        /// </summary>
        [Browsable(false)]
        public bool InitialFolderUsed
        {
            get { return initialFolderUsed; }
            set { initialFolderUsed = value; }
        }

        internal TaskHelper Helper
        {
            get { return taskHelper; }
        }
        #endregion
    }

    #region Globals
    /// <summary>
    /// Represents the package global variable.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(Jurassic.Library.ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptTaskGlobals : Jurassic.Library.ObjectInstance
    {
        /// <summary>
        /// Creates a new instance of JavaScriptTaskGlobals.
        /// </summary>
        /// <param name="engine"> The script engine. </param>
        public JavaScriptTaskGlobals(Jurassic.ScriptEngine engine)
            : base(engine)
        {
        }
    }

    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(Jurassic.Library.ObjectInstanceDebugView))]
    public class JavaScriptUIBuffer : Jurassic.Library.ObjectInstance
    {
        readonly System.Collections.Generic.IDictionary<string, object> _values;

        /// <summary>
        /// Creates a new instance of JavaScriptUIBuffer.
        /// </summary>
        /// <param name="engine"> The script engine. </param>
        /// <param name="values"> Provider. </param>
        public JavaScriptUIBuffer(Jurassic.ScriptEngine engine, System.Collections.Generic.IDictionary<string, object> values)
            : base(engine)
        {
            _values = values;
            PopulateFunctions();
        }

        /// <summary>
        /// Gets property value for the given key.
        /// </summary>
        /// <param name="columnName">Name of the value to retrieve.</param>
        [Jurassic.Library.JSFunction(Name = "get")]
        public object Get(string columnName)
        {
            // Throws KeyNotFoundException for an unknown name; it is not turned into undefined.
            return Jurassic.TypeUtilities.WrapClrValues(
                Engine,
                _values[columnName],
                false);
        }
    }

    [System.Diagnostics.DebuggerTypeProxy(typeof(Jurassic.Library.ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptUIVariables : WelreRio.Rest.JsMissingPropertyObject
    {
        readonly System.Collections.Generic.IDictionary<string, object> _values;

        /// <summary>
        /// Creates a new instance of JavaScriptUIVariables.
        /// </summary>
        /// <param name="engine"> The script engine. </param>
        /// <param name="values"> Provider. </param>
        public JavaScriptUIVariables(Jurassic.ScriptEngine engine, System.Collections.Generic.IDictionary<string, object> values)
            : base(engine)
        {
            _values = values;
            PopulateFunctions();
        }

        /// <summary>
        /// Returns an object holding the value stored under the given name.
        /// </summary>
        /// <param name="keyRaw"> The name of the property to retrieve. </param>
        /// <returns> An object whose "value" property holds the stored value. </returns>
        protected override object GetMissingPropertyValue(object keyRaw)
        {
            // Property keys may arrive as ConcatenatedString; they are flattened so dictionary
            // lookup matches on plain strings.
            string columnName = JavaScriptUtils.ConvertConcatenatedString(keyRaw) as string;

            Jurassic.Library.ObjectInstance obj = Engine.Object.Construct();
            obj["value"] = Jurassic.TypeUtilities.WrapClrValues(
                Engine,
                _values[columnName],
                false);

            return obj;
        }
    }
    #endregion
}
