/*
 * Writes the rows of several SSIS inputs out as one delimited EDI text, either to the connection's
 * file or to a package variable. At design time, a mapping model is turned into one input per
 * repeatable segment of the model. Single-occurrence sub-segments are folded into their parent's
 * columns, and the result is checked for consistent mappings. At run time, PreExecute builds one
 * SegmentInputProcessor per input and starts a builder thread that walks the segment tree from the
 * root processors. ProcessInput feeds pipeline buffers to the matching processor, and each
 * finished segment string reaches the shared writer through WriteToFile. A failure on the builder
 * thread is stored in m_processingException and rethrown on the pipeline thread.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using JetBrains.Annotations;
    using WelreRio.EDI;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;

    /// <summary>
    /// A destination component which saves its output flow to a Electronic Data Interchange (EDI) file.
    /// </summary>
    [ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType           = ComponentType.DestinationAdapter,
        UITypeName              = "WelreRio.SqlServer.SSIS.EDIDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        LocalizationType        = typeof(EDIDestination),
        IconResource            = "EDI.Destination.Icon.ico")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class EDIDestination : PipelineComponentEx
    {
        /// <summary>
        /// Names of custom properties placed on inputs and external columns by BuildOutputs; the
        /// private lookups further down use the same names as string literals, so a rename must
        /// change both.
        /// </summary>
        public static class Consts
        {
            public const string ArrayPathProperty       = "ArrayPath";
            public const string SegmentProperty         = "Segment";
            public const string IsOptionalProperty      = "IsOptional";
            public const string OutputFileVariable      = "OutputFileVariable";
            public const string MappingXml              = "MappingXml";
        }

        /// <summary>
        /// Helper bound to this component instance for property access, error handling and column
        /// refreshes.
        /// </summary>
        readonly ComponentHelper m_helper;
        /// <summary>
        /// Set by AcquireConnections and reset to null at its start; supplies the file path, code
        /// page, column length, configuration hash and the fallback mapping model.
        /// </summary>
        IConnection m_connection;
        /// <summary>
        /// PreExecute sets exactly one of m_outWriter and m_stringWriter; WriteToFile and
        /// PostExecute pick the target by testing m_outWriter for null.
        /// </summary>
        TextWriter m_outWriter;
        StringBuilder m_stringWriter;
        /// <summary>
        /// Maps an input ID to the SegmentInputProcessor that owns that input's buffers.
        /// </summary>
        Hashtable m_children;
        Thread m_thread;
        RootInputProcessor m_root;
        /// <summary>
        /// Written only by BuilderThreadProc on the builder thread and read on the pipeline thread
        /// before and after the join in ProcessInput.
        /// </summary>
        Exception m_processingException;

        public EDIDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Lays out a fresh component: the runtime connection slot named "EDIConnection" and the
        /// custom properties. Inputs are not created here; they come from ReinitializeMetaData once
        /// a mapping model is available.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Clearing first means repeated calls do not pile up duplicate inputs or properties.
            RemoveAllInputsOutputsAndCustomProperties();

            m_helper.SetDescriptionAndContactInfo(Res.EDIDestination.Description);
            m_helper.SetRuntimeConnection("EDIConnection", Res.Connections.EDIConnectionManagerDescription);
            m_helper.SetComponentObjectReference();

            // Holds the connection's hash from the last metadata refresh; Validate compares it
            // with the current hash to notice a changed mapping.
            ComponentMetaData.CustomPropertyCollection
                .NewHidden("ConfigurationHash", string.Empty);

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.OutputFileVariable, Res.EDIDestination.OutputFileVariableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE);

            // Holds the mapping model as XML text; when it is non-empty, GetMapModel parses it,
            // and it takes precedence over the connection's configuration.
            ComponentMetaData.CustomPropertyCollection
                .NewHidden(Consts.MappingXml, string.Empty)
                .Hide();
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins. Missing inputs or a stale hash
        /// come before base validation, then structural checks, then the mapping checks, which only
        /// run when external metadata validation is on.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();

            // Returning VS_NEEDSNEWMETADATA leads the designer to call ReinitializeMetaData, which
            // rebuilds the inputs and stores the new hash.
            if (ComponentMetaData.InputCollection.Count == 0 || ConfigurationHash != m_connection.ConfigurationHash)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            var status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return DTSValidationStatus.VS_ISCORRUPT;

            // A destination may have no outputs, so any output makes the metadata corrupt.
            if (ComponentMetaData.OutputCollection.Count > 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 0);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Neither the MappingXml property nor the connection yields a model, so nothing can be
            // checked or written.
            if (GetDefinedMapModel() == null)
                return DTSValidationStatus.VS_ISBROKEN;

            if (!ComponentMetaData.ValidateExternalMetadata || status != DTSValidationStatus.VS_ISVALID)
                return status;

            // Root-level consistency is checked before the per-input column checks.
            status = ValidateRootSegmentHasInputsMapped();

            if (status != DTSValidationStatus.VS_ISVALID)
                return status;

            status = ValidateInputsMapping();

            if (status != DTSValidationStatus.VS_ISVALID)
                return status;

            return DTSValidationStatus.VS_ISVALID;
        }

        /// <summary>
        /// Rebuilds every input from the mapping model. Each top-level segment becomes a composite
        /// tree, and BuildRefreshColumns flattens the trees into a sorted list of input definitions
        /// that the helper applies as external columns.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            var definition = GetDefinedMapModel();

            if (definition == null)
            {
                // In the designer a missing model just leaves the metadata as it is; at run time
                // it is an error.
                if (Utils.IsRunningInDesignMode())
                    return;

                throw new PipelineComponentHResultException(-1071607640);
            }

            var inputDefinitions = definition.segments?.segment?.Select(XmlConfigurationLoader.SegmentToCompositeInputDefinition).ToArray();

            InputDefinition[] refreshColumns = BuildRefreshColumns(inputDefinitions);

            m_helper.RefreshExternalColumns(refreshColumns, false);

            // Storing the hash last means a failed refresh leaves Validate still reporting that
            // new metadata is needed.
            ConfigurationHash = m_connection.ConfigurationHash;
        }

        // Acquires references to run-time connection managers.

        public override void AcquireConnections(object transaction)
        {
            // The field is cleared first so a failed acquisition leaves no connection from an
            // earlier call. HResult exceptions have already fired their error and pass through
            // unchanged; any other exception goes to the helper's handler.
            try
            {
                m_connection = null;

                var connectionManager = GetConnectionManager(GetRuntimeConnection());

                m_connection = AssignConnection(connectionManager);
            }
            catch (PipelineComponentHResultException)
            {
                throw;
            }
            catch (Exception ex)
            {
                m_helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Detaching a path drops that input's columns; attaching one re-links its columns to
        /// external metadata column IDs.
        /// </summary>
        public override void OnInputPathDetached(int inputId)
        {
            base.OnInputPathDetached(inputId);
            ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputId));
        }

        public override void OnInputPathAttached(int inputId)
        {
            base.OnInputPathAttached(inputId);
            ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputId));
        }

        /// <summary>
        /// The inputs are fixed by the mapping model, so deleting one fires an error and throws.
        /// </summary>
        public override void DeleteInput(int inputId)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        /// <summary>
        /// A destination has no outputs, so inserting one fires an error and throws.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputId)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        /// <summary>
        /// With no custom properties, ProvideComponentProperties has not run yet and there is
        /// nothing to repair. Otherwise the two properties are added if missing, so components
        /// saved without them still load. An ApplicationException becomes a fired error plus an
        /// HResult exception; any other exception is written to the console and not rethrown.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                m_helper.SetComponentObjectReference();

                if (m_helper.GetProperty(Consts.OutputFileVariable) == null)
                {
                    ComponentMetaData.CustomPropertyCollection
                        .New(Consts.OutputFileVariable, Res.EDIDestination.OutputFileVariableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE);
                }

                if (m_helper.GetProperty(Consts.MappingXml) == null)
                {
                    ComponentMetaData.CustomPropertyCollection
                        .NewHidden(Consts.MappingXml, string.Empty)
                        .Hide();
                }
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Runs on the pipeline thread. A stored builder failure is rethrown before the buffer is
        /// touched, and the buffer then goes to the processor registered under this input ID in
        /// PreExecute.
        /// </summary>
        public override void ProcessInput(int inputId, PipelineBuffer buffer)
        {
            CompositeUtils.RethrowProcessingExceptionIfAny(m_processingException);

            base.ProcessInput(inputId, buffer);

            var processor = (SegmentInputProcessor) m_children[inputId];

            processor.EnqueueBuffer(ComponentMetaData, buffer);

            // Once every root reports all its buffers enqueued, the pipeline thread waits for the
            // builder to finish and then surfaces any error it stored.
            if (m_root.WereAllBuffersEnqueued())
            {
                m_thread.Join();

                CompositeUtils.RethrowProcessingExceptionIfAny(m_processingException);
            }
        }

        // Prepares the component to do all its work on ProcessInput.

        public override void PreExecute()
        {
            // Chooses the output target, then builds one processor per input and starts the
            // builder thread. A named variable takes precedence over the connection's file. A
            // string-typed variable collects text in memory until PostExecute; any other type gets
            // a stream object as its value, written through a StreamWriter. Without a variable,
            // the connection's FilePath is overwritten, since append is false. The code page comes
            // from CodePage in every writer case.
            base.PreExecute();

            if (!string.IsNullOrEmpty(OutputFileVariable))
            {
                IDTSVariables100 variables = null;

                // The variable stays locked only while the target is chosen; the finally block
                // unlocks it even if the type check or assignment throws.
                VariableDispenser.LockOneForWrite(OutputFileVariable, ref variables);

                try
                {
                    IDTSVariable100 variable = variables[OutputFileVariable];

                    if (Microsoft.SqlServer.Dts.Runtime.DtsConvert.TypeCodeFromVarType((ushort) variable.DataType) == TypeCode.String)
                    {
                        m_stringWriter = new StringBuilder();
                    }
                    else
                    {
                        var stream = new PipeStreamEx {CanFlush = false};
                        // The stream object itself becomes the variable's value, and the writer
                        // created next writes into that same stream.
                        variable.Value = stream;
                        m_outWriter = new StreamWriter(stream, Encoding.GetEncoding(CodePage));
                    }
                }
                finally
                {
                    variables.Unlock();
                }
            }
            else
            {
                m_outWriter = new StreamWriter(m_connection.FilePath, false, Encoding.GetEncoding(CodePage));
            }

            // Each run starts with a new processor table, so nothing from an earlier run is kept.
            m_children = new Hashtable();

            // Pairs each input in the helper's column index with its column table, using the index
            // key to look the input up in InputCollection; the final select keeps the same two
            // members.
            var condInputs = from c in m_helper.GetInputColumnsIndex().OfType<DictionaryEntry>()
                             select new {Input = ComponentMetaData.InputCollection[c.Key], Columns = (Hashtable) c.Value}
                                 into pair
                                 select new {pair.Input, pair.Columns};

            var mapDefinition = GetDefinedMapModel();

            var opDelimiters = mapDefinition.delimiters;

            var opOptions = mapDefinition.options;

            var parents    = new List<SegmentInputProcessor>();

            foreach (var condInput in condInputs)
            {
                var input     = condInput.Input;
                // ArrayPath lists segment tags from the top-level segment down to this input's
                // segment, for example ["ORDER","LINE"]. A path of length one marks a top-level
                // input, which becomes a candidate root.
                var name      = (input.CustomPropertyCollection[Consts.ArrayPathProperty]?.Value as string[]);
                var cols      = GetBufferColumns(input);
                // Every processor gets WriteToFile as its sink, so all segments land in one writer
                // in the order the builder thread produces them.
                var processor = new SegmentInputProcessor(name, WriteToFile, cols, opDelimiters, opOptions);

                processor.SetColumns(condInput.Columns);

                m_children[input.ID] = processor;

                if (name != null && name.Length == 1)
                    parents.Add(processor);
            }

            // The complete input-to-processor table is handed to the shared setup code before the
            // roots are chosen or the thread starts.
            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_children);

            // Only top-level processors whose name matches a top-level segment tag in the model
            // become roots.
            m_root   = new RootInputProcessor(mapDefinition.segments.segment, parents);
            // The thread starts only after every processor exists, so buffers enqueued by
            // ProcessInput always have a consumer.
            m_thread = new Thread(BuilderThreadProc);
            m_thread.Start();
        }

        /// <summary>
        /// The builder thread and processors are finished first, so no more text is written while
        /// the writer is flushed and closed. m_children may be null if PreExecute did not get far
        /// enough to create it.
        /// </summary>
        public override void PostExecute()
        {
            CompositeUtils.CompleteProcessing(m_thread, m_children?.Values);

            base.PostExecute();

            if (m_outWriter != null)
            {
                // The underlying stream is flushed through Utils before the writer is closed and
                // disposed.
                Utils.FlushStream(((StreamWriter) m_outWriter).BaseStream);
                m_outWriter.Close();
                m_outWriter.Dispose();
                m_outWriter = null;
            }
            else
            {
                // In string mode all collected text is stored in the variable in one write.
                SetOutputStringVariable(m_stringWriter.ToString());
                m_stringWriter = null;
            }

            m_root = null;
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.EDIDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.EDIDestination.DisplayName; }
        }

        /// <summary>
        /// Used as the length of every DT_WSTR external column built in BuildOutputs; 250 applies
        /// when no connection is acquired.
        /// </summary>
        [Browsable(false)]
        public int ColumnLength => m_connection?.ColumnLength ?? 250;

        /// <summary>
        /// Passed to Encoding.GetEncoding for the output writer; 28591 applies when no connection
        /// is acquired.
        /// </summary>
        [Browsable(false)]
        public int CodePage => m_connection?.CodePage ?? 28591;

        /// <summary>
        /// Backed by the hidden ConfigurationHash property; the setter does nothing when that
        /// property is missing.
        /// </summary>
        [Browsable(false)]
        public string ConfigurationHash
        {
            get { return m_helper.GetPropertyAsString("ConfigurationHash", string.Empty); }
            set { m_helper.GetProperty("ConfigurationHash")?.Let(p => p.Value = value); }
        }

        /// <summary>
        /// An empty string, also returned when the property is absent, selects writing to the
        /// connection's file.
        /// </summary>
        [NotNull]
        internal string OutputFileVariable => m_helper.GetPropertyAsString(Consts.OutputFileVariable, string.Empty);

        /// <summary>
        /// The MappingXml property wins when it holds text; otherwise the connection's
        /// configuration is used. Null comes back only when both are unavailable.
        /// </summary>
        [CanBeNull]
        WelreRio.EDI.edimap GetDefinedMapModel()
        {
            var definition = GetMapModel();

            if (definition == null)
            {
                var connection = m_connection;

                if (connection == null)
                    return null;

                definition = connection.Configuration;
            }

            return definition;
        }

        /// <summary>
        /// Runs both column checks on each input and stops at the first input and check that fails.
        /// </summary>
        DTSValidationStatus ValidateInputsMapping()
        {
            foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
            {
                var status = ValidateNotMappedRequiredExternalColumns(input);

                if (status != DTSValidationStatus.VS_ISVALID)
                    return status;

                status = ValidateFlatenedSegmentHasRequiredMappings(input);

                if (status != DTSValidationStatus.VS_ISVALID)
                    return status;
            }

            return DTSValidationStatus.VS_ISVALID;
        }

        /// <summary>
        /// Looks for an external column that no input column references, that is not marked
        /// optional, and whose Segment equals the input's name, meaning it belongs to the input's
        /// own segment rather than a folded one.
        /// </summary>
        private DTSValidationStatus ValidateNotMappedRequiredExternalColumns(IDTSInput100 input)
        {
            var notMappedRequiredCol = FindExternalColumns(input).FirstOrDefault(ext => !IsOptionalExternalColumn(ext) && GetExternalColumnSegmentAssociation(ext) == input.Name);

            if (notMappedRequiredCol != null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.EDIDestination.ErrorNonMappedRequiredInput_2P, notMappedRequiredCol.Name, input.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }
            return DTSValidationStatus.VS_ISVALID;
        }

        /// <summary>
        /// Covers columns from single-occurrence segments folded into this input, whose Segment
        /// differs from the input name. Segment names are taken from folded columns that are
        /// unmapped and not optional. The lookup then confirms the segment has a column in the
        /// unmapped set, and the first such segment is reported with the input's name.
        /// </summary>
        private DTSValidationStatus ValidateFlatenedSegmentHasRequiredMappings(IDTSInput100 input)
        {
            var externalColumns                 = input.ExternalMetadataColumnCollection.OfType<IDTSExternalMetadataColumn100>()
                                                      .Where(ext => GetExternalColumnSegmentAssociation(ext) != input.Name).ToArray();
            var externalColumnsOfFlaSegments    = externalColumns.Join(FindExternalColumns(input), ext => ext.Name, notMapped => notMapped.Name, (ext, notMapped) => ext).ToArray();
            var externalColumnsSegmentNames     = externalColumnsOfFlaSegments.Where(ext => !IsOptionalExternalColumn(ext)).Select(GetExternalColumnSegmentAssociation).Distinct();
            var     externalColumnsOfFlattenedSegmentsByParent  = externalColumns.ToLookup(GetExternalColumnSegmentAssociation);
            var nonMappedFlattenedSegmentsByName        = externalColumnsOfFlaSegments.ToDictionary(column => column.Name);
            var firstNonMappedSegmentNameWithoutMappedChildColumn = (from segName in externalColumnsSegmentNames
                                                                where (from column in externalColumnsOfFlattenedSegmentsByParent[segName]
                                                                       where nonMappedFlattenedSegmentsByName.ContainsKey(column.Name)
                                                                       select column).Any()
                                                                select new {SegmentName = segName}).FirstOrDefault();
            if (firstNonMappedSegmentNameWithoutMappedChildColumn != null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.EDIDestination.ErrorFlatenedSegmentMissingRequiredMappings_2P, firstNonMappedSegmentNameWithoutMappedChildColumn.SegmentName, input.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }
            return DTSValidationStatus.VS_ISVALID;
        }

        /// <summary>
        /// An input column with ExternalMetadataColumnID 0 maps to nothing and is skipped. The
        /// result is every external column of the input that no input column points at.
        /// </summary>
        private static IEnumerable<IDTSExternalMetadataColumn100> FindExternalColumns(IDTSInput100 input)
        {
            var inputColumnsByExternalMetadataColumnId =
                (from IDTSInputColumn100 inp in input.InputColumnCollection
                    where inp.ExternalMetadataColumnID != 0
                    select inp).
                    ToDictionary(inp => inp.ExternalMetadataColumnID);
            return from IDTSExternalMetadataColumn100 ext in input.ExternalMetadataColumnCollection
                where !inputColumnsByExternalMetadataColumnId.ContainsKey(ext.ID)
                select ext;
        }

        /// <summary>
        /// Returns the inputs whose ArrayPath is shorter than this input's and matches it element
        /// by element, as judged by the static CompositePathIsParentOf with the other input's path
        /// as the first argument.
        /// </summary>
        IEnumerable<IDTSInput100> FindChildInputs(IDTSInput100 input)
        {
            var path = GetArrayPath(input);
            return from IDTSInput100 parent in ComponentMetaData.InputCollection
                   where CompositePathIsParentOf(GetArrayPath(parent), path)
                   select parent;
        }

        /// <summary>
        /// The first input that fails IsInputMappingConsistent is reported. Which error fires
        /// depends on whether it has any mapped columns at all.
        /// </summary>
        DTSValidationStatus ValidateRootSegmentHasInputsMapped()
        {
            var inputForRootSegment = (from IDTSInput100 input in ComponentMetaData.InputCollection
                        where IsInputInRootSegmentNode(input)
                        select input).FirstOrDefault();

            if (inputForRootSegment != null)
            {
                bool cancel;

                if (inputForRootSegment.InputColumnCollection.Count == 0)
                    ErrorSupport.FireErrorWithArgs(-1071636453, out cancel, inputForRootSegment.IdentificationString);
                else
                    ErrorSupport.FireErrorWithArgs(-1073451005, out cancel, inputForRootSegment.IdentificationString);

                return DTSValidationStatus.VS_ISBROKEN;
            }

            return DTSValidationStatus.VS_ISVALID;
        }

        bool IsInputInRootSegmentNode(IDTSInput100 input)
        {
            return !IsInputMappingConsistent(input);
        }

        /// <summary>
        /// For an input with mapped columns, it is consistent only when no related input from
        /// FindChildInputs is optional and has no columns. For an input with no columns, it is
        /// consistent when it is optional itself or has such a related input. For example, a
        /// non-optional input with no columns and no optional empty relatives is inconsistent.
        /// </summary>
        bool IsInputMappingConsistent(IDTSInput100 input)
        {
            if (IsInputMarkedNonOptional(input))
                return !IsInputHasOptionalColumns(input);

            return IsInputOptional(input) || IsInputHasOptionalColumns(input);
        }

        private bool IsInputHasOptionalColumns(IDTSInput100 input)
        {
            return FindChildInputs(input).Any(child => IsInputOptional(child) && child.InputColumnCollection.Count == 0);
        }

        /// <summary>
        /// An input counts as non-optional here simply because at least one column is mapped on it.
        /// </summary>
        internal static bool IsInputMarkedNonOptional(IDTSInput100 input)
        {
            return input.InputColumnCollection.Count > 0;
        }

        static bool IsInputOptional(IDTSInput100 input)
        {
            // A missing or non-boolean value counts as not optional.
            return input.CustomPropertyCollection["IsOptional"].Value as bool? ?? false;
        }

        static bool IsOptionalExternalColumn(IDTSExternalMetadataColumn100 column)
        {
            return column.CustomPropertyCollection["IsOptional"].Value as bool? ?? false;
        }

        /// <summary>
        /// Null when the ArrayPath value is not a string array.
        /// </summary>
        static string[] GetArrayPath(IDTSInput100 input)
        {
            return input.CustomPropertyCollection["ArrayPath"].Value as string[];
        }

        static string GetExternalColumnSegmentAssociation(IDTSExternalMetadataColumn100 column)
        {
            return column.CustomPropertyCollection["Segment"].Value as string;
        }

        /// <summary>
        /// An absent or empty property gives null; otherwise the XML is parsed on every call, so
        /// each caller gets a freshly parsed model.
        /// </summary>
        WelreRio.EDI.edimap GetMapModel()
        { 
            var prop = m_helper.GetPropertyValue<string>(Consts.MappingXml, null)
                ?.ValueIf(val => !string.IsNullOrEmpty(val))
                ?.Let(val => EdiParser.parseMappingModel(new StringReader(val)));

            return prop;
        }

        /// <summary>
        /// Locks the variable for write just long enough to assign the value; the finally block
        /// unlocks it even when the assignment throws.
        /// </summary>
        void SetOutputStringVariable(string value)
        {
            IDTSVariables100 variables = null;

            VariableDispenser.LockOneForWrite(OutputFileVariable, ref variables);

            try
            {
                variables[OutputFileVariable].Value = value;
            }
            finally
            {
                variables.Unlock();
            }
        }

        /// <summary>
        /// Expands every composite tree into its input definitions and sorts the whole list by
        /// input name, so order does not depend on the tree order.
        /// </summary>
        private InputDefinition[] BuildRefreshColumns(CompositeInputDefinition[] definitions)
        {
            var inputDefinitions = definitions;

            var refreshColumns   = from def in inputDefinitions
                                   from input in BuildOutputs(def, new string[0])
                                   orderby input.Name
                                   select input;

            return refreshColumns.ToArray();
        }

        /// <summary>
        /// Emits one input for this composite, then recurses into sub-segments with the path
        /// extended by this composite's name. For example, ORDER containing LINE containing ITEM
        /// yields the paths ["ORDER"], ["ORDER","LINE"] and ["ORDER","LINE","ITEM"]. Every column
        /// is DT_WSTR of ColumnLength and carries its Segment tag and IsOptional as the opposite of
        /// IsRequired. The input gets hidden ArrayPath and IsOptional properties.
        /// </summary>
        private InputDefinition[] BuildOutputs(CompositeInputDefinition composite, string[] currentPath)
        {
            var localCompositePath        = currentPath.Concat(Enumerable.Repeat(composite.Name, 1)).ToArray();

            IEnumerable<InputDefinition> childOutputDefinitions =
                composite.SubSegments?.SelectMany(child => BuildOutputs(child, localCompositePath));

            var parentDefinition = new InputDefinition
            {
                Name           = composite.Name,
                HasSideEffects = true,
                Columns        = (from column in composite.Columns
                    select new RefreshColumn
                    {
                        Name           = column.Name,
                        DataType       = DataType.DT_WSTR,
                        Length         = this.ColumnLength,
                        Properties     =
                            new[]
                            {
                                new PropertyDefinition {Name = Consts.SegmentProperty, Value = column.Segment, Description = Res.EDIDestination.ColumnPropertySegmentDescription},
                                new PropertyDefinition {Name = Consts.IsOptionalProperty, Value = !column.IsRequired, Description = Res.EDIDestination.ColumnPropertyIsOptionalColumnDescription}
                            }
                    }).ToArray(),
                Properties     =
                    new[]
                    {
                        new PropertyDefinition{Name = Consts.ArrayPathProperty, IsHidden = true, Value = localCompositePath},
                        new PropertyDefinition{Name = Consts.IsOptionalProperty, IsHidden = true, Value = composite.IsOptional}
                    }
            };

            return Enumerable.Repeat(parentDefinition, 1).Concat(childOutputDefinitions ?? Enumerable.Empty<InputDefinition>()).ToArray();
        }

        /// <summary>
        /// A runtime connection with no manager assigned fires an error naming the manager ID and
        /// throws.
        /// </summary>
        private IDTSConnectionManager100 GetConnectionManager(IDTSRuntimeConnection100 connection)
        {
            var cm = connection.ConnectionManager;

            if (cm == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            return cm;
        }

        /// <summary>
        /// Any failure looking up the "EDIConnection" slot is turned into a fired error plus an
        /// HResult exception.
        /// </summary>
        private IDTSRuntimeConnection100 GetRuntimeConnection()
        {
            try
            {
                return ComponentMetaData.RuntimeConnectionCollection["EDIConnection"];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, "EDIConnection");
                throw new PipelineComponentHResultException(-1071611878);
            }
        }

        /// <summary>
        /// The manager must hand back an IConnection; anything else, including null, fires an error
        /// and throws.
        /// </summary>
        private IConnection AssignConnection(IDTSConnectionManager100 connectionManager)
        {
            IConnection connection;

            if ((connection = connectionManager.AcquireConnection(null) as IConnection) == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.EDI.ErrorConnectionManagerNotSet);
                throw new PipelineComponentHResultException(-1071611876);
            }

            return connection;
        }

        /// <summary>
        /// Runs on the builder thread. An exception is stored for ProcessInput to rethrow and
        /// passed to the root's Finish; the null checks cover m_root being cleared by PostExecute.
        /// </summary>
        void BuilderThreadProc()
        {
            try
            {
                m_root?.BuildRootRecords();
            }
            catch (Exception ex)
            {
                m_processingException = ex;
                m_root?.Finish(ex);
            }
        }

        /// <summary>
        /// Receives one serialized segment per call from the builder thread. Rows written therefore
        /// counts EDI segments, not input rows.
        /// </summary>
        private void WriteToFile(string value)
        {
            if (m_outWriter != null)
                m_outWriter.Write(value);
            else
                m_stringWriter.Append(value);

            IncrementRowsWritten(1);
        }

        /// <summary>
        /// For each mapped input column, resolves its external column and its buffer index by
        /// lineage ID. Only external columns that carry a Segment property are kept, each with its
        /// name, segment tag and buffer index.
        /// </summary>
        private RuntimeColumnDefinition[] GetBufferColumns(IDTSInput100 input)
        {
            return (from IDTSInputColumn100 col in input.InputColumnCollection
                    where col.ExternalMetadataColumnID != 0
                    let extCol = input.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID)
                    let columnIndex = BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID)
                    select new {extColumn = extCol, columnIndex}
                    into tuple
                    where IsExternalColumnSegmentSpecific(tuple.extColumn)
                    select new RuntimeColumnDefinition(tuple.extColumn.Name, tuple.extColumn.CustomPropertyCollection.GetValueAsString(Consts.SegmentProperty, null), tuple.columnIndex)).ToArray();
        }

        /// <summary>
        /// Keeps the text before the first backslash, for example "ABC\\DEF" gives "ABC"; text
        /// without a backslash is returned whole.
        /// </summary>
        private static string GetSegmentPathComponentName(string path)
        {
            return path.Split('\\').First();
        }

        /// <summary>
        /// Only the presence of a Segment property matters, not its value.
        /// </summary>
        internal static bool IsExternalColumnSegmentSpecific(IDTSExternalMetadataColumn100 column)
        {
            return column.CustomPropertyCollection.OfType<IDTSCustomProperty100>()
                    .Any(property => property.Name == Consts.SegmentProperty);
        }

        /// <summary>
        /// True when selfPath is shorter than target and every pair that ZipCompat forms compares
        /// equal.
        /// </summary>
        internal static bool CompositePathIsParentOf(string[] selfPath, string[] target)
        {
            return selfPath.Length < target.Length && GenericExtensions.ZipCompat(selfPath, target, (c, d) => c == d).All(e => e);
        }

        /// <summary>
        /// A column name, the segment tag it belongs to (possibly a folded sub-segment's tag) and
        /// whether the model requires it.
        /// </summary>
        public class ColumnDefinition
        {
            public readonly string Name;
            public readonly string Segment;
            public readonly bool IsRequired;

            public ColumnDefinition([NotNull] string name, [NotNull] string segment, bool required)
            {
                Name = name;
                Segment = segment;
                IsRequired = required;
            }
        }

        /// <summary>
        /// Accumulator used by BuildSubSegments: columns pulled up from folded segments plus the
        /// segments that stay separate inputs.
        /// </summary>
        public class SegmentInputDefinition
        {
            public readonly IEnumerable<ColumnDefinition> Columns;
            public readonly IEnumerable<segment> SubInputs;

            public SegmentInputDefinition([NotNull] IEnumerable<ColumnDefinition>  columns,
                [NotNull] IEnumerable<segment> subInputs)
            {
                Columns     = columns;
                SubInputs   = subInputs;
            }
        }

        /// <summary>
        /// A tree node for one input. IsOptional is set from the constructor's nonRequired
        /// argument, which the loader takes from minOccurs == 0.
        /// </summary>
        public class CompositeInputDefinition
        {
            public readonly string Name;
            public readonly ColumnDefinition[] Columns;
            public readonly CompositeInputDefinition[] SubSegments;
            public readonly bool IsOptional;

            public CompositeInputDefinition([NotNull] string name, 
                [NotNull] ColumnDefinition[] columns, 
                [NotNull] CompositeInputDefinition[] subSegments,
                bool nonRequired)
            {
                Name            = name;
                Columns         = columns;
                SubSegments     = subSegments;
                IsOptional      = nonRequired;
            }
        }

        public static class XmlConfigurationLoader
        {
            /// <summary>
            /// Columns come in this order: a segment-code column named by segcode (only when segid
            /// is non-empty), then the segment's own field columns, then columns folded up from
            /// single-occurrence sub-segments. Any repeated name throws with the first duplicate.
            /// The remaining repeatable sub-segments are converted recursively into child
            /// composites.
            /// </summary>
            public static CompositeInputDefinition SegmentToCompositeInputDefinition(segment segment)
            {
                var segmentCodeColumnDefinition = Enumerable.Repeat(segment.segid, 1).Where(segid => !string.IsNullOrEmpty(segid))
                        .Select(segid => new ColumnDefinition(segment.segcode, segment.xmltag, true));

                var fieldColumnDefinitions = BuildFieldColumnDefinitions(segment.xmltag, segment.field);

                var eSegment = BuildSubSegments(segment);

                var columnDefinitions = segmentCodeColumnDefinition.Concat(fieldColumnDefinitions).Concat(eSegment.Columns).ToArray();

                var duplicateColumns = FindDuplicates(columnDefinitions).ToArray();

                if (duplicateColumns.Length > 0)
                    throw new Exception(string.Format(Res.Common.DuplicateFound_1P, duplicateColumns[0]));

                var segments = eSegment.SubInputs.Select(SegmentToCompositeInputDefinition).ToArray();

                return new CompositeInputDefinition(segment.xmltag, columnDefinitions, segments, segment.minOccurs == 0);
            }

            // Note that in this method we apply thid neat tweak that flattens segments that can only appear
            // once. This results in structure that is better optimized for destination component.

            static SegmentInputDefinition BuildSubSegments([CanBeNull] segment parent)
            {
                // A null parent or one without sub-segments gives an empty result. Only the fields
                // of a folded segment are pulled up, not its segment-code column. For example,
                // child X with maxOccurs 1 and field f1 plus grandchild Y, and child Z with
                // maxOccurs -1, yields columns [f1 tagged X] and sub-inputs [Y, Z].
                if (parent?.segment1 == null)
                    return EmptySegmentInputDefinition();

                return parent.segment1.Aggregate(EmptySegmentInputDefinition(), (c, b) =>
                {
                    var collapsef = IsSegmentCanOnlyAppearOnce(b)
                        ? new SegmentInputDefinition(c.Columns.Concat(BuildFieldColumnDefinitions(b.xmltag, b.field)), c.SubInputs)
                        : new SegmentInputDefinition(c.Columns, c.SubInputs.Concat(Enumerable.Repeat(b, 1)));

                    // Recursing only into folded segments pulls their descendants up as well;
                    // children of a repeatable segment are handled later, when that segment is
                    // converted on its own.
                    var subFlattenedD = IsSegmentCanOnlyAppearOnce(b) ? BuildSubSegments(b) : EmptySegmentInputDefinition();

                    return new[] {collapsef, subFlattenedD}.Aggregate(EmptySegmentInputDefinition(), (e, f) => new SegmentInputDefinition(e.Columns.Concat(f.Columns), e.SubInputs.Concat(f.SubInputs)));
                });
            }

            /// <summary>
            /// Walks depth first: each field, then its components, then their subcomponents. Every
            /// column is tagged with the segment tag passed in, and each one keeps its own required
            /// flag; null fields give no columns.
            /// </summary>
            static IEnumerable<ColumnDefinition> BuildFieldColumnDefinitions(string segmentTag, IEnumerable<WelreRio.EDI.@field> fields)
            {
                var segment = segmentTag;

                if (fields == null)
                    return Enumerable.Empty<ColumnDefinition>();

                return fields.SelectMany(c => Enumerable.Concat(Enumerable.Repeat(
                        new ColumnDefinition(name: c.xmltag, segment: segment, required: c.@required),
                        1),
                        BuildSubofFieldColumnDefinitions(segment, c.component)));
            }

            private static IEnumerable<ColumnDefinition> BuildSubofFieldColumnDefinitions(string segment, IEnumerable<WelreRio.EDI.component> components)
            {
                if (components == null)
                    return Enumerable.Empty<ColumnDefinition>();

                return components.SelectMany(c => Enumerable.Concat(Enumerable.Repeat(
                        new ColumnDefinition(name: c.xmltag, segment: segment, required: c.@required),
                        1),
                        BuildSubOfSubofFieldColumnDefinitions(segment, c.subcomponent)));
            }

            /// <summary>
            /// Yields each name that occurs more than once, once per name.
            /// </summary>
            private static IEnumerable<string> FindDuplicates(ColumnDefinition[] columns)
            {
                return from c in columns
                    group c by c.Name into b
                    where b.Skip(1).Any()
                    select b.Key;
            }

            private static IEnumerable<ColumnDefinition> BuildSubOfSubofFieldColumnDefinitions(string segment, IEnumerable<WelreRio.EDI.subcomponent> subcomponents)
            {
                var segmentXmlTag = segment;

                return subcomponents?.Select(c => new ColumnDefinition(c.xmltag, segmentXmlTag, c.@required)) ?? Enumerable.Empty<ColumnDefinition>();
            }

            internal static SegmentInputDefinition EmptySegmentInputDefinition()
            {
                return new SegmentInputDefinition(Enumerable.Empty<ColumnDefinition>(), Enumerable.Empty<segment>());
            }

            /// <summary>
            /// Only a maxOccurs of exactly 1 folds a segment into its parent; -1, which
            /// VerifyCompositesRepetitions treats as unlimited, or any other value keeps it a
            /// separate input.
            /// </summary>
            internal static bool IsSegmentCanOnlyAppearOnce(segment definition)
            {
                return definition.maxOccurs == 1;
            }
        }

        /// <summary>
        /// Pairs top-level segment definitions with top-level processors by tag, in the order of
        /// the definitions, and gives each processor its definition. Processors without a matching
        /// definition are left out.
        /// </summary>
        sealed class RootInputProcessor
        {
            readonly List<SegmentInputProcessor> m_roots = new List<SegmentInputProcessor>();

            public RootInputProcessor([NotNull] ICollection<segment> definitions, [NotNull] ICollection<SegmentInputProcessor> parents)
            {
                m_roots.Clear();

                foreach (var proc in from a in definitions
                                     join b in parents on a.xmltag equals b.Name
                                     select new {SegmentDefinition = a, Processor = b})
                {
                    proc.Processor.SetSegmentDefinition(proc.SegmentDefinition);
                    m_roots.Add(proc.Processor);
                }
            }

            /// <summary>
            /// Roots are built one after another, so all output of one top-level segment comes
            /// before the next.
            /// </summary>
            public void BuildRootRecords()
            {
                foreach (var root in m_roots)
                    root.BuildRootRecords();
            }

            /// <summary>
            /// With no roots, All is true, so the first ProcessInput call goes straight to the
            /// join.
            /// </summary>
            public bool WereAllBuffersEnqueued()
            {
                return m_roots.All(a => a.WereAllBuffersEnqueued());
            }

            /// <summary>
            /// Only the first root is told of the failure.
            /// </summary>
            public void Finish(Exception cause)
            {
                m_roots.FirstOrDefault()?.Finish(cause);
            }
        }

        /// <summary>
        /// Marked required through the base constructor and adds the buffer column index resolved
        /// in GetBufferColumns.
        /// </summary>
        sealed class RuntimeColumnDefinition : ColumnDefinition
        {
            public readonly int BufferColumnIndex;

            public RuntimeColumnDefinition(string name, string segment, int bufferColumnIndex) : base(name, segment, true)
            {
                this.BufferColumnIndex = bufferColumnIndex;
            }
        }

        /// <summary>
        /// Builds and serializes one EDI segment, plus any folded segments, per input row. It uses
        /// NextInput, BuildCompositeRecords, m_children and the buffer queue inherited from
        /// CompositeInputProcessor.
        /// </summary>
        sealed class SegmentInputProcessor : CompositeInputProcessor
        {
            readonly Action<string> m_serializedOutput;
            readonly RuntimeColumnDefinition[] m_columns;
            readonly string[] m_path;
            readonly delimiters m_delimiters;
            readonly options m_edimapOptions;

            /// <summary>
            /// Set by RootInputProcessor for a root, or by the parent before each nested build, so
            /// one processor is reused under many parent records.
            /// </summary>
            segment m_segmentDefinition;
            /// <summary>
            /// Records built since the last reset; compared with minOccurs and maxOccurs by
            /// VerifyCompositesRepetitions.
            /// </summary>
            int m_compositeCounter;

            public SegmentInputProcessor([CanBeNull] string[] xmlConfigurationArrayPath, [NotNull] Action<string> serializedOutput,
                [NotNull] RuntimeColumnDefinition[] ssdColumns, delimiters delimiters, options edimapOptions)
            {
                m_path      = xmlConfigurationArrayPath;
                m_serializedOutput = serializedOutput;
                m_columns   = ssdColumns;
                m_delimiters = delimiters;
                m_edimapOptions = edimapOptions;
            }

            /// <summary>
            /// The last element of the path, which is this input's segment tag.
            /// </summary>
            public string Name => m_path[m_path.Length - 1];

            /// <summary>
            /// Builds a record for each input row, then checks the repetition count for the whole
            /// run.
            /// </summary>
            public void BuildRootRecords()
            {
                while (NextInput())
                    BuildRootRecord();

                VerifyCompositesRepetitions(true);
            }

            public void SetSegmentDefinition(segment definition)
            {
                m_segmentDefinition = definition;
            }

            public override string ToString()
            {
                // Used in error messages, for example "[ORDER::LINE]".
                return "[" + string.Join("::", m_path) + "]";
            }

            /// <summary>
            /// Only a direct child counts: its path must be exactly one element longer.
            /// </summary>
            protected override bool IsParentOf(CompositeProcessor processor)
            {
                var child = processor as SegmentInputProcessor;
                return CompositePathIsParentOf(child?.m_path);
            }

            /// <summary>
            /// The upper limit is checked before counting, so the final VerifyCompositesRepetitions
            /// call catches a run that ends one over the limit. After its own segment is written,
            /// the sub-segment definitions are walked in order: folded ones are emitted from the
            /// same buffer row, and others are delegated to the matching child processor. The
            /// return value is always empty because the text goes out through the callback.
            /// </summary>
            protected override object BuildRecord(PipelineBuffer buffer)
            {
                if (m_segmentDefinition == null)
                    throw new InvalidOperationException("Undefined segment instance.");

                VerifyCompositesRepetitions(false);
                m_compositeCounter++;
                SetColumnValuesRecur(buffer);

                if (m_segmentDefinition.segment1 == null)
                    return string.Empty;

                var  definitions    = m_segmentDefinition.segment1;

                // Columns tagged with a segment other than the current one, which are the folded
                // descendants' columns, grouped by segment tag.
                var  ssdColumns      =
                    m_columns.Where(AppliesToCurrentSegment).
                    ToLookup(c => c.Segment);

                var childSchemas = m_children.OfType<SegmentInputProcessor>().ToDictionary(a => a.Name);

                foreach (var definition in definitions)
                {
                    // Folded columns take precedence: a sub-segment with folded columns is emitted
                    // from this row, and a child processor is used only when none exist.
                    if (ssdColumns.Contains(definition.xmltag))
                    {
                        BuildAndEnqueueWholeCompositeRecursive(buffer, ssdColumns, definition, childSchemas);
                        continue;
                    }

                    if (childSchemas.ContainsKey(definition.xmltag))
                    {
                        var composite = childSchemas[definition.xmltag];
                        BuildAndEnqueueCompositeInNewParentContext(composite, definition);
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// Emits a folded segment from the current row with just its own columns, then walks
            /// its sub-segments the same way: folded ones from this row, others through child
            /// processors. A segment with no folded columns writes nothing.
            /// </summary>
            private void BuildAndEnqueueWholeCompositeRecursive(PipelineBuffer buffer, ILookup<string, RuntimeColumnDefinition> ssdColumnsBySegment, segment ediMapCompositeDefinition, IDictionary<string, SegmentInputProcessor> childSchemas)
            {
                var compositeColumns = ssdColumnsBySegment[ediMapCompositeDefinition.xmltag].ToList();

                if (!compositeColumns.Any())
                    return;

                var colsByName = compositeColumns.ToDictionary(j => j.Name);

                SetColumnValuesRecur(buffer, ediMapCompositeDefinition, colsByName);

                if (ediMapCompositeDefinition.segment1 != null)
                {
                    foreach (var segment in ediMapCompositeDefinition.segment1)
                    {
                        if (ssdColumnsBySegment.Contains(segment.xmltag))
                            BuildAndEnqueueWholeCompositeRecursive(buffer, ssdColumnsBySegment, segment, childSchemas);

                        else if (childSchemas.ContainsKey(segment.xmltag))
                        {
                            var schema = childSchemas[segment.xmltag];

                            BuildAndEnqueueCompositeInNewParentContext(schema, segment);
                        }
                    }
                }
            }

            /// <summary>
            /// The order matters: the definition is set before building, the count is verified
            /// against this parent before it is reset, and the reset lets the next parent record
            /// start from zero.
            /// </summary>
            void BuildAndEnqueueCompositeInNewParentContext(SegmentInputProcessor schema, segment xmlDefOfComposite)
            {
                schema.SetSegmentDefinition(xmlDefOfComposite);
                schema.BuildCompositeRecords();
                schema.VerifyCompositesRepetitions(true);
                schema.ResetCounters();
            }

            void ResetCounters()
            {
                m_compositeCounter = 0;
            }

            /// <summary>
            /// With verifyRequired and a zero count the check returns at once, so zero repetitions
            /// never fail minOccurs here. For example, minOccurs 2 with a count of 1 throws "too
            /// few". A maxOccurs of -1 skips the upper check.
            /// </summary>
            void VerifyCompositesRepetitions(bool verifyRequired)
            {
                if (verifyRequired && m_compositeCounter == 0)
                    return;

                if (m_segmentDefinition.maxOccurs != -1 && m_compositeCounter > m_segmentDefinition.maxOccurs)
                    throw new InvalidOperationException(string.Format("Composite {0} repetitions exceed maxOccurs ({1}).", this, m_segmentDefinition.maxOccurs));

                if (verifyRequired && m_segmentDefinition.minOccurs > m_compositeCounter)
                    throw new InvalidOperationException(string.Format("Composite {0} repetitions too few. Required repetitions: {1}.", this, m_segmentDefinition.minOccurs));
            }

            /// <summary>
            /// For example, ["A"] is the parent of ["A","B"] but not of ["A","B","C"]; Zip pairs
            /// only up to the shorter path.
            /// </summary>
            private bool CompositePathIsParentOf(string[] childPath)
            {
                return childPath != null && m_path != null && m_path.Length == childPath.Length - 1 && m_path.Zip(childPath, (c, b) => c == b).All(e => e);
            }

            /// <summary>
            /// Uses every column of the input keyed by name, but only names matching this segment's
            /// own field, component or subcomponent tags are read.
            /// </summary>
            void SetColumnValuesRecur(PipelineBuffer buffer)
            {
                SetColumnValuesRecur(buffer,
                    m_segmentDefinition,
                    m_columns.ToDictionary(b => b.Name));
            }

            /// <summary>
            /// Keeps fields, components and subcomponents that have a mapped column or are
            /// optional; a required one with no column is left out along with its delimiter. Values
            /// are null for unmapped or DBNull columns. Serialization is the segment code, then
            /// each field prefixed by the field delimiter, then the segment terminator.
            /// </summary>
            void SetColumnValuesRecur(PipelineBuffer buffer, segment ediMapDefinition, IDictionary<string, RuntimeColumnDefinition> colsByName)
            {
                var fieldRecs = ediMapDefinition.field?.Where(fieldDef => colsByName.ContainsKey(fieldDef.xmltag) || !fieldDef.required).Select(fieldDef => new
                {
                    Definition = fieldDef,
                    Column     = colsByName.GetValueByKeyOrDefault(fieldDef.xmltag),

                    ComponentsColsPairs =
                        fieldDef.component?.Where(componentDef => colsByName.ContainsKey(componentDef.xmltag) || !componentDef.required).
                        Select(componentDef => new
                        {

                            Definition         = componentDef,
                            Column             = colsByName.GetValueByKeyOrDefault(componentDef.xmltag),

                            SubComponentsCols  =
                                componentDef.subcomponent?.Where(subDef => colsByName.ContainsKey(subDef.xmltag) || !subDef.required)
                                    .Select(subDef => new
                                    {
                                        Definition = subDef,
                                        Column = colsByName.GetValueByKeyOrDefault(subDef.xmltag)
                                    })
                        })
                }).
                Select(fieldPair => new FieldValueDefinitionLink
                {
                    Definition      = fieldPair.Definition,
                    Value           = fieldPair.Column?.Let(column => GetBufferString(buffer, column)),
                    ComponentValues = fieldPair.ComponentsColsPairs?.Select(componentPair => new ComponentValueDefinitionLink
                    {
                        Definition      = componentPair.Definition,
                        Value           = componentPair.Column?.Let(column => GetBufferString(buffer, column)),
                        SubComponentValues = componentPair.SubComponentsCols?.Select(subPair => new SubComponentValueDefinitionLink
                        {
                            Definition = subPair.Definition,
                            Value = subPair.Column?.Let(column => GetBufferString(buffer, column))
                        }).ToList()
                    }).ToList()
                }).
                ToList();

                // A segment definition with no fields, or with none kept by the filter, cannot be
                // written and throws.
                if (fieldRecs == null || !fieldRecs.Any())
                    throw new InvalidOperationException("No composite-specific records have been defined for composite '" + ediMapDefinition.xmltag + "'.");

                // A segment with minOccurs 0 is not written when no field, component or
                // subcomponent has a value.
                if (fieldRecs.All(record => ediMapDefinition.minOccurs == 0 && !record.HasValue()))
                    return; // have to skip output

                // Trailing optional fields with no value are dropped only when the segment is
                // truncatable, stopping at the first that cannot go. For example, [A="1", B=null,
                // C=null], with B and C optional, leaves [A] and writes the code, a field
                // delimiter, "1" and the terminator.
                TruncateTerminatingOptionalMappings(fieldRecs, record => ediMapDefinition.truncatable && record.AllowTruncate());

                var sb      = new StringBuilder();
                // Only the part of segcode before any backslash is written.
                var segcode = GetSegmentPathComponentName(ediMapDefinition.segcode);

                sb.Append(segcode);

                foreach (var fieldValueRecord in fieldRecs)
                {
                    sb.Append(m_delimiters.field);
                    // A null value adds no text, so an empty field shows as two adjacent field
                    // delimiters.
                    sb.Append(ConvertToEscapedValue(fieldValueRecord.Value));

                    TruncateTerminatingOptionalMappings(fieldValueRecord.ComponentValues, record => fieldValueRecord.Definition.truncatable && record.AllowTruncate());

                    if (fieldValueRecord.ComponentValues?.Any() == true)
                    {
                        // The component delimiter is skipped before the first component only when
                        // the field value is empty; it goes before every later one. So components
                        // "a" and "b" give "a:b", or "x:a:b" with field value "x", taking ":" as
                        // the component delimiter.
                        var det = string.IsNullOrEmpty(fieldValueRecord.Value);

                        foreach (var componentValue in fieldValueRecord.ComponentValues)
                        {
                            if (!det)
                                sb.Append(m_delimiters.component);

                            sb.Append(ConvertToEscapedValue(componentValue.Value));

                            TruncateTerminatingOptionalMappings(componentValue.SubComponentValues, record => componentValue.Definition.truncatable && record.AllowTruncate());

                            if (componentValue.SubComponentValues?.Any() == true)
                            {
                                // The same rule applies one level down: the subcomponent delimiter
                                // is skipped before the first subcomponent only when the component
                                // value is empty.
                                var ds = string.IsNullOrEmpty(componentValue.Value);

                                foreach (var subComponent in componentValue.SubComponentValues)
                                {
                                    if (!ds)
                                        sb.Append(m_delimiters.subcomponent);

                                    sb.Append(ConvertToEscapedValue(subComponent.Value));
                                    ds = false;
                                }
                            }

                            det = false;
                        }
                    }
                }

                sb.Append(m_delimiters.segment);
                // The whole segment, terminator included, is handed to the sink in a single call.
                m_serializedOutput?.Invoke(sb.ToString());
            }

            /// <summary>
            /// DBNull becomes null, which the serializer treats as no value; anything else is
            /// converted with Convert.ToString.
            /// </summary>
            static string GetBufferString(PipelineBuffer buffer, RuntimeColumnDefinition col)
            {
                return !buffer.IsDbNull(col.BufferColumnIndex)
                    ? Convert.ToString(buffer[col.BufferColumnIndex])
                    : null;
            }

            /// <summary>
            /// Without an escape option, values pass through unchanged. The escape sequence is
            /// doubled first, so escapes inserted for the delimiters are not doubled afterwards.
            /// For example, with escape "?" and field delimiter "+", "a+b?" becomes "a?+b??". A
            /// null value stays null.
            /// </summary>
            string ConvertToEscapedValue(string value)
            {
                var edimapOptionsEscape = m_edimapOptions?.escape;

                if (string.IsNullOrEmpty(edimapOptionsEscape))
                    return value;

                return new[]
                {
                    edimapOptionsEscape,
                    m_delimiters.component,
                    m_delimiters.subcomponent,
                    m_delimiters.field,
                    m_delimiters.segment
                }.Aggregate(value, (c, b) => c?.Replace(b, edimapOptionsEscape + b));
            }

            /// <summary>
            /// Removes items from the end while the predicate allows and stops at the first kept
            /// item; a null list is left alone.
            /// </summary>
            static void TruncateTerminatingOptionalMappings<T>([CanBeNull] IList<T> items, Func<T, bool> canTruncate)
            {
                if (items == null)
                    return;

                while (items.Count > 0 && canTruncate(items[items.Count - 1]))
                    items.RemoveAt(items.Count - 1);
            }

            /// <summary>
            /// Selects columns of folded sub-segments; columns without a segment tag or tagged with
            /// this segment are excluded.
            /// </summary>
            private bool AppliesToCurrentSegment(RuntimeColumnDefinition column)
            {
                return column.Segment != null && column.Segment != m_segmentDefinition.xmltag;
            }
        }

        /// <summary>
        /// Pairs a field definition with its value and component values. It has a value when its
        /// own text is non-empty or any component has one, and it may be truncated only when
        /// optional and valueless.
        /// </summary>
        private sealed class FieldValueDefinitionLink
        {
            public @field Definition { get; set; }
            public string Value { get; set; }
            public List<ComponentValueDefinitionLink> ComponentValues { get; set; }

            public bool HasValue()
            {
                if (string.IsNullOrEmpty(Value))
                    return ComponentValues?.Any(a => a?.HasValue() ?? false) ?? false;

                return true;
            }

            public bool AllowTruncate()
            {
                return !Definition.required && !HasValue();
            }
        }

        /// <summary>
        /// Same as the field link one level down; subcomponents count as a value when their text is
        /// non-empty.
        /// </summary>
        private sealed class ComponentValueDefinitionLink
        {
            public component Definition { get; set; }
            public string Value { get; set; }
            public List<SubComponentValueDefinitionLink> SubComponentValues { get; set; }

            public bool HasValue()
            {
                if (string.IsNullOrEmpty(Value))
                    return SubComponentValues?.Any(a => !string.IsNullOrEmpty(a?.Value)) ?? false;

                return true;
            }

            public bool AllowTruncate()
            {
                return !Definition.required && !HasValue();
            }
        }

        private sealed class SubComponentValueDefinitionLink
        {
            public subcomponent Definition { get; set; }
            public string Value { get; set; }

            public bool AllowTruncate()
            {
                // Only a null value allows truncation here, so an empty string keeps an optional
                // subcomponent in place.
                return !Definition.required && Value == null;
            }
        }
    }
}
