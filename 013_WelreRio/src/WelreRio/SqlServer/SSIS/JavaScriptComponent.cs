/*
 * Runs a user-supplied JavaScript (Jurassic engine) as an SSIS data flow component, calling the
 * script's named root functions at each pipeline stage. ProvideComponentProperties creates the
 * hidden custom properties that hold the code, parameter values, connection, linked component and
 * breakpoints. Validate and InitScript load those into storage, and SetupParameters builds a
 * JavaScriptParametersStorage whose ExecutionHelper owns the engine and root object that every
 * later stage uses. At run time PrepareForExecute may write the script to a temp file for
 * debugging, and PreExecute maps buffer column positions. PrimeOutput wraps asynchronous output
 * buffers, which ProcessInput then passes to ProcessData together with the input and synchronous
 * output wrappers. PostExecute and Cleanup remove the temp folder, stop the debugger and drop the
 * parameters storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using IDTSCustomProperty100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomProperty100;
using IDTSInput100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100;
using IDTSInputCollection100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInputCollection100;
using IDTSOutput100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100;
using IDTSOutputCollection100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputCollection100;
using IDTSOutputColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100;
using B = Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class as a pipeline component with an embedded icon and a designer UI type
    /// named by an assembly-qualified string, and hides it from editor browsing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(IconResource = "JavaScript.Component.Icon.ico",
     LocalizationType = typeof(JavaScriptComponent),
     UITypeName = "WelreRio.SqlServer.SSIS.JavaScriptComponentUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [ComVisible(false)]
    public class JavaScriptComponent : PipelineComponentEx
    {
        /// <summary>
        /// Bound to this instance; used for property access, firing events, licence checks and
        /// output column naming.
        /// </summary>
        private ComponentHelper componentHelper;

        /// <summary>
        /// Holds the loaded script code, parameter values, breakpoints and connections. Initialize
        /// and LoadLinkedProperties refill it before a script is built.
        /// </summary>
        private JavaScriptComponentStorage storage;

        /// <summary>
        /// Set only after PrepareForExecute has written the script to its temp file; StopDebugging
        /// resets it after deleting the folder.
        /// </summary>
        private bool debuggerConfigured;

        /// <summary>
        /// Temp file path, generated in SetupParameters only when CanUseDebugger is true; it is
        /// also handed to the parameters storage as the script's name.
        /// </summary>
        private string scriptNameIntoDebugger;

        /// <summary>
        /// Created by SetupParameters(Connections) and set to null by Cleanup; SetupParameters()
        /// rebuilds it when null. Its ExecutionHelper supplies the engine and root object that all
        /// stage methods use.
        /// </summary>
        private JavaScriptParametersStorage parametersStorage;

        private VSTAComponentScriptDebuggingUtils debugger;

        /// <summary>
        /// Result of InitDebugger. Cleanup checks it before stopping the debugger, and PostExecute
        /// reports it in telemetry.
        /// </summary>
        private bool debuggerStarted;

        /// <summary>
        /// Input ID to name map, rebuilt in PreExecute by AnalyzeBufferColumnLayout like every map
        /// field below.
        /// </summary>
        private InputIDToNameMap inputIdInputNameMap;

        private InputIDToNameMap outputIdOutputNameMap;

        /// <summary>
        /// Output name to ID; only the input buffer wrapper receives it, together with outputIDs.
        /// </summary>
        private Dictionary<string, int> outputNamesLookup;

        private List<int> outputIDs;

        /// <summary>
        /// Per input ID, the buffer index of each input column, in input column collection order.
        /// </summary>
        private Dictionary<int, int[]> inputColumnsIndexes;

        /// <summary>
        /// Per input ID, column name to buffer index, matching the indexes above.
        /// </summary>
        private Dictionary<int, Dictionary<string, int>> inputColumnsLookup;

        /// <summary>
        /// Per output ID, buffer indexes of the output columns; empty for synchronous error outputs
        /// that are not attached.
        /// </summary>
        private Dictionary<int, int[]> outputColumnIndexes;

        private Dictionary<int, Dictionary<string, int>> outputColumnsLookup;

        /// <summary>
        /// Synchronous outputs grouped by their input ID. Inputs with no synchronous output have no
        /// entry.
        /// </summary>
        private Dictionary<int, int[]> inputIdToConnectedOutputIds;

        /// <summary>
        /// Asynchronous output wrappers built by PrimeOutput. While this is null, ProcessInput
        /// passes no asynchronous buffers.
        /// </summary>
        private Dictionary<int, JavaScriptPipelineBuffer> correspondingOutputBuffers;

        /// <summary>
        /// Only VS_ISVALID is stored here, and only outside design mode, so repeated Validate calls
        /// skip recompiling the script. PrepareForExecute clears it.
        /// </summary>
        private DTSValidationStatus? cachedDTSStatus;

        /// <summary>
        /// Custom property names. ProvideComponentProperties creates the properties and the getters
        /// below read them by these names.
        /// </summary>
        internal static class Consts
        {
            public const string JavaScriptCode = "JavaScriptCode";

            public const string ParametersValues = "ParametersValues";

            public const string PackageConnection = "PackageConnection";

            public const string JavaScriptLinkedComponent = "JavaScriptLinkedComponent";

            public const string Breakpoints = "Breakpoints";
        }

        /// <summary>
        /// Only creates the helpers; no metadata is touched here.
        /// </summary>
        public JavaScriptComponent()
        {
            componentHelper = new ComponentHelper(this);
            storage = new JavaScriptComponentStorage(this);
        }

        /// <summary>
        /// Base creation supplies the single input and output indexed below. Their names come from
        /// the index-0 name format, skipping names already taken. HasSideEffects keeps the input's
        /// path from being dropped when no output consumes data.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            IDTSInputCollection100 inputCollection = ComponentMetaData.InputCollection;
            IDTSInput100 input = inputCollection[0];
            input.Name = GetInputName(inputCollection, 0);
            input.HasSideEffects = true;
            IDTSOutputCollection100 outputCollection = ComponentMetaData.OutputCollection;
            outputCollection[0].Name = GetOutputName(outputCollection, 0);

            componentHelper.SetDescriptionAndContactInfo(B.JavaScriptComponent.Description);

            // The script property starts as the template converted to CDATA text. The parameter
            // values start as an empty serialized dictionary persisted as text, the connection and
            // linked component as empty strings, and the breakpoints as an empty array that the
            // Breakpoints getter returns as null.
            ComponentMetaData.CustomPropertyCollection
                .New(
                    Consts.JavaScriptCode,
                    B.JavaScriptComponent.JavaScriptCodeDescription,
                    Utils.ConvertStringToCDATAwCRLF(B.JavaScriptComponent.Template),
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                )
                .Hide();
            ComponentMetaData.CustomPropertyCollection
                .New(
                    Consts.ParametersValues,
                    B.JavaScriptComponent.ParametersValuesDescription,
                    Utils.SerializeObject(new SerializableDictionary<string, object>()),
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_PERSISTASTEXT
                )
                .Hide();
            ComponentMetaData.CustomPropertyCollection
                .New(
                    Consts.PackageConnection,
                    B.JavaScriptComponent.PackageConnectionDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                )
                .Hide();
            ComponentMetaData.CustomPropertyCollection
                .New(
                    Consts.JavaScriptLinkedComponent,
                    B.JavaScriptComponent.JavaScriptLinkedComponentDescription,
                    string.Empty,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                )
                .Hide();
            ComponentMetaData.CustomPropertyCollection
                .New(
                    Consts.Breakpoints,
                    B.JavaScriptComponent.BreakpointsDescription,
                    new string[0],
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT
                )
                .Hide();

            // Also done in Initialize, so both new and loaded components get the reference.
            componentHelper.SetComponentObjectReference();
        }

        /// <summary>
        /// With no custom properties the component has not been provided yet, so there is nothing
        /// to bind. An ApplicationException is reported and turned into an HResult exception that
        /// fails initialization; any other exception is swallowed.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
            {
                return;
            }

            try
            {
                componentHelper.SetComponentObjectReference();
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// SetupParameters runs before the base call so the execution helper exists. The script's
        /// ReinitializeMetadata function then runs with no arguments if it is defined, and its
        /// result is not checked.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            SetupParameters();
            base.ReinitializeMetaData();

            string reinitializeMetadataExpressionToExecute = ReinitializeMetadataExpressionToExecute;
            if (!string.IsNullOrEmpty(reinitializeMetadataExpressionToExecute))
            {
                parametersStorage.ExecutionHelper.ExecuteExpressionFunction(reinitializeMetadataExpressionToExecute, false, new object[0]);
            }
        }

        /// <summary>
        /// A base result of VS_NEEDSNEWMETADATA returns at once. Otherwise a cached valid status is
        /// reused; if there is none, the linked properties are loaded and the script is built and
        /// checked, and any exception makes the result VS_ISCORRUPT.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            // Licence check runs before any validation work.
            componentHelper.VerifyLicensed();

            DTSValidationStatus dtsValidationStatus = base.Validate();
            if (dtsValidationStatus == DTSValidationStatus.VS_NEEDSNEWMETADATA)
            {
                return dtsValidationStatus;
            }

            if (cachedDTSStatus != null)
            {
                return cachedDTSStatus.Value;
            }

            try
            {
                storage.Initialize();
                // Connections are fetched once and used both for loading linked properties and for
                // building the parameters. They are detached from storage again before the script
                // is built.
                Connections cachedConnections = WelreRio.SqlServer.SSIS.ComponentHelper.GetConnections(base.VariableDispenser);
                storage.Connections = cachedConnections;
                storage.LoadLinkedProperties(componentHelper);
                // A nonzero PropertyError marks the component corrupt, fires its text, and skips
                // the script checks below.
                if (storage.PropertyError != 0)
                {
                    dtsValidationStatus = DTSValidationStatus.VS_ISCORRUPT;
                    componentHelper.FireError(storage.PropertyErrorText);
                }

                storage.Connections = null;

                // validate script
                if (dtsValidationStatus == DTSValidationStatus.VS_ISVALID)
                {
                    SetupParameters(cachedConnections);

                    if (!ValidateParameters())
                    {
                        dtsValidationStatus = DTSValidationStatus.VS_ISCORRUPT;
                    }

                    // A script that loaded without an exception but defines no ProcessData
                    // function cannot process rows, so it is corrupt. When loading did throw, this
                    // check is skipped.
                    if (parametersStorage.ExceptionOnLoad == null
                        && string.IsNullOrEmpty(ProcessDataExpressionToExecute))
                    {
                        dtsValidationStatus = DTSValidationStatus.VS_ISCORRUPT;
                        componentHelper.FireError(B.JavaScriptComponent.NoProcessDataExpression);
                    }
                }
            }
            catch (Exception ex)
            {
                componentHelper.FireError(ex.ToString());
                dtsValidationStatus = DTSValidationStatus.VS_ISCORRUPT;
            }

            // if validation successfull - cache status result to avoid multiple compilations
            if (dtsValidationStatus == DTSValidationStatus.VS_ISVALID && !Utils.IsRunningInDesignMode())
            {
                cachedDTSStatus = dtsValidationStatus;
            }

            return dtsValidationStatus;
        }

        /// <summary>
        /// Builds or refreshes the parameters and, when breakpoints allow, starts the debugger.
        /// Errors here are fired but not rethrown. The cached validation status is always cleared.
        /// </summary>
        public override void PrepareForExecute()
        {
            base.PrepareForExecute();
            try
            {
                SetupParameters();

                debuggerStarted = false;
                // Debugging needs interactive mode and at least one enabled breakpoint; otherwise
                // scriptNameIntoDebugger was not generated.
                if (CanUseDebugger())
                {
                    try
                    {
                        // The debugger reads the script from this file. If writing fails a warning
                        // is fired and the debugger is not created in this call.
                        Utils.CreateFile(scriptNameIntoDebugger, storage.JavaScriptCode);
                        componentHelper.FireInformation(B.JavaScriptComponent.DebuggerConfigured);
                        debuggerConfigured = true;
                    }
                    catch
                    {
                        componentHelper.FireWarning(string.Format(B.JavaScript.CannotCreateTempFileDebug_1P, scriptNameIntoDebugger));
                    }

                    if (debuggerConfigured)
                    {
                        debugger = new VSTAComponentScriptDebuggingUtils(
                            storage.JavaScriptCode,
                            storage.Breakpoints,
                            scriptNameIntoDebugger,
                            componentHelper);
                        debuggerStarted = debugger.InitDebugger();
                        // Script execution is marked debuggable only when InitDebugger reported
                        // success.
                        parametersStorage.ExecutionHelper.CanDebug = debuggerStarted;
                    }
                }
            }
            catch (Exception ex)
            {
                bool concel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out concel, ex.Message);
            }
            finally
            {
                cachedDTSStatus = null;
            }
        }

        /// <summary>
        /// The column maps must be built here, before PrimeOutput and ProcessInput look up buffer
        /// indexes. The script's PreExecute function then runs if defined.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            AnalyzeBufferColumnLayout();

            string preExecuteExpressionToExecute = PreExecuteExpressionToExecute;
            if (!string.IsNullOrEmpty(preExecuteExpressionToExecute))
            {
                parametersStorage.ExecutionHelper.ExecuteExpressionFunction(preExecuteExpressionToExecute, false, new object[0]);
            }
        }

        /// <summary>
        /// Sends a telemetry event with the debug flag, the assembly version and whether the script
        /// is custom, then runs the script's PostExecute function. StopDebugging only removes the
        /// temp folder; the debugger itself is stopped in Cleanup.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            Telemetry.TrackEvent("JS_Exec", new Dictionary<string, string> {
                { "Debug", debuggerStarted.ToString() },
                { "Version", typeof(JavaScriptComponent).Assembly.GetName().Version.ToString() },
                { "Custom", JavaScriptUtils.IsCustomScript(storage.JavaScriptCode).ToString() }
            });

            string postExecuteExpressionToExecute = PostExecuteExpressionToExecute;
            if (!string.IsNullOrEmpty(postExecuteExpressionToExecute))
            {
                parametersStorage.ExecutionHelper.ExecuteExpressionFunction(postExecuteExpressionToExecute, false, new object[0]);
            }

            StopDebugging();
        }

        /// <summary>
        /// Wraps the input buffer and its synchronous outputs for the script and calls
        /// ProcessData(input, outputs). Maps missing for this input fall back to empty ones.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            int[] valueOrDefault;
            if (!inputColumnsIndexes.TryGetValue(inputID, out valueOrDefault))
            {
                valueOrDefault = new int[0];
            }

            Dictionary<string, int> valueOrDefault2;
            if (!inputColumnsLookup.TryGetValue(inputID, out valueOrDefault2))
            {
                valueOrDefault2 = new Dictionary<string, int>();
            }

            // Only the input wrapper gets the output name and ID tables; output wrappers get null
            // for both.
            JavaScriptPipelineBuffer inputBuffer = new JavaScriptPipelineBuffer(
                parametersStorage.ExecutionHelper.Engine,
                buffer,
                inputIdInputNameMap[inputID],
                valueOrDefault,
                valueOrDefault2,
                outputNamesLookup,
                outputIDs
            );

            Dictionary<string, JavaScriptPipelineBuffer> dictionary = new Dictionary<string, JavaScriptPipelineBuffer>();
            Jurassic.Library.ArrayInstance arrayInstance = parametersStorage.ExecutionHelper.Engine.Array.New();
            Jurassic.Library.ArrayInstance arrayInstance2 = parametersStorage.ExecutionHelper.Engine.Array.New();
            // Synchronous outputs share the input's PipelineBuffer, so each wrapper sits on the
            // same buffer with the output's own column indexes. For example, input 1 with
            // synchronous outputs 5 and 7 yields two wrappers in arrayInstance, their names in
            // arrayInstance2, and connectedOutputs holding those names.
            if (inputIdToConnectedOutputIds.ContainsKey(inputID))
            {
                int[] connectedOutputIds = inputIdToConnectedOutputIds[inputID];
                foreach (int outputID in connectedOutputIds)
                {
                    JavaScriptPipelineBuffer javaScriptPipelineBuffer = new JavaScriptPipelineBuffer(
                        parametersStorage.ExecutionHelper.Engine,
                        buffer,
                        outputIdOutputNameMap[outputID],
                        outputColumnIndexes[outputID],
                        outputColumnsLookup[outputID],
                        null,
                        null
                    );
                    IDTSOutput100 output = ComponentMetaData.OutputCollection[outputIdOutputNameMap[outputID]];
                    // Unattached synchronous error outputs have empty column maps; this flag tells
                    // the wrapper about that case.
                    javaScriptPipelineBuffer.IsErrorOutputNotAttached = output.IsErrorOut && output.SynchronousInputID != 0 && !output.IsAttached;
                    dictionary[outputIdOutputNameMap[outputID]] = javaScriptPipelineBuffer;
                    // Each output wrapper records the name of the input it was created for.
                    javaScriptPipelineBuffer["input"] = inputIdInputNameMap[inputID];
                    Jurassic.Library.ArrayInstance.Push(arrayInstance, javaScriptPipelineBuffer);
                    Jurassic.Library.ArrayInstance.Push(arrayInstance2, outputIdOutputNameMap[outputID]);
                }

                inputBuffer["connectedOutputs"] = arrayInstance2;
            }

            Jurassic.Library.ArrayInstance arrayInstance3 = null;
            // Asynchronous wrappers from PrimeOutput are added by output name, so the script
            // reaches them from every ProcessInput call.
            if (correspondingOutputBuffers != null)
            {
                arrayInstance3 = parametersStorage.ExecutionHelper.Engine.Array.New();
                foreach (KeyValuePair<int, JavaScriptPipelineBuffer> item in correspondingOutputBuffers)
                {
                    dictionary[outputIdOutputNameMap[item.Key]] = item.Value;
                    Jurassic.Library.ArrayInstance.Push(arrayInstance3, item.Value);
                }
            }

            JavaScriptOutputBuffers outputBuffers = null;
            // With neither synchronous nor asynchronous outputs, ProcessData receives null for the
            // outputs.
            if (dictionary.Count > 0)
            {
                outputBuffers = new JavaScriptOutputBuffers(parametersStorage.ExecutionHelper.Engine, arrayInstance, arrayInstance3, dictionary);
            }

            string processDataExpressionToExecute = ProcessDataExpressionToExecute;
            // ProcessData must exist and the call must return true; a false result raises an
            // exception naming the expected expression.
            if (!string.IsNullOrEmpty(processDataExpressionToExecute)
                && !parametersStorage.ExecutionHelper.ExecuteExpressionFunction(processDataExpressionToExecute, true, inputBuffer, outputBuffers))
            {
                throw new Exception(string.Format(B.JavaScriptCommon.ExpressionShouldReturnFunction_1P, JavaScriptConst.DefaultProcessDataExpressionFullName));
            }
        }

        /// <summary>
        /// Wraps each asynchronous output buffer, keeping buffers[i] paired with outputIDs[i], and
        /// stores the wrappers for later ProcessInput calls. If ProcessData is defined it is called
        /// once with a null input and these wrappers as the asynchronous array.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            Jurassic.Library.ArrayInstance arrayInstance = parametersStorage.ExecutionHelper.Engine.Array.New();
            // Replaced on each call, so only the wrappers from the latest PrimeOutput call remain.
            correspondingOutputBuffers = new Dictionary<int, JavaScriptPipelineBuffer>();
            Dictionary<string, JavaScriptPipelineBuffer> dictionary = new Dictionary<string, JavaScriptPipelineBuffer>();
            for (int i = 0; i < outputIDs.Length; i++)
            {
                int outputID = outputIDs[i];
                JavaScriptPipelineBuffer javaScriptPipelineBuffer = new JavaScriptPipelineBuffer(
                    parametersStorage.ExecutionHelper.Engine,
                    buffers[i],
                    outputIdOutputNameMap[outputID],
                    outputColumnIndexes[outputID],
                    outputColumnsLookup[outputID],
                    null,
                    null
                );
                correspondingOutputBuffers.Add(outputID, javaScriptPipelineBuffer);
                dictionary[outputIdOutputNameMap[outputID]] = javaScriptPipelineBuffer;
                Jurassic.Library.ArrayInstance.Push(arrayInstance, javaScriptPipelineBuffer);
            }

            string processDataExpressionToExecute = ProcessDataExpressionToExecute;
            if (!string.IsNullOrEmpty(processDataExpressionToExecute))
            {
                JavaScriptOutputBuffers javaScriptOutputBuffers = new JavaScriptOutputBuffers(parametersStorage.ExecutionHelper.Engine, null, arrayInstance, dictionary);
                if (!parametersStorage.ExecutionHelper.ExecuteExpressionFunction(processDataExpressionToExecute, true, null, javaScriptOutputBuffers))
                {
                    throw new Exception(string.Format(B.JavaScriptCommon.ExpressionShouldReturnFunction_1P, JavaScriptConst.DefaultProcessDataExpressionFullName));
                }
            }
        }

        /// <summary>
        /// Rebuilds and validates the parameters (firing any errors) before the base call. The
        /// script's handler then gets the input ID, and StoreValues persists any parameter values
        /// it changed. Exceptions are shown in an error form and not rethrown.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            ValidateInternal();
            base.OnInputPathAttached(inputID);
            try
            {
                string onInputPathAttachedExpressionToExecute = OnInputPathAttachedExpressionToExecute;
                if (!string.IsNullOrEmpty(onInputPathAttachedExpressionToExecute))
                {
                    parametersStorage.ExecutionHelper.ExecuteExpressionFunction(onInputPathAttachedExpressionToExecute, true, inputID);
                    StoreValues();
                }
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Same sequence as OnInputPathAttached, calling the script's detach handler with the input
        /// ID.
        /// </summary>
        public override void OnInputPathDetached(int inputID)
        {
            ValidateInternal();
            base.OnInputPathDetached(inputID);
            try
            {
                string onInputPathDetachedExpressionToExecute = OnInputPathDetachedExpressionToExecute;
                if (!string.IsNullOrEmpty(onInputPathDetachedExpressionToExecute))
                {
                    parametersStorage.ExecutionHelper.ExecuteExpressionFunction(onInputPathDetachedExpressionToExecute, true, inputID);
                    StoreValues();
                }
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Same sequence as OnInputPathAttached, calling the script's output attach handler with
        /// the output ID.
        /// </summary>
        public override void OnOutputPathAttached(int outputID)
        {
            ValidateInternal();
            base.OnOutputPathAttached(outputID);
            try
            {
                string onOutputPathAttachedExpressionToExecute = OnOutputPathAttachedExpressionToExecute;
                if (!string.IsNullOrEmpty(onOutputPathAttachedExpressionToExecute))
                {
                    parametersStorage.ExecutionHelper.ExecuteExpressionFunction(onOutputPathAttachedExpressionToExecute, true, outputID);
                    StoreValues();
                }
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Stops the debugger only if it started, unlocks script variables, and drops the
        /// parameters storage so the next SetupParameters() builds a fresh one.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            if (debuggerStarted)
            {
                debugger.StopDebugger();
            }

            parametersStorage.ExecutionHelper.UnlockVariables();
            parametersStorage = null;
        }

        /// <summary>
        /// The new input is named from its position in the collection, skipping names already in
        /// use.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            IDTSInputCollection100 inputCollection = ComponentMetaData.InputCollection;
            IDTSInput100 input = base.InsertInput(insertPlacement, inputID);
            input.Name = GetInputName(inputCollection, FindInputIndexById(input.ID, inputCollection));
            input.HasSideEffects = true;
            return input;
        }

        /// <summary>
        /// Same naming rule as InsertInput, and the output is also marked as having side effects.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            IDTSOutputCollection100 pOutputs = ComponentMetaData.OutputCollection;
            IDTSOutput100 output = base.InsertOutput(insertPlacement, outputID);
            output.Name = GetOutputName(pOutputs, FindOutputIndexById(output.ID, pOutputs));
            output.HasSideEffects = true;
            return output;
        }

        /// <summary>
        /// The name goes through the helper before insertion, and each new column starts as a
        /// four-byte integer with zero length, precision, scale and code page.
        /// </summary>
        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            IDTSOutputColumn100 outputColumn = base.InsertOutputColumnAt(outputID, outputColumnIndex, this.componentHelper.GetOutputColumnName(outputID, name), description);
            outputColumn.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4, 0, 0, 0, 0);
            return outputColumn;
        }

        /// <summary>
        /// Applies the given type settings directly to the column found by the output and column
        /// IDs.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Loads linked properties and builds the parameters in the same way Validate does, but
        /// without checking or firing validation errors.
        /// </summary>
        internal void InitScript()
        {
            storage.Initialize();
            Connections variableConnections = WelreRio.SqlServer.SSIS.ComponentHelper.GetConnections(base.VariableDispenser);
            storage.Connections = variableConnections;
            storage.LoadLinkedProperties(componentHelper);
            storage.Connections = null;
            SetupParameters(variableConnections);
        }

        #region // perfomance critical properties //

        /// <summary>
        /// Each property below returns the fixed full expression name when the script's root object
        /// has a value under that key, and null otherwise. Callers treat null as "no handler" and
        /// skip the call.
        /// </summary>
        public string PreExecuteExpressionToExecute
        {
            get
            {
                string result = null;
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue("PreExecute") != null)
                {
                    result = JavaScriptConst.DefaultPreExecuteExpressionFullName;
                }
                return result;
            }
        }

        public string PostExecuteExpressionToExecute
        {
            get
            {
                string result = null;
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue("PostExecute") != null)
                {
                    result = JavaScriptConst.DefaultPostExecuteExpressionFullName;
                }
                return result;
            }
        }

        public string ProcessDataExpressionToExecute
        {
            get
            {
                string result = null;
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue("ProcessData") != null)
                {
                    result = JavaScriptConst.DefaultProcessDataExpressionFullName;
                }
                return result;
            }
        }

        public string ReinitializeMetadataExpressionToExecute
        {
            get
            {
                string result = null;
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue("ReinitializeMetadata") != null)
                {
                    result = JavaScriptConst.DefaultReinitializeMetadataExpressionFullName;
                }
                return result;
            }
        }

        public string OnInputPathAttachedExpressionToExecute
        {
            get
            {
                string result = null;
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue("OnInputPathAttached") != null)
                {
                    result = JavaScriptConst.DefaultOnInputPathAttachedExpressionFullName;
                }
                return result;
            }
        }

        public string OnInputPathDetachedExpressionToExecute
        {
            get
            {
                string result = null;
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue("OnInputPathDetached") != null)
                {
                    result = JavaScriptConst.DefaultOnInputPathDetachedExpressionFullName;
                }
                return result;
            }
        }

        public string OnOutputPathAttachedExpressionToExecute
        {
            get
            {
                string result = null;
                if (parametersStorage.ExecutionHelper.RootObject.GetPropertyValue("OnOutputPathAttached") != null)
                {
                    result = JavaScriptConst.DefaultOnOutputPathAttachedExpressionFullName;
                }
                return result;
            }
        }
        #endregion

        #region // loading properties	//

        [Browsable(false)]
        public static string ComponentDescription => B.JavaScriptComponent.Description;
        [Browsable(false)]
        public string PackageConnectionId => componentHelper.GetPropertyAsString(Consts.PackageConnection, string.Empty);
        [Browsable(false)]
        public string JavaScriptLinkedComponent => componentHelper.GetPropertyAsString(Consts.JavaScriptLinkedComponent, string.Empty);
        [Browsable(false)]
        public string JavaScriptCode => componentHelper.GetRawPropertyAsString(Consts.JavaScriptCode, string.Empty);
        /// <summary>
        /// The stored value is raw XML, so it is placed inside a ParametersValues element and then
        /// deserialized into the dictionary.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, object> ParametersValues
        {
            get
            {
                XmlDocument xmlDocument = new XmlDocument();
                XmlElement xmlElement = xmlDocument.CreateElement("ParametersValues");
                xmlElement.InnerXml = componentHelper.GetRawPropertyAsString(Consts.ParametersValues, string.Empty);
                return (SerializableDictionary<string, object>)Utils.DeserializeObject(xmlElement, typeof(SerializableDictionary<string, object>));
            }
        }
        /// <summary>
        /// An empty stored array returns null rather than an empty list, which CanUseDebugger
        /// treats as "no breakpoints". Each stored string is parsed by the JavaScriptBreakpoint
        /// constructor.
        /// </summary>
        [Browsable(false)]
        public List<JavaScriptBreakpoint> Breakpoints
        {
            get
            {
                string[] propertyValue = componentHelper.GetPropertyValue(Consts.Breakpoints, (string[])null);
                if (propertyValue.Length == 0)
                {
                    return null;
                }

                List<JavaScriptBreakpoint> list = new List<JavaScriptBreakpoint>();
                foreach (string breakpoint in propertyValue)
                {
                    JavaScriptBreakpoint item = new JavaScriptBreakpoint(breakpoint);
                    list.Add(item);
                }

                return list;
            }
        }
        [Browsable(false)]
        public static string ComponentDisplayName => B.JavaScriptComponent.DisplayName;
        [Browsable(false)]
        public JavaScriptComponentStorage Storage => storage;
        [Browsable(false)]
        internal ComponentHelper ComponentHelper => componentHelper;
        #endregion

        #region // utils methods //

        /// <summary>
        /// Probes the collection with names built from successive indexes until a lookup throws a
        /// COMException with the one error code tested here, and returns that name. Any other COM
        /// error propagates. Example: if the names for indexes 1 and 2 exist, starting at 1 tries
        /// 1, then 2, and returns the name for 3.
        /// </summary>
        private string GetInputName(IDTSInputCollection100 inputs, int inputIndex)
        {
            while (true)
            {
                string text = string.Format(B.JavaScriptComponent.InputName_1P, inputIndex);
                try
                {
                    IDTSInput100 optional = inputs[text];
                    inputIndex++;
                    continue;
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -1073676279)
                    {
                        return text;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Same probing as GetInputName, applied to outputs.
        /// </summary>
        private string GetOutputName(IDTSOutputCollection100 pOutPuts, int outputIndex)
        {
            while (true)
            {
                string text = string.Format(B.JavaScriptComponent.OutputName_1P, outputIndex);
                try
                {
                    IDTSOutput100 optional = pOutPuts[text];
                    outputIndex++;
                    continue;
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -1073676279)
                    {
                        return text;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Linear scan by ID; reaching Count means no match and throws InputNotFoundException.
        /// </summary>
        private int FindInputIndexById(int inputId, IDTSInputCollection100 pInputs)
        {
            int i;
            for (i = 0; i < pInputs.Count && pInputs[i].ID != inputId; i++)
            {
            }

            if (i == pInputs.Count)
            {
                throw new InputNotFoundException();
            }

            return i;
        }

        /// <summary>
        /// Linear scan by ID; throws OutputNotFoundException when no output matches.
        /// </summary>
        private int FindOutputIndexById(int outputId, IDTSOutputCollection100 pOutputs)
        {
            int i;
            for (i = 0; i < pOutputs.Count && pOutputs[i].ID != outputId; i++)
            {
            }

            if (i == pOutputs.Count)
            {
                throw new OutputNotFoundException();
            }

            return i;
        }

        /// <summary>
        /// Always creates a new parameters storage from the current storage contents, so the script
        /// is rebuilt. Variables and console are attached before CheckParametersConfiguration and
        /// SetupComponent run.
        /// </summary>
        private void SetupParameters(Connections cachedConnections)
        {
            // if component can be debugged store script into TMP folder
            if (CanUseDebugger())
            {
                scriptNameIntoDebugger = Utils.GenerateTempFileName(B.JavaScript.ScriptNameIntoDebugger);
            }

            parametersStorage = new JavaScriptParametersStorage(
                false,
                ComponentMetaData.Name,
                storage.JavaScriptCode,
                scriptNameIntoDebugger,
                storage.ParametersValues,
                null,
                cachedConnections,
                Utils.IsInteractiveMode(base.VariableDispenser)
            );

            // setup execution helper
            SetupExecutionHelper();

            parametersStorage.CheckParametersConfiguration();
            parametersStorage.ExecutionHelper.SetupComponent(ComponentMetaData, componentHelper);
        }

        /// <summary>
        /// Deletes the whole temp directory that holds the script file and ignores any failure,
        /// then clears the path and the flag.
        /// </summary>
        private void StopDebugging()
        {
            if (debuggerConfigured)
            {
                try
                {
                    Directory.Delete(Path.GetDirectoryName(scriptNameIntoDebugger), recursive: true);
                }
                catch (Exception)
                {
                }

                scriptNameIntoDebugger = null;
                debuggerConfigured = false;
            }
        }

        /// <summary>
        /// Builds the parameters only on first use or after Cleanup. Otherwise it keeps the
        /// existing script and only reattaches variables and console.
        /// </summary>
        private void SetupParameters()
        {
            if (parametersStorage == null)
            {
                Connections variableConnections = WelreRio.SqlServer.SSIS.ComponentHelper.GetConnections(base.VariableDispenser);
                SetupParameters(variableConnections);
                return;
            }

            // setup execution helper
            SetupExecutionHelper();
        }

        /// <summary>
        /// Fires every collected error and returns false if there were any.
        /// </summary>
        private bool ValidateParameters()
        {
            bool result = true;

            // validate script
            parametersStorage.Validate();
            if (parametersStorage.Errors.Count > 0)
            {
                result = false;
                foreach (string error in parametersStorage.Errors)
                {
                    componentHelper.FireError(error);
                }
            }

            return result;
        }

        /// <summary>
        /// The validation result is ignored; errors have already been fired as events.
        /// </summary>
        private void ValidateInternal()
        {
            SetupParameters();
            ValidateParameters();
        }

        /// <summary>
        /// Validates, copies the parameter values, then serializes a copy of
        /// storage.ParametersValues into the ParametersValues property so it is saved with the
        /// package.
        /// </summary>
        private void StoreValues()
        {
            ValidateParameters();
            parametersStorage.CopyValues();

            // store current members values to storage
            componentHelper.GetProperty(Consts.ParametersValues).Value = Utils.SerializeObject(new SerializableDictionary<string, object>(storage.ParametersValues));
        }

        /// <summary>
        /// Creates a new variable dispenser from the base one on each call and attaches the
        /// component console to the current metadata.
        /// </summary>
        private void SetupExecutionHelper()
        {
            JavaScriptExecutionHelper executionHelper = parametersStorage.ExecutionHelper;

            // setup variables
            VariableDispenser variableDispenser = Utils.CreateVariableDispenser(base.VariableDispenser);
            executionHelper.SetupVariables(variableDispenser);

            // setup console
            executionHelper.SetupComponentConsole(ComponentMetaData);
        }

        /// <summary>
        /// True only in interactive mode with a breakpoint list that contains an enabled entry.
        /// </summary>
        private bool CanUseDebugger()
        {
            if (Utils.IsInteractiveMode(base.VariableDispenser) && storage.Breakpoints != null)
            {
                return storage.Breakpoints.Any(a => a.Enabled);
            }

            return false;
        }

        /// <summary>
        /// Shows the exception in an error form titled with the component name.
        /// </summary>
        private void ShowException(Exception ex)
        {
            ScriptUtils.ShowErrorForm(ex, ComponentMetaData.Name, B.JavaScriptComponent.ExceptionWindowTitle, false);
        }

        /// <summary>
        /// Rebuilds every ID, name and column map from the current metadata. It uses
        /// Dictionary.Add, so duplicate IDs or output names throw.
        /// </summary>
        private void AnalyzeBufferColumnLayout()
        {
            outputIdOutputNameMap = new InputIDToNameMap();
            outputNamesLookup = new Dictionary<string, int>();
            outputIDs = new List<int>();
            foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
            {
                outputIdOutputNameMap.Add(item.ID, item.Name);
                outputNamesLookup.Add(item.Name, item.ID);
                outputIDs.Add(item.ID);
            }

            inputIdInputNameMap = new InputIDToNameMap();
            foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
            {
                inputIdInputNameMap.Add(input.ID, input.Name);
            }

            inputColumnsIndexes = new Dictionary<int, int[]>(ComponentMetaData.InputCollection.Count);
            inputColumnsLookup = new Dictionary<int, Dictionary<string, int>>(ComponentMetaData.InputCollection.Count);
            inputIdToConnectedOutputIds = new Dictionary<int, int[]>();
            foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
            {
                // Example: input columns A and B whose lineage IDs sit at buffer positions 3 and 0
                // give the indexes [3, 0] and the lookup {A: 3, B: 0}.
                int[] columnIndexes = new int[input.InputColumnCollection.Count];
                Dictionary<string, int> inputColumnsLookup = new Dictionary<string, int>();
                for (int i = 0; i < input.InputColumnCollection.Count; i++)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    int bufferIndex = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                    columnIndexes[i] = bufferIndex;
                    inputColumnsLookup[inputColumn.Name] = bufferIndex;
                }

                inputColumnsIndexes.Add(input.ID, columnIndexes);
                this.inputColumnsLookup.Add(input.ID, inputColumnsLookup);
                List<int> list = new List<int>();
                // Example: for input 10 with outputs 20 (synchronous to 10) and 30 (asynchronous,
                // SynchronousInputID 0), the entry is 10 → [20].
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.SynchronousInputID == input.ID)
                    {
                        list.Add(output.ID);
                    }
                }

                if (list.Count > 0)
                {
                    inputIdToConnectedOutputIds.Add(input.ID, list.ToArray());
                }
            }

            outputColumnIndexes = new Dictionary<int, int[]>(ComponentMetaData.OutputCollection.Count);
            outputColumnsLookup = new Dictionary<int, Dictionary<string, int>>(ComponentMetaData.OutputCollection.Count);
            foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
            {
                // Unattached synchronous error outputs get empty maps, and their columns are never
                // looked up in the buffer.
                if (output.IsErrorOut && output.SynchronousInputID != 0 && !output.IsAttached)
                {
                    outputColumnIndexes.Add(output.ID, new int[0]);
                    outputColumnsLookup.Add(output.ID, new Dictionary<string, int>());
                    continue;
                }

                int[] columnIndexes = new int[output.OutputColumnCollection.Count];
                Dictionary<string, int> dictionary = new Dictionary<string, int>();
                for (int j = 0; j < output.OutputColumnCollection.Count; j++)
                {
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[j];
                    // A synchronous output's columns live in its input's buffer, so the lookup
                    // uses that buffer; asynchronous outputs use their own.
                    int bufferID = ((output.SynchronousInputID != 0) ? ComponentMetaData.InputCollection.GetObjectByID(output.SynchronousInputID).Buffer : output.Buffer);
                    int bufferIndex = BufferManager.FindColumnByLineageID(bufferID, outputColumn.LineageID);
                    columnIndexes[j] = bufferIndex;
                    dictionary[outputColumn.Name] = bufferIndex;
                }

                outputColumnIndexes.Add(output.ID, columnIndexes);
                outputColumnsLookup.Add(output.ID, dictionary);
            }
        }

        #endregion
    }
}
