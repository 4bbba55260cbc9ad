/*
 * Implements an SSIS asynchronous transform that sorts rows from one or more attached inputs and
 * writes them, sorted, to each attached output. At design time ProvideComponentProperties creates
 * the custom properties, one input and one output. OnInputPathAttached appends a fresh empty input
 * after each attachment, so the last input is a free slot and NumberOfActiveInputs counts the
 * others. Output columns are matched to input columns by name through CreateIdMapping, both in
 * Validate and in PreExecute. At run time PreExecute builds the column index maps and the
 * SortPlusSession, PrimeOutput records the output buffers, ProcessInput feeds each buffer to the
 * session and dumps the sorted rows once it reports completion, and PostExecute disposes the
 * session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.SortPlus;
    using Microsoft.SqlServer.Dts.Runtime;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// An SSIS component for sorting buffers with high degree of automatic parallelism.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.Transform, 
        UITypeName = "WelreRio.SqlServer.SSIS.SortPlusDtsUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        IconResource = "SortPlus.Icon.ico",
        LocalizationType = typeof(SortPlus))]
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class SortPlus : PipelineComponentEx
    {
        /// <summary>
        /// HRESULT codes passed to ErrorSupport and to the thrown PipelineComponentHResultException
        /// by the error paths below.
        /// </summary>
        private const int ErrorMessageHResult = -1073548540;
        private const int ComponentFailedHResult = -1073741774;
        private const int CantAddInputHResult = -1071611890;
        private const int CantAddOutputHResult = -1071611889;
        private const int CantDeleteInputHResult = -1071611888;
        private const int CantDeleteOutputHResult = -1071611887;

        /// <summary>
        /// Set to true in the constructor. While true, the input collection keeps one trailing
        /// empty input that the next path can attach to, which is why NumberOfActiveInputs
        /// subtracts one.
        /// </summary>
        private readonly bool managedPipelineBuffers;
        private ComponentHelper componentHelper;

        // Runtime members
        private SortPlusSession sorter;
        /// <summary>
        /// Maps an input ID to the buffer column indexes of its columns, ordered like the main
        /// output's columns. It is filled in PreExecute and looked up by ProcessInput.
        /// </summary>
        private Dictionary<int, int[]> inputChannels;
        /// <summary>
        /// Maps an output ID to its OutputBuffer. PrimeOutput sets the buffers, and ProcessInput
        /// dumps sorted rows into those that are set.
        /// </summary>
        private Dictionary<int, OutputBuffer> outputBuffers;
        /// <summary>
        /// Set when the session reports the sort finished or when ProcessInput fails, and handed to
        /// the session in PostExecute before disposal.
        /// </summary>
        private bool sortCompleted;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SortPlus()
        {
            componentHelper = new ComponentHelper(this);
            managedPipelineBuffers = true;
        }

        #region Component Overrides

        public override void Initialize()
        {
            base.Initialize();

            // No custom properties means ProvideComponentProperties has not run yet, so there is
            // nothing to bring up to date.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                componentHelper.SetComponentObjectReference();

                componentHelper.GetProperty(CachePathPropName).UITypeEditor = Utils.GetFolderEditor();

                // Saved metadata may lack the properties added below. Each one is created only
                // when missing, with the same default that ProvideComponentProperties uses.
                if (componentHelper.GetProperty(LoggingLevelPropName) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        LoggingLevelPropName,
                        Res.SortPlus.LoggingLevelDescription, LoggingLevel.Off,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                        .TypeConverter = typeof(LoggingLevel).AssemblyQualifiedName;
                }

                if (componentHelper.GetProperty(MaxParallelOffloadsPropName) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        MaxParallelOffloadsPropName,
                        Res.SortPlus.MaxParallelOffloadsDescription, -1,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
                }

                if (componentHelper.GetProperty(BlobColumnsMaxBytesPropName) == null)
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        BlobColumnsMaxBytesPropName,
                        Res.SortPlus.BlobColumnsMaxBytesDescription, 4096L,
                        DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
                }
            }
            catch (ApplicationException aex)
            {
                // An ApplicationException is reported through ErrorSupport with its message and
                // then fails the component. Any other exception is only written to debug output,
                // and initialization carries on.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    ErrorMessageHResult, 
                    out cancel, 
                    new object[] { aex.Message });

                throw new PipelineComponentHResultException(ComponentFailedHResult);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Removes whatever the base created, then adds the custom properties, one empty input and
        /// one asynchronous output named with index 1.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Clean up default setup.
            RemoveAllInputsOutputsAndCustomProperties();

            componentHelper.SetComponentObjectReference();
            componentHelper.SetDescriptionAndContactInfo(Res.SortPlus.Description);

            ComponentMetaData.CustomPropertyCollection.New(
                RemoveDuplicatesPropName,
                Res.SortPlus.RemoveDuplicatesDescription, false,
                DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                MaxMemoryPropName,
                Res.SortPlus.MaxMemoryDescription, 64,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                MaxThreadsPropName,
                Res.SortPlus.MaxThreadsDescription, -1,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                CachePathPropName,
                Res.SortPlus.CachePathDescription, null,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                .UITypeEditor = Utils.GetFolderEditor();

            ComponentMetaData.CustomPropertyCollection.New(
                LoggingLevelPropName,
                Res.SortPlus.LoggingLevelDescription, LoggingLevel.Off,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                .TypeConverter = typeof(LoggingLevel).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(
                MaxParallelOffloadsPropName,
                Res.SortPlus.MaxParallelOffloadsDescription, -1,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

            ComponentMetaData.CustomPropertyCollection.New(
                BlobColumnsMaxBytesPropName,
                Res.SortPlus.BlobColumnsMaxBytesDescription, (long)4096,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

            // create one output.
            CreateNewInput();

            // The single input created above stays empty until a path attaches. CreateNewOutput
            // makes this output asynchronous and sorted.
            CreateNewOutput(
                ComponentMetaData.OutputCollection,
                string.Format(Res.SortPlus.OutputName_1P, 1));
        }

        /// <summary>
        /// Checks run in this order: corruption from the base, at least one input and one output, a
        /// non-empty mapping and selected main input columns, equal column counts on each output,
        /// matching column counts and data types by mapped name for each active input, then the
        /// MaxMemory and BlobColumnsMaxBytes ranges. The first failing check decides the status;
        /// unsorted outputs only raise a warning and are marked sorted.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            componentHelper.VerifyLicensed();

            var vs = base.Validate();

            if (vs == DTSValidationStatus.VS_ISCORRUPT)
                return vs;

            var inputs = ComponentMetaData.InputCollection;
            var outputs = ComponentMetaData.OutputCollection;

            if (inputs.Count < 1 || outputs.Count < 1)
                return DTSValidationStatus.VS_ISCORRUPT;

            // Create maping.
            var idMapping = CreateIdMapping();

            var outputMain = ComponentMetaData.OutputCollection[0];
            var outputMainColumns = outputMain.OutputColumnCollection;

            // There is nothing to sort when the main output has no columns or the first input has
            // none selected.
            if (idMapping.Length == 0 || inputs[0].InputColumnCollection.Count == 0)
            {
                componentHelper.FireError(Res.SortPlus.ErrMissingDataColumns);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Check output columns to make sure they are identical to what we expect
            foreach (IDTSOutput100 output in outputs)
            {
                // Each output must carry as many columns as the main output. A mismatch asks the
                // designer to rebuild metadata rather than marking the component broken.
                if (output.OutputColumnCollection.Count != outputMainColumns.Count)
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;

                if (!output.IsSorted)
                {
                    componentHelper.FireWarning(Res.SortPlus.ErrOutputNotSorted_1P, output.Name);
                    output.IsSorted = true;
                }
            }

            // With the trailing free input, two attached paths give three inputs and a
            // NumberOfActiveInputs of 2, so only inputs 0 and 1 are checked.
            if (NumberOfActiveInputs > 0)
            {
                // check to make sure that the # of input columns is the
                // same as output; also have same data type.
                for (int i = 0; i < NumberOfActiveInputs; i++)
                {
                    var input = inputs[i];
                    var inputColumns = input.InputColumnCollection;

                    if (inputColumns.Count != outputMainColumns.Count)
                    {
                        componentHelper.FireError(Res.SortPlus.ErrInputColumnsCountMismatch_3P,
                            input.Name, inputColumns.Count, outputMainColumns.Count);
                        return DTSValidationStatus.VS_ISBROKEN;
                    }

                    // idMapping holds names, so input columns are looked up by mapped name: output
                    // column k is compared with the input column carrying the k-th mapped name.
                    for (int columnNdx = 0; columnNdx < idMapping.Length; columnNdx++)
                    {
                        // need to check corresponding column NOT using column Lineage ID, because of Lineage_ID issues
                        var inputColumn = inputColumns[idMapping[columnNdx]];
                        if (outputMainColumns[columnNdx].DataType != inputColumn.DataType)
                        {
                            componentHelper.FireWarning(Res.SortPlus.ErrInputColumnsTypeMismatch_2P, input.Name, inputColumn.Name);
                            return DTSValidationStatus.VS_ISBROKEN;
                        }
                    }
                }
            }

            // Validate properties.
            if (MaxMemory <= 0)
            {
                componentHelper.FireError(Res.SortPlus.ErrInvalidMemorySize);
                return DTSValidationStatus.VS_ISBROKEN;
            }
            // Like MaxMemory above, BlobColumnsMaxBytes must be positive; its default is 4096.
            if (BlobColumnsMaxBytes <= 0L)
            {
                componentHelper.FireError(Res.SortPlus.ErrInvalidBlobColumnsMaxBytes);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return vs;
        }

        /// <summary>
        /// Names the attached input, then sets up its column usage. Later inputs copy the first
        /// input's usage, while the first input marks the virtual columns behind the existing
        /// output columns read-only.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            var inputAttached = ComponentMetaData.InputCollection.GetObjectByID(inputID);
            var outputColumns = ComponentMetaData.OutputCollection[0].OutputColumnCollection;

            // On the first attachment the collection holds only this input, so the name uses 1;
            // the free input is appended only at the end of this method.
            inputAttached.Name = string.Format(Res.SortPlus.InputName_1P, ComponentMetaData.InputCollection.Count);

            if (ComponentMetaData.InputCollection.Count > 1)
            {
                SyncInputMetadata(inputAttached, ComponentMetaData.InputCollection[0]);
            }
            else if (outputColumns.Count > 0)
            {
                var mapping = CreateIdMapping();
                var vInput = inputAttached.GetVirtualInput();
                // Walks backwards so that removing output column i does not shift the indexes
                // still to be visited. A column is removed when its mapped name has no virtual
                // input column.
                for (var i = mapping.Length - 1; i >= 0; i--)
                {
                    var vi = mapping[i];
                    try
                    {
                        var vcol = vInput.VirtualInputColumnCollection[vi];
                        vInput.SetUsageType(vcol.LineageID, DTSUsageType.UT_READONLY);
                    }
                    catch (Exception)
                    {
                        // The lookup or the usage change failed, so the output column whose
                        // mapping cannot be met is dropped.
                        outputColumns.RemoveObjectByIndex(i);
                    }
                }
            }

            // Keeps one free input at the end of the collection for the next path.
            if (managedPipelineBuffers)
                CreateNewInput();
        }

        /// <summary>
        /// With managed buffers, the detached input is removed outright. If only the free input
        /// remains, the columns of every output except the first are cleared; otherwise the
        /// remaining inputs are renumbered.
        /// </summary>
        public override void OnInputPathDetached(int inputID)
        {
            var inputs = ComponentMetaData.InputCollection;

            if (!managedPipelineBuffers)
            {
                // Always first input.
                inputs[0].InputColumnCollection.RemoveAll();
                return;
            }

            inputs.RemoveObjectByID(inputID);

            // Only the trailing free input being left means no data paths remain attached.
            if (inputs.Count == 1)
            {
                // Remove secondary output columns.
                for (var i = 1; i < this.ComponentMetaData.OutputCollection.Count; i++)
                {
                    this.ComponentMetaData.OutputCollection[i].OutputColumnCollection.RemoveAll();
                }
            }
            else
            {
                // Update secondary input names.
                for (var i = 1; i < inputs.Count; i++)
                {
                    // Renames inputs 0 to Count-2 as 1 to Count-1 and leaves the last, free input
                    // as it is.
                    inputs[i - 1].Name = string.Format(Res.SortPlus.InputName_1P, i);
                }
            }

            base.OnInputPathDetached(inputID);
        }

        /// <summary>
        /// Inputs are managed only through path attachment, so manual insertion or deletion is
        /// reported and refused with an exception.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(CantAddInputHResult, out cancel);
            throw new PipelineComponentHResultException(CantAddInputHResult);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(CantDeleteInputHResult, out cancel);
            throw new PipelineComponentHResultException(CantDeleteInputHResult);
        }

        /// <summary>
        /// The output layout is fixed, so adding or deleting outputs is reported and refused.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            componentHelper.FireError(Res.SortPlus.ErrCantAddRemoveOutputs);
            throw new PipelineComponentHResultException(CantAddOutputHResult);
        }

        public override void DeleteOutput(int outputID)
        {
            componentHelper.FireError(Res.SortPlus.ErrCantAddRemoveOutputs);
            throw new PipelineComponentHResultException(CantDeleteOutputHResult);
        }

        /// <summary>
        /// Applies the requested data type settings directly to the output column, without
        /// comparing them with the input.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(
            int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            var output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            var outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Builds the column index maps for each non-empty input and for every output, then creates
        /// the sorter with the sort keys taken from the main output.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            var idMapping = CreateIdMapping();

            // Main input columns.
            inputChannels = new Dictionary<int, int[]>(ComponentMetaData.InputCollection.Count);
            foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
            {
                // The free trailing input has no columns and gets no channel entry, so
                // ProcessInput never looks it up.
                if (input.InputColumnCollection.Count == 0)
                    continue;

                var indexes = new int[input.InputColumnCollection.Count];
                for (var i = 0; i < input.InputColumnCollection.Count; i++)
                {
                    // Index i follows the main output's column order. The input column with the
                    // i-th mapped name is located in the input's buffer by its lineage ID.
                    var inputColumn = input.InputColumnCollection[idMapping[i]];
                    indexes[i] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                }

                inputChannels.Add(input.ID, indexes);
            }

            var outputs = ComponentMetaData.OutputCollection;
            outputBuffers = new Dictionary<int, OutputBuffer>(outputs.Count);
            for (var j = 0; j < outputs.Count; j++)
            {
                IDTSOutput100 output = outputs[j];
                var indexes = new int[output.OutputColumnCollection.Count];
                for (int k = 0; k < output.OutputColumnCollection.Count; k++)
                {
                    indexes[k] = BufferManager.FindColumnByLineageID(output.Buffer, output.OutputColumnCollection[k].LineageID);
                }

                // j is the output's position in the collection and is stored as its data channel
                // index.
                outputBuffers.Add(output.ID, new OutputBuffer(output.ID, j, indexes));
            }

            var outputMain = outputs[0];

            // Instantiate sorter.
            sorter = new SortPlusSession(
                GetSortKeys(outputMain),
                this,
                RemoveDuplicates
            );
        }

        /// <summary>
        /// Tells the session whether the sort finished before disposing it, then drops the output
        /// buffer map.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            sorter.SortCompleted = sortCompleted;
            sorter.Dispose();

            outputBuffers = null;
        }

        /// <summary>
        /// Hands each buffer to the session together with that input's column indexes. When
        /// AddBuffer returns true, the sorted rows are dumped into each output whose buffer
        /// PrimeOutput set. Any exception, including one recorded by a session thread, stops the
        /// session, marks the sort completed, fires the error and fails the component.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            sorter.LogMemory(Res.SortPlus.LogProcessInputMemory, LoggingLevel.Verbose);

            base.ProcessInput(inputID, buffer);

            try
            {
                // We can start dumping the buffers when we reach end of input
                if (sorter.AddBuffer(buffer, inputChannels[inputID]))
                {
                    // Sort is completed. All inputs have been consumed. At this stage, we have only one sorted partition to output.
                    sortCompleted = true;

                    foreach (var outputBuffer in outputBuffers.Values)
                    {
                        // Outputs that are not attached have no buffer from PrimeOutput and are
                        // skipped.
                        if (outputBuffer.Buffer == null)
                            continue;

                        // Each attached output is dumped using its own channel index and the
                        // column indexes computed in PreExecute.
                        sorter.DumpEnumerator(outputBuffer.Buffer,
                            outputBuffer.DataChannelIndex,
                            outputBuffer.UniqueRowIdIndexes,
                            -1L /* No set limit. See: https://sqlserverfeedback.microsoft.com/Suggestion/Feedback/32965710-expose-input-row-count-in-subsequent-method-calls */);
                    }
                }

                // Failures on the session's own threads surface here and are rethrown into the
                // catch below.
                if (sorter.ThreadException != null)
                    throw sorter.ThreadException;
            }
            catch (Exception ex)
            {
                sorter.Stop();
                // Marking completion here means PostExecute passes true to the session after a
                // failure.
                sortCompleted = true;

                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorMessageHResult, out cancel,
                    new object[] { Utils.GetExceptionMessage(ex, null) });

                throw new PipelineComponentHResultException(ex.Message, ErrorMessageHResult);
            }
        }

        /// <summary>
        /// Records the buffer for each attached output, so ProcessInput can write to it once
        /// sorting finishes; unattached outputs keep a null buffer.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            for (var i = 0; i < outputs; i++)
            {
                var outputID = outputIDs[i];
                if (ComponentMetaData.OutputCollection.FindObjectByID(outputID).IsAttached)
                {
                    outputBuffers[outputID].Buffer = buffers[i];
                }
            }
        }

        #endregion

        #region Static
        /// <summary>
        /// Copies the first input's column usage to the inputs between the first and the last. With
        /// four inputs, indexes 1 and 2 are synced, and the trailing free input at 3 is skipped.
        /// </summary>
        public static void SyncAllInputs(IDTSComponentMetaData100 metaData)
        {
            // sync the remaining from main input.
            var mainInput = metaData.InputCollection[0];
            for (var i = 1; i < metaData.InputCollection.Count - 1; i++)
            {
                SyncInputMetadata(metaData.InputCollection[i], mainInput);
            }
        }

        /// <summary>
        /// For each virtual column of the new input, applies the usage of the same-named column in
        /// the source input. Columns without a match, or whose usage cannot be set, are passed over
        /// silently.
        /// </summary>
        public static void SyncInputMetadata(IDTSInput100 newInput, IDTSInput100 srcInput)
        {
            var vInput = newInput.GetVirtualInput();
            // grab main's virtual input columns.
            var vInputColumns = srcInput.GetVirtualInput().VirtualInputColumnCollection;

            foreach (IDTSVirtualInputColumn100 column in vInput.VirtualInputColumnCollection)
            {
                try
                {
                    // same usage.
                    vInput.SetUsageType(column.LineageID, vInputColumns[column.Name].UsageType);
                }
                catch { }
            }
        }

        /// <summary>
        /// A negative atIndex appends the output; any other value inserts it at that index. A
        /// SynchronousInputID of 0 makes the output asynchronous, and a null name falls back to
        /// UnclusteredName.
        /// </summary>
        public static IDTSOutput100 CreateNewOutput(IDTSOutputCollection100 outputCollection,
            string name = null,
            int atIndex = -1)
        {
            var result = atIndex < 0 ? outputCollection.New() : outputCollection.NewAt(atIndex);
            result.ExclusionGroup = 0;
            result.SynchronousInputID = 0;
            result.Name = name ?? Res.SortPlus.UnclusteredName;
            result.IsSorted = true;

            return result;
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.SortPlus.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.SortPlus.DisplayName;
            }
        }
#endregion

        #region Properties
        /// <summary>
        /// The property getters read the custom properties, with fallbacks equal to the defaults
        /// set in ProvideComponentProperties.
        /// </summary>
        internal bool RemoveDuplicates
        {
            get { return componentHelper.GetPropertyValue(RemoveDuplicatesPropName, false); }
        }

        internal int MaxMemory
        {
            get { return componentHelper.GetPropertyValue(MaxMemoryPropName, 64); }
        }
        internal int MaxThreads
        {
            get { return componentHelper.GetPropertyValue(MaxThreadsPropName, -1); }
        }
        internal int NumberOfActiveInputs
        {
            // Excludes the trailing free input when buffers are managed.
            get { return managedPipelineBuffers ? ComponentMetaData.InputCollection.Count - 1 : 1; }
        }
        internal string CachePath
        {
            get { return componentHelper.GetPropertyValue(CachePathPropName, (string)null); }
        }
        internal LoggingLevel LoggingLevel
        {
            get { return componentHelper.GetPropertyValue(LoggingLevelPropName, LoggingLevel.Off); }
        }

        internal int MaxParallelOffloads
        {
            get { return componentHelper.GetPropertyValue(MaxParallelOffloadsPropName, -1); }
        }
        internal long BlobColumnsMaxBytes
        {
            get { return componentHelper.GetPropertyValue(BlobColumnsMaxBytesPropName, (long)4096); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns, for each main output column in order, the name of the input column it maps to.
        /// That name is the column's mapping custom property, or the column's own name when the
        /// property is missing.
        /// </summary>
        private string[] CreateIdMapping()
        {
            var output = ComponentMetaData.OutputCollection[0];
            var result = new string[output.OutputColumnCollection.Count];
            
            for (int columnNdx = 0; columnNdx < output.OutputColumnCollection.Count; columnNdx++)
            {
                IDTSOutputColumn100 outputMainColumn = output.OutputColumnCollection[columnNdx];
                result[columnNdx] = outputMainColumn.CustomPropertyCollection.GetValue(Res.SortPlus.MappingPropName, (string)null) ?? outputMainColumn.Name;
            }

            return result;
        }

        /// <summary>
        /// Builds a SortKeySpec for each main output column with a nonzero SortKeyPosition, keyed
        /// by the absolute position so the result comes out in key order. For positions 2 and -1,
        /// the result holds the -1 column first, flagged true for its negative position, then the
        /// column at position 2. Two columns with the same absolute position make SortedList.Add
        /// throw.
        /// </summary>
        private List<SortKeySpec> GetSortKeys(IDTSOutput100 outputMain)
        {
            // the keys in key-position order, each naming its column's place in the row
            var list = new SortedList<int, SortKeySpec>();

            var outputMainColumns = outputMain.OutputColumnCollection;
            for (var i = 0; i < outputMainColumns.Count; i++)
            {
                //Check to see if the column is a sort key.
                var column = outputMainColumns[i];
                if (column.SortKeyPosition != 0)
                {
                    //Set ascending order and comparison type.
                    list.Add(Math.Abs(column.SortKeyPosition), new SortKeySpec(
                        i,
                        column.Length,
                        column.DataType,
                        column.SortKeyPosition < 0,
                        CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID),
                        Utils.ConvertComparisonFlags(column.ComparisonFlags),
                        false
                    ));
                }
            }

            return new List<SortKeySpec>(list.Values);
        }        

        /// <summary>
        /// New inputs carry EmptyInputName and no error row handling until OnInputPathAttached
        /// gives them a name.
        /// </summary>
        private IDTSInput100 CreateNewInput()
        {
            var newInput = ComponentMetaData.InputCollection.New();
            newInput.Name = Res.SortPlus.EmptyInputName;
            newInput.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;

            return newInput;
        }
        #endregion

        #region Inner Classes
        /// <summary>
        /// Run-time state for one output: the buffer from PrimeOutput, plus the channel index and
        /// buffer column indexes computed in PreExecute.
        /// </summary>
        private sealed class OutputBuffer
        {
            public OutputBuffer(int outputID, int dataChannelIndex, int[] uniqueRowIdIndexes)
            {
                ID = outputID;
                DataChannelIndex = dataChannelIndex;
                UniqueRowIdIndexes = uniqueRowIdIndexes;
            }

            public PipelineBuffer Buffer { get; set; }

            public int[] UniqueRowIdIndexes { get; private set; }

            public int ID { get; private set; }

            public int DataChannelIndex { get; private set; }
        }
        #endregion
    }
}
