/*
 * Reads rows from a flat file connection manager's file, or from a variable, and pushes them into
 * a main output and an error output of an SSIS data flow. The design-time methods build the two
 * outputs and check them against the connection's column list: ProvideComponentProperties creates
 * them, Initialize restores property editors, ReinitializeMetaData rebuilds columns and Validate
 * compares them. AcquireConnections stores the connection manager in a field that most later
 * methods read, so it must run before metadata refresh or execution. At run time PrimeOutput first
 * offers the stream to a bulk reader. When that reader declines, or the variable yields an
 * enumerable of sources, it falls back to a per-row loop that converts each field and redirects
 * rows that fail. For an enumerable, several streams are read in parallel and handed back to the
 * engine thread in batches through a bounded queue.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using wrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a source adapter whose editor type is loaded by name from a separate UI
    /// assembly; localized text is looked up on this class itself through its static
    /// ComponentDescription and ComponentDisplayName properties.
    /// </summary>
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [SpecialColumn(Consts.RawRowColumnName, true)]
    [DataFlowDynamic]
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter,
                  IconResource = "FlatFile.Source.Icon.ico",
                  LocalizationType = typeof(FlatFileSource),
                  UITypeName = "WelreRio.SqlServer.SSIS.FlatFileSourceUI, WelreRio.SSISPlus.UI.2014, " +
                    "Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class FlatFileSource : PipelineComponentEx
    {
        #region Constants

        /// <summary>The name the editor proposes for a new source variable.</summary>
        public const string SsisFlatFileSource = "SsisFlatFileSource";

        /// <summary>
        /// Names shared by metadata setup, validation and row routing; the column names are matched
        /// against output column names at run time, so a stored package only lines up with them
        /// while they stay the same.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Name of the boolean property read by retainNulls; when it is true and the file is
            /// delimited, empty fields leave their main-output column unwritten instead of getting
            /// a typed empty value.
            /// </summary>
            public const string RetainNullValuesProperty = "RetainNullValues";
            public const string FileConnection = "FLATFILE";
            /// <summary>
            /// Error-output column that receives the unparsed text of a failing row; SetupMetadata
            /// creates it when missing and PrimeOutput and SendErrorRow fill it by comparing column
            /// names against this string.
            /// </summary>
            public const string RawRowColumnName = "Flat File Source Error Output Column";
        }

        #endregion

        #region Enumerator

        /// <summary>
        /// File opens the path held in the connection string; Variable passes the name in
        /// SourceVariable to the helper, and PrimeOutput first asks whether that variable holds an
        /// enumerable of sources.
        /// </summary>
        public enum SourceTypes
        {
            File,
            Variable
        }

        #endregion

        #region Member variables

        /// <summary>
        /// Created in the constructor and bound to this component's metadata by
        /// SetComponentObjectReference; used for property access, buffer index lookups, error
        /// dispositions, stream loading and events.
        /// </summary>
        private ComponentHelper componentHelper;
        /// <summary>
        /// Stays null until AcquireConnections succeeds; SetupMetadata, ReinitializeMetaData and
        /// SetOutputColumnDataTypeProperties check for null, while Validate, BuildMappingTable,
        /// LoadStream and the readers dereference it and so depend on connections having been
        /// acquired.
        /// </summary>
        private ConnectionManager flatFileConnection = null;

        #endregion

        #region Constructors

        public FlatFileSource()
        {
            this.componentHelper = new ComponentHelper(this);
        }

        #endregion

        #region Component Methods

        /// <summary>
        /// Runs each time the component is loaded; it rebinds the helper, makes sure the raw row
        /// column matches the connection and reattaches the type converters so the designer shows
        /// an enum list and a variable picker.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // No custom properties means ProvideComponentProperties has not run yet, so the
            // properties looked up below do not exist and there is nothing to restore.
            if (this.ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                this.componentHelper.SetComponentObjectReference();

                SetupMetadata();

                this.componentHelper.GetProperty(ControlsSR.SourceTypeProperty).TypeConverter =
                    typeof(SourceTypes).AssemblyQualifiedName;

                this.componentHelper.GetProperty(ControlsSR.SourceVariableProperty).TypeConverter =
                    Utils.GetVariableEditor();
            }
            catch (ApplicationException appException)
            {
                // An ApplicationException is reported as an error event carrying its message and
                // then turned into an HRESULT exception so the host sees the failure; any other
                // exception is swallowed and initialization simply stops.
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, appException.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the component from scratch: clears everything, declares one runtime connection,
        /// adds four custom properties, then creates the main output at index 0 and the error
        /// output at index 1, the order every other method relies on.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            // clean any existing components properties and their connections
            base.ProvideComponentProperties();

            // clean any existing input or output collection and also any custom properties
            base.RemoveAllInputsOutputsAndCustomProperties();

            //Allow UI edit component metadata
            this.ComponentMetaData.ValidateExternalMetadata = true;

            // Provide information about the component.
            this.componentHelper.SetDescriptionAndContactInfo(Res.FlatFileSource.Description);

            // add the one and only runtime connection manager that is used to get the data from
            this.componentHelper.SetRuntimeConnection(ControlsSR.FlatFileConnection, Res.Connections.FileConnectionDescription);

            // Binds the helper to the metadata before the properties are added, since later helper
            // calls read them through this reference.
            this.componentHelper.SetComponentObjectReference();

            // SourceType defaults to File, so a new component reads the file named by the
            // connection until the editor switches it.
            this.ComponentMetaData.CustomPropertyCollection.New(ControlsSR.SourceTypeProperty, Res.FlatFileSource.SourceTypeDescription, SourceTypes.File)
                .TypeConverter = typeof(SourceTypes).AssemblyQualifiedName;
            this.ComponentMetaData.CustomPropertyCollection.New(ControlsSR.SourceVariableProperty, Res.FlatFileSource.FlatFileVariableDescription, string.Empty)
                .TypeConverter = Utils.GetVariableEditor();

            // Upper bound on streams read at once when the variable yields an enumerable; Validate
            // rejects values below 1 and ReadRows uses it both as the degree of parallelism and as
            // the queue capacity.
            this.ComponentMetaData.CustomPropertyCollection.New("MaxConcurrentReaders", Res.DataFileSource.MaxConcurrentReadersDescription, 1);

            // this property will be used to control if the component will retain null values
            this.ComponentMetaData.CustomPropertyCollection.New(Consts.RetainNullValuesProperty, Res.FlatFileSource.FlatFileRetainNullValuesDescription, false);

            // The main output; external metadata is switched on so Validate can compare its
            // columns against the connection's column list.
            IDTSOutput100 output = this.ComponentMetaData.OutputCollection.New();
            output.Name = Res.FlatFileSource.OutputName;
            output.ExternalMetadataColumnCollection.IsUsed = true;
            // Dispositions must be on for error redirection; Validate reports the component as
            // corrupt when this flag is off.
            this.ComponentMetaData.UsesDispositions = true;

            // Add error output
            AddErrorOutput(Res.FlatFileSource.ErrorOutput, 0, 0);

            // Runs after AddErrorOutput so the error output already exists and receives the raw
            // row column; without a connection it gets DT_TEXT with the default code page for the
            // locale.
            SetupMetadata();

            // Index 1 is the error output because AddErrorOutput ran after the main output was
            // created.
            this.componentHelper.AddErrorDescriptionToErrorOutput(this.ComponentMetaData.OutputCollection[1]);
        }

        /// <summary>
        /// Returns the first structural failure at once, returns NEEDSNEWMETADATA as soon as
        /// external columns and connection columns disagree, and otherwise collects every setting
        /// error as VS_ISBROKEN so all of them are reported in one pass.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            // The licensing check runs before any other test.
            this.componentHelper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            // A source takes no input; any input means the stored layout is damaged.
            if (this.ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            bool cancel;

            // The main and error outputs are both required; the argument 2 is the expected output
            // count shown in the error text.
            if (this.ComponentMetaData.OutputCollection.Count < 2)
            {
                ErrorSupport.FireErrorWithArgs(-1071636457, out cancel, 2);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (!ComponentMetaData.UsesDispositions)
            {
                ErrorSupport.FireError(-1073450961, out cancel);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Connection columns keyed by name; with duplicate names the later column wins.
            Dictionary<string, IDTSConnectionManagerFlatFileColumn100> runtimeSource =
                new Dictionary<string, IDTSConnectionManagerFlatFileColumn100>();

            foreach (IDTSConnectionManagerFlatFileColumn100 runtimeColumn in
                FlatFileConnectionManagerUtils.GetColumns(flatFileConnection))
            {
                runtimeSource[runtimeColumn.Name] = runtimeColumn;
            }

            int connectionManagerCodePage =
                FlatFileConnectionManagerUtils.GetCodePage(flatFileConnection);

            IDTSExternalMetadataColumnCollection100 metaData =
                this.ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection;

            // First direction: every external metadata column must exist in the connection with
            // matching properties, compared under the connection's code page.
            for (int i = 0, n = metaData.Count; i < n; i++)
            {
                IDTSExternalMetadataColumn100 metadataColumn = metaData[i];

                IDTSConnectionManagerFlatFileColumn100 runtimeColumn;

                if (runtimeSource.TryGetValue(metadataColumn.Name, out runtimeColumn))
                {
                    // if mismatch good chance it is because of corrupt mapping
                    // it is easier to ask designer to either map properly or have them redo the source
                    if (FlatFileConnectionManagerUtils.AreColumnsDifferent(
                        runtimeColumn, metadataColumn, connectionManagerCodePage))
                    {
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }
                else
                {
                    // A name missing from the connection asks the designer to rebuild metadata,
                    // which leads to ReinitializeMetaData.
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            // Second direction: every connection column must also exist in external metadata, so
            // together the two loops require the same set of names on both sides.
            foreach (KeyValuePair<string, IDTSConnectionManagerFlatFileColumn100> kv in runtimeSource)
            {
                string columnName = kv.Key;
                IDTSConnectionManagerFlatFileColumn100 runtimeColumn = kv.Value;

                IDTSExternalMetadataColumn100 metaDataColumn = metaData.FindByName(columnName);

                if (metaDataColumn == null)
                {
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
                else if (FlatFileConnectionManagerUtils.AreColumnsDifferent(runtimeColumn, metaDataColumn, connectionManagerCodePage))
                {
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            // The variable settings are only checked when the source type is Variable; in File
            // mode an empty SourceVariable is allowed.
            if (SourceType == SourceTypes.Variable)
            {
                if (string.IsNullOrWhiteSpace(SourceVariable))
                {
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.FlatFileSource.FlatFileVariableNotSelected);
                    status = DTSValidationStatus.VS_ISBROKEN;
                }

                // ReadRows passes this value to BlockingCollection as its capacity and to
                // Parallel.ForEach as the degree of parallelism, and neither accepts zero, so 1 is
                // the lowest valid value.
                if (MaxConcurrentReaders < 1)
                {
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.DataFileSource.InvalidMaxConcurentReaders_1P, 1));
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            // A connection without columns yields nothing to map, so it is an error even when both
            // loops above passed.
            if (FlatFileConnectionManagerUtils.GetColumns(flatFileConnection).Count == 0)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.FlatFileSource.NoColumns);
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            int codePage = FlatFileConnectionManagerUtils.GetCodePage(flatFileConnection);

            // Only DT_STR and DT_TEXT carry a code page; with a connection on 1252, a DT_STR
            // column set to 65001 is reported and marks the component broken.
            foreach (IDTSOutputColumn100 outputColumn in ComponentMetaData.OutputCollection[0].OutputColumnCollection)
            {
                if (outputColumn.DataType == DataType.DT_STR || outputColumn.DataType == DataType.DT_TEXT)
                {
                    if (outputColumn.CodePage != codePage)
                    {
                        ErrorSupport.FireErrorWithArgs(-1073548540,
                            out cancel, string.Format(Res.FlatFileSource.DifferentColumnCodePage_2P, outputColumn.Name, codePage));
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Rebuilds both outputs from the connection's column list, but only once a connection is
        /// held; without one, only the raw row column is adjusted.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            SetupMetadata();

            if (flatFileConnection != null)
            {
                IDTSConnectionManagerFlatFileColumns100 source = FlatFileConnectionManagerUtils.GetColumns(flatFileConnection);

                // Destination columns - input columns + error columns
                ArrayList destination = new ArrayList();
                // Source columns - input columns
                ArrayList source2 = new ArrayList();

                // Despite its name this holds the connection's code page, which every non-Unicode
                // string column receives.
                int localeID = FlatFileConnectionManagerUtils.GetCodePage(flatFileConnection);
                
                DataType dataType = DataType.DT_TEXT;
                int codePage = localeID;
                
                // A Unicode file yields DT_NTEXT for the raw row column with code page 0, since
                // Unicode types take no code page.
                if (FlatFileConnectionManagerUtils.GetUnicode(flatFileConnection))
                {
                    // If the connection is using Unicode, output 
                    // Unicode columns, which you do by specifying DT_NTEXT
                    // data type.
                    dataType = DataType.DT_NTEXT;
                    codePage = 0;
                }
                
                // The error output lists the raw row column and the error value column first, then
                // a copy of every connection column; the main output lists only the connection
                // columns.
                destination.Add(new RefreshColumn()
                {
                    Name = Consts.RawRowColumnName,
                    DataType = dataType,
                    Length = 0,
                    Precision = 0,
                    Scale = 0,
                    CodePage = codePage
                });
                // Receives the failing source value from SendErrorRow; it is DT_WSTR with length
                // 1024.
                destination.Add(new RefreshColumn()
                {
                    Name = ControlsSR.ErrorOutputColumn,
                    DataType = DataType.DT_WSTR,
                    Length = 1024,
                    Precision = 0,
                    Scale = 0,
                    CodePage = 0
                });

                foreach (IDTSConnectionManagerFlatFileColumn100 sourceColumn in source)
                {
                    // The column is described from the connection's type, width, precision and
                    // scale; types for which CodePageIgnored is true get code page 0, all others
                    // the connection's code page.
                    source2.Add(new RefreshColumn()
                    {
                        Name = sourceColumn.Name,
                        DataType = sourceColumn.DataType,
                        Length = sourceColumn.MaximumWidth,
                        Precision = sourceColumn.DataPrecision,
                        Scale = sourceColumn.DataScale,
                        CodePage = ControlUtils.CodePageIgnored(sourceColumn.DataType) ? 0 : localeID
                    });

                    destination.Add(new RefreshColumn()
                    {
                        Name = sourceColumn.Name,
                        DataType = sourceColumn.DataType,
                        Length = sourceColumn.MaximumWidth,
                        Precision = sourceColumn.DataPrecision,
                        Scale = sourceColumn.DataScale,
                        CodePage = ControlUtils.CodePageIgnored(sourceColumn.DataType) ? 0 : localeID
                    });
                }

                IDTSOutput100 outputError = ComponentMetaData.OutputCollection[1];
                IDTSOutput100 outputRecords = ComponentMetaData.OutputCollection[0];

                // Keyed by output name so the helper can match each column list to the output with
                // that name; insertion order puts the main output first.
                OrderedDictionary outputData = new OrderedDictionary();
                outputData[outputRecords.Name] = source2;
                outputData[outputError.Name] = destination;

                this.componentHelper.RefreshOutputColumns(outputData, false, false);
            }
        }

        /// <summary>
        /// Looks up the runtime connection by its fixed name, unwraps it into a flat file
        /// connection manager and acquires it; each failure fires an error event and throws a
        /// distinct HRESULT.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            IDTSRuntimeConnection100 runtimeConnection;

            // get the reference to the defined connection
            try
            {
                // The collection indexer throws for an unknown name, which here means the
                // connection slot is missing from the component.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[ControlsSR.FlatFileConnection];
            }
            catch (Exception)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, ControlsSR.FlatFileConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            // The slot may exist without a manager assigned to it, which is reported with the
            // slot's manager ID.
            IDTSConnectionManager100 connection = runtimeConnection.ConnectionManager;

            if (connection == null)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            // Get the underlying connection
            try
            {
                // The unwrapped manager is kept in the field so metadata refresh and execution can
                // read columns, code page and format; AcquireConnection is called with a null
                // transaction.
                flatFileConnection = Utils.GetConnectionManager(connection);
                flatFileConnection.AcquireConnection(null);
            }
            catch (Exception exception)
            {
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, exception.Message);
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        /// <summary>
        /// Fills the main buffer, and the error buffer when attached, then ends both rowsets; any
        /// exception fires two error events and is rethrown as an HRESULT, which fails the data
        /// flow.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Maps each external column name to its field position in the connection, or to -1
                // when the connection lacks it.
                Hashtable mappingTable = BuildMappingTable();

                IEnumerable variableInput = null;

                // A variable that yields an enumerable of sources skips the bulk reader and goes
                // to the parallel path of ReadRows.
                if (SourceType == SourceTypes.Variable)
                {
                    variableInput = componentHelper.GetEnumerableVariable(SourceVariable);
                }

                IDTSOutput100 outputRecords = ComponentMetaData.OutputCollection[0];
                PipelineBuffer current_buffer = buffers[0];

                IDTSOutput100 outputErr = ComponentMetaData.OutputCollection[1];
                PipelineBuffer buffer_error = null;

                // A detached error output leaves buffer_error null, so rows that fail conversion
                // are removed from the main output and dropped.
                if (outputErr.IsAttached)
                {
                    buffer_error = buffers[1];
                }

                Stream variableStream = null;

                // first try and use the faster method
                if (variableInput == null &&
                    TryUsingFastMethod(mappingTable, outputRecords, current_buffer, outputErr, buffer_error, out variableStream))
                {
                    // The bulk reader wrote all rows itself, so only the end of the rowsets
                    // remains to signal.
                    current_buffer.SetEndOfRowset();

                    if (buffer_error != null)
                    {
                        buffer_error.SetEndOfRowset();
                    }
                }
                else
                {
                    // Both lookups are built once per execution so the row loop does no name
                    // searches; -1 in either array marks a column that is not filled.
                    int outputColumnCount = outputRecords.OutputColumnCollection.Count;

                    // maps output column index -> input column index
                    int[] indexToInputByOutputColumnIndex = new int[outputColumnCount];
                    // maps output-> buffer column index
                    int[] indexToBufferByOutputColumnIndex = new int[outputColumnCount];
                    // maps output name -> input position
                    Dictionary<string, int> nameToIndexToInput = new Dictionary<string, int>();

                    for (int i = 0; i < outputColumnCount; i++)
                    {
                        IDTSOutputColumn100 outputColumn = outputRecords.OutputColumnCollection[i];

                        // see if there is an association with an external column
                        indexToInputByOutputColumnIndex[i] = -1;

                        indexToBufferByOutputColumnIndex[i] = this.componentHelper.GetColumnBufferIndex(
                            outputRecords.Buffer, outputRecords, outputColumn.Name);

                        if (outputColumn.ExternalMetadataColumnID != 0)
                        {
                            IDTSExternalMetadataColumn100 externalColumn =
                                outputRecords.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);

                            // The value from the table is itself -1 when the connection lacks the
                            // name, since BuildMappingTable stores List.IndexOf results.
                            if (mappingTable.ContainsKey(externalColumn.Name))
                            {
                                indexToInputByOutputColumnIndex[i] = (int)mappingTable[externalColumn.Name];
                            }

                            // try and store a link from this data flow column to an external column
                            nameToIndexToInput[outputColumn.Name] = indexToInputByOutputColumnIndex[i];
                        }
                    }

                    // Error-output column name to buffer index, built only when rows can be
                    // redirected.
                    Dictionary<string, int> nameToBufferUriColumn = null;

                    if (buffer_error != null)
                    {
                        nameToBufferUriColumn = new Dictionary<string, int>();

                        foreach (IDTSOutputColumn100 errOutputColumn in outputErr.OutputColumnCollection)
                        {
                            int iBuff = componentHelper.GetColumnBufferIndex(outputErr.Buffer, outputErr, errOutputColumn.Name);
                            nameToBufferUriColumn[errOutputColumn.Name] = iBuff;
                        }
                    }

                    // Set by the ReadRows callback to the current row's raw text before the row is
                    // yielded, so it always belongs to the row being processed.
                    string rawRow = null;

                    // For a delimited file with RetainNulls, an empty field leaves its column
                    // untouched after AddRow; otherwise, say for an integer column with an empty
                    // field, the column receives the empty value GetEmptyValue gives for that
                    // type.
                    bool writeEmptyValues = retainNulls() && FlatFileConnectionManagerUtils.GetFormat(flatFileConnection) == ControlsSR.FormatDelimited;

                    foreach (var row in ReadRows(variableInput, variableStream, SourceVariable, value => { rawRow = value; }))
                    {
                        IncrementRowsRead(1);

                        // Every row is added before conversion and removed again if a conversion
                        // error is redirected or dropped.
                        current_buffer.AddRow();

                        for (int i = 0; i < outputColumnCount; i++)
                        {
                            int inputIndex = indexToInputByOutputColumnIndex[i];

                            int bufferIndex = indexToBufferByOutputColumnIndex[i];

                            // if mapped to valid columns
                            if (inputIndex >= 0 && bufferIndex >= 0)
                            {
                                // inputIndex is the field position taken from the connection's
                                // column order, so the reader's fields must come in that same
                                // order.
                                string inputValue = row[inputIndex];

                                if ((inputValue == null) || (inputValue == string.Empty))
                                {
                                    if (!writeEmptyValues)
                                    {
                                        // blank value column
                                        current_buffer[bufferIndex] = FlatFileFastReader.GetEmptyValue(outputRecords.OutputColumnCollection[i].DataType);
                                    }
                                }
                                else
                                {
                                    int errorColumnIndex;
                                    IDTSOutputColumn100 outputColumn;

                                    // A successful conversion goes on to the next column; only a
                                    // conversion exception reaches the error handling below.
                                    try
                                    {
                                        // Try and convert the value to the output buffer
                                        current_buffer[bufferIndex] =
                                            FlatFileFastReader.ConvertRowValue(outputRecords.OutputColumnCollection[i].DataType, inputValue);

                                        // we are done, continue to process the next column for this row
                                        continue;
                                    }
                                    catch (Exception exception)
                                    {
                                        outputColumn = outputRecords.OutputColumnCollection[i];

                                        // The helper applies the column's error disposition; -1
                                        // keeps the row and leaves this column unwritten, any
                                        // other value is later passed to SetErrorInfo as the error
                                        // code.
                                        errorColumnIndex = this.componentHelper.HandleOutputColumnError(outputColumn, exception);
                                        if (errorColumnIndex == -1)
                                        {
                                            // do not redirect, just process next column
                                            continue;
                                        }
                                    }

                                    // if the disposition is redirect we save the conversion error column
                                    // index to tag the buffer correctly

                                    // Remove the row from the primary output
                                    current_buffer.RemoveRow();

                                    // If we aren't redirecting the error don't do anything
                                    if (buffer_error == null)
                                    {
                                        // we are done with this row, stop processing additional columns
                                        break;
                                    }

                                    // Add a row to the error output
                                    buffer_error.AddRow();

                                    // Columns with special flags are skipped because SetErrorInfo
                                    // fills them; each other column gets either the raw row or the
                                    // parsed field of the same name.
                                    foreach (IDTSOutputColumn100 errOutputColumn in outputErr.OutputColumnCollection)
                                    {
                                        if (errOutputColumn.SpecialFlags == 0)
                                        {
                                            int iBuff = nameToBufferUriColumn[errOutputColumn.Name];
                                            // The raw row column gets the row text; every other
                                            // column is filled from the parsed field of the same name.
                                            if (errOutputColumn.Name == Consts.RawRowColumnName)
                                            {
                                                // Known columns added to the error output
                                                buffer_error[iBuff] = rawRow ?? string.Empty;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // Whitespace-only fields count as empty here, while
                                                    // the main-output path above only treats null or an
                                                    // empty string that way.
                                                    int iInput = nameToIndexToInput[errOutputColumn.Name];

                                                    if (iInput >= 0)
                                                    {
                                                        string inputVal = row[iInput];

                                                        if ((inputVal == null) || string.IsNullOrWhiteSpace(inputVal))
                                                        {
                                                            // blank value column
                                                            buffer_error[iBuff] =
                                                                FlatFileFastReader.GetEmptyValue(errOutputColumn.DataType);
                                                        }
                                                        else
                                                        {
                                                            buffer_error[iBuff] =
                                                                FlatFileFastReader.ConvertRowValue(errOutputColumn.DataType, inputVal);
                                                        }
                                                    }
                                                }
                                                catch // failures while filling the error row are ignored
                                                {
                                                }
                                            }
                                        }
                                    }

                                    // Saving the column index, which generates the error.
                                    outputColumn = outputRecords.OutputColumnCollection[i];

                                    // Tags the redirected row with the error output ID, the error
                                    // code from the disposition and the ID of the column that
                                    // failed.
                                    buffer_error.SetErrorInfo(
                                        outputErr.ID, errorColumnIndex, outputColumn.ID);

                                    // One failure ends the row; the remaining columns of that row
                                    // are not converted.
                                    break;
                                }
                            }
                        }
                    }

                    // Reached after the last row in the fallback path; ending the rowset tells
                    // downstream components that no more rows will come on either output.
                    current_buffer.SetEndOfRowset();

                    if (buffer_error != null)
                    {
                        buffer_error.SetEndOfRowset();
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception text is reported first, then a second error names this component,
                // and the HRESULT exception fails execution.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(exc, null));
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        /// <summary>
        /// The layout of no input, one main output and one error output is fixed; each attempt to
        /// add or delete an input or output fires an error and throws its own HRESULT.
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

        /// <summary>
        /// Only one error code gets a description from the metadata; any other code returns null.
        /// </summary>
        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string str = null;
            if (iErrorCode == -1071628257)
            {
                str = ComponentMetaData.GetErrorDescription(iErrorCode);
            }
            return str;
        }

        /// <summary>
        /// While a connection is held, DT_STR and DT_TEXT columns must use the connection's code
        /// page; with 1252 on the connection, a request for 65001 throws and the column stays as it
        /// was.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);

            if (this.flatFileConnection != null)
            {
                if ((dataType == DataType.DT_STR) || (dataType == DataType.DT_TEXT))
                {
                    int columnCodePage =
                        FlatFileConnectionManagerUtils.GetCodePage(flatFileConnection);

                    if (codePage != columnCodePage)
                    {
                        throw new ArgumentException(
                            string.Format(Res.FlatFileSource.DifferentColumnCodePage_2P, outputColumn.Name, columnCodePage));
                    }
                }
            }

            // Reached for every non-string type and whenever no connection is held, so the code
            // page check is skipped before AcquireConnections.
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Column names in the connection's order; a name's index here is the field position
        /// BuildMappingTable hands to the row loop.
        /// </summary>
        internal static List<string> GetColumns(ConnectionManager connectionManager)
        {
            List<string> columns = new List<string>();

            IDTSConnectionManagerFlatFileColumns100 source = FlatFileConnectionManagerUtils.GetColumns(connectionManager);

            foreach (IDTSConnectionManagerFlatFileColumn100 column in source)
            {
                columns.Add(column.Name);
            }

            return columns;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each property falls back to its default (File, an empty string, 1) through the helper
        /// when no value is available.
        /// </summary>
        internal SourceTypes SourceType =>
            componentHelper.GetPropertyValue(ControlsSR.SourceTypeProperty, SourceTypes.File);

        internal string SourceVariable =>
            componentHelper.GetPropertyAsString(ControlsSR.SourceVariableProperty, string.Empty);

        internal int MaxConcurrentReaders =>
            componentHelper.GetPropertyValue("MaxConcurrentReaders", 1);

        #endregion

        #region Private methods

        /// <summary>
        /// Read once per execution in PrimeOutput and again when the bulk reader is created.
        /// </summary>
        private bool retainNulls() =>
            componentHelper.GetPropertyValue(Consts.RetainNullValuesProperty, false);

        /// <summary>
        /// Sets up Meta-data. Ensures the raw row column exists on the error output and has the expected data type.
        /// </summary>
        private void SetupMetadata()
        {
            // Only error outputs get the raw row column; it is created once by name and its type
            // is reset only when it differs, so repeated calls leave a correct column alone.
            foreach (IDTSOutput100 output in this.ComponentMetaData.OutputCollection)
            {
                if (output.IsErrorOut)
                {
                    IDTSOutputColumn100 column = output.OutputColumnCollection.FindByName(Consts.RawRowColumnName);

                    if (column == null )
                    {
                        column = output.OutputColumnCollection.New();
                        column.Name = Consts.RawRowColumnName;
                    }

                    DataType type = DataType.DT_TEXT;
                    // Without a connection the column uses DT_TEXT with the default code page for
                    // the component's locale, until a connection makes the real encoding known.
                    int locale = ControlUtils.GetDefaultCodePage(DataType.DT_TEXT, ComponentMetaData.LocaleID);

                    if (flatFileConnection != null)
                    {
                        // A Unicode connection gives DT_NTEXT with code page 0; otherwise DT_TEXT
                        // takes the connection's own code page.
                        if (FlatFileConnectionManagerUtils.GetUnicode(flatFileConnection))
                        {
                            type = DataType.DT_NTEXT;
                            locale = 0;
                        }
                        else
                        {
                            locale = FlatFileConnectionManagerUtils.GetCodePage(flatFileConnection);
                        }
                    }

                    if (column.DataType != type || column.CodePage != locale)
                    {
                        column.SetDataTypeProperties(type, 0, 0, 0, locale);
                    }
                }
            }
        }

        /// <summary>
        /// With connection columns [Id, Name], external column Name maps to 1 and an external Extra
        /// maps to -1; the boxed values are cast back to int in PrimeOutput.
        /// </summary>
        private Hashtable BuildMappingTable()
        {
            Hashtable mappingTable = new Hashtable();

            IDTSOutput100 outputRecords = ComponentMetaData.OutputCollection[0];

            // Retrieve the outputRecords columns of the input and mark the index for later use
            List<string> columns = GetColumns(flatFileConnection);

            for (int i = 0, n = outputRecords.ExternalMetadataColumnCollection.Count; i < n; i++)
            {
                IDTSExternalMetadataColumn100 element = outputRecords.ExternalMetadataColumnCollection[i];
                mappingTable[element.Name] = columns.IndexOf(element.Name);
            }

            return mappingTable;
        }

        /// <summary>
        /// In Variable mode the variable name goes to the helper, which is told to read from a
        /// variable; otherwise the connection string is used as the file name, and both use the
        /// connection's encoding code page.
        /// </summary>
        private Stream LoadStream(string sourceObject)
        {
            bool isVariable = SourceType == SourceTypes.Variable;

            string fileName = isVariable ? sourceObject : flatFileConnection.ConnectionString;

            return this.componentHelper.LoadStream(fileName, isVariable,
                FlatFileConnectionManagerUtils.GetEncoding(flatFileConnection).CodePage);
        }

        /// <summary>
        /// Opens the source stream and lets the bulk reader decide whether it can handle this
        /// connection and these outputs; conversion failures reach SendErrorRow through the
        /// callback.
        /// </summary>
        private bool TryUsingFastMethod(Hashtable mappingTable, IDTSOutput100 output, PipelineBuffer outputBuffer,
            IDTSOutput100 errorOutput, PipelineBuffer errorOutputBuffer, out Stream fallbackStream)
        {
            fallbackStream = null;

            Stream mainStream = LoadStream(SourceVariable);

            FlatFileFastReader reader;

            try
            {
                // retainNulls is passed so the bulk reader can apply the same rule for empty
                // fields as the per-row loop.
                bool useFastMethod = FlatFileFastReader.TryCreate(flatFileConnection, mainStream, output, outputBuffer, componentHelper,
                    mappingTable, retainNulls(), (idx, buffIdx, rawRow, sourceValue) =>
                    {
                        SendErrorRow(output, outputBuffer, errorOutput, errorOutputBuffer, idx, buffIdx, rawRow, sourceValue);
                    }, out reader);

                if (!useFastMethod)
                {
                    // The stream stays open and goes back to PrimeOutput, which passes it on to
                    // ReadRows; that method then owns and disposes it.
                    fallbackStream = mainStream;
                    return false;
                }
            }
            catch
            {
                // An exception from TryCreate would otherwise leave the opened stream undisposed,
                // so it is closed here before the exception is rethrown.
                mainStream?.Dispose(); throw;
            }

            using (mainStream)
            {
                componentHelper.FireInformation(Res.DataFileSource.UsingFastMethod);

                // The bulk reader writes straight into the buffers and reports progress in row
                // counts, which are added to the component's rows-read total.
                reader.Read(rows => { IncrementRowsRead(rows); });

                return true;
            }
        }

        /// <summary>
        /// Used by the bulk reader for a row whose conversion failed: it copies the values already
        /// written to the current main-buffer row into a new error row, then removes the row from
        /// the main output.
        /// </summary>
        private void SendErrorRow(IDTSOutput100 output, PipelineBuffer outputBuffer, IDTSOutput100 errorOutput,
            PipelineBuffer errorOutputBuffer, int errorColumnIndex, int outputColumnBufferId, string rawRow, string sourceValue)
        {
            if (errorOutputBuffer != null)
            {
                errorOutputBuffer.AddRow();

                // read input error port columns which are standard and add output port buffer
                foreach (IDTSOutputColumn100 outputColumn in errorOutput.OutputColumnCollection)
                {
                    if (outputColumn.SpecialFlags == 0)
                    {
                        // Buffer indexes are looked up for each error column of each error row,
                        // and a column without a buffer index is skipped.
                        int errorBuferIndex = componentHelper.GetColumnBufferIndex(
                            errorOutput.Buffer, errorOutput, outputColumn.Name);

                        if (errorBuferIndex >= 0)
                        {
                            if (outputColumn.Name == Consts.RawRowColumnName)
                            {
                                errorOutputBuffer[errorBuferIndex] = rawRow ?? string.Empty;
                            }
                            else if (outputColumn.Name == ControlsSR.ErrorOutputColumn)
                            {
                                // The error value column receives the source text that failed, or
                                // an empty string when none was given.
                                errorOutputBuffer[errorBuferIndex] = sourceValue ?? string.Empty;
                            }
                            else
                            {
                                // get error input column by name
                                IDTSOutputColumn100 errorInputColumn = null;
                                // Finds the main-output column with the same name as the error
                                // column by linear search.
                                for (int iErrIn = 0; iErrIn < output.OutputColumnCollection.Count; iErrIn++)
                                {
                                    IDTSOutputColumn100 errInCol = output.OutputColumnCollection[iErrIn];

                                    if (errInCol.Name == outputColumn.Name)
                                    {
                                        errorInputColumn = errInCol;
                                        break;
                                    }
                                }

                                // The failing column itself is set NULL in the error row, because
                                // its value never reached the main buffer; outputColumnBufferId is
                                // compared with column IDs here and passed to SetErrorInfo as the
                                // error column.
                                if (errorInputColumn == null || errorInputColumn.ID == outputColumnBufferId)
                                {
                                    // send NULL
                                    errorOutputBuffer.SetNull(errorBuferIndex);
                                }
                                else
                                {
                                    int outputColumnIndex = componentHelper.GetColumnBufferIndex(
                                        output.Buffer, output, errorInputColumn.Name);

                                    if (outputColumnIndex < 0)
                                    {
                                        // NULL
                                        errorOutputBuffer.SetNull(errorBuferIndex);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Values are copied by type: text and ntext through
                                            // GetString, image through the blob bytes, everything
                                            // else as a boxed value; any read failure leaves the
                                            // error column NULL.
                                            if (outputBuffer.IsNull(outputColumnIndex))
                                            {
                                                // mapped but NULL
                                                errorOutputBuffer.SetNull(errorBuferIndex);
                                            }
                                            else if (errorInputColumn.DataType == DataType.DT_TEXT || errorInputColumn.DataType == DataType.DT_NTEXT)
                                            {
                                                errorOutputBuffer[errorBuferIndex] = outputBuffer.GetString(outputColumnIndex);
                                            }
                                            else if (errorInputColumn.DataType == DataType.DT_IMAGE)
                                            {
                                                BlobColumn blobColumn = (BlobColumn)outputBuffer[outputColumnIndex];
                                                // The whole blob is copied, from offset 0 up to its
                                                // length cast to int.
                                                errorOutputBuffer[errorBuferIndex] = blobColumn.GetBlobData(0, (int)blobColumn.Length);
                                            }
                                            else
                                            {
                                                errorOutputBuffer[errorBuferIndex] = outputBuffer[outputColumnIndex];
                                            }
                                        }
                                        catch
                                        {
                                            // NULL
                                            errorOutputBuffer.SetNull(errorBuferIndex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // indicate the error
                errorOutputBuffer.SetErrorInfo(errorOutput.ID, errorColumnIndex, outputColumnBufferId);
            }

            // The main-buffer row is removed even when no error buffer exists, so a failing row is
            // dropped rather than sent on with partial values.
            outputBuffer.RemoveRow();
        }

        /// <summary>
        /// Reads the stream/object and exposes the rows to the caller.
        /// </summary>
        /// <param name="source">The possibly enumerable container of files, streams, other containers.</param>
        /// <param name="inputStream">The stream to read when source is null. If not set, the stream is loaded from the source name.</param>
        /// <param name="sourceName">The source name</param>
        /// <param name="errorRow">The error row to be used in the Raw Row output column</param>
        /// <returns>The rows from the given source/stream</returns>
        private IEnumerable<string[]> ReadRows(IEnumerable source, Stream inputStream, string sourceName, Action<string> errorRow)
        {
            // With no enumerable, one stream is read on the calling thread and disposed when
            // enumeration ends or the caller stops early; long.MaxValue as the preview limit means
            // every row is read.
            if (source == null)
            {
                using (Stream stream = inputStream ?? LoadStream(sourceName))
                {
                    foreach (string[] row in FlatFileFastReader.ReadPreviewRows(flatFileConnection, stream, long.MaxValue, errorRow))
                    {
                        yield return row;
                    }
                }
            }
            else
            {
                // The connection's encoding is used to open each item the enumerable yields, so
                // all sources are decoded the same way.
                int codePage = FlatFileConnectionManagerUtils.GetEncoding(flatFileConnection).CodePage;

                var inputStreams = Utils.EnumerateStreams(source, Encoding.GetEncoding(codePage));

                int maxConcurrentReaders = MaxConcurrentReaders;

                // The queue holds at most MaxConcurrentReaders batches, so readers block once it
                // is full; with 4 readers, at most 4 full batches wait, plus one batch still being
                // filled per reader.
                using (BlockingCollection<List<EnumerableRow>> batches = new BlockingCollection<List<EnumerableRow>>(maxConcurrentReaders))
                using (CancellationTokenSource cancellation = new CancellationTokenSource())
                {
                    // The readers run on a separate task so this iterator can yield rows on the
                    // engine's thread while they keep parsing.
                    System.Threading.Tasks.Task consumerTask = System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            Parallel.ForEach(inputStreams, new ParallelOptions
                            {
                                MaxDegreeOfParallelism = maxConcurrentReaders,
                                CancellationToken = cancellation.Token
                            }, stream =>
                            {
                                componentHelper.ReportProcessStream(stream);

                                using (stream)
                                {
                                    string rawRow = null;

                                    // Each stream keeps its own raw-row local, set by the reader
                                    // callback, so parallel readers never overwrite each other's
                                    // raw text.
                                    using (var reader = FlatFileFastReader.ReadPreviewRows(flatFileConnection, stream, long.MaxValue, value => { rawRow = value; }).GetEnumerator())
                                    {
                                        bool reading;
                                        // Only the first MoveNext, which starts reading the
                                        // stream, runs under a lock on the shared connection
                                        // manager; the rows after it are read without the lock.
                                        lock (flatFileConnection)
                                        {
                                            reading = reader.MoveNext();
                                        }

                                        var current = new List<EnumerableRow>(1000);

                                        while (reading)
                                        {
                                            // A failure in another reader, or the consumer leaving
                                            // early, cancels the token, which stops this reader at
                                            // its next row.
                                            cancellation.Token.ThrowIfCancellationRequested();

                                            // The field values and the raw text are stored
                                            // together so the raw row still matches its values
                                            // once the batch reaches another thread.
                                            current.Add(new EnumerableRow(reader.Current, rawRow));

                                            // Rows are handed over in batches of 1000 to reduce
                                            // queue traffic; the next batch is a new list because
                                            // the added one now belongs to the consumer.
                                            if (current.Count == 1000)
                                            {
                                                // Blocks while the queue is full; passing the token
                                                // lets a blocked reader wake up when the work is
                                                // cancelled.
                                                batches.Add(current, cancellation.Token);

                                                current = new List<EnumerableRow>(1000);
                                            }

                                            reading = reader.MoveNext();
                                        }

                                        // The final partial batch of each stream is queued, so a
                                        // 2500-row stream sends 1000, 1000 and 500 rows.
                                        if (current.Count > 0)
                                        {
                                            batches.Add(current, cancellation.Token);
                                        }
                                    }
                                }
                            });
                        }
                        catch
                        {
                            // Any reader failure cancels the remaining readers before rethrowing,
                            // so the task ends faulted.
                            cancellation.Cancel();

                            throw;
                        }
                        finally
                        {
                            // Always marks the queue complete so the consuming loop below ends
                            // even after a failure.
                            batches.CompleteAdding();
                        }
                    });

                    try
                    {
                        // Blocks until a batch arrives or adding is complete; batches from
                        // different streams arrive in whatever order the readers finish them, so
                        // rows from separate sources may interleave batch by batch.
                        using (var batchesEnumerator = batches.GetConsumingEnumerable().GetEnumerator())
                        {
                            while (batchesEnumerator.MoveNext())
                            {
                                var batch = batchesEnumerator.Current;

                                using (var rowsEnumerator = batch.GetEnumerator())
                                {
                                    while (rowsEnumerator.MoveNext())
                                    {
                                        var current = rowsEnumerator.Current;

                                        // The raw text is published before the row is yielded, so
                                        // PrimeOutput's rawRow belongs to the row it is about to
                                        // process.
                                        errorRow?.Invoke(current.RawRow);

                                        yield return current.Values;
                                    }
                                }
                            }
                        }

                        // After the queue is drained this rethrows any reader failure to the
                        // caller as the original exception type.
                        var awaiter = consumerTask.GetAwaiter();
                        awaiter.GetResult();
                    }
                    finally
                    {
                        // Runs when the caller stops enumerating early or an exception escapes:
                        // readers are cancelled and awaited before the queue and token source are
                        // disposed, the expected cancellation exception is ignored and any other
                        // fault propagates.
                        if (!consumerTask.IsCompleted)
                        {
                            cancellation.Cancel();

                            try
                            {
                                consumerTask.GetAwaiter().GetResult();
                            }
                            catch (OperationCanceledException)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries one parsed row and its raw text from a reader thread to the consumer.
        /// </summary>
        private sealed class EnumerableRow
        {
            public readonly string[] Values;

            public readonly string RawRow;

            public EnumerableRow(string[] values, string rawRow)
            {
                Values = values;
                RawRow = rawRow;
            }
        }

#endregion

        #region Localized properties

        /// <summary>
        /// Static, hidden text for the designer, taken from resources and found through the
        /// LocalizationType set on the class attribute.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription => Res.FlatFileSource.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.FlatFileSource.DisplayName;

        #endregion
    }
}
