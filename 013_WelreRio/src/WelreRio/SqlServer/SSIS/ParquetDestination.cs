/*
 * Implements an SSIS destination adapter that writes pipeline rows to Parquet, either through a
 * file connection or into a package variable. The work is shared with the DataFileDestination base
 * class and with ParquetFileHelper and ParquetFileWriter. Custom properties control compression,
 * encodings and output splitting. Initialize and ProvideComponentProperties create those
 * properties, and SetComponentProperty and Validate keep them consistent with each other. At run
 * time _ProcessBuffers picks one of three loops by trigger mode. Each loop collects DataFileRow
 * batches, hands them to _WriteRows, and in Files mode flushes and reopens the writer at every
 * split. A direct buffer writer is used instead when only the main input is attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with SSIS as a destination adapter, with its icon, localization type and
    /// the design-time UI type named in the attribute.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter
        , IconResource = @"Parquet.Destination.Icon.ico"
        , LocalizationType = typeof(ParquetDestination)
        , UITypeName = @"WelreRio.SqlServer.SSIS.ParquetDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    public class ParquetDestination : DataFileDestination
    {
        /// <summary>
        /// Compression choices exposed through the CompressionMethod property. The numeric values
        /// are assigned explicitly and are not contiguous, so keep them unchanged when editing the
        /// list.
        /// </summary>
        public enum CompressionMethod
        {
            None = 0,
            Snappy = 1,
            Gzip = 2,
            LZ4 = 5,
            Zstd = 6,
            Lz4Raw = 7
        }

        /// <summary>
        /// How a split is applied. In the write loops, RowGroups keeps one writer session for all
        /// batches, while Files flushes the writer and initializes a new one at each split.
        /// </summary>
        public enum OutputSplitMethods
        {
            [System.ComponentModel.Description("Row Groups")]
            RowGroups,
            [System.ComponentModel.Description("Files")]
            Files
        }

        /// <summary>
        /// What starts a new batch. The OutputSplitArgument string is read as a row count for
        /// MaxRows, as megabytes for MaxSize, and as an input column name for ColumnValueChange.
        /// </summary>
        public enum OutputSplitTriggerMode
        {
            [System.ComponentModel.Description("Fixed Row Count")]
            MaxRows,
            [System.ComponentModel.Description("Input Data Size")]
            MaxSize,
            [System.ComponentModel.Description("Column Value Change")]
            ColumnValueChange
        }

        /// <summary>
        /// Custom property names and split defaults. The two legacy names are only read by
        /// Initialize, which migrates their values and then removes them. MaxRowsThreshold and
        /// MaxMegabytesThreshold are the defaults that SetComponentProperty puts into the split
        /// argument when the trigger changes.
        /// </summary>
        internal static class Consts
        {
            public const string CompressionMethodProperty = @"CompressionMethod";
            public const string CompressionLevelProperty = @"CompressionLevel";
            public const string UseDictionaryEncodingProperty = @"UseDictionaryEncoding";
            public const string UseDeltaBinaryPackedEncodingProperty = @"UseDeltaBinaryPackedEncoding";
            public const string OutputSplitMethodProperty = @"OutputSplitMethod";
            public const string OutputSplitTriggerProperty = @"OutputSplitTrigger";
            public const string OutputSplitArgumentProperty = @"OutputSplitArgument";
            public const string LegacyOutputSplitThresholdProperty = @"OutputSplitThreshold";
            public const string LegacyOutputSplitColumnProperty = @"OutputSplitColumn";
            public const int MaxRowsThreshold = 5000;
            public const int MaxMegabytesThreshold = 128;
        }

        private static class ComponentErrors
        {
            /// <summary>
            /// Error code passed to every FireErrorWithArgs call in this class; the message text
            /// carries the specific reason.
            /// </summary>
            public const int GeneralError = -1073548540;
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.ParquetDestination.Description; }
        }
        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.ParquetDestination.DisplayName; }
        }

        /// <summary>
        /// Helper bound to this component, created in the constructor. The property getters and the
        /// variable lookups all go through it, so it must exist before any of them run.
        /// </summary>
        ComponentHelper ch = null;

        /// <summary>
        /// Runs once before the type is first used, so assembly loading from the install folder is
        /// set up before any instance is built.
        /// </summary>
        static ParquetDestination()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// The ParquetFileHelper shares the same ComponentHelper instance as this component.
        /// </summary>
        public ParquetDestination()
        {
            ch = new ComponentHelper(this);
            DataFileHelper = new ParquetFileHelper(ch);
        }

        /// <summary>
        /// Runs when existing component metadata is loaded. A component with no custom properties
        /// yet is left for ProvideComponentProperties to populate. Otherwise each missing property
        /// is added with its default, and each TypeConverter is reassigned on every load. The two
        /// legacy split properties are also migrated into OutputSplitArgument.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            IDTSCustomPropertyCollection100 customPropertyCollection = ComponentMetaData.CustomPropertyCollection;
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                ch.SetComponentObjectReference();

                var destinationTypeProperty = ch.GetProperty(DataFileConsts.DestinationTypeProperty);
                if (null == destinationTypeProperty)
                    destinationTypeProperty = customPropertyCollection.New(DataFileConsts.DestinationTypeProperty, Res.ParquetDestination.DestinationTypeDescription, DataFileDestinationType.File);
                destinationTypeProperty.TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;

                var destinationVariableProperty = ch.GetProperty(DataFileConsts.DestinationVariableProperty);
                if (null == destinationVariableProperty)
                    destinationVariableProperty = customPropertyCollection.New(DataFileConsts.DestinationVariableProperty, Res.ParquetDestination.DestinationVariableDescription, string.Empty);
                destinationVariableProperty.TypeConverter = Utils.GetVariableEditor();

                var compressionMethoddProperty = ch.GetProperty(Consts.CompressionMethodProperty);
                if (null == compressionMethoddProperty)
                    compressionMethoddProperty = customPropertyCollection.New(Consts.CompressionMethodProperty, Res.ParquetDestination.CompressionMethodDescription, CompressionMethod.Snappy);
                compressionMethoddProperty.TypeConverter = typeof(CompressionMethod).AssemblyQualifiedName;

                var compressionLeveldProperty = ch.GetProperty(Consts.CompressionLevelProperty);
                if (null == compressionLeveldProperty)
                    compressionLeveldProperty = customPropertyCollection.New(Consts.CompressionLevelProperty, Res.ParquetDestination.CompressionLevelDescription, CompressionLevel.Optimal);
                compressionLeveldProperty.TypeConverter = typeof(CompressionLevel).AssemblyQualifiedName;

                if (null == ch.GetProperty(Consts.UseDictionaryEncodingProperty))
                    customPropertyCollection.New(Consts.UseDictionaryEncodingProperty, Res.ParquetDestination.UseDictionaryEncodingDescription, true);

                if (null == ch.GetProperty(Consts.UseDeltaBinaryPackedEncodingProperty))
                    customPropertyCollection.New(Consts.UseDeltaBinaryPackedEncodingProperty, Res.ParquetDestination.UseDeltaBinaryPackedEncodingDescription, true);

                // Default row count used when no legacy threshold exists; it becomes
                // the split argument for upgraded packages.
                var maxRows = Consts.MaxRowsThreshold;

                // A legacy threshold must hold a boxed int for this cast to succeed. For example,
                // a stored threshold of 10000 sets maxRows to 10000, and the old property is
                // removed.
                var existingOutputSplitThreshold = customPropertyCollection.FindByName(Consts.LegacyOutputSplitThresholdProperty);
                if (null != existingOutputSplitThreshold)
                {
                    maxRows = (int)existingOutputSplitThreshold.Value;
                    customPropertyCollection.RemoveObjectByID(existingOutputSplitThreshold.ID);
                }

                var outputSplitMethodProperty = ch.GetProperty(Consts.OutputSplitMethodProperty);
                if (null == outputSplitMethodProperty)
                    outputSplitMethodProperty = customPropertyCollection.New(Consts.OutputSplitMethodProperty, Res.ParquetDestination.OutputSplitMethodDescription, OutputSplitMethods.RowGroups);
                outputSplitMethodProperty.TypeConverter = typeof(OutputSplitMethods).AssemblyQualifiedName;

                var outputSplitTriggerProperty = ch.GetProperty(Consts.OutputSplitTriggerProperty);
                if (null == outputSplitTriggerProperty)
                    outputSplitTriggerProperty = customPropertyCollection.New(Consts.OutputSplitTriggerProperty, Res.ParquetDestination.OutputSplitTriggerDescription, OutputSplitTriggerMode.MaxRows);
                outputSplitTriggerProperty.TypeConverter = typeof(OutputSplitTriggerMode).AssemblyQualifiedName;

                // The legacy column is looked up before the new argument is created so that its
                // value can seed it. The argument is only created when missing, so an existing
                // argument is never overwritten.
                var outputSplitArgumentProperty = ch.GetProperty(Consts.OutputSplitArgumentProperty);
                var existingOutputSplitColumn = customPropertyCollection.FindByName(Consts.LegacyOutputSplitColumnProperty);
                if (null == outputSplitArgumentProperty)
                {
                    var defaultOutputSplitArgument = string.Empty;
                    // The trigger is usually the just-created MaxRows default here. A legacy
                    // column value takes precedence; otherwise the migrated row count is used,
                    // e.g. maxRows 10000 gives "10000", or "5000" when no legacy threshold
                    // existed.
                    if (OutputSplitTrigger != OutputSplitTriggerMode.ColumnValueChange)
                        defaultOutputSplitArgument = null == existingOutputSplitColumn ? maxRows.ToString(CultureInfo.InvariantCulture) : Convert.ToString(existingOutputSplitColumn.Value, CultureInfo.InvariantCulture);
                    customPropertyCollection.New(Consts.OutputSplitArgumentProperty, Res.ParquetDestination.OutputSplitArgumentDescription, defaultOutputSplitArgument);
                }

                // The legacy column property is removed only after its value has been copied
                // above.
                if (null != existingOutputSplitColumn)
                {
                    customPropertyCollection.RemoveObjectByID(existingOutputSplitColumn.ID);
                }
            }
            catch (ApplicationException appEx)
            {
                // Application errors are reported through the error event and then rethrown as an
                // HResult exception. Any other exception is caught and ignored, so loading
                // continues with whatever properties were created.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ComponentErrors.GeneralError, out cancel, appEx.Message);
                throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates every custom property with its default on a newly added component. The split
        /// argument starts empty, so under the default MaxRows trigger Validate reports it as
        /// invalid until a value is set. Setting the trigger through SetComponentProperty fills in
        /// a numeric default.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            IDTSCustomPropertyCollection100 customPropertyCollection = ComponentMetaData.CustomPropertyCollection;

            var destinationTypeProperty = customPropertyCollection.New(DataFileConsts.DestinationTypeProperty, Res.ParquetDestination.DestinationTypeDescription, DataFileDestinationType.File);
            destinationTypeProperty.TypeConverter = typeof(DataFileDestinationType).AssemblyQualifiedName;

            var destinationVariableProperty = customPropertyCollection.New(DataFileConsts.DestinationVariableProperty, Res.ParquetDestination.DestinationVariableDescription, string.Empty);
            destinationVariableProperty.TypeConverter = Utils.GetVariableEditor();

            var compressionMethoddProperty = customPropertyCollection.New(Consts.CompressionMethodProperty, Res.ParquetDestination.CompressionMethodDescription, CompressionMethod.Snappy);
            compressionMethoddProperty.TypeConverter = typeof(CompressionMethod).AssemblyQualifiedName;

            var compressionLeveldProperty = customPropertyCollection.New(Consts.CompressionLevelProperty, Res.ParquetDestination.CompressionLevelDescription, CompressionLevel.Optimal);
            compressionLeveldProperty.TypeConverter = typeof(CompressionLevel).AssemblyQualifiedName;

            var useDictionaryEncodingProperty = customPropertyCollection.New(Consts.UseDictionaryEncodingProperty, Res.ParquetDestination.UseDictionaryEncodingDescription, true);

            var useDeltaBinaryPackedEncodingProperty = customPropertyCollection.New(Consts.UseDeltaBinaryPackedEncodingProperty, Res.ParquetDestination.UseDeltaBinaryPackedEncodingDescription, true);

            var outputSplitMethodProperty = customPropertyCollection.New(Consts.OutputSplitMethodProperty, Res.ParquetDestination.OutputSplitMethodDescription, OutputSplitMethods.RowGroups);
            outputSplitMethodProperty.TypeConverter = typeof(OutputSplitMethods).AssemblyQualifiedName;

            var outputSplitTriggerProperty = customPropertyCollection.New(Consts.OutputSplitTriggerProperty, Res.ParquetDestination.OutputSplitTriggerDescription, OutputSplitTriggerMode.MaxRows);
            outputSplitTriggerProperty.TypeConverter = typeof(OutputSplitTriggerMode).AssemblyQualifiedName;

            var outputSplitArgumentProperty = customPropertyCollection.New(Consts.OutputSplitArgumentProperty, Res.ParquetDestination.OutputSplitArgumentDescription, string.Empty);
        }

        /// <summary>
        /// Applies side effects on related properties before the requested value is stored by the
        /// final base call. The one exception is the refused Files split method, where the method
        /// returns null without storing anything.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (DataFileConsts.DestinationTypeProperty == propertyName)
            {
                switch ((DataFileDestinationType)propertyValue)
                {
                    case DataFileDestinationType.File:
                        // Switching to File ensures a runtime file connection exists and clears
                        // the variable name. The base call is used so this override's own rules
                        // are not re-entered.
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            ch.SetRuntimeConnection(Const.ConnectionName, Res.Connections.FileConnectionDescription);
                        base.SetComponentProperty(DataFileConsts.DestinationVariableProperty, string.Empty);
                        break;
                    case DataFileDestinationType.Variable:
                        // A variable destination needs no file connection, so all runtime
                        // connections are dropped.
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                    default:
                        break;
                }
            }
            else if (DataFileConsts.DestinationVariableProperty == propertyName)
            {
                var propertyValueAsString = (string)propertyValue;
                if (!string.IsNullOrWhiteSpace(propertyValueAsString))
                {
                    TypeCode typeCodeTemp;
                    ch.GetVariableAndType(propertyValueAsString, out typeCodeTemp);
                    // An Object-typed variable cannot take file splitting, so choosing one forces
                    // the split method back to RowGroups.
                    if (typeCodeTemp == TypeCode.Object)
                        base.SetComponentProperty(Consts.OutputSplitMethodProperty, OutputSplitMethods.RowGroups);
                }
            }
            else if (Consts.OutputSplitMethodProperty == propertyName)
            {
                if ((OutputSplitMethods)propertyValue == OutputSplitMethods.Files)
                {
                    if (DestinationType == DataFileDestinationType.Variable && !string.IsNullOrWhiteSpace(DestinationVariable))
                    {
                        TypeCode typeCodeTemp;
                        ch.GetVariableAndType(DestinationVariable, out typeCodeTemp);
                        // Files is refused when the destination is an Object-typed variable, which
                        // keeps the rule enforced in Validate from being broken at design time.
                        if (typeCodeTemp == TypeCode.Object)
                            return null;
                    }
                }
            }
            else if (Consts.OutputSplitTriggerProperty == propertyName)
            {
                // Changing the trigger resets the argument to fit the new mode: MaxRows gives
                // "5000", MaxSize gives "128", and ColumnValueChange gives an empty name for the
                // user to fill in.
                var mode = (OutputSplitTriggerMode)propertyValue;
                var defaultArgument = string.Empty;
                switch (mode)
                {
                    case OutputSplitTriggerMode.MaxRows:
                        defaultArgument = Consts.MaxRowsThreshold.ToString(CultureInfo.InvariantCulture);
                        break;
                    case OutputSplitTriggerMode.MaxSize:
                        defaultArgument = Consts.MaxMegabytesThreshold.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        break;
                }
                base.SetComponentProperty(Consts.OutputSplitArgumentProperty, defaultArgument);
            }
            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Further checks add to the base result. Each failed check fires its own error and marks
        /// the status broken, but checking continues so every problem is reported in one pass.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus rc = base.Validate();

            // Only attempt other validation if the base was successful
            if (DTSValidationStatus.VS_ISVALID != rc)
                return rc;

            // In column mode the argument must name an existing input column. The lookup ignores
            // case, so "city" matches a column named "City".
            if (OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange)
            {
                var columnName = OutputSplitArgument;
                if (string.IsNullOrWhiteSpace(columnName))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(ComponentErrors.GeneralError, out cancel, Res.ParquetDestination.OutputSplitColumnNotSelected);
                    rc = DTSValidationStatus.VS_ISBROKEN;
                }
                else if (null == FindInputColumnByName(columnName))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(ComponentErrors.GeneralError, out cancel, string.Format(Res.ParquetDestination.OutputSplitColumnNotExist_1P, columnName));
                    rc = DTSValidationStatus.VS_ISBROKEN;
                }
            }
            else
            {
                // Every other trigger needs a positive integer in invariant format. "0", "-3",
                // "1.5", "abc" and an empty string are all rejected, which is what lets the
                // run-time int.Parse calls rely on a valid value.
                if (!int.TryParse(OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture, out int argumentValue) || argumentValue < 1)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(ComponentErrors.GeneralError, out cancel, Res.ParquetDestination.InvalidOutputSplitArgument);
                    rc = DTSValidationStatus.VS_ISBROKEN;
                }
            }

            // A variable destination needs a variable name. Splitting into files is not allowed
            // when that variable is Object-typed.
            if (DestinationType == DataFileDestinationType.Variable)
            {
                string variableName = DestinationVariable;
                if (string.IsNullOrWhiteSpace(variableName))
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(ComponentErrors.GeneralError, out cancel, Res.ParquetDestination.DestinationVariableNotSelected);
                    rc = DTSValidationStatus.VS_ISBROKEN;
                }
                else if (OutputSplitMethod == OutputSplitMethods.Files)
                {
                    TypeCode typeCodeTemp;
                    ch.GetVariableAndType(variableName, out typeCodeTemp);
                    if (typeCodeTemp == TypeCode.Object)
                    {
                        bool cancel;
                        ErrorSupport.FireErrorWithArgs(ComponentErrors.GeneralError, out cancel, Res.ParquetDestination.FileSplittingNotSupportedWithObjectVariable);
                        rc = DTSValidationStatus.VS_ISBROKEN;
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// Builds the schema from the attached path's virtual columns only when no schema exists
        /// yet, so a schema that is already present survives reattaching. Each column's name, SSIS
        /// data type name, length, precision and scale become one SchemaNode.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            if (string.IsNullOrWhiteSpace(Schema))
            {
                IDTSVirtualInput100 virtInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
                List<SchemaNode> schemaNodes = new List<SchemaNode>();
                foreach (IDTSVirtualInputColumn100 vcol in virtInput.VirtualInputColumnCollection)
                {
                    var schemaNode = new SchemaNode();
                    schemaNode.name = vcol.Name;
                    schemaNode.type = vcol.DataType.ToString();
                    schemaNode.length = vcol.Length;
                    schemaNode.precision = vcol.Precision;
                    schemaNode.scale = vcol.Scale;

                    schemaNodes.Add(schemaNode);
                }

                // The schema JSON is stored through the base setter, and the metadata is rebuilt
                // afterwards so it reflects the new schema.
                base.SetComponentProperty(Const.Schema, BaseFileHelper.GetSchemaJsonFromNodes(schemaNodes));

                ReinitializeMetaData();
            }
        }

        /// <summary>
        /// Runs the write loop chosen by the trigger mode. Any exception is kept in m_procException
        /// and passed to the input processor's Finish rather than rethrown here.
        /// </summary>
        protected override void _ProcessBuffers()
        {
            var procInput = (DataFileInputProcessor)m_procs[MainInput.ID];
            try
            {
                switch (OutputSplitTrigger)
                {
                    case OutputSplitTriggerMode.MaxRows:
                        _WriteParquetRowsWithMaxRows();
                        break;
                    case OutputSplitTriggerMode.MaxSize:
                        _WriteParquetRowsWithMaxSize();
                        break;
                    case OutputSplitTriggerMode.ColumnValueChange:
                        _WriteParquetRowsWithColumnValueChange();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                m_procException = ex;
                procInput.Finish(ex);
            }
        }

        /// <summary>
        /// Collects rows until the batch holds maxRows, then writes it. For example, with maxRows 3
        /// and seven rows, the batches are [1,2,3], [4,5,6] and [7]. In Files mode the flush and
        /// reinitialize happen after each full batch is written, so that batch ends the previous
        /// file.
        /// </summary>
        private void _WriteParquetRowsWithMaxRows()
        {
            var outputSplitMethod = OutputSplitMethod;
            var maxRows = _GetRequiredOutputSplitArgumentInt32();
            var writer = (ParquetFileWriter)m_writer;
            writer.InitializeWriter();

            var procInput = (DataFileInputProcessor)m_procs[MainInput.ID];
            var rows = new List<DataFileRow>();
            while (procInput.NextInput())
            {
                var record = procInput.BuildRootRecord();
                if (rows.Count < maxRows)
                {
                    rows.Add((DataFileRow)record);
                    continue;
                }

                _WriteRows(rows);
                rows.Clear();
                rows.Add((DataFileRow)record);
                if (outputSplitMethod == OutputSplitMethods.Files)
                {
                    writer.Flush();
                    writer.InitializeWriter();
                }
            }

            // Writes the final, possibly partial batch. With no input rows this passes an empty
            // list.
            _WriteRows(rows);
        }

        /// <summary>
        /// The argument is in megabytes and is widened to long before multiplying, so values such
        /// as 4096 (4294967296 bytes) do not overflow int.
        /// </summary>
        private void _WriteParquetRowsWithMaxSize()
        {
            var outputSplitMethod = OutputSplitMethod;
            var maxSize = _GetRequiredOutputSplitArgumentInt32() * 1024L * 1024L;
            var writer = (ParquetFileWriter)m_writer;
            writer.InitializeWriter();

            var procInput = (DataFileInputProcessor)m_procs[MainInput.ID];
            var rows = new List<DataFileRow>();
            long currentChunkSize = 0;
            while (procInput.NextInput())
            {
                var record = (DataFileRow)procInput.BuildRootRecord();
                // Size is estimated per row by DataFileMemoryCalculator and summed into the
                // running total for the current batch.
                var recordSize = DataFileMemoryCalculator.CalculateValueSize(record);
                currentChunkSize += recordSize;
                // A row joins the batch while the running total stays below the limit, and always
                // joins an empty batch, so a single row larger than the limit still forms a batch
                // of its own. For example, with a limit of 100 and rows of 60 and 50 bytes, the
                // second row brings the total to 110, so [60] is written and the counter restarts
                // at 50.
                if (currentChunkSize < maxSize || rows.Count == 0)
                {
                    rows.Add(record);
                    continue;
                }

                currentChunkSize = recordSize;
                _WriteRows(rows);
                rows.Clear();
                rows.Add(record);
                if (outputSplitMethod == OutputSplitMethods.Files)
                {
                    writer.Flush();
                    writer.InitializeWriter();
                }
            }

            _WriteRows(rows);
        }

        /// <summary>
        /// Starts a new batch whenever the split column's value differs from the previous row's
        /// value. Only neighbouring rows are compared, so the sequence A, A, B, A produces three
        /// batches. In RowGroups mode the writer opens up front; in Files mode it opens lazily with
        /// a file suffix taken from the first row's value.
        /// </summary>
        private void _WriteParquetRowsWithColumnValueChange()
        {
            var outputSplitMethod = OutputSplitMethod;
            var writer = (ParquetFileWriter)m_writer;
            if (outputSplitMethod != OutputSplitMethods.Files)
                writer.InitializeWriter();

            var procInput = (DataFileInputProcessor)m_procs[MainInput.ID];
            var rows = new List<DataFileRow>();
            // Resolved to a buffer column index once, before the loop, and reused for every row.
            var outputSplitColumnIndex = _GetRequiredOutputSplitArgumentColumnId();
            object lastValue = null;
            var hasLastValue = false;
            while (procInput.NextInput())
            {
                // The split value is read from the current buffer row before the record is built,
                // so the batch boundary is decided before this row is added.
                var currentValue = GetOutputSplitValue(procInput.Input.Buffer, outputSplitColumnIndex);
                if (hasLastValue)
                {
                    if (!AreOutputSplitValuesEqual(lastValue, currentValue))
                    {
                        _WriteRows(rows);
                        rows.Clear();
                        if (outputSplitMethod == OutputSplitMethods.Files)
                        {
                            writer.Flush();
                            // The new file's suffix comes from the value that caused the change,
                            // i.e. the first row of the new batch.
                            writer.InitializeWriter(GetOutputSplitFileSuffix(currentValue));
                        }
                    }
                }
                else if (outputSplitMethod == OutputSplitMethods.Files)
                {
                    writer.InitializeWriter(GetOutputSplitFileSuffix(currentValue));
                }

                var record = (DataFileRow)procInput.BuildRootRecord();
                rows.Add(record);
                lastValue = currentValue;
                hasLastValue = true;
            }

            _WriteRows(rows);
        }

        /// <summary>
        /// Compares split values from consecutive rows. Two nulls are equal through the reference
        /// check. Arrays such as binary blob data are compared element by element. Anything else
        /// uses object.Equals, so boxed values of different types, such as int 1 and long 1, count
        /// as different.
        /// </summary>
        internal static bool AreOutputSplitValuesEqual(object leftValue, object rightValue)
        {
            if (ReferenceEquals(leftValue, rightValue))
                return true;

            if (null == leftValue || null == rightValue)
                return false;

            if (leftValue is Array leftArray && rightValue is Array rightArray)
                return StructuralComparisons.StructuralEqualityComparer.Equals(leftArray, rightArray);

            return Equals(leftValue, rightValue);
        }

        /// <summary>
        /// Returns null for a database null. Text blobs are returned as strings and other blobs as
        /// their full byte array, so they can be compared by value and turned into suffixes. All
        /// other column values are returned as the buffer gives them.
        /// </summary>
        internal static object GetOutputSplitValue(PipelineBuffer buffer, int columnIndex)
        {
            if (buffer.IsDbNull(columnIndex))
                return null;

            var value = buffer[columnIndex];
            if (value is BlobColumn blobColumn)
            {
                if (blobColumn.ColumnInfo.DataType == DataType.DT_TEXT || blobColumn.ColumnInfo.DataType == DataType.DT_NTEXT)
                    return buffer.GetString(columnIndex);

                // The whole blob is read from offset 0. Its length is narrowed to int for
                // GetBlobData.
                return blobColumn.GetBlobData(0, (int)blobColumn.Length);
            }

            return value;
        }

        /// <summary>
        /// Turns a split value into a file-name-safe suffix. For example, null gives "Null", the
        /// bytes 0x0A 0xFF give "0AFF", and 12.5 gives "12.5" through invariant formatting. "a:b"
        /// becomes "a_b" because ':' is in the invalid set, and "..." trims down to nothing and so
        /// gives "Empty".
        /// </summary>
        internal static string GetOutputSplitFileSuffix(object value)
        {
            string rawSuffix;
            if (null == value)
            {
                rawSuffix = "Null";
            }
            else if (value is byte[] bytesValue)
            {
                rawSuffix = BitConverter.ToString(bytesValue).Replace("-", string.Empty);
            }
            else if (value is IFormattable formattableValue)
            {
                rawSuffix = formattableValue.ToString(null, CultureInfo.InvariantCulture);
            }
            else
            {
                rawSuffix = value.ToString();
            }

            if (string.IsNullOrEmpty(rawSuffix))
                rawSuffix = "Empty";

            var invalidFileNameCharacters = Path.GetInvalidFileNameChars();
            var sanitized = new char[rawSuffix.Length];
            for (var index = 0; index < rawSuffix.Length; index++)
            {
                var currentCharacter = rawSuffix[index];
                // Control characters below 32 are replaced as well as the platform's invalid file
                // name characters. Each is replaced with '_', so the suffix length is unchanged.
                sanitized[index] = currentCharacter < 32 || Array.IndexOf(invalidFileNameCharacters, currentCharacter) >= 0 ? '_' : currentCharacter;
            }

            // Trailing spaces and dots are removed because Windows does not allow file names to
            // end with them. A suffix made only of such characters falls back to "Empty".
            rawSuffix = new string(sanitized).TrimEnd(' ', '.');
            if (!string.IsNullOrEmpty(rawSuffix))
                return rawSuffix;

            return "Empty";
        }

        /// <summary>
        /// Falls back to RowGroups when the property is absent.
        /// </summary>
        internal OutputSplitMethods OutputSplitMethod
        {
            get
            {
                return ch.GetPropertyValue(Consts.OutputSplitMethodProperty, OutputSplitMethods.RowGroups);
            }
        }

        /// <summary>
        /// Falls back to MaxRows when the property is absent.
        /// </summary>
        internal OutputSplitTriggerMode OutputSplitTrigger
        {
            get
            {
                return ch.GetPropertyValue(Consts.OutputSplitTriggerProperty, OutputSplitTriggerMode.MaxRows);
            }
        }

        /// <summary>
        /// The raw argument string, or an empty string when absent. Its meaning depends on
        /// OutputSplitTrigger.
        /// </summary>
        internal string OutputSplitArgument
        {
            get
            {
                return ch.GetPropertyAsString(Consts.OutputSplitArgumentProperty, string.Empty);
            }
        }

        /// <summary>
        /// Throws on a non-numeric or out-of-range argument. Validate rejects such values, and any
        /// that still reach run time end up in _ProcessBuffers' catch.
        /// </summary>
        private int _GetRequiredOutputSplitArgumentInt32()
        {
            return int.Parse(OutputSplitArgument, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Matches by name with an ordinal, case-insensitive comparison and returns the first
        /// match, or null when there is none.
        /// </summary>
        private IDTSInputColumn100 FindInputColumnByName(string columnName)
        {
            foreach (IDTSInputColumn100 column in MainInput.InputColumnCollection)
            {
                if (string.Equals(column.Name, columnName, StringComparison.OrdinalIgnoreCase))
                    return column;
            }

            return null;
        }

        /// <summary>
        /// Returns the column's index in the main input's buffer, found through its lineage ID,
        /// because buffer positions differ from input column order. Throws when the named column is
        /// not found.
        /// </summary>
        private int _GetRequiredOutputSplitArgumentColumnId()
        {
            var outputSplitColumn = FindInputColumnByName(OutputSplitArgument);
            if (null == outputSplitColumn)
                throw new InvalidOperationException(Res.ParquetDestination.OutputSplitColumnNotSelected);

            return BufferManager.FindColumnByLineageID(MainInput.Buffer, outputSplitColumn.LineageID);
        }

        internal DataFileDestinationType DestinationType
        {
            get
            {
                return ch.GetPropertyValue(DataFileConsts.DestinationTypeProperty, DataFileDestinationType.File);
            }
        }

        internal string DestinationVariable
        {
            get
            {
                return ch.GetPropertyAsString(DataFileConsts.DestinationVariableProperty, string.Empty);
            }
        }

        /// <summary>
        /// Returns false to leave writing to the row-based path. Otherwise it creates
        /// m_directBufferWriter with the Parquet schema, the external column info and the split
        /// column index. That index is -1 unless the trigger is ColumnValueChange.
        /// </summary>
        protected override bool _TryInitializeDirectBufferWriter(List<SchemaNode> schemaNodes)
        {
            if (!_CanUseDirectBufferWriter())
                return false;

            var destinationColumns = _GetExternalColumnsInfoFromInput(MainInput);
            var outputSplitColumnIndex = OutputSplitTrigger == OutputSplitTriggerMode.ColumnValueChange ? _GetRequiredOutputSplitArgumentColumnId() : -1;
            m_directBufferWriter = ParquetDirectBufferWriter.Create(m_outputFile, ParquetFileHelper.GetParquetSchema(schemaNodes), ch, schemaNodes, destinationColumns, outputSplitColumnIndex);
            return true;
        }

        /// <summary>
        /// The direct writer is allowed only when the main input is attached and no other input in
        /// the collection is attached.
        /// </summary>
        private bool _CanUseDirectBufferWriter()
        {
            var inputCollection = ComponentMetaData.InputCollection;
            var mainInput = MainInput;
            if (!mainInput.IsAttached)
                return false;

            for (int inputIndex = 0; inputIndex < inputCollection.Count; inputIndex++)
            {
                var currentInput = inputCollection[inputIndex];
                if (currentInput.ID == mainInput.ID)
                    continue;

                if (currentInput.IsAttached)
                    return false;
            }

            return true;
        }
    }
}
