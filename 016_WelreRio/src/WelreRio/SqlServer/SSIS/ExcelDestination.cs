/*
 * Writes the rows of an SSIS data flow into one worksheet of an Excel workbook, reached either
 * through an Excel connection manager or through a package variable. Design-time hooks create and
 * upgrade the custom properties and hold the component to one input and one error output. At run
 * time AcquireConnections opens the workbook, and PreExecute picks or creates the sheet, applies
 * the existing-data mode, writes header cells and builds the map from sheet column to buffer
 * column. ProcessInput then writes each buffer row at a moving row counter, and PostExecute saves
 * the workbook and hands the stream to the variable. _connExcel, _map, _writeRow and
 * _writeStartRow carry state between these calls, and PostExecute resets the last three.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "Excel.Destination.Icon.ico",
		LocalizationType = typeof(ExcelDestination),
		UITypeName = "WelreRio.SqlServer.SSIS.ExcelDestinationUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [System.Runtime.InteropServices.ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Names of the custom properties and of the runtime connection. GetProperty looks
        /// properties up by these exact strings, so changing one makes properties saved under the
        /// old name unreachable.
        /// </summary>
        internal static class Consts
        {
            public const string ExcelConnection = "EXCEL+";
            public const string Sheet = "Worksheet";
            public const string Format = "Format";
            public const string FirstRowHasColName = "FirstRowHasColumnName";
            public const string StartCol = "StartColumn";
            public const string StartRow = "StartRow";
            public const string SaveAtEnd = "SaveAtEnd";
            public const string Clear = "Clear";
            public const string InputType = "InputType";
            public const string ExistingData = "ExistingData";
            public const string DestinationType = "DestinationType";
            public const string DestinationVariable = "DestinationVariable";
        }

        /// <summary>
        /// Codes passed to ErrorSupport when raising error events and to the HResult exceptions
        /// thrown after those events.
        /// </summary>
        private static class ErrorCodes
        {
            public const int GenericError = -1073548540;
            public const int PipelineException = -1073741774;
            public const int ComponentFailedToRun = -1071607559;
            public const int InvalidNumberOfInputs = -1071636454;
            public const int InvalidNumberOfOutputs = -1071636456;
            public const int CannotGetRowErrorOutputInfo = -939524088;
            public const int AcquireConnectionFailed = -1071636470;
            public const int InvalidConnection = -1071611878;
            public const int InvalidConnectionManager = -1071611877;
            public const int CannotAddInput = -1071611890;
            public const int CannotAddOutput = -1071611889;
            public const int CannotDeleteInput = -1071611888;
            public const int CannotDeleteOutput = -1071611887;
            public const int CannotAddColumns = -1071611879;
            public const int CannotDeleteColumns = -1071611880;
            public const int InvalidOperation = -1071611011;
        }

        internal enum DestinationTypes
        {
            File,
            Variable
        }

        /// <summary>
        /// Clear empties the sheet in PreExecute. Overwrite writes from StartRow over whatever
        /// cells are there. Append reuses matching header columns and starts data after the sheet's
        /// last used row.
        /// </summary>
        internal enum ExistingDataTypes
        {
            Clear = 0,
            Overwrite = 1,
            Append = 2
        }

        /// <summary>
        /// FormattedValue values go to SetCellValue as they come from the buffer. Formula values
        /// are converted to strings and go to SetCellFormula.
        /// </summary>
        internal enum InputTypes
        {
            FormattedValue = 0,
            Formula = 1
        }

        private ComponentHelper _helper;
        private IExcelConnection _connExcel;
        /// <summary>
        /// Sheet names cached by GetTables; they are valid only while _sheetsMetaDataVersionID
        /// matches the current connection manager ID.
        /// </summary>
        private List<string> _sheets;
        /// <summary>
        /// Built by PreExecute: the key is the sheet column index and the value is the buffer
        /// column index. ProcessInput iterates it for every row, and PostExecute nulls it.
        /// </summary>
        private Hashtable _map;
        /// <summary>
        /// Used only for Variable destinations: either a file opened from a string variable's path
        /// or a pipe stream that is later stored in an object variable.
        /// </summary>
        private Stream _stream;
        private string _sheetsMetaDataVersionID = string.Empty;
        /// <summary>
        /// Next sheet row to write. It is -1 outside PreExecute..PostExecute.
        /// </summary>
        private int _writeRow = -1;
        /// <summary>
        /// Holds the value returned by GetSheetIndex or NewSheet, and is passed as the first
        /// argument of every cell read and write.
        /// </summary>
        private int _writeStartRow = -1;

        public ExcelDestination()
        {
            _helper = new ComponentHelper(this);
        }

        [Browsable(false)]
        public static string ComponentDescription { get { return Res.ExcelDestination.Description; } }

        [Browsable(false)]
        public static string ComponentDisplayName { get { return Res.ExcelDestination.DisplayName; } }

        /// <summary>
        /// These accessors read the live property value on every call, so expression changes take
        /// effect. If the property is absent, a read fails with an exception instead of returning a
        /// default.
        /// </summary>
        internal string Sheet { get { return _helper.GetProperty(Consts.Sheet).Value.ToString(); } }

        internal ExcelConnectionManager.FormatTypes Format { get { return (ExcelConnectionManager.FormatTypes)_helper.GetProperty(Consts.Format).Value; } }

        internal string DestinationVariable { get { return _helper.GetProperty(Consts.DestinationVariable).Value.ToString(); } }

        internal DestinationTypes DestinationType { get { return (DestinationTypes)_helper.GetProperty(Consts.DestinationType).Value; } }

        internal bool FirstRowHasColName { get { return (bool)_helper.GetProperty(Consts.FirstRowHasColName).Value; } }

        internal int StartCol { get { return (int)_helper.GetProperty(Consts.StartCol).Value; } }

        internal int StartRow { get { return (int)_helper.GetProperty(Consts.StartRow).Value; } }

        internal bool SaveAtEnd { get { return (bool)_helper.GetProperty(Consts.SaveAtEnd).Value; } }

        private bool IsClear()
        {
            return (bool)_helper.GetProperty(Consts.Clear).Value;
        }

        internal InputTypes InputType { get { return (InputTypes)_helper.GetProperty(Consts.InputType).Value; } }

        /// <summary>
        /// Resolves the existing-data mode, preferring the legacy Clear flag whenever that property
        /// exists: true maps to Clear and false to Overwrite. Any exception while reading falls
        /// back to Clear.
        /// </summary>
        internal ExistingDataTypes ExistingData
        {
            get
            {
                // backward compatibility
                ExistingDataTypes existingData = ExistingDataTypes.Clear;
                try
                {
                    // if old IsClear property present then use it
                    var clearProp = _helper.GetProperty(Consts.Clear);
                    // A package that has both properties is still driven by Clear, so editing
                    // ExistingData alone has no effect on it.
                    existingData = clearProp != null
                        ? IsClear() ? ExistingDataTypes.Clear : ExistingDataTypes.Overwrite
                        : (ExistingDataTypes)_helper.GetProperty(Consts.ExistingData).Value;
                }
                catch { }
                return existingData;
            }
        }

        /// <summary>
        /// Runs when a saved component is loaded. It reattaches type converters that are not
        /// persisted and adds properties that older packages lack.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // No custom properties means ProvideComponentProperties has not run yet, so there is
            // nothing to upgrade.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                _helper.SetComponentObjectReference();
                _helper.GetProperty(Consts.Sheet).TypeConverter = Utils.GetTableEditor();
                // Setting TypeConverter fails when the property is missing, and the catch then
                // creates the property with its default.
                try
                {
                    _helper.GetProperty(Consts.InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                }
                catch
                {
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.InputType,
                        Res.ExcelDestination.InputTypeDescription,
                        InputTypes.FormattedValue).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
                }

                try
                {
                    _helper.GetProperty(Consts.ExistingData).TypeConverter = typeof(ExistingDataTypes).AssemblyQualifiedName;
                }
                catch
                {
                    // The new property's default copies the legacy Clear flag, so an upgraded
                    // package keeps its behaviour: true becomes Clear and false becomes Overwrite.
                    ComponentMetaData.CustomPropertyCollection.New(
                        Consts.ExistingData,
                        Res.ExcelDestination.ExistingDataDescription,
                        IsClear() ? ExistingDataTypes.Clear : ExistingDataTypes.Overwrite).TypeConverter = typeof(ExistingDataTypes).AssemblyQualifiedName;
                }

                (_helper.GetProperty(Consts.DestinationType)
                    ?? ComponentMetaData.CustomPropertyCollection.New(
                        Consts.DestinationType,
                        Res.ExcelDestination.DestinationTypeDescription,
                        DestinationTypes.File)).TypeConverter = typeof(DestinationTypes).AssemblyQualifiedName;

                (_helper.GetProperty(Consts.DestinationVariable)
                    ?? ComponentMetaData.CustomPropertyCollection.New(
                        Consts.DestinationVariable,
                        Res.ExcelDestination.DestinationVariableDescription, string.Empty)).TypeConverter = Utils.GetVariableEditor();

                (_helper.GetProperty(Consts.Format)
                    ?? ComponentMetaData.CustomPropertyCollection.New(
                        Consts.Format,
                        Res.ExcelDestination.FormatDescription,
                        ExcelConnectionManager.FormatTypes.Xlsx)).TypeConverter = typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;
            }
            catch (Exception ex)
            {
                // Any upgrade failure is reported as an error event carrying the message, then
                // rethrown as a pipeline exception so the load stops.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.GenericError, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(ErrorCodes.PipelineException);
            }
        }

        /// <summary>
        /// Writes every row of the buffer, cell by cell, using the column map and the row counter
        /// prepared by PreExecute.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            // With a retained connection, the monitor is held for the whole buffer and the finally
            // block releases it. The write row is re-read from the sheet, so rows land after what
            // is already there: a sheet with 10 used rows gets its next row at 11.
            if (_connExcel.RetainSameConnection)
            {
                System.Threading.Monitor.Enter(_connExcel);
                _writeRow = _connExcel.GetRowsCount(Sheet) + 1;
            }

            try
            {
                DTSRowDisposition errorRowDisposition = this.ComponentMetaData.InputCollection[0].ErrorRowDisposition;
                IDTSOutput100 errorOuput = this.ComponentMetaData.OutputCollection[0];
                int startCol = this.StartCol;

                // prepare input data pre-convert
                var inputType = InputType;

                while (buffer.NextRow())
                {
                    try
                    {
                        foreach (DictionaryEntry entry in _map)
                        {
                            int excelColumnIndex = (int)entry.Key;
                            int bufferColumnIndex = (int)entry.Value;

                            // Nulls produce no call, so that cell keeps whatever it held before.
                            if (buffer.IsDbNull(bufferColumnIndex)) continue;

                            var value = buffer[bufferColumnIndex];
                            // Blob columns are read out as a string with GetString and written as
                            // text.
                            if (value is BlobColumn)
                            {
                                value = buffer.GetString(bufferColumnIndex);
                            }

                            switch (inputType)
                            {
                                case InputTypes.FormattedValue:
                                    _connExcel.SetCellValue(_writeStartRow, excelColumnIndex, _writeRow, value);
                                    break;
                                case InputTypes.Formula:
                                    _connExcel.SetCellFormula(_writeStartRow, excelColumnIndex, _writeRow, Convert.ToString(value));
                                    break;
                                default:
                                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, inputType));
                            }
                        }
                        // The counter advances only after every mapped cell of the row succeeds.
                        // After a failed row, the next row writes to the same sheet row, over any
                        // cells the failed row already set.
                        _writeRow++;
                        IncrementRowsWritten(1);
                    }
                    catch
                    {
                        // Fail rethrows to the outer catch, which raises two error events and
                        // throws ComponentFailedToRun. Redirect sends the row to the error output
                        // with -1 for the error code and column. Ignore skips the row silently.
                        switch (errorRowDisposition)
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                throw;
                            case DTSRowDisposition.RD_RedirectRow:
                                buffer.DirectErrorRow(errorOuput.ID, -1, -1);
                                break;
                            case DTSRowDisposition.RD_IgnoreFailure:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.GenericError, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
                ErrorSupport.FireErrorWithArgs(ErrorCodes.ComponentFailedToRun, out cancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(ErrorCodes.ComponentFailedToRun);
            }
            finally
            {
                if (_connExcel.RetainSameConnection)
                {
                    System.Threading.Monitor.Exit(_connExcel);
                }
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure: licence, base validation, exactly
        /// one input and one output, error output info, then the destination variable and the sheet
        /// name.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            _helper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            if (ComponentMetaData.InputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidNumberOfInputs, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidNumberOfOutputs, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }


            int errOutputIdx = -1;
            int errOutputID = -1;
            if (!GetErrorOutputInfo(ref errOutputIdx, ref errOutputID))
            {
                bool cancel;
                base.ErrorSupport.FireErrorWithArgs(ErrorCodes.CannotGetRowErrorOutputInfo, out cancel, new object[] { base.ComponentMetaData.InputCollection[0].ID });
                return Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISCORRUPT;
            }

            // A Variable destination without a selected variable is reported as broken, not
            // corrupt, so the user can fix it in the editor.
            if (DestinationType == DestinationTypes.Variable && string.IsNullOrEmpty(DestinationVariable))
            {
                bool cnacel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.GenericError, out cnacel, new object[] { Res.ExcelDestination.DestinationVariableNotSelected });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (string.IsNullOrEmpty(Sheet))
            {
                var cancel = false;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.GenericError, out cancel, new object[] { Res.ExcelDestination.SheetNotSpecifed });
                return Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus.VS_ISBROKEN;
            }

            // A connected component whose input has no selected columns asks for new metadata
            // instead of passing validation.
            if (null != _connExcel    // _connExcel is null on auto-generated test component
                && ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return status;
        }

        /// <summary>
        /// Runs once before any ProcessInput call. It does all its sheet work under a lock on the
        /// connection: it resolves the sheet, applies the existing-data mode, writes header cells
        /// and fills _map and _writeRow.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            string sheet = Sheet;
            lock (_connExcel)
            {
                if (DestinationType == DestinationTypes.Variable)
                {
                    
                    // The format is set here only for Variable destinations, whose connection was
                    // created in AcquireConnections without a connection manager.
                    _connExcel.FormatType = (int)Format;

                    TypeCode typeCode;
                    var destination = _helper.GetVariableAndType(DestinationVariable, out typeCode);

                    // The variable's type decides the target. A string is opened as a file with
                    // FileMode.Create, which truncates any existing file, and any other type gets
                    // a pipe stream that PostExecute stores back into the variable.
                    if (typeCode == TypeCode.String)
                    {
                        // A string variable is treated as a file path.
                        _stream = new FileStream((string)destination, FileMode.Create, FileAccess.ReadWrite);
                        
                        _helper.FireInformation(Res.ExcelDestination.LogStringVariableDestination_3P, sheet, DestinationVariable, destination); 
                    }
                    else
                    {
                        _stream = new PipeStreamEx { CanFlush = false };

                        _helper.FireInformation(Res.ExcelDestination.LogObjectVariableDestination_2P, sheet, DestinationVariable);
                    }
                }
                else
                {
                    _helper.FireInformation(Res.ExcelDestination.LogFileDestination_2P, _connExcel.ExcelFilePath, sheet);
                }

                string[] sheets = _connExcel.GetSheetsList();

                // A workbook holding only a sheet named INITIAL and not yet on disk gets that
                // sheet renamed to the target, instead of gaining a second sheet.
                if (sheets.Length == 1 && sheets[0] == "INITIAL" && !File.Exists(_connExcel.ExcelFilePath))
                {
                    _connExcel.RenameSheet(sheets[0], sheet);
                    sheets = _connExcel.GetSheetsList();
                }

                // GetSheetIndex throws when the sheet does not exist, and the catch creates the
                // sheet.
                try
                {
                    _writeStartRow = _connExcel.GetSheetIndex(sheet);
                }
                catch
                {
                    _writeStartRow = _connExcel.NewSheet(sheet);
                }

                int writeStartCol = this.StartCol;
                // Data and headers start at StartRow. Append replaces this after mapping, and
                // headers push it down by one.
                this._writeRow = this.StartRow;

                // clear sheet
                if (ExistingData == ExistingDataTypes.Clear)
                {
                    _connExcel.ClearSheet(sheet);
                }

                // Maps each lowercased existing header name to its sheet column, so header
                // matching ignores case. iExcelColumns is the next free column for a new header.
                Hashtable hashExcelColumns = new Hashtable();
                int iExcelColumns = -1;

                // first row has column names
                if (FirstRowHasColName)
                {
                    // Append reads the existing headers in row StartRow, from StartCol up to the
                    // last used column. For example, StartCol 1 with 3 used columns gives
                    // iExcelColumns 4 and reads columns 1 to 3. An empty sheet gives Max(1, 1) = 1
                    // and reads none.
                    if (ExistingData == ExistingDataTypes.Append)
                    {
                        // count columns to be appended to
                        iExcelColumns = Math.Max(writeStartCol, _connExcel.GetColumnsCount(sheet) + 1);

                        // load existing column names
                        for (int k = writeStartCol; k < iExcelColumns; k++)
                        {
                            string valName = ComponentHelper.GetValidColumnName(_connExcel.GetCellValue(_writeStartRow, k, _writeRow));
                            // If two existing headers normalise to the same name, the rightmost
                            // one wins.
                            hashExcelColumns[valName.ToLower()] = k;
                        }
                    }
                    else
                    {
                        iExcelColumns = writeStartCol;
                    }
                }

                IDTSInput100 input = ComponentMetaData.InputCollection[0];

                _map = new Hashtable();

                // iterate inputs
                int inputColumnsCnt = input.InputColumnCollection.Count;
                for (int i = 0; i < inputColumnsCnt; i++)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];

                    // Without headers, input column i goes to StartCol + i, so with StartCol 2 the
                    // third input column lands in column 4.
                    int currExcelColumn = writeStartCol + i;

                    // preset xls columns according to existing ones
                    // set column names
                    if (FirstRowHasColName)
                    {
                        string inputColumnName = inputColumn.Name.ToLower();

                        // An input column matching an existing header reuses that column.
                        // Otherwise it takes the next free column and gets its header written. For
                        // example, existing Id and Name in columns 1 and 2 with inputs Name and
                        // Price map Name to 2 and Price to 3, with the header written in 3.
                        if (hashExcelColumns.Contains(inputColumnName))
                        {
                            currExcelColumn = (int)hashExcelColumns[inputColumnName];
                        }
                        else
                        {
                            currExcelColumn = iExcelColumns;
                            iExcelColumns++;
                            _connExcel.SetCellValue(_writeStartRow, currExcelColumn, _writeRow, inputColumn.Name);
                        }
                    }

                    // The value is the buffer index resolved from the column's lineage ID, which
                    // ProcessInput uses to read that column's value.
                    _map[currExcelColumn] = this.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                }

                // Append ignores StartRow for data and continues after the last used row. The
                // other modes skip the header row, so StartRow 1 with headers puts the first data
                // row at 2.
                if (ExistingData == ExistingDataTypes.Append)
                {
                    _writeRow = _connExcel.GetRowsCount(sheet) + 1;
                }
                else
                {
                    if (FirstRowHasColName)
                    {
                        _writeRow++;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the workbook and, for Variable destinations, publishes the stream and then flushes
        /// and disposes it. Save errors are reported as events and not thrown, so the variable
        /// handling below still runs.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();
            if (SaveAtEnd)
            {
                try
                {
                    // File destinations save through the connection with a null stream, and
                    // Variable destinations save into _stream.
                    _connExcel.Save(DestinationType == DestinationTypes.Variable ? _stream : null);
                }
                catch (Exception ex)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(ErrorCodes.GenericError, out cancel, new object[] { ex.Message });
                }
            }
            if (DestinationType == DestinationTypes.Variable)
            {
                // Only the pipe stream created for object variables is stored in the variable. It
                // is assigned under a write lock that the finally block always releases.
                if (_stream is PipeStream)
                {
                    IDTSVariables100 variables = null;
                    _helper.GetVariableDispenser().LockOneForWrite(DestinationVariable, ref variables);
                    try
                    {
                        variables[DestinationVariable].Value = _stream;
                    }
                    finally
                    {
                        variables.Unlock();
                    }
                }
                Utils.FlushStream(_stream);
                _stream.Dispose();
            }
            // Run state is reset so a later execution starts from PreExecute's values.
            _writeRow = -1;
            _map = null;
            _writeStartRow = -1;
        }

        /// <summary>
        /// A second acquire without ReleaseConnections in between is an error, because _connExcel
        /// must be null here.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (this._connExcel != null)
            {
                bool cancel;
                base.ErrorSupport.FireError(ErrorCodes.AcquireConnectionFailed, out cancel);
                throw new PipelineComponentHResultException(ErrorCodes.AcquireConnectionFailed);
            }

            // Variable destinations bypass connection managers and work on a new in-memory
            // workbook.
            if (DestinationType == DestinationTypes.Variable)
            {
                var connection = new ExcelConnection();
                connection.Connect(new MemoryStream());
                _connExcel = connection;
                return;
            }

            IDTSRuntimeConnection100 connectionRun;
            try
            {
                // The indexer throws when no runtime connection with this name exists, as after
                // switching the destination to Variable.
                connectionRun = base.ComponentMetaData.RuntimeConnectionCollection[Consts.ExcelConnection];
            }
            catch (Exception)
            {
                bool cancel;
                base.ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidConnection, out cancel, new object[] { Consts.ExcelConnection });
                throw new PipelineComponentHResultException(ErrorCodes.InvalidConnection);
            }
            IDTSConnectionManager100 connectionMgr = connectionRun.ConnectionManager;
            if (null == connectionMgr)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidConnectionManager, out cancel, new object[] { connectionRun.ConnectionManagerID });
                throw new PipelineComponentHResultException(ErrorCodes.InvalidConnectionManager);
            }
            try
            {
                IExcelConnection connection = (IExcelConnection)connectionMgr.AcquireConnection(null);
                connection.Connect();
                _connExcel = connection;
            }
            catch (Exception ex)
            {
                // Acquire and connect failures are handed to the helper, and _connExcel stays
                // null.
                _helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Closing and nulling the connection lets AcquireConnections succeed on the next run.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (_connExcel != null)
            {
                _connExcel.Close();
                _connExcel = null;
            }
        }

        /// <summary>
        /// Builds the component from scratch: it clears everything, registers the runtime
        /// connection and creates each custom property with its default. The defaults are a File
        /// destination, Xlsx format, a header row, start at row 1 column 1, save at end, formatted
        /// values and Clear.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            base.RemoveAllInputsOutputsAndCustomProperties();
            _helper.SetDescriptionAndContactInfo(Res.ExcelDestination.Description);
            _helper.SetRuntimeConnection(Consts.ExcelConnection, Res.ExcelDestination.ConnectionDescription);
            _helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.DestinationType,
                Res.ExcelDestination.DestinationTypeDescription,
                DestinationTypes.File).TypeConverter = typeof(DestinationTypes).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.DestinationVariable,
                Res.ExcelDestination.DestinationVariableDescription,
                string.Empty).TypeConverter = Utils.GetVariableEditor();

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Format,
                Res.ExcelDestination.FormatDescription,
                ExcelConnectionManager.FormatTypes.Xlsx).TypeConverter = typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;

            // CPET_NOTIFY lets the sheet name, start column and start row be set by property
            // expressions.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Sheet,
                Res.ExcelDestination.SheetDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY).TypeConverter = Utils.GetTableEditor();

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.FirstRowHasColName,
                Res.ExcelDestination.FirstRowHasColNameDescription,
                true);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.StartCol,
                Res.ExcelDestination.StartColDescription,
                1,
                DTSCustomPropertyExpressionType.CPET_NOTIFY);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.StartRow,
                Res.ExcelDestination.StartRowDescription,
                1,
                DTSCustomPropertyExpressionType.CPET_NOTIFY);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.SaveAtEnd,
                Res.ExcelDestination.SaveAtEndDescription,
                true);

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.InputType,
                Res.ExcelDestination.InputTypeDescription,
                InputTypes.FormattedValue).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;

            // No type converter is set on ExistingData here; Initialize attaches it when the
            // package is loaded.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.ExistingData,
                Res.ExcelDestination.ExistingDataDescription,
                ExistingDataTypes.Clear);

            IDTSInput100 inExcel = this.ComponentMetaData.InputCollection.New();
            inExcel.Name = Res.ExcelDestination.InputName;
            // HasSideEffects keeps the data flow engine from dropping the input as unused, because
            // this component has no downstream consumers.
            inExcel.HasSideEffects = true;
            inExcel.ErrorOrTruncationOperation = Res.Common.ErrorOrTruncationOperation;
            // New components fail on a bad row by default, and UsesDispositions lets users switch
            // the input to redirect or ignore.
            inExcel.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            ComponentMetaData.UsesDispositions = true;

            base.AddErrorOutput(Res.ExcelDestination.ErrorOutput, inExcel.ID, 1);
        }

        /// <summary>
        /// Keeps the runtime connections in step with the destination type before the property
        /// itself is stored. File re-adds the Excel connection if it is missing and clears the
        /// variable name, while Variable removes all runtime connections.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            if (propertyName == Consts.DestinationType)
            {
                switch ((DestinationTypes)propertyValue)
                {
                    case DestinationTypes.File:
                        {
                            if (ComponentMetaData.RuntimeConnectionCollection.Count < 1)
                            {
                                _helper.SetRuntimeConnection(Consts.ExcelConnection, Res.ExcelDestination.ConnectionDescription);
                            }
                            base.SetComponentProperty(Consts.DestinationVariable, string.Empty);
                            break;
                        }

                    case DestinationTypes.Variable:
                        {
                            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
                            break;
                        }
                }
            }
            return base.SetComponentProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Every upstream column is selected read-only when a path is attached, so all columns are
        /// written unless the user deselects some.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            // default all columns to used
            IDTSVirtualInput100 vInput = base.ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();

            foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
            {
                vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
            }
        }

        /// <summary>
        /// Columns are set to ignored before the base detach runs, while the virtual input is still
        /// reachable.
        /// </summary>
        public override void OnInputPathDetached(int inputID)
        {
            IDTSVirtualInput100 vInput = base.ComponentMetaData.InputCollection.GetObjectByID(inputID).GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection)
            {
                vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_IGNORED);
            }
            base.OnInputPathDetached(inputID);
        }

        /// <summary>
        /// Lists the workbook's sheet names for the sheet editor, cached per connection manager ID.
        /// The connection is acquired from the passed manager, but the cache key comes from the
        /// component's first runtime connection.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager conn)
        {
            string connectionID = this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            if (connectionID == _sheetsMetaDataVersionID)
                return _sheets.ToArray();

            _sheets = new List<string>();

            IExcelConnection connExcel = (IExcelConnection)conn.AcquireConnection(null);
            connExcel.Connect();

            try
            {
                _sheets.AddRange(connExcel.GetSheetsList());
                // The names are sorted with the default string comparer. The cache key is set only
                // after a successful listing, so a failure makes the next call list again.
                _sheets.Sort();
                _sheetsMetaDataVersionID = connectionID;
            }
            finally
            {
                // release it, as we are loading lots of packages which causes running out of memory
                connExcel.Close();
            }

            return _sheets.ToArray();
        }

        /// <summary>
        /// The input and output structure is fixed. Each of these overrides raises an error event
        /// and then throws, so the designer cannot add or remove inputs, outputs or columns.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotAddInput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddInput);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotDeleteInput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteInput);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotAddOutput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddOutput);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotDeleteOutput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteOutput);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotAddColumns, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddColumns);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotDeleteColumns, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteColumns);
        }

        /// <summary>
        /// Unlike the other blocked edits, this one throws a COMException that carries the error
        /// code as its HRESULT.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool cancel;
            ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidOperation, out cancel, new object[] { ComponentMetaData.IdentificationString });
            throw new System.Runtime.InteropServices.COMException(string.Empty, ErrorCodes.InvalidOperation);
        }
    }
}
