/*
 * Implements an SSIS pipeline source that reads a data file, or a set of files matched by a
 * pattern, through a format-specific reader from DataFileHelper. It sends the rows to a main
 * output, to child outputs for arrays and to an error output. At design time
 * ProvideComponentProperties builds the fixed outputs, ReinitializeMetaData derives their columns
 * from the reader's schema nodes, and Validate checks the layout and the file or files. At run
 * time AcquireConnections stores the path in m_filePath. PrimeOutput then reads rows either
 * straight into the main buffer or through a tree of output processors that share one per-row data
 * cache. ReleaseConnections empties the path again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using S = af.S.A;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Abstract base whose format-specific behaviour all comes through DataFileHelper; a subclass
    /// can also add main-output columns by overriding _AppendSpecialColumns.
    /// </summary>
    [ComVisible(false)]
    public abstract class DataFileSource : PipelineComponentEx
    {
        #region Overriden methods

        public DataFileSource()
        {
            componentHelper = new ComponentHelper(this);
            // The first and fifth name strings given here are the same ones PrimeOutput passes to
            // ArrayOutput.GetOutputsForArrays, so the two places must be kept in step.
            arraySupport = new ArrayOutputManager(S.bme(-516220282), S.bme(-516191508), string.Empty, string.Empty, S.bme(-516224666), S.bme(-516224746), 250);
        }

        public override void Initialize()
        {
            base.Initialize();
            // An empty custom property collection ends Initialize right after the base call,
            // leaving the object reference unset.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
            {
                return;
            }
            try
            {
                componentHelper.SetComponentObjectReference();
            }
            catch (ApplicationException e)
            {
                // Only an ApplicationException stops initialization: it is reported with its
                // message and turned into a failing HRESULT, while any other exception falls
                // through to the catch below.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, e.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
                //skip the exception. The pipleine can stil be functional even if we don't have the execution instance needed
            }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Everything is wiped first, so calling this again rebuilds the component from scratch
            // instead of adding duplicate outputs or properties.
            RemoveAllInputsOutputsAndCustomProperties();
            // With this flag off, Validate returns after the structural checks and never looks at
            // the file.
            ComponentMetaData.ValidateExternalMetadata = true;
            componentHelper.SetDescriptionAndContactInfo(string.Format(Res.DataFileSource.Description_1P, FormatName));
            componentHelper.SetRuntimeConnection(S.bme(-516202131), Res.Connections.FileConnectionDescription);
            componentHelper.SetComponentObjectReference();

            // The main output is created before the error output; Validate demands at least these
            // two outputs.
            IDTSOutput100 mainOutput = ComponentMetaData.OutputCollection.New();
            mainOutput.Name = string.Format(Res.DataFileSource.OutputName_1P, FormatName);
            mainOutput.ExternalMetadataColumnCollection.IsUsed = true;

            // Validate marks the component corrupt when dispositions are off.
            ComponentMetaData.UsesDispositions = true;
            AddErrorOutput(string.Format(Res.DataFileSource.ErrorOutput_1P, FormatName), 0, 0);
            componentHelper.AddErrorDescriptionToErrorOutput(ErrorOutput);
        }

        public override DTSValidationStatus Validate()
        {
            componentHelper.VerifyLicensed();
            DTSValidationStatus validationResult = base.Validate();
            // A failing base validation is returned at once, without any of the checks below.
            if (validationResult != DTSValidationStatus.VS_ISVALID)
            {
                return validationResult;
            }
            // Later checks assign validationResult instead of combining with it, so when several
            // fail the last one decides the status. For example, dispositions off plus a missing
            // file returns VS_NEEDSNEWMETADATA, not VS_ISCORRUPT.
            if (ComponentMetaData.InputCollection.Count != 0)
            {
                validationResult = DTSValidationStatus.VS_ISCORRUPT;
            }
            if (ComponentMetaData.OutputCollection.Count < 2)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636457, out cancel, 2);
                validationResult = DTSValidationStatus.VS_ISCORRUPT;
            }
            if (!ComponentMetaData.UsesDispositions)
            {
                bool cancel;
                ErrorSupport.FireError(-1073450961, out cancel);
                validationResult = DTSValidationStatus.VS_ISCORRUPT;
            }
            if (!ComponentMetaData.ValidateExternalMetadata)
            {
                return validationResult;
            }
            // These checks read m_filePath, which only AcquireConnections fills. Before that it is
            // empty, and File.Exists on an empty string is false, so the single-file branch
            // reports the file as missing.
            if (ComponentMetaData.RuntimeConnectionCollection.Count > 0)
            {
                // A connection with this name is the single-file kind; any other name is handled
                // as a pattern that may match many files.
                if (ComponentMetaData.RuntimeConnectionCollection[0].Name == S.bme(-516202131))
                {
                    if (!System.IO.File.Exists(m_filePath))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.ConnectionFileNotExist_1P, m_filePath));
                        validationResult = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    else if (!TheReader.IsFileInCorrectFormat())
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.DataFileSource.FileFormatError_2P, m_filePath, FormatName));
                        validationResult = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(m_filePath))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.DataFileSource.MultiFileNoFiles);
                        validationResult = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    else
                    {
                        // Every matched file is checked with its own reader, and an error is fired
                        // for each failing file instead of stopping at the first. filesFound
                        // separates a pattern that matched nothing from one whose files all
                        // passed.
                        bool filesFound = false;
                        foreach (string file in BaseFileHelper.GetAllFiles(m_filePath))
                        {
                            filesFound = true;
                            if (!System.IO.File.Exists(file))
                            {
                                bool cancel;
                                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.ConnectionFileNotExist_1P, file));
                                validationResult = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                            else if (!DataFileHelper.GetDataFileReaderInstance(file).IsFileInCorrectFormat())
                            {
                                bool cancel;
                                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.DataFileSource.FileFormatError_2P, file, FormatName));
                                validationResult = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                            }
                        }
                        if (!filesFound)
                        {
                            bool cancel;
                            ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.WildcardNoMatch_1P, m_filePath));
                            validationResult = DTSValidationStatus.VS_NEEDSNEWMETADATA;
                        }
                    }
                }
            }
            return validationResult;
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            // Column metadata comes from the schema of the file at m_filePath, so this needs a
            // path from AcquireConnections.
            List<SchemaNode> fileSchemaNodes = TheReader.ExtractSchemaNodes();
            OrderedDictionary outputsColumns = new OrderedDictionary();
            var xmlArrayPaths = new Dictionary<string, string>();

            ArrayList mainOutputColumns = new ArrayList(BaseFileHelper.GetMetadataFromSchemaNodes(fileSchemaNodes, false));
            _AppendSpecialColumns(mainOutputColumns);
            outputsColumns[MainOutput.Name] = mainOutputColumns;
            // The error output gets the very same list object as the main output, so it carries
            // every main column, including any added by _AppendSpecialColumns.
            outputsColumns[ErrorOutput.Name] = mainOutputColumns;

            // Child output entries are added after the main and error entries. Because
            // outputsColumns is an OrderedDictionary, its keys keep that order when passed on
            // below.
            BaseFileHelper.PrepareChildOutputsColumns(fileSchemaNodes, outputsColumns, xmlArrayPaths, MainOutput.Name, string.Empty, false);

            // The renamed outputs are stored on componentHelper before RefreshOutputColumns runs,
            // so these steps must stay in this order.
            var renamedOutputs = arraySupport.RenameOrCreateMissingArrayOutputs(outputsColumns.Keys.Cast<string>().ToList(), ComponentMetaData.OutputCollection);

            arraySupport.StoreOriginalArrayPathsAsCustomOutputProperty(xmlArrayPaths, ComponentMetaData.OutputCollection);

            componentHelper.RenamedOutputs = renamedOutputs;
            componentHelper.RefreshOutputColumns(outputsColumns, false, false);
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);
            try
            {
                var reader = TheReader;
                Hashtable outputsColumnIndex = componentHelper.GetOutputColumnsIndex();
                // A reader that can project columns is given the union of column names mapped in
                // any output, compared ordinally; a name used by several outputs appears once.
                if (reader is IDataFileColumnProjectionReader projectionReader)
                {
                    var mappedColumns = new HashSet<string>(StringComparer.Ordinal);
                    foreach (DictionaryEntry outputMapping in outputsColumnIndex)
                    {
                        foreach (string columnName in ((Hashtable)outputMapping.Value).Keys)
                        {
                            mappedColumns.Add(columnName);
                        }
                    }
                    projectionReader.SetMappedColumns(mappedColumns);
                }
                IDTSOutput100 errorOutput = ErrorOutput;
                ErrorOutputHelper errorOutputHelper = null;
                if (errorOutput.IsAttached)
                {
                    // Buffers line up with outputIDs index by index, so the error buffer is found
                    // by the error output's position in outputIDs.
                    int bufferindex = Array.IndexOf(outputIDs, errorOutput.ID);
                    var bufferError = buffers[bufferindex];
                    errorOutputHelper = new ErrorOutputHelper(errorOutput, bufferError, this, componentHelper);
                }
                IDTSOutput100 mainOutput = MainOutput;
                PipelineBuffer mainBuffer = null;
                // An output whose name contains this marker string gets no main buffer, and below
                // it is not added to knownOutputIDs.
                if (mainOutput.IsAttached && !mainOutput.Name.Contains(S.bme(-516204936)))
                {
                    int bufferindex = Array.IndexOf(outputIDs, mainOutput.ID);
                    mainBuffer = buffers[bufferindex];
                }
                // When the fast path is taken it writes all rows and ends every buffer itself, so
                // PrimeOutput returns at once.
                if (TryDirectBufferRead(reader, mainOutput, mainBuffer, errorOutput, errorOutputHelper, outputsColumnIndex, buffers))
                {
                    return;
                }
                IDataFileOutputProcessor mainProcessor = DataFileHelper.GetOutputProcessor();
                mainProcessor.InitOutputProcessor(mainOutput, mainBuffer, (Hashtable)outputsColumnIndex[mainOutput.Name], null);
                var knownOutputIDs = new List<int>() { errorOutput.ID };
                if (!mainOutput.Name.Contains(S.bme(-516204936)))
                {
                    knownOutputIDs.Add(mainOutput.ID);
                }
                List<ArrayOutput> arrayOutputs = ArrayOutput.GetOutputsForArrays(outputIDs, buffers, knownOutputIDs, ComponentMetaData.OutputCollection, S.bme(-516220282), S.bme(-516224666));
                List<IDataFileOutputProcessor> arrayProcessors = mainProcessor.PrepareArrayOutputProcessors(outputIDs, buffers, knownOutputIDs, outputsColumnIndex, arrayOutputs, S.bme(-516220282));
                var allOutputProcessors = new List<IDataFileOutputProcessor>() { mainProcessor };
                allOutputProcessors.AddRange(arrayProcessors);
                mainProcessor.CreateChildNodes(arrayProcessors);
                // XML readers group columns by XML-array prefix and others by plain array prefix.
                // Each processor then gets the group matching its own prefix; a processor with no
                // matching group gets no call.
                Dictionary<string, List<string>> colsByPrefix = reader is XmlFileReader ? arraySupport.GroupColumnsByXmlArrayPrefix(outputsColumnIndex) : arraySupport.GroupColumnsByArrayPrefix(outputsColumnIndex);

                foreach (IDataFileOutputProcessor processor in allOutputProcessors)
                {
                    if (colsByPrefix.TryGetValue(processor.GetOwnColumnNamesPrefix(), out List<string> ownColNames))
                    {
                        processor.SetUsedColumnsOwnLevel(ownColNames);
                    }
                }

                // One dictionary is shared by every processor, so a value cached by one processor
                // while writing a row is visible to all the others.
                var dataCache = new Dictionary<string, object>();
                foreach (IDataFileOutputProcessor processor in allOutputProcessors)
                {
                    processor.SetDataCache(dataCache);
                }

                // When no processor is attached, no row is read at all, yet every buffer is still
                // ended below.
                if (allOutputProcessors.Any(a => a.IsAttached))
                {
                    foreach (DataFileRow r in reader.ReadData())
                    {
                        // The row is counted before it is written, so a row that fails is still
                        // counted as read.
                        IncrementRowsRead(1);
                        try
                        {
                            mainProcessor.OutputRootRecord(r);
                        }
                        catch (OutputWriteException outEx)
                        {
                            //Error during main record output.
                            OutputWriteErrorHandle(errorOutputHelper, outEx, mainProcessor.GetDataCache());
                        }
                        finally
                        {
                            // The finally block runs after the catch, so the error handler sees
                            // the failing row's cache before it is cleared. Clearing it keeps one
                            // root record's values from reaching the next.
                            mainProcessor.GetDataCache().Clear();
                        }
                    }
                }
                foreach (PipelineBuffer buffer in buffers)
                {
                    buffer.SetEndOfRowset();
                }
            }
            catch (Exception ex)
            {
                //Fatal error
                componentHelper.HandleFatalPrimeOutputError(ex);
            }
        }

        /// <summary>
        /// Inputs and outputs are fixed by ProvideComponentProperties. This override and the three
        /// after it each fire an error and then throw with the same code.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string errorDescription = null;
            // Only this one code gets a description from the metadata; any other code returns
            // null.
            if (iErrorCode == -1071628257)
            {
                errorDescription = ComponentMetaData.GetErrorDescription(iErrorCode);
            }
            return errorDescription;
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            // The new type properties are applied exactly as given; this override does no check on
            // them.
            IDTSOutputColumn100 outputColumn = ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        public override void AcquireConnections(object transaction)
        {
            // With no runtime connection the method returns quietly and m_filePath stays empty.
            if (ComponentMetaData.RuntimeConnectionCollection.Count == 0)
            {
                return;
            }
            // A non-empty path means an earlier acquire was not followed by ReleaseConnections,
            // and that is treated as an error.
            if (m_filePath != string.Empty)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }
            IDTSRuntimeConnection100 conn;
            try
            {
                conn = ComponentMetaData.RuntimeConnectionCollection[0];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Res.DataFileSource.FileOrMultiFile);
                throw new PipelineComponentHResultException(-1071611878);
            }
            // Only two connection kinds are accepted: the single-file name also tested in
            // Validate, and one other.
            if (conn.Name != S.bme(-516202131) && conn.Name != S.bme(-516240417))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Res.DataFileSource.FileOrMultiFile);
                throw new PipelineComponentHResultException(-1071611878);
            }
            IDTSConnectionManager100 connectionManager = conn.ConnectionManager;
            if (connectionManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, conn.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // A single-file connection yields its path from AcquireConnection. For the other
                // kind the raw connection string is kept, which Validate expands with
                // BaseFileHelper.GetAllFiles.
                m_filePath = conn.Name == S.bme(-516202131) ? (string)connectionManager.AcquireConnection(null) : connectionManager.ConnectionString;
            }
            catch (Exception e)
            {
                // If acquiring throws, the assignment never happens and m_filePath stays empty.
                componentHelper.HandleAcquireConnectionError(e);
            }
        }

        public override void ReleaseConnections()
        {
            // Resetting to empty is what lets the next AcquireConnections pass its non-empty
            // check.
            m_filePath = string.Empty;
        }

        #endregion

        #region Members

        /// <summary>
        /// Supplies the reader, the output processors and the format name. It is never assigned in
        /// this class, so it must be set before ProvideComponentProperties, Validate or any
        /// run-time call.
        /// </summary>
        internal IDataFileSource DataFileHelper;
        private readonly ComponentHelper componentHelper;
        private ArrayOutputManager arraySupport;
        /// <summary>
        /// Empty between connections; AcquireConnections fills it with a single path or a pattern,
        /// and ReleaseConnections empties it again.
        /// </summary>
        protected string m_filePath = string.Empty;

        #endregion

        #region Private and protected methods

        /// <summary>
        /// Called by ReinitializeMetaData with the main column list, which the error output shares;
        /// the base version adds nothing.
        /// </summary>
        protected virtual void _AppendSpecialColumns(ArrayList mainOutputColumns)
        {

        }

        /// <summary>
        /// Fetched again on every access with the current m_filePath, so it always follows the
        /// latest acquired path.
        /// </summary>
        private IDataFileReader TheReader => DataFileHelper.GetDataFileReaderInstance(m_filePath);
        internal string FormatName => DataFileHelper.GetFormatName();

        private void OutputWriteErrorHandle(ErrorOutputHelper errorOutputResult, OutputWriteException outEx, Dictionary<string, object> dataCache)
        {
            IDTSOutputColumn100 writingColumn = outEx.OutputColumn;
            // The code returned by the helper is the one registered with the redirected row.
            int errorCode = componentHelper.HandleOutputColumnError(writingColumn, outEx);
            // With an attached error output, the failing row goes there with the column ID and the
            // row's cache; otherwise only a warning carrying the exception message is fired.
            if (errorOutputResult != null)
            {
                errorOutputResult.RegisterError(outEx, errorCode, writingColumn.ID, dataCache, null);
            }
            else
            {
                ErrorSupport.FireWarningWithArgs(-2147290364, outEx.Message);
            }
        }

        private bool TryDirectBufferRead(IDataFileReader reader, IDTSOutput100 mainOutput, PipelineBuffer mainBuffer, IDTSOutput100 errorOutput, ErrorOutputHelper errorOutputResult, Hashtable outputsColumnIndex, PipelineBuffer[] buffers)
        {
            if (!(reader is IDataFileDirectBufferReader directReader))
            {
                return false;
            }
            // Direct reading fills only the main buffer, so it needs an attached main output and
            // no other attached output besides main and error.
            if (!PrepareOutputsFastRead(mainOutput, errorOutput))
            {
                return false;
            }

            // The reader reports row counts through the first callback, and write errors go
            // through the same handler the processor path uses.
            directReader.ReadDirectBuffer(mainBuffer, mainOutput, (Hashtable)outputsColumnIndex[mainOutput.Name], rowsRead => { IncrementRowsRead(rowsRead); }, (outEx, dataCache) => OutputWriteErrorHandle(errorOutputResult, outEx, dataCache));
            // Every buffer is ended, including ones that got no rows.
            foreach (PipelineBuffer buffer in buffers)
            {
                buffer.SetEndOfRowset();
            }
            return true;
        }

        private bool PrepareOutputsFastRead(IDTSOutput100 mainOutput, IDTSOutput100 errorOutput)
        {
            if (!mainOutput.IsAttached)
            {
                return false;
            }
            foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
            {
                // For example, one attached array output makes this false and forces the processor
                // path in PrimeOutput.
                if (output.ID != mainOutput.ID && output.ID != errorOutput.ID && output.IsAttached)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both outputs are looked up through componentHelper on each access, and the flag selects
        /// the error output.
        /// </summary>
        protected IDTSOutput100 MainOutput => componentHelper.GetOutput(false);
        protected IDTSOutput100 ErrorOutput => componentHelper.GetOutput(true);

        #endregion

        public enum DataFileSourceType
        {
            File,
            Variable
        }
    }
}
