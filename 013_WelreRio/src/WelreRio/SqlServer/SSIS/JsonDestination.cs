/*
 * Turns rows from one or more pipeline inputs into JSON and writes the result to a file, to a
 * string variable, or to a pipe stream stored in an object variable, either as one JSON array or
 * as JSON Lines. At design time, ProvideComponentProperties defines the properties, a single input
 * and a file connection; ReinitializeMetaData then derives external columns from the JSON sample
 * schema, and OnInputPathAttached builds that sample from upstream columns when it is empty. At
 * run time, AcquireConnections resolves the file name and PreExecute opens the output. PreExecute
 * also builds an InputProcessor per input keyed by input ID, links children and starts a worker
 * thread running Process. ProcessInput queues buffers for that thread, and PostExecute waits for
 * it and closes the output. The worker and pipeline threads share inputProcessors,
 * processingException and the writer or builder.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using MongoDB.Bson;
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    [
        DtsPipelineComponent(
        IconResource = "JSON.Destination.Icon.ico",
        ComponentType = ComponentType.DestinationAdapter,
        UITypeName = "WelreRio.SqlServer.SSIS.JsonDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        LocalizationType = typeof(JsonDestination))
    ]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JsonDestination : PipelineComponentEx
    {
        /// <summary>
        /// Bound to this component and used for every custom property, connection and column lookup
        /// below.
        /// </summary>
        readonly ComponentHelper componentHelper;
        /// <summary>
        /// Validates the Sample schema and extracts its schema nodes, both at design time and in
        /// PreExecute.
        /// </summary>
        readonly JsonFileHelper fileHelper;
        /// <summary>
        /// Set by AcquireConnections from the file connection manager and cleared by
        /// ReleaseConnections; read only by CreateJsonOutput in File mode.
        /// </summary>
        string fileName;
        /// <summary>
        /// When non-null, WriteRecord and CloseJsonOutput use this stream; otherwise they fall back
        /// to variableBuilder.
        /// </summary>
        StreamWriter writer;
        /// <summary>
        /// Collects the whole JSON text for a plain string variable, which receives it only once,
        /// in CloseJsonOutput.
        /// </summary>
        StringBuilder variableBuilder;
        /// <summary>
        /// Comma in JSON mode and a newline in JSON Lines mode, set in PreExecute before any record
        /// is written.
        /// </summary>
        string recordSeparator;
        /// <summary>
        /// Written by the worker thread in Process and rethrown on the pipeline thread by
        /// ProcessInput.
        /// </summary>
        Exception processingException;
        /// <summary>
        /// Maps input ID to its InputProcessor; filled in PreExecute and read by ProcessInput,
        /// Process and PostExecute.
        /// </summary>
        Hashtable inputProcessors;
        Thread processingThread;

        public JsonDestination()
        {
            componentHelper = new ComponentHelper(this);
            fileHelper = new JsonFileHelper(null);
        }

        /// <summary>
        /// Runs when a package loads, reattaching editors and converters that are not persisted,
        /// and adding properties that older packages lack.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // With an empty property collection there is nothing to reattach, so only the base
            // initialization runs.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // Set component object reference.
                componentHelper.SetComponentObjectReference();

                // Reset the editor and converter types.
                componentHelper.GetProperty(Consts.JsonSampleProperty).UITypeEditor = Utils.GetTextEditor();
                // The destination type uses the enum's assembly-qualified name as its converter,
                // while the variable property gets the editor returned by Utils.GetVariableEditor.
                componentHelper.GetProperty(Consts.JsonDestinationTypeProperty).TypeConverter = typeof(JsonDestinationType).AssemblyQualifiedName;
                componentHelper.GetProperty(Consts.DestinationVariableProperty).TypeConverter = Utils.GetVariableEditor();

                IDTSCustomProperty100 prop;

                // In legacy packages OutputFormat does not exist.
                if ((prop = componentHelper.GetProperty(Consts.JsonOutputFormat)) == null)
                    prop = ComponentMetaData.CustomPropertyCollection.New(
                        Consts.JsonOutputFormat,
                        Res.JsonDestination.OutputFormatDescription,
                        JsonOutputFormat.Json);

                // The converter is set on the found property and on a newly created one alike.
                prop.TypeConverter = typeof(JsonOutputFormat).AssemblyQualifiedName;

                // In legacy packages SkipNulls does not exist.
                if (componentHelper.GetProperty(Consts.SkipNulls) == null)
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.SkipNulls,
                        Res.JsonDestination.SkipNullsDescription,
                        false);
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                // Only an ApplicationException becomes a property error that aborts loading; any
                // other exception reaches the next catch and is ignored.
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.DTS_E_PROPERTYERROR, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);

            }
            catch (Exception)
            {
                // Ignore exceptions that might occur because component is not fully loaded or configured.
            }
        }

        /// <summary>
        /// In Variable mode nothing is resolved here, because the variable is locked later in
        /// CreateJsonOutput. In File mode a missing FILE connection or a null manager fires an
        /// error and throws, and acquisition failures go to HandleAcquireConnectionError.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // Do not acquire connections if variables are to be used.
            // Just use the values of the variables stored in the properties.
            if (DestinationType == JsonDestinationType.Variable)
            {
                base.AcquireConnections(transaction);
                return;
            }

            IDTSRuntimeConnection100 c;

            try
            {
                // The indexer throws when no connection has this name, which is why the lookup is
                // wrapped.
                c = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_RUNTIMECONNECTIONREFERENCEDNOTFOUND, out cancel, Consts.FileConnection);
                throw new PipelineComponentHResultException(ErrorCodes.DTS_E_RUNTIMECONNECTIONREFERENCEDNOTFOUND);
            }

            var cm = c.ConnectionManager;

            if (cm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_CANTACQUIRECONNECTIONFROM, out cancel, c.ConnectionManagerID);
                throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTACQUIRECONNECTIONFROM);
            }

            try
            {
                // The connection manager's result is cast to string and used later as the path for
                // the StreamWriter.
                fileName = (string)cm.AcquireConnection(null);
            }
            catch (Exception ex)
            {
                componentHelper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Clears only the file name; the output stream is closed by PostExecute through
        /// CloseJsonOutput.
        /// </summary>
        public override void ReleaseConnections()
        {
            fileName = string.Empty;
        }

        /// <summary>
        /// Rebuilds the component from scratch: existing inputs, outputs and properties are
        /// removed. It then creates five properties with defaults (File destination, no variable,
        /// JSON format, empty sample, SkipNulls false), one input and the FILE runtime connection.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            componentHelper.SetDescriptionAndContactInfo(Res.JsonDestination.Description);
            componentHelper.SetComponentObjectReference();
            ComponentMetaData.CustomPropertyCollection.New(Consts.JsonDestinationTypeProperty, Res.JsonDestination.DestinationTypeDescription, JsonDestinationType.File)
                .TypeConverter = typeof(JsonDestinationType).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection.New(Consts.DestinationVariableProperty, Res.JsonDestination.DestinationVariableDescription, string.Empty)
                .TypeConverter = Utils.GetVariableEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.JsonOutputFormat, Res.JsonDestination.OutputFormatDescription, JsonOutputFormat.Json)
                .TypeConverter = typeof(JsonOutputFormat).AssemblyQualifiedName;
            // CPET_NOTIFY lets the sample be set through a property expression.
            ComponentMetaData.CustomPropertyCollection.New(Consts.JsonSampleProperty, Res.JsonDestination.SampleDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY).UITypeEditor = Utils.GetTextEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.SkipNulls, Res.JsonDestination.SkipNullsDescription, false);

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.JsonDestination.InputName;
            // Marked as having side effects so the data flow engine keeps the destination even
            // though nothing consumes its output.
            input.HasSideEffects = true;
            input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;

            componentHelper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
        }

        /// <summary>
        /// Keeps the runtime connections in step with the destination type before base stores the
        /// new value. Switching to File recreates FILE when it is missing and clears the variable
        /// name; switching to Variable drops every connection.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == Consts.JsonDestinationTypeProperty)
            {
                switch ((JsonDestinationType)propertyValue)
                {
                    case JsonDestinationType.File:
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            componentHelper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);

                        // This nested call passes straight to base, because its property name is
                        // not the destination type.
                        SetComponentProperty(Consts.DestinationVariableProperty, string.Empty);
                        break;

                    case JsonDestinationType.Variable:
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                }
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// VerifyLicensed runs before anything else. A corrupt result from base is returned at
        /// once. Otherwise each failing check fires an error and sets VS_NEEDSNEWMETADATA, whatever
        /// base returned: no variable chosen in Variable mode, an invalid sample schema, or an
        /// attached input without columns.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            componentHelper.VerifyLicensed();

            var status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (DestinationType == JsonDestinationType.Variable
                && string.IsNullOrEmpty(DestinationVariable))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_PROPERTYERROR, out cancel, Res.JsonDestination.DestinationVariableNotSelected);
                status = DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            string em;
            if (!fileHelper.IsSchemaValid(Sample, out em))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_PROPERTYERROR, out cancel, em);
                status = DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            var inputCol = ComponentMetaData.InputCollection;
            for (int i = 0; i < inputCol.Count; i++)
            {
                IDTSInput100 input = inputCol[i];
                if (input.IsAttached && input.InputColumnCollection.Count == 0)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(ErrorCodes.VR_NO_VALID_DATA_FOR_INPUT, out cancel, input.IdentificationString);
                    status = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            return status;
        }

        /// <summary>
        /// Throws when the sample schema is invalid, so no columns are built from it.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string sample = Sample;
            string em;
            if (!fileHelper.IsSchemaValid(sample, out em))
                throw new PipelineComponentHResultException(em, ErrorCodes.DTS_E_PROPERTYVALIDATIONFAILED);

            // Extract all source schema nodes
            var sampleNodes = fileHelper.ExtractSchemaNodes(sample);
            // This is the same list reference as sampleNodes, not a filtered copy.
            var sampleVisibleNodes = sampleNodes;

            var inputDefinitions = new List<InputDefinition>();
            var mainInput = new InputDefinition
            {
                Name = Res.JsonDestination.InputName,
                HasSideEffects = true,
                ErrorRowDisposition = DTSRowDisposition.RD_NotUsed,
            };

            inputDefinitions.Add(mainInput);

            // The main input's columns come from the top-level sample nodes.
            mainInput.Columns = BaseFileHelper.GetMetadataFromSchemaNodes(
                sampleNodes, false);

            // Extends inputDefinitions starting from the main input with an empty path prefix;
            // RefreshExternalColumns then applies the whole list.
            BaseFileHelper.PrepareChildInputsColumns(sampleVisibleNodes, inputDefinitions, string.Empty, mainInput, true);

            componentHelper.RefreshExternalColumns(inputDefinitions, false);
        }

        /// <summary>
        /// The order here matters. The separator is chosen and the output opened before any
        /// processor exists, and the worker thread starts last, so Process finds the complete
        /// processor map and an open writer or builder.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            // This locale is handed to every processor for converting buffer values.
            var cultureInfo = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);
            recordSeparator = OutputFormat == JsonOutputFormat.Json
                ? Consts.JsonObjectSeparator
                : Environment.NewLine;

            CreateJsonOutput();

            var mainInput = Input;

            inputProcessors = new Hashtable();
            var inputColumnsIndex = componentHelper.GetInputColumnsIndex();
            var sampleNodes = fileHelper.ExtractSchemaNodes(Sample);
            
            foreach (DictionaryEntry kvp in inputColumnsIndex)
            {
                var input = ComponentMetaData.InputCollection[kvp.Key];
                var columns = (Hashtable)kvp.Value;
                var destinationColumnsInfo = GetColumnsInfo(input);
                CompositePath arrayElementPath;
                // The main input maps to the document root (an empty path). Every other input must
                // carry an array element path property, and PreExecute throws a message naming the
                // input when it is absent.
                if (input.ID == mainInput.ID)
                {
                    arrayElementPath = new CompositePath();
                }
                else
                {
                    arrayElementPath = CompositePath.GetArrayElementPath(
                        input.CustomPropertyCollection.FindByName(global::WelreRio.SqlServer.SSIS.Consts.ArrayElementPathProperty), global::WelreRio.SqlServer.SSIS.Consts.ArrayElementPathSeparator);
                    if (arrayElementPath == null)
                        throw new Exception(string.Format(
                            Res.JsonDestination.MissingArrayPathProperty_2P,
                            input.Name,
                            global::WelreRio.SqlServer.SSIS.Consts.ArrayElementPathProperty));
                }

                // For the main input's empty path this is false, so its processor always builds
                // documents rather than single values.
                bool skipArrayPathNodes = SkipArrayPathNodes(sampleNodes, arrayElementPath);
                var inputProcessor = new InputProcessor(
                    arrayElementPath, destinationColumnsInfo, cultureInfo, skipArrayPathNodes, true);
                inputProcessor.SetColumns(columns);
                inputProcessors[input.ID] = inputProcessor;
            }

            // Setup parent/child relations.
            CompositeUtils.DestinationSetupChildren(ComponentMetaData, inputProcessors);

            // When the column index had no entry for the main input, a placeholder with no columns
            // is added. It is given the processor table as its children, so Process writes one
            // root record built without a buffer.
            if (inputProcessors[Input.ID] == null)
            {
                // If main input is not involved then supply a placeholder input processor.
                var inputProcessor = new InputProcessor(
                    new CompositePath(),
                    new List<WelreRio.MongoDb.DestinationColumnInfo>(),
                    cultureInfo, 
                    false, 
                    false);
                inputProcessor.SetColumns(new Hashtable());
                inputProcessor.SetChildren(inputProcessors);
                inputProcessors[Input.ID] = inputProcessor;
            }

            // Process runs on this thread while ProcessInput keeps queuing buffers on the pipeline
            // thread.
            processingThread = new Thread(Process);
            processingThread.Start();
        }

        public override void PostExecute()
        {
            try
            {
                // The null-conditional covers the case where PreExecute failed before the
                // processor table was built. The output is closed only after CompleteProcessing
                // returns.
                CompositeUtils.CompleteProcessing(processingThread, inputProcessors?.Values);
                CloseJsonOutput();
            }
            finally
            {
                // Base cleanup runs even if completion or closing throws.
                base.PostExecute();
            }
        }

        /// <summary>
        /// A failure already raised by the worker is rethrown first, so the pipeline stops early.
        /// Each buffer goes to the processor registered for its input ID.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            CompositeUtils.RethrowProcessingExceptionIfAny(processingException);

            base.ProcessInput(inputID, buffer);

            ((InputProcessor)inputProcessors[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

            var mainProc = (InputProcessor)inputProcessors[Input.ID];
            // An attached main input decides completion by its own buffers alone. Otherwise
            // completion waits until every other processor has all its buffers queued.
            if (mainProc.IsAttached
                ? mainProc.WereAllBuffersEnqueued()
                : inputProcessors.Values.Cast<CompositeInputProcessor>().All(a => a == mainProc || a.WereAllBuffersEnqueued()))
            {
                // Joining here lets errors from the last writes surface as a failure of
                // ProcessInput itself.
                processingThread.Join();
                CompositeUtils.RethrowProcessingExceptionIfAny(processingException);
            }
        }

        /// <summary>
        /// Takes effect only when no sample exists. It then builds schema nodes from the upstream
        /// virtual columns, stores them as the JSON sample and regenerates metadata; a sample that
        /// is already set is left untouched.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            string sample = Sample;
            if (string.IsNullOrEmpty(sample))
            {
                var vinput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

                var nodes = new List<SchemaNode>();
                foreach (IDTSVirtualInputColumn100 vcol in vinput.VirtualInputColumnCollection)
                {
                    var node = new SchemaNode();
                    node.name = vcol.Name;
                    // The type is stored as the enum name of the pipeline data type, for example
                    // DT_WSTR.
                    node.type = vcol.DataType.ToString();
                    node.length = vcol.Length;
                    node.precision = vcol.Precision;
                    node.scale = vcol.Scale;

                    nodes.Add(node);
                }

                SetComponentProperty(Consts.JsonSampleProperty, BaseFileHelper.GetSchemaJsonFromNodes(nodes));
                ReinitializeMetaData();
            }
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);
            var input = ComponentMetaData.InputCollection.GetObjectByID(inputID);
            // Detaching removes the selected input columns so they do not refer to the vanished
            // upstream lineage.
            ComponentHelper.RemoveAllInputColumns(input);
        }

        /// <summary>
        /// The input set is fixed: adding an input fires an error and throws.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(
                ErrorCodes.DTS_E_CANTADDINPUT, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTADDINPUT);
        }

        /// <summary>
        /// Deleting an input is likewise refused with an error.
        /// </summary>
        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(
               ErrorCodes.DTS_E_CANTDELETEINPUT, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTDELETEINPUT);
        }

        /// <summary>
        /// The component has no outputs, and this refuses to add any.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(
                ErrorCodes.DTS_E_CANTADDOUTPUT, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTADDOUTPUT);
        }

        /// <summary>
        /// Deleting an output is refused in the same way.
        /// </summary>
        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(
                ErrorCodes.DTS_E_CANTDELETEOUTPUT, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.DTS_E_CANTDELETEOUTPUT);
        }

        /// <summary>
        /// Lists, in input column order, each column mapped to an external column. For each it
        /// records the buffer index found by lineage ID, the external name used as the JSON name,
        /// and the type adjusted by GetDataType. Because it reads input.Buffer, it is called only
        /// from PreExecute.
        /// </summary>
        List<WelreRio.MongoDb.DestinationColumnInfo> GetColumnsInfo(IDTSInput100 input)
        {
            var destinationColumnsInfo = new List<WelreRio.MongoDb.DestinationColumnInfo>();
            foreach (IDTSInputColumn100 col in input.InputColumnCollection)
            {
                // An external column ID of zero means the column has no external mapping, so it is
                // left out of the JSON.
                if (col.ExternalMetadataColumnID == 0)
                    continue;

                IDTSExternalMetadataColumn100 extCol =
                    input.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);
                int bufferColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);

                destinationColumnsInfo.Add(new WelreRio.MongoDb.DestinationColumnInfo
                {
                    BufferColumnIndex = bufferColumnIndex,
                    ColumnName = extCol.Name,
                    DataType = GetDataType(extCol.DataType),
                });
            }
            return destinationColumnsInfo;
        }

        /// <summary>
        /// Follows the array element path through the sample schema. The result is true only when
        /// the final node is an array of exactly one scalar element (no fields and no list). The
        /// processor then emits bare values instead of documents. An empty path returns false.
        /// </summary>
        static bool SkipArrayPathNodes(List<SchemaNode> sampleNodes, CompositePath arrayElementPath)
        {
            int count = arrayElementPath.Items.Count;
            if (count == 0)
                return false;

            var nodes = sampleNodes;
            SchemaNode node = null;
            for (int i = 0; i < count; i++)
            {
                // One path item can name several nested nodes, joined by NodePathSeparator.
                string[] names = arrayElementPath.Items[i].Split(
                    new[] { global::WelreRio.SqlServer.SSIS.Consts.NodePathSeparator },
                    StringSplitOptions.None);
                foreach (string nodeName in names)
                {
                    // First throws when the sample has no node with this name.
                    node = nodes.First(n => n.name == nodeName);
                    nodes = node.list ?? node.fields;
                }

                // Step into the element of a nested array unless this is the last path item.
                if (i < count - 1
                    && nodes.Count == 1
                    && nodes[0].fields != null
                    && nodes[0].Parent != null
                    && nodes[0].Parent.list != null
                    && nodes[0].name == nodes[0].Parent.name)
                {
                    nodes = nodes[0].fields;
                }
            }

            // Example: a path that ends at a node whose list holds one string node gives true, so
            // each row writes one value such as "red" instead of an object.
            return node.list.Count == 1 && node.list[0].fields == null && node.list[0].list == null;
        }

        /// <summary>
        /// Builds per-row records for one input. In rootlet mode a row yields the first column's
        /// value alone. Otherwise the base record logic and CreateBsonDocumentFromBuffer produce a
        /// BsonDocument.
        /// </summary>
        internal sealed class InputProcessor : BsonInputProcessor
        {
            readonly BsonDocumentBuilder mapping;
            readonly List<WelreRio.MongoDb.DestinationColumnInfo> columnsInfo;
            readonly IFormatProvider cultureInfo;
            readonly bool rootlet;
            readonly bool attached;

            public InputProcessor(CompositePath rootPath,
                List<WelreRio.MongoDb.DestinationColumnInfo> columnsInfo,
                IFormatProvider cultureInfo,
                bool rootlet,
                bool attached)
                : base(rootPath)
            {
                this.columnsInfo = columnsInfo;
                // The document template is built once from the column list and reused for every
                // row through CreateDocument.
                mapping = new BsonDocumentBuilder(columnsInfo);
                this.cultureInfo = cultureInfo;
                this.rootlet = rootlet;
                this.attached = attached;
            }

            public object BuildEmptyRootRecord()
            {
                // A null buffer builds a root record without row data; Process uses this when the
                // main input is not attached.
                return BuildRecord(null);
            }

            public bool IsAttached
            {
                get
                {
                    return attached;
                }
            }

            protected override object BuildRecord(PipelineBuffer oBuffer)
            {
                if (rootlet)
                {
                    // Rootlet mode reads columnsInfo[0] only, so it needs at least one mapped
                    // column and ignores any others.
                    var info = columnsInfo[0];
                    return GetBsonValueFromBuffer(oBuffer, info.BufferColumnIndex, info.DataType, cultureInfo, DateTimeKind.Unspecified);
                }

                return base.BuildRecord(oBuffer);
            }

            protected override BsonDocument CreateBsonDocumentFromBuffer(PipelineBuffer oBuffer)
            {
                // Each row starts from a fresh document, and SetValueDotNotated places every
                // column value into it by name.
                var doc = mapping.CreateDocument();
                foreach (var info in columnsInfo)
                {
                    var value = GetBsonValueFromBuffer(
                        oBuffer,
                        info.BufferColumnIndex,
                        info.DataType,
                        cultureInfo,
                        DateTimeKind.Unspecified);
                    SetValueDotNotated(doc, info, value);
                }
                return doc;
            }
        }

        /// <summary>
        /// These names are the keys under which properties and the connection are stored in
        /// packages, and GetProperty looks them up by these strings.
        /// </summary>
        internal static class Consts
        {
            public const string
                JsonDestinationTypeProperty = "DestinationType",
                DestinationVariableProperty = "DestinationVariable",
                JsonOutputFormat = "JsonOutputFormat",
                SkipNulls = "SkipNulls",
                FileConnection = "FILE";
            public const string JsonSampleProperty = "JsonSample";
            /// <summary>
            /// In JSON mode the records are separated by commas and the whole output is wrapped in
            /// these brackets.
            /// </summary>
            public const string JsonObjectSeparator = ",";
            public const string OpenJsonArrayBracket = "[";
            public const string CloseJsonArrayBracket = "]";
        }

        /// <summary>
        /// Stored as the DestinationType property value and read back through a cast.
        /// </summary>
        public enum JsonDestinationType
        {
            File,
            Variable,
        }

        /// <summary>
        /// JSON writes one array of comma-separated objects. JSON Lines writes one object per line
        /// with no brackets, and its files are opened in append mode.
        /// </summary>
        public enum JsonOutputFormat
        {
            [Description("JSON")]
            Json,
            [Description("JSON Lines")]
            LineDelimitedJson,
        }

        /// <summary>
        /// Serializes a BsonDocument with a LitJson writer. The Visit overloads recurse through
        /// documents and arrays and map each scalar BSON type to a JSON value.
        /// </summary>
        internal static class BsonDocToJson
        {
            public static string ToJson(BsonDocument doc)
            {
                var sb = new StringBuilder();
                var jw = new LitJson.JsonWriter(sb);
                Visit(jw, doc);
                return sb.ToString();
            }

            static void Visit(LitJson.JsonWriter writer, BsonValue b)
            {
                // A missing or BSON null value is written as a JSON null.
                if (b == null || b.IsBsonNull)
                {
                    writer.Write((string) null);
                    return;
                }

                // AsBsonDocument is typed as BsonDocument, so overload resolution picks the
                // document visitor instead of recursing into this method.
                if (b.IsBsonDocument)
                {
                    Visit(writer, b.AsBsonDocument);
                    return;
                }

                if (b.IsBsonArray)
                {
                    Visit(writer, b.AsBsonArray);
                    return;
                }

                switch (b.BsonType)
                {
                    case BsonType.Boolean:
                        writer.Write(b.AsBoolean);
                        break;
                    case BsonType.Int32:
                        writer.Write(b.AsInt32);
                        break;
                    case BsonType.Int64:
                        writer.Write(b.AsInt64);
                        break;
                    case BsonType.Double:
                        writer.Write(b.AsDouble);
                        break;
                    case BsonType.Decimal128:
                        Visit(writer, b.AsDecimal128);
                        break;
                    case BsonType.String:
                    case BsonType.Symbol:
                        writer.Write(b.AsString);
                        break;
                    case BsonType.DateTime:
                        // Dates are converted to UTC and formatted with Res.Common.ShortUTCFormat
                        // in the invariant culture, so the output does not depend on the machine
                        // locale.
                        writer.Write(((BsonValue)b.AsBsonDateTime).ToUniversalTime().ToString(Res.Common.ShortUTCFormat, CultureInfo.InvariantCulture));
                        break;
                    case BsonType.ObjectId:
                        writer.Write(b.AsObjectId.ToString());
                        break;
                    case BsonType.Binary:
                        // Binary data is written as a base64 string.
                        writer.Write(Convert.ToBase64String(b.AsBsonBinaryData.Bytes));
                        break;
                    default:
                        // Any other BSON type falls back to its ToString text, written as a JSON
                        // string.
                        writer.Write(b.ToString());
                        break;
                }
            }

            static void Visit(LitJson.JsonWriter writer, BsonDocument bsonDocument)
            {
                writer.WriteObjectStart();
                foreach (var e in bsonDocument.Elements)
                {
                    writer.WritePropertyName(e.Name);
                    Visit(writer, e.Value);
                }
                writer.WriteObjectEnd();
            }

            static void Visit(LitJson.JsonWriter writer, BsonArray bsonArray)
            {
                writer.WriteArrayStart();
                foreach (var a in bsonArray.Values)
                    Visit(writer, a);
                writer.WriteArrayEnd();
            }

            /// <summary>
            /// Writes a JSON number when the value fits System.Decimal. ToDecimal throws
            /// OverflowException otherwise, and the text form is then written as a string; for
            /// example, 1E+100 is written as "1E+100".
            /// </summary>
            static void Visit(LitJson.JsonWriter writer, MongoDB.Bson.Decimal128 decimal128)
            {
                try
                {
                    writer.Write(MongoDB.Bson.Decimal128.ToDecimal(decimal128));
                }
                catch (OverflowException)
                {
                    writer.Write(decimal128.ToString());
                }
            }
        }

        /// <summary>
        /// Worker thread body. With an attached main input it writes one root record per NextInput
        /// step. Otherwise it writes a single empty-root record. Any exception is stored for
        /// ProcessInput and passed to the main processor's Finish.
        /// </summary>
        void Process()
        {
            var mainProc = (InputProcessor)inputProcessors[Input.ID];

            try
            {
                if (mainProc.IsAttached)
                {
                    // The first flag suppresses the separator before the first record, which keeps
                    // the array or line stream well formed.
                    bool first = true;
                    while (mainProc.NextInput())
                    {
                        var doc = (BsonDocument)mainProc.BuildRootRecord();
                        WriteRecord(doc, first);
                        // Rows written count top-level documents, not rows arriving on child
                        // inputs.
                        IncrementRowsWritten(1);

                        if (first)
                            first = false;
                    }
                }
                else
                {
                    var doc = (BsonDocument) mainProc.BuildEmptyRootRecord();
                    WriteRecord(doc, true);
                    IncrementRowsWritten(1);
                }
            }
            catch (Exception ex)
            {
                processingException = ex;
                mainProc.Finish(ex);
            }
        }


        /// <summary>
        /// Example: three documents in JSON mode become [d1,d2,d3] once CreateJsonOutput and
        /// CloseJsonOutput add the brackets; in JSON Lines mode they become d1, d2 and d3 on
        /// separate lines.
        /// </summary>
        void WriteRecord(BsonDocument doc, bool first)
        {
            if (writer != null)
            {
                if (!first)
                    writer.Write(recordSeparator);
                writer.Write(BsonToJsonString(doc));
                return;
            }

            if (!first)
                variableBuilder.Append(recordSeparator);
            variableBuilder.Append(BsonToJsonString(doc));
        }

        string BsonToJsonString(BsonDocument doc)
        {
            // With SkipNulls set, the document is passed to RemoveEmptyElementsInDocument before
            // it is serialized.
            if (SkipNulls)
                WelreRio.MongoDb.BsonHelper.RemoveEmptyElementsInDocument(doc);
            return BsonDocToJson.ToJson(doc);
        }

        /// <summary>
        /// Opens the output for the run. File mode and a string variable holding a file path each
        /// get a StreamWriter that appends only in JSON Lines mode, so JSON mode overwrites and
        /// starts with "[". Another string variable gets a StringBuilder, and an object variable
        /// receives a new pipe stream. Any other variable type fires an error and opens nothing.
        /// </summary>
        void CreateJsonOutput()
        {
            switch (DestinationType)
            {
                case JsonDestinationType.File:
                    writer = new StreamWriter(fileName, OutputFormat == JsonOutputFormat.LineDelimitedJson);
                    if (OutputFormat != JsonOutputFormat.LineDelimitedJson)
                        writer.Write(Consts.OpenJsonArrayBracket);
                    else if (writer.BaseStream.Length > 0)
                        writer.Write(Environment.NewLine);
                    break;
                case JsonDestinationType.Variable:
                    IDTSVariables100 vars = null;

                    // The variable stays locked only while its type and value are read and, for
                    // object variables, replaced.
                    VariableDispenser.LockOneForWrite(DestinationVariable, ref vars);
                    try
                    {
                        var v = vars[DestinationVariable];
                        var tc = DtsConvert.TypeCodeFromVarType((ushort)v.DataType);
                        switch (tc)
                        {
                            case TypeCode.String:
                                // Check if this is a file variable or string variable.
                                if (Utils.IsValidFilePathWithExtension(v.Value.ToString()))
                                {
                                    writer = new StreamWriter(v.Value.ToString(), OutputFormat == JsonOutputFormat.LineDelimitedJson);
                                    if (OutputFormat != JsonOutputFormat.LineDelimitedJson)
                                        writer.Write(Consts.OpenJsonArrayBracket);
                                    else if (writer.BaseStream.Length > 0)
                                        writer.Write(Environment.NewLine);
                                }
                                else
                                {
                                    variableBuilder = new StringBuilder();
                                    if (OutputFormat != JsonOutputFormat.LineDelimitedJson)
                                        variableBuilder.Append(Consts.OpenJsonArrayBracket);
                                }
                                break;
                            case TypeCode.Object:
                                // The variable's value becomes the stream itself, named from the
                                // variable's description, and the writer writes into it; unlike
                                // files, JSON Lines mode writes no leading newline here.
                                var ps = new PipeStreamEx { CanFlush = false };
                                ps.Name = ((IDTSName100)v).Description;
                                v.Value = ps;
                                writer = new StreamWriter(ps);

                                if (OutputFormat != JsonOutputFormat.LineDelimitedJson)
                                    writer.Write(Consts.OpenJsonArrayBracket);
                                break;
                            default:
                                bool cancel;
                                ErrorSupport.FireErrorWithArgs(
                                    ErrorCodes.DTS_E_PROPERTYERROR,
                                    out cancel,
                                    string.Format(
                                        Res.Common.InvalidVariable_2P,
                                        v,
                                        TypeCode.Object.ToString()));
                                break;
                        }
                    }
                    finally
                    {
                        vars.Unlock();
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after the worker has finished. It closes the array in JSON mode, flushes the
        /// underlying stream through Utils.FlushStream and disposes the writer. In builder mode it
        /// appends the bracket and stores the text in the variable.
        /// </summary>
        void CloseJsonOutput()
        {
            if (writer != null)
            {
                try
                {
                    using (var sw = writer)
                    {
                        if (OutputFormat != JsonOutputFormat.LineDelimitedJson)
                            sw.Write(Consts.CloseJsonArrayBracket);
                        Utils.FlushStream(sw.BaseStream);
                    }
                }
                finally
                {
                    // Clearing the writer in finally means a second close call does not reuse a
                    // disposed writer.
                    writer = null;
                }
            }
            else
            {
                if (OutputFormat != JsonOutputFormat.LineDelimitedJson)
                    variableBuilder.Append(Consts.CloseJsonArrayBracket);
                SetDestinationVariableValue(variableBuilder.ToString());
                variableBuilder = null;
            }
        }

        /// <summary>
        /// Locks the destination variable for write, assigns the whole JSON text in one step and
        /// releases the lock even if the assignment throws.
        /// </summary>
        void SetDestinationVariableValue(string value)
        {
            IDTSVariables100 vars = null;
            VariableDispenser.LockOneForWrite(DestinationVariable, ref vars);
            try
            {
                vars[DestinationVariable].Value = value;
            }
            finally
            {
                vars.Unlock();
            }
        }

        /// <summary>
        /// Date and time columns are passed to value conversion as DT_WSTR, so for example a
        /// DT_DBTIMESTAMP column is read as text; every other type passes through unchanged.
        /// </summary>
        Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType GetDataType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dt)
        {
            switch (dt)
            {
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2:
                    return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
                default:
                    return dt;
            }
        }

        /// <summary>
        /// Each of these properties reads the live property value from metadata on every access, so
        /// changes made through SetComponentProperty are seen at once.
        /// </summary>
        JsonDestinationType DestinationType
        {
            get
            {
                return (JsonDestinationType)componentHelper.GetProperty(Consts.JsonDestinationTypeProperty).Value;
            }
        }

        string DestinationVariable
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.DestinationVariableProperty, string.Empty, null, null, null);
            }
        }

        JsonOutputFormat OutputFormat
        {
            get
            {
                return (JsonOutputFormat)componentHelper.GetProperty(Consts.JsonOutputFormat).Value;
            }
        }

        bool SkipNulls
        {
            get
            {
                return componentHelper.GetPropertyValue<bool>(Consts.SkipNulls, false);
            }
        }

        /// <summary>
        /// The first input in the collection is treated as the main, root-level input.
        /// </summary>
        IDTSInput100 Input
        {
            get
            {
                return ComponentMetaData.InputCollection[0];
            }
        }

        /// <summary>
        /// Returns an empty string when no sample is set, which OnInputPathAttached takes as the
        /// signal to generate one.
        /// </summary>
        string Sample
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.JsonSampleProperty, string.Empty, null, null, null);
            }
        }

        /// <summary>
        /// Static, and hidden from the property grid, so the description is available without an
        /// instance.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.JsonDestination.Description;
            }
        }

        /// <summary>
        /// Display name from resources, also exposed statically.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.JsonDestination.DisplayName;
            }
        }
    }
}
