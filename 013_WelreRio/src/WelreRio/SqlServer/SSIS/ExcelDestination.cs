/*
 * Implements a data flow destination that writes each incoming row into an Excel worksheet. The
 * workbook is either opened through an Excel connection manager or built in memory and saved to a
 * package variable. Design-time methods create the custom properties, one input with an error
 * output, and the runtime connection. At run time, AcquireConnections opens the workbook, and
 * PreExecute selects or creates the sheet, writes headers and maps sheet columns to buffer
 * columns. ProcessInput then fills cells row by row, PostExecute saves the workbook, and
 * ReleaseConnections closes it. The fields _excel, _row, _xlsIndex, _copyColumns and
 * _variableStream carry state between these calls, so the calls must run in that order.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Data.OleDb;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Destination component used to create and fill Excel sheets.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "Excel.Destination.Icon.ico",
        LocalizationType = typeof(ExcelDestination),
        UITypeName = "WelreRio.SqlServer.SSIS.ExcelDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [Attributes.DataFlowDynamic]
    public class ExcelDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Hidden from the property grid; supplies the localized description text from the
        /// resources.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription { get { return Res.ExcelDestination.Description; } }
        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.ExcelDestination.DisplayName; } }

        /// <summary>
        /// Names under which the runtime connection and the custom properties are stored in the
        /// component metadata; renaming one breaks lookups of properties already saved in packages.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Name of the single runtime connection; AcquireConnections and SetComponentProperty
            /// look it up by this key.
            /// </summary>
            public const string ExcelConnection = @"EXCEL+";

            public const string Sheet = @"Worksheet";
            public const string Format = @"Format";
            public const string FirstRowHasColName = @"FirstRowHasColumnName";
            public const string StartCol = @"StartColumn";
            public const string StartRow = @"StartRow";
            public const string SaveAtEnd = @"SaveAtEnd";
            /// <summary>
            /// Legacy boolean property, still read by ExistingData and Initialize when a package
            /// has it, but never created by ProvideComponentProperties.
            /// </summary>
            public const string Clear = @"Clear";
            public const string InputType = @"InputType";
            public const string ExistingData = @"ExistingData";
            public const string DestinationType = @"DestinationType";
            public const string DestinationVariable = @"DestinationVariable";
        };

        #region Enums

        /// <summary>
        /// Chooses whether the workbook comes from the Excel connection manager (File) or is built
        /// in memory and stored in a package variable (Variable).
        /// </summary>
        internal enum DestinationTypes
        {
            File,
            Variable
        }

        /// <summary>
        /// How PreExecute treats data already in the sheet: Clear empties it, Overwrite writes from
        /// StartRow, Append writes after the last used row and reuses matching header columns.
        /// </summary>
        internal enum ExistingDataTypes
        {
            Clear,
            Overwrite,
            Append
        }

        /// <summary>
        /// FormattedValue writes each value with SetCellValue; Formula converts it to a string and
        /// writes it with SetCellFormula.
        /// </summary>
        internal enum InputTypes
        {
            FormattedValue,
            Formula
        }

        /// <summary>
        /// Numeric codes passed to ErrorSupport and PipelineComponentHResultException; some members
        /// share the same value, so a code cannot always be mapped back to one member.
        /// </summary>
        enum ResultCodes
        {
            baseUserError = -1073548540,
            baseInformation = -1071607552,
            exceptionAcquireConnection = -1071611878,
            wrongComponentCount = -1071636454,
            wrongOutputCount = -1071636456,
            missingConnection = -1071611877,
            connectionAlreadyAcquired = -1071636470,
            addErrorOutputFailed = -939524088,
            componentInitFailed = -1073741774,
            processInputFailed = -1071607559,
            runtimeConnectionCollectionIsReadOnly = -1071607551,
            propertyUsageTypeIsReadOnly = -1071607550,
            missingInputColumnMetadata = -1071607549,
            columnIdNotFound = -1071607548,
            buffersOutofMemory = -1071607547,
            inputColumnIndexError = -1071607546,
            columnNotInInput = -1071607545,
            englishErrorUnableToSetMultiFlag = -1071607544,
            columnDataConvertError = -1071607543,
            bufferNotSet = -1071607542,
            invalidBufferMinBuffersError = -1071607541,
            missingMetadataInformationForColumn = -1071607540,
            columnDoesNotExistInTheMetaDataCollection = -1071607539,
            BufferManagerDidNotCreateTheBuffer = -1071607538,
            deprecatedPropertyNoEffect = -1071607537,
            actionless = -1071607536,
            canNotAccessConnectionManager = -1071611882,
            canNotReleaseConnection = -1071611881,
            canNotLookupConnectionManager = -1071611879,
            cannotInsertInput = -1071611890,
            cannotDeleteInput = -1071611888,
            cannotInsertOutput = -1071611889,
            cannotDeleteOutput = -1071611887,
            cannotInsertOutputColumnAt = -1071611879,
            cannotDeleteOutputColumn = -1071611880,
            cannotSetOutputColumnDataType = -1071611011,
            outOfMemory = -1071607555,
            InvalidCompDescriptor = -1071607553,
            IncompatibleVersions = -1071607552,
            cannotConvert = -1071911006,
            cannotConvertEx = -1071607546,
        };
        #endregion Enums

        /// <summary>
        /// Wraps this component for property lookup, information events, variable access and
        /// licensing checks.
        /// </summary>
        private ComponentHelper helper;
        /// <summary>
        /// Open workbook between AcquireConnections and ReleaseConnections; null otherwise, which
        /// Validate and AcquireConnections test.
        /// </summary>
        private IExcelConnection _excel;
        /// <summary>
        /// Sorted sheet names cached by GetTables for the connection manager ID held in
        /// _lastRuntimeConnectionID.
        /// </summary>
        private List<string> _tables;
        private string _lastRuntimeConnectionID = string.Empty;

        /// <summary>
        /// Next 1-based sheet row to write; set in PreExecute, advanced in ProcessInput, and reset
        /// to -1 by PostExecute.
        /// </summary>
        private int _row = -1;
        /// <summary>
        /// Maps a 1-based sheet column (int key) to the buffer column index (int value) of the
        /// input column written there; built in PreExecute.
        /// </summary>
        private Hashtable _copyColumns;
        private int _xlsIndex = -1; //sheet index
        /// <summary>
        /// Only used in Variable mode: the stream the workbook is saved to in PostExecute, either a
        /// file named by a string variable or a pipe stream stored in an object variable.
        /// </summary>
        private Stream _variableStream;

        #region Constructor

        public ExcelDestination()
        {
            helper = new ComponentHelper(this);
        }

        #endregion Constructor

        #region Base Methods
        /// <summary>
        /// Brings properties of packages saved earlier up to date, restoring type converters lost
        /// on load and adding any property the package lacks, with its default value.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // A component whose ProvideComponentProperties has not run yet has no properties to
            // fix, so nothing is done.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0) return; // uninitialized

            try
            {
                helper.SetComponentObjectReference();

                helper.GetProperty(Consts.Sheet).TypeConverter = Utils.GetTableEditor();

                try
                {
                    // If setting the converter throws because the property is absent, the catch
                    // block creates it with FormattedValue as the default.
                    helper.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                }
                catch
                {
                    ComponentMetaData.CustomPropertyCollection.New(Consts.InputType, Res.ExcelDestination.InputTypeDescription, InputTypes.FormattedValue)
                        .TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                }

                try
                {
                    helper.GetProperty(Consts.ExistingData).TypeConverter = typeof(ExistingDataTypes).AssemblyQualifiedName;
                }
                catch
                {
                    // A missing ExistingData property takes its default from the legacy Clear
                    // flag: true becomes Clear, false becomes Overwrite.
                    var value = ClearOption ? ExistingDataTypes.Clear : ExistingDataTypes.Overwrite;
                    ComponentMetaData.CustomPropertyCollection.New(Consts.ExistingData, Res.ExcelDestination.ExistingDataDescription, value)
                        .TypeConverter = typeof(ExistingDataTypes).AssemblyQualifiedName;
                }

                // These properties are added when GetProperty returns null, unlike InputType and
                // ExistingData, which rely on a thrown exception.
                var customProperty = helper.GetProperty(Consts.DestinationType) ?? ComponentMetaData.CustomPropertyCollection.New(
                    Consts.DestinationType, Res.ExcelDestination.DestinationTypeDescription, DestinationTypes.File);
                customProperty.TypeConverter = typeof(DestinationTypes).AssemblyQualifiedName;

                customProperty = helper.GetProperty(Consts.DestinationVariable) ?? ComponentMetaData.CustomPropertyCollection.New(
                    Consts.DestinationVariable, Res.ExcelDestination.DestinationVariableDescription, string.Empty);
                customProperty.TypeConverter = Utils.GetVariableEditor();

                customProperty = helper.GetProperty(Consts.Format) ?? ComponentMetaData.CustomPropertyCollection.New(
                    Consts.Format, Res.ExcelDestination.FormatDescription, ExcelConnectionManager.FormatTypes.Xlsx);
                customProperty.TypeConverter = typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;
            }
            catch (ApplicationException appException)
            {
                // Both failure kinds are reported as an error event and then turned into
                // componentInitFailed, so the designer sees the message before initialization
                // stops.
                bool fail = false;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.baseUserError, out fail, appException.Message);
                throw new PipelineComponentHResultException((int)ResultCodes.componentInitFailed);
            }
            catch (Exception ex)
            {
                bool fail = false;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.baseUserError, out fail, Utils.GetExceptionMessage(ex, null));
                throw new PipelineComponentHResultException((int)ResultCodes.componentInitFailed);
            }
        }

        /// <summary>
        /// We are writing row by row
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            // Writes every buffer row to consecutive sheet rows, starting at _row, through the
            // column map built in PreExecute.
            base.ProcessInput(inputID, buffer);

            // When the connection is shared, other components may write to the same workbook, so
            // the object is locked for the whole buffer and _row is recomputed to continue after
            // the last used row of the sheet.
            if (_excel.RetainSameConnection) // MT
            {
                Monitor.Enter(_excel);
                _row = _excel.GetRowsCount(Sheet) + 1; // by default each execution new file and _row will be 1 
            }

            try
            {
                var errRowDisposition = ComponentMetaData.InputCollection[0].ErrorRowDisposition;
                var errOutput = ComponentMetaData.OutputCollection[0];
                // Property values are read once per buffer instead of once per cell.
                var startCol = StartCol;
                var inputType = InputType;
                while (buffer.NextRow())
                {
                    try
                    {
                        // Only columns with a non-null value are written; a null leaves the target
                        // cell as it was.
                        foreach (DictionaryEntry item in _copyColumns) //only input columns are here
                        {
                            var destCol = (int)item.Key;
                            var sourceCol = (int)item.Value;
                            if (!buffer.IsDbNull(sourceCol))
                            {
                                object o = buffer[sourceCol];
                                // Blob columns come back as BlobColumn objects, so their content
                                // is read as a string instead.
                                if (o is BlobColumn)
                                    o = buffer.GetString(sourceCol);

                                switch (inputType)
                                {
                                    case InputTypes.FormattedValue:
                                        _excel.SetCellValue(_xlsIndex, destCol, _row, o);
                                        break;

                                    case InputTypes.Formula:
                                        _excel.SetCellFormula(_xlsIndex, destCol, _row, Convert.ToString(o));
                                        break;

                                    default:
                                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, inputType));
                                }
                            }
                        }

                        // The row counter only advances after every cell of the row is written; a
                        // row that fails keeps _row, so the next row is written to the same sheet
                        // row.
                        _row++;
                        IncrementRowsWritten(1);
                    }
                    catch
                    {
                        // Per-row failures follow the input's error disposition: failing rethrows
                        // to the outer handler, redirecting sends the row to the error output with
                        // -1 for error code and column, ignoring skips it.
                        switch (errRowDisposition)
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                throw;
                            case DTSRowDisposition.RD_RedirectRow:
                                buffer.DirectErrorRow(errOutput.ID, -1, -1);
                                break;
                            case DTSRowDisposition.RD_IgnoreFailure:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure that reaches here is reported twice, first with the exception text
                // and then with the component identity, and then ends processing with
                // processInputFailed.
                bool fail = false;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.baseUserError, out fail, Utils.GetExceptionMessage(ex, null));
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.processInputFailed, out fail, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException((int)ResultCodes.processInputFailed);
            }
            finally
            {
                // Released in finally so a failed buffer never leaves the shared workbook locked.
                if (_excel.RetainSameConnection)
                    Monitor.Exit(_excel);
            }
        }

        /// <summary>
        /// Checks the licence and then the metadata in a fixed order, returning at the first
        /// problem, so only one error is reported per validation.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();
            var result = base.Validate();
            if (result == DTSValidationStatus.VS_ISCORRUPT)
                return result; // abort base validation

            // Exactly one input and one output, the error output, are expected; the design-time
            // methods further down prevent adding or removing them.
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                bool bCancel;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.wrongComponentCount, out bCancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // I like this the "output" to be the error output
            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                bool bCancel;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.wrongOutputCount, out bCancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            var errorOutputId = -1;
            var errorOutputLineageId = -1;
            if (!base.GetErrorOutputInfo(ref errorOutputId, ref errorOutputLineageId))
            {
                bool bCancel;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.addErrorOutputFailed, out bCancel, ComponentMetaData.InputCollection[0].ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Missing sheet or variable names are reported as needing new metadata, so the user
            // can fix them in the editor rather than the component being corrupt.
            if (DestinationType == DestinationTypes.Variable && string.IsNullOrEmpty(DestinationVariable))
            {
                bool bCancel;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.baseUserError, out bCancel, Res.ExcelDestination.DestinationVariableNotSelected);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            if (string.IsNullOrEmpty(Sheet))
            {
                bool bCancel;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.baseUserError, out bCancel, Res.ExcelDestination.SheetNotSpecifed);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // Only checked once a connection is open; with no selected input columns nothing would
            // be written.
            if (_excel != null && ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return result;
        }

        /// <summary>
        /// Prepares the workbook for a run: opens the output stream for Variable mode, selects or
        /// creates the sheet, applies the existing-data option, writes headers and builds
        /// _copyColumns and _row. _excel must already be set by AcquireConnections.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            var sheetName = Sheet;
            // Locked on the connection so components sharing one workbook do not change sheets at
            // the same time.
            lock (_excel)
            {
                #region Connect to File or Variable and Select the Sheet
                if (DestinationType == DestinationTypes.Variable)
                {
                    _excel.FormatType = (int)Format;
                    // For a string variable, the value is used as a file path and the file is
                    // created or overwritten; any other variable type gets an in-memory pipe
                    // stream that PostExecute stores back into the variable.
                    var format = helper.GetVariableAndType(DestinationVariable, out var variableValueType);
                    if (variableValueType == TypeCode.String)
                    {
                        _variableStream = new FileStream((string)format, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                        helper.FireInformation(Res.ExcelDestination.LogStringVariableDestination_3P, sheetName, DestinationVariable, format);
                    }
                    else
                    {
                        _variableStream = new PipeStreamEx() { CanFlush = false };
                        helper.FireInformation(Res.ExcelDestination.LogObjectVariableDestination_2P, sheetName, DestinationVariable);
                    }
                }
                else
                {
                    helper.FireInformation(Res.ExcelDestination.LogFileDestination_2P, _excel.ExcelFilePath, sheetName);
                }

                //select/create sheet 
                var sheets = _excel.GetSheetsList();

                // If we are creating new file the GetSheetsList will create one file with default : Sheet1
                if (sheets.Length == 1 && sheets[0] == @"Sheet1" && !File.Exists(_excel.ExcelFilePath))
                {
                    _excel.RenameSheet(sheets[0], sheetName);
                    sheets = _excel.GetSheetsList();
                }

                try
                {
                    // A failed index lookup is taken as a missing sheet, which is then created.
                    _xlsIndex = _excel.GetSheetIndex(sheetName);
                }
                catch
                {
                    _xlsIndex = _excel.NewSheet(sheetName);
                }

                // initialize iteration parameters
                int startCol = StartCol;
                _row = StartRow;

                // handle existing data
                var existingData = ExistingData;
                bool headerRow = FirstRowHasColName;
                if (existingData == ExistingDataTypes.Clear)
                    _excel.ClearSheet(sheetName);

                //handle headers and then columns
                var hashtable = new Hashtable(); // Col name - Col index
                // Next free header column; new input column names are written here one after
                // another.
                int colIndex = -1; // the next col index for the header i.e. 

                if (headerRow)
                {
                    if (existingData == ExistingDataTypes.Append)
                    {
                        // Append reuses the existing header row. With StartCol 1 and 3 used
                        // columns, colIndex is 4, cells 1 to 3 of the header row are read as
                        // names, and unmatched input columns start at column 4.
                        colIndex = Math.Max(startCol, _excel.GetColumnsCount(sheetName) + 1);// is 1 based
                        for (int index = startCol; index < colIndex; index++)
                        {
                            var colName = ComponentHelper.GetValidColumnName(_excel.GetCellValue(_xlsIndex, index, _row));
                            // Names are stored lower-cased so input columns match existing headers
                            // regardless of case.
                            hashtable[colName.ToLower()] = index;
                        }
                    }
                    else
                    {
                        colIndex = startCol;
                    }
                }

                var input = ComponentMetaData.InputCollection[0];

                //reset copy columns 
                _copyColumns = new Hashtable();
                var numInputColumns = input.InputColumnCollection.Count;
                for (int index = 0; index < numInputColumns; index++)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[index];
                    // Without a header row, input columns are placed in input order from StartCol,
                    // for example StartCol 2 puts the third input column in sheet column 4.
                    var destColumn = startCol + index;

                    if (headerRow) // input columns header name
                    {
                        var colName = inputColumn.Name.ToLower();
                        if (hashtable.Contains(colName)) // column already exists
                        {
                            destColumn = (int)hashtable[colName];
                        }
                        else
                        {
                            // Names written here are not added to the lookup table, so two input
                            // columns whose names differ only by case each get their own column.
                            destColumn = colIndex;
                            colIndex++;
                            _excel.SetCellValue(_xlsIndex, destColumn, _row, inputColumn.Name);
                        }
                    }

                    // Keyed by sheet column, so two input columns matched to the same existing
                    // header leave only the later one in the map.
                    _copyColumns[destColumn] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                }

                //advance to the next row 
                if (existingData == ExistingDataTypes.Append)
                    _row = _excel.GetRowsCount(sheetName) + 1;
                else if (headerRow)
                    _row++;
                #endregion
            }

        }

        /// <summary>
        /// Saves the workbook and, in Variable mode, hands the result to the variable and releases
        /// the stream, then resets the run state so PreExecute starts fresh.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            if (SaveAtEnd)
            {
                try
                {
                    // In File mode a null stream is passed, so the connection saves to its own
                    // file; a save failure is reported as an error event without throwing.
                    _excel.Save(DestinationType == DestinationTypes.Variable ? _variableStream : null);
                }
                catch (Exception ex)
                {
                    bool fail = false;
                    ErrorSupport.FireErrorWithArgs((int)ResultCodes.baseUserError, out fail, ex.Message);
                }
            }

            if (DestinationType == DestinationTypes.Variable)
            {
                // An object variable receives the stream itself, under a write lock that is always
                // released in finally.
                if (_variableStream is PipeStream) // the PipeStream is not copy so we have to set the reference because the writing may create new internal buffer
                {
                    IDTSVariables100 var=null;
                    helper.GetVariableDispenser().LockOneForWrite(DestinationVariable, ref var);
                    try
                    {
                        var[DestinationVariable].Value = _variableStream;
                    }
                    finally
                    {
                        var.Unlock();
                    }
                }

                // at this point the stream might be buffered, flushed so the saving in the variable have occured
                Utils.FlushStream(_variableStream);
                _variableStream.Dispose();
            }

            _row = -1;
            _copyColumns = null;
            _xlsIndex = -1;
        }

        /// <summary>
        /// Opens the workbook once per run; a second call before ReleaseConnections is reported and
        /// refused.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (_excel != null)
            {
                bool fail = false;
                ErrorSupport.FireError((int)ResultCodes.connectionAlreadyAcquired, out fail);
                throw new PipelineComponentHResultException((int)ResultCodes.connectionAlreadyAcquired);
            }

            if (DestinationType == DestinationTypes.Variable)
            {
                // Variable mode needs no connection manager: an empty in-memory workbook is
                // created and later saved to _variableStream in PostExecute.
                var connection = new ExcelConnection();
                connection.Connect(new MemoryStream());
                _excel = connection;
                return;
            }

            IDTSRuntimeConnection100 connectionmeta;
            try
            {
                // Lookup by name throws when the runtime connection is absent, for example after
                // switching to Variable mode and back without setting one.
                connectionmeta = ComponentMetaData.RuntimeConnectionCollection[Consts.ExcelConnection];
            }
            catch (Exception)
            {
                bool fail = false;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.exceptionAcquireConnection, out fail, Consts.ExcelConnection);
                throw new PipelineComponentHResultException((int)ResultCodes.exceptionAcquireConnection);
            }

            IDTSConnectionManager100 connManager = connectionmeta.ConnectionManager;
            if (connManager == null)
            {
                bool fail = false;
                ErrorSupport.FireErrorWithArgs((int)ResultCodes.missingConnection, out fail, connectionmeta.ConnectionManagerID);
                throw new PipelineComponentHResultException((int)ResultCodes.missingConnection);
            }

            try
            {
                // On failure the helper handles the error and _excel stays null, which later calls
                // depend on.
                var excel = (IExcelConnection)connManager.AcquireConnection(null);
                excel.Connect();
                _excel = excel;
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Closes the workbook and clears _excel so AcquireConnections can run again.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (_excel != null)
            {
                _excel.Close();
                _excel = null;
            }
        }

        /// <summary>
        /// Builds the component from scratch: removes everything, then adds the runtime connection,
        /// the custom properties with their defaults, one input and its error output.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            base.RemoveAllInputsOutputsAndCustomProperties();

            helper.SetDescriptionAndContactInfo(Res.ExcelDestination.Description);
            helper.SetRuntimeConnection(Consts.ExcelConnection, Res.ExcelDestination.ConnectionDescription);
            helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.New(Consts.DestinationType, Res.ExcelDestination.DestinationTypeDescription, DestinationTypes.File)
                .TypeConverter = typeof(DestinationTypes).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection.New(Consts.DestinationVariable, Res.ExcelDestination.DestinationVariableDescription, string.Empty).TypeConverter = Utils.GetVariableEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.Format, Res.ExcelDestination.FormatDescription, ExcelConnectionManager.FormatTypes.Xlsx).TypeConverter =
                typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;

            // Sheet, StartCol and StartRow accept property expressions, so their values can change
            // between executions.
            ComponentMetaData.CustomPropertyCollection.New(Consts.Sheet, Res.ExcelDestination.SheetDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY).TypeConverter =
                Utils.GetTableEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.FirstRowHasColName, Res.ExcelDestination.FirstRowHasColNameDescription, true);
            ComponentMetaData.CustomPropertyCollection.New(Consts.StartCol, Res.ExcelDestination.StartColDescription, 1, DTSCustomPropertyExpressionType.CPET_NOTIFY);
            ComponentMetaData.CustomPropertyCollection.New(Consts.StartRow, Res.ExcelDestination.StartRowDescription, 1, DTSCustomPropertyExpressionType.CPET_NOTIFY);
            ComponentMetaData.CustomPropertyCollection.New(Consts.SaveAtEnd, Res.ExcelDestination.SaveAtEndDescription, true);
            ComponentMetaData.CustomPropertyCollection.New(Consts.InputType, Res.ExcelDestination.InputTypeDescription, InputTypes.FormattedValue).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection.New(Consts.ExistingData, Res.ExcelDestination.ExistingDataDescription, ExistingDataTypes.Clear);


            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.ExcelDestination.InputName;
            // Marked as having side effects so the pipeline keeps this input even though nothing
            // consumes its output.
            input.HasSideEffects = true;
            input.ErrorOrTruncationOperation = Res.ExcelDestination.ErrorOrTruncationOperation;
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

            // Lets the component honour per-row error dispositions, read in ProcessInput.
            ComponentMetaData.UsesDispositions = true;

            AddErrorOutput(Res.ExcelDestination.ErrorOutput, input.ID, 1);
        }

        /// <summary>
        /// Switching the destination type keeps the connection setup consistent: File restores the
        /// runtime connection if none exists and clears the variable name, and Variable removes all
        /// runtime connections.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == Consts.DestinationType)
            {
                var value = (DestinationTypes)propertyValue;
                switch (value)
                {
                    case DestinationTypes.File:
                        if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                        {
                            helper.SetRuntimeConnection(Consts.ExcelConnection, Res.ExcelDestination.ConnectionDescription);
                        }
                        base.SetComponentProperty(Consts.DestinationVariable, string.Empty);
                        break;
                    case DestinationTypes.Variable:
                        ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                        break;
                }
            }
            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Selects every upstream column as read-only, so all upstream columns are written to the
        /// sheet without extra mapping.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            // setting all inputs as readonly
            IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
            {
                vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
            }
        }

        /// <summary>
        /// Marks the upstream columns as ignored before the base removes the path, so no stale
        /// input columns remain.
        /// </summary>
        public override void OnInputPathDetached(int inputID)
        {
            IDTSVirtualInput100 vInput = ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
            {
                vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_IGNORED);
            }
            base.OnInputPathDetached(inputID);
        }
        #endregion Base Methods

        #region ITableNamesProvider implementation

        /// <summary>
        /// ITableNamesProvider implementation
        /// </summary>
        string[] ITableNamesProvider.GetTables(ConnectionManager connManager)
        {
            // The sheet list is cached per connection manager ID, so the editor reopens the
            // workbook only when the connection changes.
            string runConnID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (runConnID == _lastRuntimeConnectionID)
                return _tables.ToArray();

            _tables = new List<string>();
            IExcelConnection excel = (IExcelConnection)connManager.AcquireConnection(null);
            excel.Connect();
            try
            {
                _tables.AddRange(excel.GetSheetsList());
                _tables.Sort();
                _lastRuntimeConnectionID = runConnID;
            }
            finally
            {
                // The temporary connection is closed in finally even if reading the sheet names
                // fails.
                excel.Close();
            }
            return _tables.ToArray();
        }
        #endregion ITableNamesProvider implementation

        #region Not Supported Methods

        /// <summary>
        /// The input and error output are fixed, so each structural change is reported as an error
        /// event and refused with its own code.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool failGenerically;
            ErrorSupport.FireError((int)ResultCodes.cannotInsertInput, out failGenerically);
            throw new PipelineComponentHResultException((int)ResultCodes.cannotInsertInput);
        }

        public override void DeleteInput(int inputID)
        {
            bool failGenerically;
            ErrorSupport.FireError((int)ResultCodes.cannotDeleteInput, out failGenerically);
            throw new PipelineComponentHResultException((int)ResultCodes.cannotDeleteInput);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool failGenerically;
            ErrorSupport.FireError((int)ResultCodes.cannotInsertOutput, out failGenerically);
            throw new PipelineComponentHResultException((int)ResultCodes.cannotInsertOutput);
        }

        public override void DeleteOutput(int outputID)
        {
            bool failGenerically;
            ErrorSupport.FireError((int)ResultCodes.cannotDeleteOutput, out failGenerically);
            throw new PipelineComponentHResultException((int)ResultCodes.cannotDeleteOutput);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool failGenerically;
            ErrorSupport.FireError((int)ResultCodes.cannotInsertOutputColumnAt, out failGenerically);
            throw new PipelineComponentHResultException((int)ResultCodes.cannotInsertOutputColumnAt);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool failGenerically;
            ErrorSupport.FireError((int)ResultCodes.cannotDeleteOutputColumn, out failGenerically);
            throw new PipelineComponentHResultException((int)ResultCodes.cannotDeleteOutputColumn);
        }

        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool failGenerically;
            ErrorSupport.FireErrorWithArgs((int)ResultCodes.cannotSetOutputColumnDataType, out failGenerically, ComponentMetaData.IdentificationString);
            // This one throws a COMException carrying the code directly instead of a
            // PipelineComponentHResultException.
            throw new COMException(String.Empty, (int)ResultCodes.cannotSetOutputColumnDataType);
        }

        #endregion Not Supported Methods

        #region Properties

        /// <summary>
        /// Each property reads the stored metadata value on every access; a missing property throws
        /// here instead of yielding a default.
        /// </summary>
        internal string Sheet { get { return helper.GetProperty(Consts.Sheet).Value.ToString(); } }
        internal ExcelConnectionManager.FormatTypes Format { get { return (ExcelConnectionManager.FormatTypes)helper.GetProperty(Consts.Format).Value; } }
        internal string DestinationVariable { get { return helper.GetProperty(Consts.DestinationVariable).Value.ToString(); } }
        internal DestinationTypes DestinationType { get { return (DestinationTypes)helper.GetProperty(Consts.DestinationType).Value; } }
        internal bool FirstRowHasColName { get { return (bool)helper.GetProperty(Consts.FirstRowHasColName).Value; } }
        internal int StartCol { get { return (int)helper.GetProperty(Consts.StartCol).Value; } }
        internal int StartRow { get { return (int)helper.GetProperty(Consts.StartRow).Value; } }
        internal bool SaveAtEnd { get { return (bool)helper.GetProperty(Consts.SaveAtEnd).Value; } }
        private bool ClearOption { get { return (bool)helper.GetProperty(Consts.Clear).Value; } }
        internal InputTypes InputType { get { return (InputTypes)helper.GetProperty(Consts.InputType).Value; } }
        /// <summary>
        /// Resolves the existing-data option for old and new packages: the legacy Clear flag takes
        /// precedence when present, otherwise the ExistingData value is used.
        /// </summary>
        internal ExistingDataTypes ExistingData
        {
            get
            {
                var result = ExistingDataTypes.Clear;
                try // for backward compatibility
                {
                    var propertyClearOption = helper.GetProperty(Consts.Clear);
                    if (propertyClearOption != null)
                        result = ClearOption ? ExistingDataTypes.Clear : ExistingDataTypes.Overwrite;
                    else
                        result = (ExistingDataTypes)helper.GetProperty(Consts.ExistingData).Value;
                }
                catch { }

                // Any failure while reading the properties falls back to Clear.
                return result;
            }
        }
        #endregion Properties
    }
}
