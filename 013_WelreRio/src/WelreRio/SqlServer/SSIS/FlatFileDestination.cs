/*
 * Writes the rows of a data flow input to a flat file laid out by a flat file connection manager,
 * or, through a package variable, to a path held in a String variable or to a stream stored in an
 * Object variable. At design time ProvideComponentProperties creates the custom properties and the
 * single input, SetComponentProperty keeps the split trigger consistent with the write mode and
 * variable type, and Validate and ReinitializeMetaData check or rebuild the external columns
 * against the connection manager's columns. At run time AcquireConnections must run before
 * PreExecute, which builds the column mappings and usually opens the first output. ProcessInput
 * then writes every row, closing and opening outputs when a split trigger fires, and PostExecute
 * flushes and disposes the last writer. The current stream, writer, file counter and row counter
 * are the state shared across these calls.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using WelreRio.SqlServer.SSIS.Attributes;
using IDTSConnectionManager100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100;
using IDTSConnectionManagerFlatFileColumn100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumn100;
using IDTSConnectionManagerFlatFileColumns100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100;
using IDTSName100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100;
using IDTSVariable100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100;
using IDTSVariables100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Destination adapter with one fixed input and no outputs; the private fields below hold
    /// run-time state that PreExecute sets up, ProcessInput advances row by row and PostExecute
    /// tears down.
    /// </summary>
    [DataFlowDynamic]
    [ComVisible(false)]
    [DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "FlatFile.Destination.Icon.ico",
        LocalizationType = typeof(FlatFileDestination),
        UITypeName = "WelreRio.SqlServer.SSIS.FlatFileDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FlatFileDestination : PipelineComponentEx
    {
        /// <summary>
        /// File writes to the path in the connection manager's connection string; Variable writes
        /// through DestinationVariable, whose type (String or Object) decides between a file path
        /// and a stream.
        /// </summary>
        public enum DestinationTypes
        {
            File,
            Variable,
        }

        /// <summary>
        /// MaxRows and MaxSize read a positive integer from OutputSplitArgument (a row count or a
        /// size in megabytes), while ColumnValueChange reads a column name from the same property.
        /// </summary>
        public enum OutputSplitTriggerMode
        {
            [Description("No splitting")]
            None,
            [Description("Fixed Row Count")]
            MaxRows,
            [Description("Output File Size")]
            MaxSize,
            [Description("Column Value Change")]
            ColumnValueChange,
        }

        /// <summary>
        /// Overwrite opens each file with FileMode.Create and Append with FileMode.Append;
        /// SetComponentProperty and Validate keep Append from being combined with any split
        /// trigger.
        /// </summary>
        public enum WriteModes
        {
            Overwrite,
            Append
        }

        /// <summary>
        /// Custom property names used both when the properties are created in
        /// ProvideComponentProperties and when they are read back, so a renamed constant would no
        /// longer find properties saved under the old name.
        /// </summary>
        internal static class Consts
        {
            public const string DestinationTypeProperty = "DestinationType";
            public const string DestinationVariableProperty = "DestinationVariable";
            public const string WriteModeProperty = "WriteMode";
            public const string OutputSplitTriggerProperty = "OutputSplitTrigger";
            public const string OutputSplitArgumentProperty = "OutputSplitArgument";

            public const string FileConnection = "FLATFILE";
            public const string FileConnectionName = "Flat File Connection Manager";
            public const string RowDelimiterColumnName = @"Row delimiter column";
            /// <summary>
            /// Default row count for MaxRows, and the initial OutputSplitArgument value even while
            /// the trigger is None.
            /// </summary>
            public const int MaxRowsThreshold = 5000;
            /// <summary>
            /// Default size in megabytes for MaxSize; PreExecute multiplies it by 1024 * 1024, so
            /// 128 becomes 134217728 bytes.
            /// </summary>
            public const int MaxMegabytesThreshold = 128;
        }

        private readonly ComponentHelper Helper;

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.FlatFileDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.FlatFileDestination.DisplayName; }
        }

        /// <summary>
        /// Set by AcquireConnections and cleared by ReleaseConnections; while it is null, Validate
        /// skips the metadata comparison and ReinitializeMetaData does nothing.
        /// </summary>
        private ConnectionManager connectionManager;
        /// <summary>
        /// One entry per flat file column, in file column order, so an index into the file columns
        /// is also an index here; an entry is null when that file column has no external column or
        /// no input column mapped to it.
        /// </summary>
        private List<ColumnMapping> mappings;
        private FlatFileFastUtils utils;
        private Stream currentStream;
        private FlatFileWriter currentWriter;
        /// <summary>
        /// Number of outputs opened so far in this run; OpenNewStreamForFile reads it before it is
        /// incremented, so the first file keeps the base name and later ones get ".1", ".2" and so
        /// on.
        /// </summary>
        private int currentFile;
        /// <summary>
        /// Rows written to the current output; OpenNewOutput resets it to zero, and MaxRows and
        /// MaxSize compare against it.
        /// </summary>
        private int currentRows;
        /// <summary>
        /// Row count for MaxRows or byte count for MaxSize, parsed in PreExecute; unused by the
        /// other triggers.
        /// </summary>
        private long fileThreshold;
        /// <summary>
        /// Index of the split column among the flat file columns (and so into mappings), or -1 when
        /// no column matched or the trigger is not ColumnValueChange.
        /// </summary>
        private int splitColumnBufferIndex;
        /// <summary>
        /// Copy of the split column value that opened the current file; null until the first row
        /// arrives, which forces the first file to open.
        /// </summary>
        private FlatFileColumnData currentSplitColumnValue;
        /// <summary>
        /// Reused holder for the split column value of the row being processed, filled on each row
        /// in ColumnValueChange mode.
        /// </summary>
        private FlatFileColumnData current;

        /// <summary>
        /// Raw column data pointers and descriptors taken from the current PipelineBuffer in
        /// ProcessInput and handed to each writer.
        /// </summary>
        unsafe IntPtr* columnDataPointers;
        unsafe DTP_BUFFCOL* columnDesciptors;

        /// <summary>
        /// These properties read the custom property through Helper on every access rather than
        /// caching it, so a value set by SetComponentProperty is seen at once.
        /// </summary>
        internal DestinationTypes DestinationType
        {
            get
            {
                return Helper.GetPropertyValue<DestinationTypes>(Consts.DestinationTypeProperty);
            }
        }

        internal string DestinationVariable
        {
            get
            {
                return Helper.GetPropertyAsString(Consts.DestinationVariableProperty);
            }
        }

        internal WriteModes WriteMode
        {
            get
            {
                return Helper.GetPropertyValue<WriteModes>(Consts.WriteModeProperty);
            }
        }

        internal OutputSplitTriggerMode OutputSplitTrigger
        {
            get
            {
                return Helper.GetPropertyValue<OutputSplitTriggerMode>(Consts.OutputSplitTriggerProperty);
            }
        }

        internal string OutputSplitArgument
        {
            get
            {
                return Helper.GetPropertyAsString(Consts.OutputSplitArgumentProperty);
            }
        }

        public FlatFileDestination()
        {
            // Helper is bound to this instance and is used by every property accessor, so it must
            // exist before any of them is read.
            Helper = new ComponentHelper(this);
        }

        [SuppressMessage("Microsoft.Usage", "CA1806", Justification = "Error.Fire return value is being ignored intentionally")]
        public override void Initialize()
        {
            // Returns early when the metadata has no custom properties yet; otherwise the
            // TypeConverter strings are set again on each load so the designer shows enum choices
            // and the variable editor.
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                Helper.SetComponentObjectReference();

                Helper.GetProperty(Consts.DestinationTypeProperty).TypeConverter =
                    typeof(DestinationTypes).AssemblyQualifiedName;
                Helper.GetProperty(Consts.DestinationVariableProperty).TypeConverter =
                    Utils.GetVariableEditor();
                Helper.GetProperty(Consts.WriteModeProperty).TypeConverter =
                    typeof(WriteModes).AssemblyQualifiedName;
                Helper.GetProperty(Consts.OutputSplitTriggerProperty).TypeConverter =
                    typeof(OutputSplitTriggerMode).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                // A failure of the helper setup is reported as an error event and then turned into
                // an HRESULT exception for the pipeline.
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        public override void ProvideComponentProperties()
        {
            // Clears any existing inputs, outputs and custom properties first, so calling this
            // again rebuilds the component from scratch with the defaults below.
            base.ProvideComponentProperties();
            RemoveAllInputsOutputsAndCustomProperties();

            // Asks the pipeline to check external metadata, which lets Validate compare the
            // external columns with the connection manager's columns.
            ComponentMetaData.ValidateExternalMetadata = true;

            Helper.SetDescriptionAndContactInfo(Res.FlatFileDestination.Description);
            Helper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
            Helper.SetComponentObjectReference();

            // Creates the five custom properties with defaults File, an empty variable name,
            // Overwrite, no splitting and the MaxRows default as the split argument.
            ComponentMetaData.CustomPropertyCollection
                .New(Consts.DestinationTypeProperty, Res.FlatFileDestination.DestinationTypeDescription,
                    DestinationTypes.File).TypeConverter = typeof(DestinationTypes).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection
                .New(Consts.DestinationVariableProperty, Res.FlatFileDestination.DestinationVariableDescription,
                    String.Empty).TypeConverter = Utils.GetVariableEditor();

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.WriteModeProperty, Res.FlatFileDestination.WriteModeDescription,
                    WriteModes.Overwrite).TypeConverter = typeof(WriteModes).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection
                .New(Consts.OutputSplitTriggerProperty, Res.FlatFileDestination.OutputSplitTriggerDescription,
                    OutputSplitTriggerMode.None).TypeConverter = typeof(OutputSplitTriggerMode).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection
                .New(Consts.OutputSplitArgumentProperty, Res.FlatFileDestination.OutputSplitArgumentDescription,
                    Consts.MaxRowsThreshold.ToString(CultureInfo.InvariantCulture));

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.FlatFileDestination.InputName;
            // HasSideEffects keeps the data flow engine from treating this component as unused and
            // removing it, since it has no downstream outputs.
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true;
            // There is no error output, so rows are not redirected on error.
            input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
        }

        /// <summary>
        /// Keeps the split trigger consistent with the write mode and the destination variable
        /// before storing the requested value with the final base call; returning null instead
        /// leaves the property unchanged.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == Consts.DestinationVariableProperty)
            {
                string varName = (string)propertyValue;
                if (!string.IsNullOrWhiteSpace(varName))
                {
                    TypeCode varType;
                    Helper.GetVariableAndType(varName, out varType);
                    // An Object variable receives a single stream, so choosing one turns splitting
                    // off.
                    if (varType == TypeCode.Object)
                        base.SetComponentProperty(Consts.OutputSplitTriggerProperty, OutputSplitTriggerMode.None);
                }
            }
            else if (propertyName == Consts.WriteModeProperty)
            {
                // Appending cannot be combined with splitting, so switching to Append resets the
                // trigger to None.
                if ((WriteModes)propertyValue == WriteModes.Append)
                    base.SetComponentProperty(Consts.OutputSplitTriggerProperty, OutputSplitTriggerMode.None);
            }
            else if (propertyName == Consts.OutputSplitTriggerProperty)
            {
                OutputSplitTriggerMode trigger = (OutputSplitTriggerMode)propertyValue;

                if (trigger != OutputSplitTriggerMode.None)
                {
                    // A split trigger is refused while Append is set, and below while the
                    // destination is an Object variable; the null return leaves the trigger as it
                    // was.
                    if (this.WriteMode == WriteModes.Append)
                        return null;
                    if (DestinationType == DestinationTypes.Variable && !string.IsNullOrWhiteSpace(DestinationVariable))
                    {
                        TypeCode varType;
                        Helper.GetVariableAndType(DestinationVariable, out varType);
                        if (varType == TypeCode.Object)
                            return null;
                    }
                }

                // Every trigger change resets the argument to that mode's default: "5000" for
                // MaxRows, "128" for MaxSize, and an empty string for None and ColumnValueChange,
                // so a column name has to be entered after choosing ColumnValueChange.
                string trigerThreshold = string.Empty;
                switch (trigger)
                {
                    case OutputSplitTriggerMode.MaxRows:
                        trigerThreshold = Consts.MaxRowsThreshold.ToString(CultureInfo.InvariantCulture);
                        break;
                    case OutputSplitTriggerMode.MaxSize:
                        trigerThreshold = Consts.MaxMegabytesThreshold.ToString(CultureInfo.InvariantCulture);
                        break;
                }
                base.SetComponentProperty(Consts.OutputSplitArgumentProperty, trigerThreshold);
            }

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        [SuppressMessage("Microsoft.Usage", "CA1806")]
        public override DTSValidationStatus Validate()
        {
            // Checks run in order: corrupt metadata and a wrong input count return at once, a
            // metadata mismatch returns VS_NEEDSNEWMETADATA before later checks run, and the
            // remaining checks each fire an error and set VS_ISBROKEN but keep going so every
            // problem is reported.
            Helper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (this.ComponentMetaData.InputCollection.Count != 1)
                return DTSValidationStatus.VS_ISCORRUPT;

            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];
            IDTSExternalMetadataColumnCollection100 externalColumns = input.ExternalMetadataColumnCollection;

            // Without an acquired connection manager (none acquired, or acquiring it failed) there is
            // nothing to compare, so the metadata checks are skipped.
            if (this.connectionManager != null)
            {
                // Connection manager columns keyed by name; if two share a name the later one
                // replaces the earlier one.
                Dictionary<string, IDTSConnectionManagerFlatFileColumn100> runtimeColumns =
                    new Dictionary<string, IDTSConnectionManagerFlatFileColumn100>();
                foreach (IDTSConnectionManagerFlatFileColumn100 column in FlatFileConnectionManagerUtils.GetColumns(this.connectionManager))
                {
                    runtimeColumns[((IDTSName100)column).Name] = column;
                }

                int connManagerCodePage = FlatFileConnectionManagerUtils.GetCodePage(connectionManager);

                // First direction: every external column must exist among the connection manager's
                // columns with matching properties.
                int count = externalColumns.Count;
                for (int index = 0; index < count; ++index)
                {
                    IDTSExternalMetadataColumn100 externalColumn = externalColumns[index];
                    IDTSConnectionManagerFlatFileColumn100 runtimeColumn;
                    if (runtimeColumns.TryGetValue(externalColumn.Name, out runtimeColumn))
                    {
                        if (FlatFileConnectionManagerUtils.AreColumnsDifferent(runtimeColumn, externalColumn, connManagerCodePage))
                            return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                    else
                    {
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }

                // Second direction: every connection manager column must have an external column,
                // which catches columns added to the file layout.
                foreach (KeyValuePair<string, IDTSConnectionManagerFlatFileColumn100> runtimeEntry in runtimeColumns)
                {
                    string key = runtimeEntry.Key;
                    IDTSConnectionManagerFlatFileColumn100 value = runtimeEntry.Value;

                    IDTSExternalMetadataColumn100 externalColumn = externalColumns.FindByName(key);
                    if (externalColumn == null
                        || FlatFileConnectionManagerUtils.AreColumnsDifferent(value, externalColumn, connManagerCodePage))
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            // An attached input with no selected columns has nothing to write.
            if (input.IsAttached && input.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636453, out cancel, input.IdentificationString);
                status = DTSValidationStatus.VS_ISBROKEN;
            }

            if (this.DestinationType == DestinationTypes.Variable)
            {
                if (string.IsNullOrWhiteSpace(DestinationVariable))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                                   Res.FlatFileDestination.DestinationVariableNotSelected);
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
                else
                {
                    TypeCode varType;
                    Helper.GetVariableAndType(DestinationVariable, out varType);

                    // Only a String variable (a file path) or an Object variable (a stream) can
                    // receive output.
                    if (varType != TypeCode.String && varType != TypeCode.Object)
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                                       String.Format(Res.FlatFileDestination.SupportedOnlyObjectOrStringVariable, varType));
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }
                }
            }

            if (OutputSplitTrigger != OutputSplitTriggerMode.None)
            {
                if (this.WriteMode == WriteModes.Append)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                                   Res.FlatFileDestination.FileSplittingNotSupportedWithAppend);
                    status = DTSValidationStatus.VS_ISBROKEN;
                }
                if (OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange)
                {
                    string columnName = this.OutputSplitArgument;
                    if (string.IsNullOrWhiteSpace(columnName))
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                                       Res.FlatFileDestination.OutputSplitColumnNotSelected);
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }
                    else
                    {
                        // The split column is looked up case-insensitively among the input
                        // columns. RefreshMappings matches the file column name the same way.
                        if (this.FindColumnByName(columnName) == null)
                        {
                            bool cancel;
                            ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                                           string.Format(Res.FlatFileDestination.OutputSplitColumnNotExist_1P, columnName));
                            status = DTSValidationStatus.VS_ISBROKEN;
                        }
                    }
                }
                else
                {
                    // MaxRows and MaxSize need an integer of at least 1, so "0", "-5", "1.5" and
                    // an empty argument are all rejected.
                    int tmp;
                    if (!int.TryParse(OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out tmp)
                        || tmp < 1)
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                                       Res.FlatFileDestination.InvalidOutputSplitArgument);
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }
                }

                // Splitting through a variable needs a String variable, because each new file is
                // named from its path; an Object variable holds a single stream.
                if (this.DestinationType == DestinationTypes.Variable && !string.IsNullOrWhiteSpace(DestinationVariable))
                {
                    TypeCode varType;
                    Helper.GetVariableAndType(DestinationVariable, out varType);
                    if (varType != TypeCode.String)
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
                                                       Res.FlatFileDestination.FileSplittingSupportedWithStringVariableOnly);
                        status = DTSValidationStatus.VS_ISBROKEN;
                    }
                }
            }

            return status;
        }

        public override void ReinitializeMetaData()
        {
            // Rebuilds the external columns of the single input from the connection manager's
            // columns; with no acquired connection manager it stops after the base call.
            base.ReinitializeMetaData();

            if (this.connectionManager == null)
                return;

            List<InputDefinition> inputDefinitions = new List<InputDefinition>();
            List<RefreshColumn> refreshColumns = new List<RefreshColumn>();

            InputDefinition inputDefinition = new InputDefinition
            {
                Name = this.ComponentMetaData.InputCollection[0].Name,
                HasSideEffects = true,
                ErrorRowDisposition = DTSRowDisposition.RD_NotUsed,
                Columns = refreshColumns
            };

            inputDefinitions.Add(inputDefinition);

            int connManagerCodePage = FlatFileConnectionManagerUtils.GetCodePage(this.connectionManager);
            foreach (IDTSConnectionManagerFlatFileColumn100 column in FlatFileConnectionManagerUtils.GetColumns(this.connectionManager))
            {
                RefreshColumn refreshColumn = new RefreshColumn
                {
                    Name = ((IDTSName100)column).Name,
                    DataType = column.DataType,
                    Length = column.MaximumWidth,
                    Precision = column.DataPrecision,
                    Scale = column.DataScale,
                    CodePage = ControlUtils.CodePageIgnored(column.DataType) ? 0 : connManagerCodePage
                };

                refreshColumns.Add(refreshColumn);
            }

            Helper.RefreshExternalColumns(inputDefinitions, false);
        }

        public override void AcquireConnections(object transaction)
        {
            IDTSRuntimeConnection100 bmConnection;
            try
            {
                // The indexer throws when no runtime connection named FLATFILE exists, and that is
                // turned into an error event and an HRESULT exception.
                bmConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.FileConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 bManager = bmConnection.ConnectionManager;
            // A runtime connection that is not bound to any connection manager is reported with
            // its connection manager ID.
            if (bManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, bmConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                this.connectionManager = Utils.GetConnectionManager(bManager);
                // Acquire errors go to Helper.HandleAcquireConnectionError instead of propagating
                // from this method.
                this.connectionManager.AcquireConnection(null);
            }
            catch (Exception e)
            {
                Helper.HandleAcquireConnectionError(e);
            }
        }

        public override void ReleaseConnections()
        {
            // Only drops the reference; any open writer is handled by PostExecute.
            this.connectionManager = null;
        }

        [SuppressMessage("Microsoft.Usage", "CA1806")]
        public override void PreExecute()
        {
            base.PreExecute();

            // utils must exist before RefreshMappings, which reads its file columns, and mappings
            // must exist before OpenNewOutput, which hands them to the writer.
            utils = new FlatFileFastUtils(this.connectionManager);

            this.RefreshMappings();

            currentFile = 0;
            currentRows = 0;

            OutputSplitTriggerMode trigger = OutputSplitTrigger;
            if (trigger == OutputSplitTriggerMode.MaxRows || trigger == OutputSplitTriggerMode.MaxSize)
            {
                // Validate has already checked the argument, so Parse is expected to succeed here;
                // for MaxSize, "128" gives 128 * 1048576 = 134217728 bytes.
                fileThreshold = Int32.Parse(OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture);
                if (trigger == OutputSplitTriggerMode.MaxSize)
                    fileThreshold *= 1024L * 1024L;
            }

            // With ColumnValueChange no file is opened yet, because the first row's split value
            // names the first file.
            if (trigger != OutputSplitTriggerMode.ColumnValueChange)
                this.OpenNewOutput(null);

            // Created after the first output is opened and reused for every row.
            current = new FlatFileColumnData(utils);
        }

        [SuppressMessage("Microsoft.Usage", "CA1806")]
        [SuppressMessage("Microsoft.Design", "CA1031")]
        [SuppressMessage("Microsoft.Reliability", "CA2002")]
        public override unsafe void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);


            // Pointer.Unbox turns the boxed pointers returned by Utils.GetField from the buffer's
            // columnDataPointers and columnDescriptors fields into raw pointers for the writers.
            this.columnDataPointers = (IntPtr*) Pointer.Unbox(Utils.GetField(buffer, "columnDataPointers"));
            this.columnDesciptors = (DTP_BUFFCOL*) Pointer.Unbox(Utils.GetField(buffer, "columnDescriptors"));

            // Each buffer brings its own pointer arrays, so the writer left open from PreExecute
            // or an earlier buffer is repointed; writers opened inside the loop get them from
            // OpenNewOutput.
            if (currentWriter != null)
                currentWriter.SetPointers(columnDataPointers, columnDesciptors);

            try
            {
                OutputSplitTriggerMode trigger = OutputSplitTrigger;

                while (buffer.NextRow())
                {
                    if (trigger == OutputSplitTriggerMode.ColumnValueChange)
                        current.GetBufferValue(buffer, mappings[splitColumnBufferIndex], columnDataPointers, columnDesciptors);

                    // The first row, or any row whose split value differs from the one that opened
                    // the current file, closes that file and opens one named after the new value.
                    // Rows must arrive grouped by this column: a value that comes back later names
                    // a file that already exists, and OpenNewStreamForFile throws.
                    if (trigger == OutputSplitTriggerMode.ColumnValueChange)
                    {
                        if (currentSplitColumnValue == null
                            || !this.SplitColumnsEqual(currentSplitColumnValue))
                        {
                            CloseCurrentOutput();
                            this.OpenNewOutput(this.CreateName(current));
                            currentSplitColumnValue = new FlatFileColumnData(utils, current);
                        }
                    }
                    else if (trigger == OutputSplitTriggerMode.MaxRows && currentRows >= fileThreshold)
                    {
                        CloseCurrentOutputAndOpenNew();
                    }
                    else if (trigger == OutputSplitTriggerMode.MaxSize && currentRows > 0)
                    {
                        currentWriter.Flush();
                        if (currentStream.Length >= fileThreshold)
                            CloseCurrentOutputAndOpenNew();
                    }

                    currentWriter.WriteRow(buffer, current, splitColumnBufferIndex);

                    ++currentRows;
                }

                // The row count is added once per buffer, after all of its rows have been written.
                IncrementRowsWritten(buffer.RowCount);
            }
            catch (Exception e)
            {
                // Any failure while writing is reported with its message and the component's
                // identification string, then rethrown as an HRESULT exception that fails the
                // component.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(e, null));
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031")]
        public override void PostExecute()
        {
            // Disposal sits in finally so the writer is released even when the final flush throws.
            try
            {
                if (currentWriter != null)
                    currentWriter.Flush();
            }
            finally
            {
                if (currentWriter != null)
                {
                    currentWriter.Dispose();
                    currentWriter = null;
                    currentStream = null;
                }
            }

            base.PostExecute();
        }

        #region Header

        public override void OnInputPathAttached(int inputID)
        {
            // Every upstream column is marked read-only, so all columns are selected as soon as a
            // path is attached.
            base.OnInputPathAttached(inputID);

            IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

            int count = vInput.VirtualInputColumnCollection.Count;
            for (int index = 0; index < count; ++index)
            {
                IDTSVirtualInputColumn100 vColumn = vInput.VirtualInputColumnCollection[index];
                vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
            }
        }

        public override void OnInputPathDetached(int inputID)
        {
            // The reverse of attaching: every upstream column is set to ignored before the base
            // handler runs.
            IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

            int count = vInput.VirtualInputColumnCollection.Count;
            for (int index = 0; index < count; ++index)
            {
                IDTSVirtualInputColumn100 vColumn = vInput.VirtualInputColumnCollection[index];
                vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_IGNORED);
            }

            base.OnInputPathDetached(inputID);
        }

        /// <summary>
        /// The input and output layout is fixed, so each of these four methods fires an error and
        /// throws instead of changing it.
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
        #endregion

        private void RefreshMappings()
        {
            // Rebuilds mappings by following each flat file column to the external column with the
            // same name, then to the input column mapped to that external column, then to that
            // input column's position in the buffer via its lineage ID.
            splitColumnBufferIndex = -1;

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            mappings = new List<ColumnMapping>();

            // Only input columns with a positive ExternalMetadataColumnID are mapped, so only they
            // are indexed by that ID.
            Dictionary<int, IDTSInputColumn100> ic2externalIdDict = new Dictionary<int, IDTSInputColumn100>();
            IDTSInputColumnCollection100 inputColumnCollection = input.InputColumnCollection;
            int icacount = inputColumnCollection.Count;
            for (int index = 0; index < icacount; ++index)
            {
                IDTSInputColumn100 inputColumn = inputColumnCollection[index];
                if (inputColumn.ExternalMetadataColumnID > 0)
                    ic2externalIdDict[inputColumn.ExternalMetadataColumnID] = inputColumn;
            }

            string splitColumnName = OutputSplitArgument;
            bool trackSplitColumn = OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange;

            IDTSConnectionManagerFlatFileColumns100 ffColumns = utils.FileColumns;
            IDTSExternalMetadataColumnCollection100 xcolumns = input.ExternalMetadataColumnCollection;

            for (int index1 = 0; index1 < ffColumns.Count; ++index1)
            {
                string name = ((IDTSName100)ffColumns[index1]).Name;

                // If several file columns match the split column name, the last one wins.
                if (trackSplitColumn && string.Equals(name, splitColumnName, StringComparison.OrdinalIgnoreCase))
                    splitColumnBufferIndex = index1;

                IDTSExternalMetadataColumn100 xcolumn = xcolumns.FindByName(name);
                if (xcolumn == null)
                {
                    // A null entry keeps the list aligned with the file column index.
                    mappings.Add(null);
                    continue;
                }

                IDTSInputColumn100 ic;
                if (ic2externalIdDict.TryGetValue(xcolumn.ID, out ic))
                {
                    ColumnMapping mapping = new ColumnMapping
                    {
                        ExternalColumnIndex = xcolumns.FindObjectIndexByID(xcolumn.ID),
                        BufferColumnIndex = BufferManager.FindColumnByLineageID(input.Buffer, ic.LineageID),
                        DataType = ic.DataType,
                        Length = ic.Length,
                        Precision = ic.Precision,
                        Scale = ic.Scale
                    };

                    mappings.Add(mapping);
                }
                else
                {
                    mappings.Add(null);
                }
            }
        }

        private IDTSInputColumn100 FindColumnByName(string name)
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            foreach (IDTSInputColumn100 column in input.InputColumnCollection)
            {
                if (string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase))
                    return column;
            }
            return null;
        }

        /// <summary>
        /// A null suffix uses the counter-based naming in OpenNewStreamForFile, and a non-null
        /// suffix uses the split value.
        /// </summary>
        private unsafe void OpenNewOutput(string suffix)
        {
            currentStream = OpenNewStream(suffix);
            // The writer type follows the connection manager's format: delimited, fixed width or
            // ragged right.
            if (utils.Format == ControlsSR.FormatDelimited)
                currentWriter = new FlatFileDelimitedWriter(utils, currentStream, mappings);
            else if (utils.Format == ControlsSR.FormatFixedWidth)
                currentWriter = new FlatFileFixedWriter(utils, currentStream, mappings);
            else if (utils.Format == ControlsSR.FormatRaggedRight)
                currentWriter = new FlatFileRaggedWriter(utils, currentStream, mappings);

            ++currentFile;
            currentRows = 0;
            currentWriter.SetPointers(this.columnDataPointers, this.columnDesciptors);

            // The header is written once per new output, so every split file starts with its own
            // header.
            if (this.ShouldWriteHeader())
                currentWriter.WriteHeader();
        }
        private void CloseCurrentOutput()
        {
            // Nothing is open before the first row in ColumnValueChange mode, so this has to be a
            // no-op.
            if (currentWriter == null)
                return;

            try
            {
                currentWriter.Flush();
            }
            finally
            {
                currentWriter.Dispose();
                currentWriter = null;
                currentStream = null;
            }
        }

        private void CloseCurrentOutputAndOpenNew()
        {
            CloseCurrentOutput();
            this.OpenNewOutput(null);
        }

        /// <summary>
        /// A String variable supplies the file path, an Object variable receives a stream, and any
        /// other case, including the File destination, uses the connection manager's connection
        /// string as the path.
        /// </summary>
        private Stream OpenNewStream(string suffix)
        {
            if (DestinationType == DestinationTypes.Variable)
            {
                TypeCode typeCode;
                object varObject = Helper.GetVariableAndType(DestinationVariable, out typeCode);

                switch (typeCode)
                {
                    case TypeCode.Object:
                        return this.OpenNewStreamForObject();
                    case TypeCode.String:
                        return this.OpenNewStreamForFile(Convert.ToString(varObject), suffix);
                }
            }
            return this.OpenNewStreamForFile(connectionManager.ConnectionString, suffix);
        }

        private Stream OpenNewStreamForObject()
        {
            IDTSVariables100 vars = null;
            // The variable is locked for write only while the new stream is stored in it, and
            // unlocked in finally even if storing fails.
            Helper.GetVariableDispenser().LockOneForWrite(DestinationVariable, ref vars);
            try
            {
                IDTSVariable100 variable = vars[DestinationVariable];
                PipeStreamEx stream = new PipeStreamEx
                {
                    CanFlush = false,
                    Name = (variable as IDTSName100)?.Description
                };
                variable.Value = stream;
                return stream;
            }
            finally
            {
                vars.Unlock();
            }
        }

        private Stream OpenNewStreamForFile(string baseName, string suffix)
        {
            // An empty path fails here with a clear message instead of inside FileStream.
            if (string.IsNullOrWhiteSpace(baseName))
                throw new Exception(Res.FlatFileDestination.FlatFileNotSpecified);

            string directory = Path.GetDirectoryName(baseName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            string fileName = baseName;
            if (suffix != null)
            {
                // The suffix goes between the name and the extension with no separator: base
                // "out\data.csv" with suffix "East" gives "out\dataEast.csv"; an existing file
                // with that name stops the run instead of being overwritten.
                fileName = Path.Combine(directory ?? String.Empty,
                                        Path.GetFileNameWithoutExtension(baseName) + suffix + Path.GetExtension(baseName));

                if (File.Exists(fileName))
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, Res.FlatFileDestination.OutputSplitFileAlreadyExists, fileName));
            }
            else if (currentFile > 0)
            {
                // Numbered files put the counter before the extension, so with currentFile at 2,
                // "out\data.csv" becomes "out\data.2.csv".
                fileName = Path.Combine(directory ?? String.Empty, String.Format("{0}.{1}{2}",
                    Path.GetFileNameWithoutExtension(baseName),
                    currentFile,
                    Path.GetExtension(baseName)));
            }

            // FileShare.None keeps other processes from opening the file while it is written.
            FileMode fileMode = WriteMode == WriteModes.Append ? FileMode.Append : FileMode.Create;
            return new FileStream(fileName, fileMode, FileAccess.Write, FileShare.None);
        }

        private bool SplitColumnsEqual(FlatFileColumnData previous)
        {
            // A previous value in Empty mode (a null) matches only an Empty current value, so consecutive
            // empty values stay in the same file.
            if (previous.Mode == FlatFileColumnMode.Empty)
                return current.Mode == FlatFileColumnMode.Empty;

            // String values compare by ordinal equality.
            if (previous.Mode == FlatFileColumnMode.String)
                return previous.StringValue == current.StringValue;

            if (previous.Mode == FlatFileColumnMode.Byte)
            {
                byte[] bytesPrev = previous.ByteValue;
                byte[] bytesCurr = current.ByteValue;

                if (bytesPrev.Length != bytesCurr.Length)
                    return false;

                for (int b = 0; b < bytesPrev.Length; ++b)
                {
                    if (bytesPrev[b] != bytesCurr[b])
                        return false;
                }
            }
            else if (previous.Mode == FlatFileColumnMode.ByteCopy)
            {
                // Only the first ByteCopyLength bytes of each ByteCopy array count, so lengths are
                // compared first.
                if (previous.ByteCopyLength != current.ByteCopyLength)
                    return false;

                byte[] bytesPrev = previous.ByteCopyValue;
                byte[] bytesCurr = current.ByteCopyValue;

                for (int b = 0; b < previous.ByteCopyLength; ++b)
                {
                    if (bytesPrev[b] != bytesCurr[b])
                        return false;
                }
            }

            return true;
        }

        private string CreateName(FlatFileColumnData data)
        {
            string name;
            // The Empty mode (a null) is named with the null-value text, as is an empty string value.
            if (data.Mode == FlatFileColumnMode.Empty)
                name = DTSResources.NullValue;
            else
                name = utils.GetStringValue(data);

            if (String.IsNullOrEmpty(name))
                name = DTSResources.NullValue;

            // Control characters and characters invalid in file names become '_' and trailing
            // spaces and dots are trimmed; for example "A/B. " becomes "A_B", and a result that
            // ends up empty falls back to the null-value text.
            char[] array = Path.GetInvalidFileNameChars();
            char[] chArray = new char[name.Length];
            for (int i = 0; i < name.Length; i++)
            {
                char ch = name[i];
                chArray[i] = ((ch < ' ') || (Array.IndexOf<char>(array, ch) >= 0)) ? '_' : ch;
            }
            name = new string(chArray).TrimEnd(' ', '.');

            return string.IsNullOrEmpty(name)
                ? DTSResources.NullValue
                : name;
        }

        private bool ShouldWriteHeader()
        {
            // A header is written only when the connection manager says column names go in the
            // first data row.
            if (!FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(this.connectionManager))
                return false;

            // When appending to a seekable stream, the header is written only if the stream is
            // still empty, so an existing file does not get a second header in the middle; a
            // non-seekable stream always gets one.
            if (this.WriteMode == WriteModes.Append && currentStream.CanSeek)
                return currentStream.Length == 0;

            return true;
        }
    }
}
