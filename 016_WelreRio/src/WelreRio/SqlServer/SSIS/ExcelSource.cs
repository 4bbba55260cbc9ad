/*
 * An SSIS data flow source that reads a rectangular region of one Excel worksheet and emits each
 * row, sending rows whose cells fail conversion to an error output. The workbook comes either from
 * the Excel connection manager or from a stream loaded from a package variable.
 * ProvideComponentProperties builds the custom properties and the two outputs.
 * ReinitializeMetaData derives column names from the region and refreshes both outputs, and
 * Validate checks the structure and the region. At run time AcquireConnections sets connMgr,
 * PreExecute loads the variable stream if needed and resolves sheetIndex, PrimeOutput writes every
 * row, and PostExecute and ReleaseConnections dispose the stream and close the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with the data flow as a source adapter whose editor is the named UI
    /// type; ITableNamesProvider lets callers obtain the workbook's sheet names through GetTables.
    /// </summary>
    [DtsPipelineComponent(
         IconResource = "Excel.Source.Icon.ico",
         ComponentType = ComponentType.SourceAdapter,
         LocalizationType = typeof (ExcelSource),
         UITypeName = "WelreRio.SqlServer.SSIS.ExcelSourceUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [DataFlowDynamic()]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ExcelSource : PipelineComponentEx, ITableNamesProvider
    {
        #region Constants

        /// <summary>
        /// Names of the custom properties and of the runtime connection; the property getters below
        /// look values up by these keys through ch.GetProperty.
        /// </summary>
        internal static class Consts
        {
            public const string ExcelConnection = "EXCEL+";
            public const string Sheet = "Worksheet";
            public const string Format = "Format";
            public const string FirstRowHasColName = "FirstRowHasColumnName";
            public const string TrimColumnNames = "TrimColumnNames";
            public const string Region = "Region";
            public const string OutputType = "OutputType";
            public const string SourceType = "SourceType";
            public const string SourceVariable = "SourceVariable";
            public const string Column_1P = "Column{0}";
            /// <summary>
            /// Length given to every DT_WSTR column that ReinitializeMetaData creates, on both the
            /// regular and the error output.
            /// </summary>
            public const int DefaultColumnLen = 250;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Selects which IExcelConnection getter GetCellValue calls for each cell: GetCellValue,
        /// GetCellRawValue or GetCellFormula.
        /// </summary>
        internal enum OutputTypes
        {
            FormattedValue,
            RawValue,
            Formula
        }

        /// <summary>
        /// File uses the connection exactly as AcquireConnections opened it; Variable reconnects
        /// that connection to a stream read from the package variable named by SourceVariable.
        /// </summary>
        internal enum SourceTypes
        {
            File,
            Variable
        };

        #endregion
        #region Fields

        /// <summary>
        /// Helper bound to this instance, used for property access, warnings, column refresh and
        /// error dispositions.
        /// </summary>
        private ComponentHelper ch;
        /// <summary>
        /// Set only after a successful Connect in AcquireConnections and cleared in
        /// ReleaseConnections; AcquireConnections fails while it is non-null, and Region,
        /// GetExcelColumnsNames and PrimeOutput read the sheet through it.
        /// </summary>
        private IExcelConnection connMgr;
        /// <summary>
        /// Seekable copy of the workbook loaded from the variable; GetData creates it once, rewinds
        /// it on every call, and PostExecute disposes it.
        /// </summary>
        private Stream inputStream;
        /// <summary>
        /// Cache for GetTables: tables holds the sorted sheet names and connString the connection
        /// manager ID they were read for.
        /// </summary>
        private List<string> tables;
        private string connString = string.Empty;
        /// <summary>
        /// Stays -1 until PreExecute resolves the Sheet name; PrimeOutput passes it to every cell
        /// read.
        /// </summary>
        private int sheetIndex = -1;

        #endregion

        #region Constructor

        public ExcelSource() : base()
        {
            ch = new ComponentHelper(this);
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Called by the Integration Service during the package validation and execution phases, the Initialize method is called after the design time instance has been validated.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // With no custom properties yet there is nothing to attach converters to or upgrade,
            // so the method returns early.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                // Type converters are re-applied on every load. The three ?? lines add SourceType,
                // SourceVariable and Format with their defaults when a saved package lacks them,
                // then set the converter on whichever property results.
                ch.SetComponentObjectReference();
                ch.GetProperty(Consts.Sheet).TypeConverter = Utils.GetTableEditor();
                ch.GetProperty(Consts.OutputType).TypeConverter = typeof(OutputTypes).AssemblyQualifiedName;
                // Check for new properties since the component was initially created.
                if (ch.GetProperty(Consts.TrimColumnNames) == null)
                    ComponentMetaData.CustomPropertyCollection.New(Consts.TrimColumnNames, Res.ExcelSource.TrimColumnNamesDescription, false);

                (ch.GetProperty(Consts.SourceType) ?? ComponentMetaData.CustomPropertyCollection.New(Consts.SourceType, Res.ExcelSource.SourceTypeDescription, SourceTypes.File)).TypeConverter = typeof(SourceTypes).AssemblyQualifiedName;
                (ch.GetProperty(Consts.SourceVariable) ?? ComponentMetaData.CustomPropertyCollection.New(Consts.SourceVariable, Res.ExcelSource.SourceVariableDescription, string.Empty)).TypeConverter = Utils.GetVariableEditor();
                (ch.GetProperty(Consts.Format) ?? ComponentMetaData.CustomPropertyCollection.New(Consts.Format, Res.ExcelSource.FormatDescription, ExcelConnectionManager.FormatTypes.Xlsx)).TypeConverter = typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is reported and turned into a failing HRESULT; any other
                // exception is caught below and Initialize returns normally.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(ErrorCode.Common.Error_1P, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the whole region in one call: maps columns, works out the row range, fills one
        /// buffer row per sheet row, and ends both rowsets.
        /// </summary>
        public override void PrimeOutput(
            int outputs,
            int[] outputIDs,
            PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            // Just in case of exceptions:
            CultureInfo prevCulture = Thread.CurrentThread.CurrentCulture;
            // Formatted cell text and Convert.ChangeType in ConvertValue are culture sensitive, so
            // the thread uses the component's LocaleID until the finally block restores the
            // previous culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID);

            try
            {
                // Maps each external metadata column name to an absolute sheet column number, with
                // -1 for names no longer found in the sheet.
                Hashtable excelColumns = GetExcelColumns();

                IDTSOutput100 errOutput = null;
                PipelineBuffer errBuffer = null;

                int splitterOuputID = 0;
                int splitterErrOutputID = 0;

                // The first argument receives the error output's ID and the second its position in
                // OutputCollection, which is also used as its index into buffers.
                GetErrorOutputInfo(
                    ref splitterOuputID,
                    ref splitterErrOutputID);

                // The error buffer is taken only when the error output is attached; otherwise
                // errBuffer stays null and a failing cell fires an error instead of redirecting
                // the row.
                if (outputs > 1)
                {
                    errOutput = ComponentMetaData.OutputCollection.GetObjectByID(splitterOuputID);
                    errBuffer = errOutput.IsAttached ? buffers[splitterErrOutputID] : null;
                }

                // Just in case the order in which outputs are passed differs to the metadata ...
                int typeOffset = outputIDs[0] == splitterOuputID ? 1 : 0;
                // typeOffset skips the error output. For example, outputIDs {errorID, mainID}
                // gives typeOffset 1, so the main output and its buffer are taken from position 1.
                IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[typeOffset]);
                PipelineBuffer buffer = buffers[typeOffset];

                // X is the start column, Y the start row, and Width and Height are counts, with -1
                // meaning up to the sheet's last row or column.
                Rectangle rect = Region;
                int startRow = rect.Y;
                int cols = output.OutputColumnCollection.Count;
                int rows = rect.Height;

                // When height equals to -1, the whole sheet should be read:
                if (rows == -1)
                {
                    // For example, a sheet of 100 rows with Y = 3 gives 100 - 3 + 1 = 98 rows,
                    // covering rows 3 through 100.
                    rows = connMgr.GetRowsCount(Sheet) - startRow + 1;
                }

                // If there's a header:
                if (FirstRowHasColName)
                {
                    // The header row is skipped: continuing the example, data starts at row 4 and
                    // 97 rows remain.
                    startRow++;
                    rows--;
                }

                // The row count is reported once, before any row is written or redirected.
                IncrementRowsRead(rows);

                OutputTypes outputType = this.OutputType;

                for (int i = 0; i < rows; i++)
                {
                    buffer.AddRow();

                    for (int j = 0; j < cols; j++)
                    {
                        IDTSOutputColumn100 column = output.OutputColumnCollection[j];

                        // Output columns with no external metadata link are skipped and receive no
                        // value from the sheet.
                        if (column.ExternalMetadataColumnID != 0)
                        {
                            IDTSExternalMetadataColumn100 extColumn = output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
                            // A column that GetExcelColumns could not find maps to -1, so
                            // GetCellValue returns null and the cell becomes NULL below.
                            string val = GetCellValue(connMgr, outputType, sheetIndex, (int)excelColumns[extColumn.Name], startRow + i);

                            // Both null and empty text become NULL, so empty cells never reach
                            // ConvertValue.
                            if (string.IsNullOrEmpty(val))
                            {
                                buffer.SetNull(j);
                            }
                            else
                            {
                                int errorOutputLineageID = -1;

                                try
                                {
                                    // On success, continue moves to the next column and skips the
                                    // error handling below.
                                    buffer[j] = ConvertValue(buffer.GetColumnInfo(j).DataType, val);
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    // The helper applies the column's error disposition. A return
                                    // of -1 moves on to the next column; any other value is the
                                    // lineage ID later passed to SetErrorInfo.
                                    errorOutputLineageID = ch.HandleOutputColumnError(column, ex);
                                    if (errorOutputLineageID == -1)
                                        continue;
                                }

                                // Exception will be thrown:
                                if (errBuffer == null)
                                {
                                    // With no attached error output, an error is fired for the
                                    // value and column; the row stays in the main buffer and the
                                    // loop carries on with the next column.
                                    bool fail;
                                    ErrorSupport.FireErrorWithArgs(
                                        ErrorCode.Common.Error_1P,
                                        out fail,
                                        string.Format(
                                            Res.Common.FailedToProcess_2P,
                                            val,
                                            column.Name));
                                }
                                else
                                {
                                    // Cancel transferring main output buffer:
                                    buffer.RemoveRow();
                                    // The source row is removed from the main buffer and
                                    // re-emitted on the error output, with every non-special
                                    // column read again from the sheet as text.
                                    errBuffer.AddRow();

                                    int errBufferColIndex = -1;

                                    // Transfer data to the error output:
                                    foreach (IDTSOutputColumn100 errOutColumn in errOutput.OutputColumnCollection)
                                    {
                                        // The index advances for every error-output column,
                                        // special or not, so it tracks the column's position in
                                        // the collection.
                                        errBufferColIndex++;
                                        // Columns with SpecialFlags set are the error code and
                                        // error column fields, which SetErrorInfo fills instead of
                                        // the sheet.
                                        if (errOutColumn.SpecialFlags == 0)
                                        {
                                            try
                                            {
                                                errBuffer[errBufferColIndex] = GetCellValue(
                                                    connMgr,
                                                    outputType,
                                                    sheetIndex,
                                                    (int)excelColumns[errOutColumn.Name],
                                                    startRow + i);
                                            }
                                            catch
                                            {
                                                // A cell that cannot be read or stored becomes NULL
                                                // so the rest of the error row is still written.
                                                errBuffer.SetNull(errBufferColIndex);
                                            }
                                        }
                                    }

                                    // Records the failing column. The break ends work on this row,
                                    // because it has already been removed from the main buffer.
                                    errBuffer.SetErrorInfo(errOutput.ID, errorOutputLineageID, column.ID);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Both outputs must be ended, or downstream components would wait for more rows.
                buffer.SetEndOfRowset();

                if (errBuffer != null)
                    errBuffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-cell handling, such as a failed row count or column
                // lookup, go to the helper's fatal-error path.
                ch.HandleFatalPrimeOutputError(ex);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = prevCulture;
            }
        }

        /// <summary>
        /// Requires connMgr from AcquireConnections. For a variable source, the workbook is
        /// reloaded from the variable's stream before the sheet is resolved.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            // Excel workbook (Format):
            if (SourceType == SourceTypes.Variable)
            {
                GetData();

                // FormatType is assigned before Connect(inputStream), in the same order
                // ReinitializeMetaData uses.
                connMgr.FormatType = (int)Format;
                connMgr.Connect(inputStream);
            }

            // Resolved once per execution and reused for every cell in PrimeOutput.
            this.sheetIndex = connMgr.GetSheetIndex(Sheet);
        }

        public override void PostExecute()
        {
            base.PostExecute();
            // Dropping the stream makes the next GetData load the variable again.
            if (inputStream != null)
            {
                inputStream.Dispose();
                inputStream = null;
            }
        }

        /// <summary>
        /// Fails if a connection is already held, so ReleaseConnections must run between two calls.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (connMgr != null)
            {
                bool fail;
                ErrorSupport.FireError(ErrorCode.ConnectionManagerInUse, out fail);
                throw new PipelineComponentHResultException(ErrorCode.ConnectionManagerInUse);
            }

            // Get the connection manager:
            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                // The connection is looked up by its fixed name; a missing entry makes the indexer
                // throw, and that is reported with its own error code.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.ExcelConnection];
            }
            catch (Exception)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCode.CannotGetRuntimeConnectionCollectionItem,
                    out fail,
                    Consts.ExcelConnection);
                throw new PipelineComponentHResultException(ErrorCode.CannotGetRuntimeConnectionCollectionItem);
            }

            IDTSConnectionManager100 nativeConnection = runtimeConnection.ConnectionManager;
            if (nativeConnection == null)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCode.AcquireConnectionsGetFailed,
                    out fail,
                    runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(ErrorCode.AcquireConnectionsGetFailed);
            }

            // Acquire the connection:
            try
            {
                // The connection manager must return an IExcelConnection. connMgr is assigned only
                // after Connect succeeds, so a failure leaves it null.
                IExcelConnection m = (IExcelConnection)nativeConnection.AcquireConnection(null);
                m.Connect();
                connMgr = m;
            }
            catch (Exception ex)
            {
                ch.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections()
        {
            if (connMgr != null)
            {
                // Clearing the field lets a later AcquireConnections run again.
                connMgr.Close();
                connMgr = null;
            }
        }

        /// <summary>
        /// Structural faults (any input, a count other than two outputs, dispositions off) return
        /// VS_ISCORRUPT. Property faults after the external-validation gate return VS_ISBROKEN, and
        /// an output without external columns returns VS_NEEDSNEWMETADATA.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            ch.VerifyLicensed();
            DTSValidationStatus status = base.Validate();

            if (status != DTSValidationStatus.VS_ISCORRUPT)
            {
                int inputs = ComponentMetaData.InputCollection.Count;
                // Any input at all marks the component corrupt, without firing an error.
                if (inputs != 0)
                    return DTSValidationStatus.VS_ISCORRUPT;

                int outputs = ComponentMetaData.OutputCollection.Count;
                if (outputs != 2)
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCode.IncorrectNumberOfOutputs,
                        out fail,
                        2);
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                // Check usage of error rows:
                if (!ComponentMetaData.UsesDispositions)
                {
                    bool fail;
                    ErrorSupport.FireError(ErrorCode.DispositionsNotUsed, out fail);
                    return DTSValidationStatus.VS_ISCORRUPT;
                }

                // Do not go any further if external validation is not enabled:
                if (!ComponentMetaData.ValidateExternalMetadata)
                    return status;

                if (string.IsNullOrEmpty(Sheet))
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCode.Common.Error_1P,
                        out fail,
                        Res.ExcelSource.SheetNotSpecified);
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                Rectangle rect = Region;
                // Start column and row must be at least 1; width and height must be at least 1 or
                // exactly -1. The default region "0,0,-1,-1" fails this first check until a real
                // region or a named range is set.
                if (rect.X < 1)
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCode.Common.Error_1P,
                        out fail,
                        Res.ExcelSource.InvalidStartCol);
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                if (rect.Width != -1 && rect.Width < 1)
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCode.Common.Error_1P,
                        out fail,
                        Res.ExcelSource.InvalidWidth);
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                if (rect.Y < 1)
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                       ErrorCode.Common.Error_1P,
                       out fail,
                       Res.ExcelSource.InvalidStartRow);
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                if (rect.Height != -1 && rect.Height < 1)
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCode.Common.Error_1P,
                        out fail,
                        Res.ExcelSource.InvalidHeight);
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                if (SourceType == SourceTypes.Variable && string.IsNullOrEmpty(SourceVariable))
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCode.Common.Error_1P,
                        out fail,
                        Res.ExcelSource.SourceVariableNotSelected);
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                int errorOutputID = 0, errRow = 0;
                GetErrorOutputInfo(
                    ref errorOutputID,
                    ref errRow);

                // Picks the regular output: when the error output is at position 0, the regular
                // output is at position 1, and the other way round.
                IDTSOutput100 o = ComponentMetaData.OutputCollection[errRow == 0 ? 1 : 0];
                int externalMetadata = o.ExternalMetadataColumnCollection.Count;
                if (externalMetadata == 0)
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }
            return status;
        }

        /// <summary>
        /// Resets the component, then creates every custom property with its default, one regular
        /// output that uses external metadata, and an error output.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Reset the component.
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            ch.SetDescriptionAndContactInfo(Res.ExcelSource.Description);
            ch.SetRuntimeConnection(Consts.ExcelConnection, Res.ExcelSource.ConnectionDescription);

            // Excel Sheet:
            ch.SetComponentObjectReference();
            // Sheet and Region use eCPET_NOTIFYCOMPONENT and are the only properties here given an
            // expression type.
            ComponentMetaData.CustomPropertyCollection.New(Consts.Sheet, Res.ExcelSource.SheetDescription, string.Empty, DTSCustomPropertyExpressionType.eCPET_NOTIFYCOMPONENT).TypeConverter = Utils.GetTableEditor();

            // First row has column names:
            ComponentMetaData.CustomPropertyCollection.New(Consts.FirstRowHasColName, Res.ExcelSource.FirstRowHasColNameDescription, true);

            // Excel Region:
            ComponentMetaData.CustomPropertyCollection.New(Consts.Region, Res.ExcelSource.RegionDescription, "0,0,-1,-1", DTSCustomPropertyExpressionType.eCPET_NOTIFYCOMPONENT);

            // Output Type:
            ComponentMetaData.CustomPropertyCollection.New(Consts.OutputType, Res.ExcelSource.OutputTypeDescription, OutputTypes.FormattedValue).TypeConverter = typeof(OutputTypes).AssemblyQualifiedName;

            // Trim Column Names:
            ComponentMetaData.CustomPropertyCollection.New(Consts.TrimColumnNames, Res.ExcelSource.TrimColumnNamesDescription, true);

            // Source type:
            ComponentMetaData.CustomPropertyCollection.New(Consts.SourceType, Res.ExcelSource.SourceTypeDescription, SourceTypes.File).TypeConverter = typeof(SourceTypes).AssemblyQualifiedName;

            // Source variable:
            ComponentMetaData.CustomPropertyCollection.New(Consts.SourceVariable, Res.ExcelSource.SourceVariableDescription, string.Empty).TypeConverter = Utils.GetVariableEditor();

            // Excel Format:
            ComponentMetaData.CustomPropertyCollection.New(Consts.Format, Res.ExcelSource.FormatDescription, ExcelConnectionManager.FormatTypes.Xlsx).TypeConverter = typeof(ExcelConnectionManager.FormatTypes).AssemblyQualifiedName;

            // Add output:
            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = Res.ExcelSource.OutputName;
            // External metadata columns hold the sheet's column names; Validate checks their count
            // and PrimeOutput maps through them to sheet columns.
            output.ExternalMetadataColumnCollection.IsUsed = true;

            // Specify support for error Rows:
            ComponentMetaData.UsesDispositions = true;
            // Validate returns VS_ISCORRUPT unless UsesDispositions is true and there are exactly
            // two outputs, so both lines here are required.
            base.AddErrorOutput(Res.ExcelSource.ErrorOutput, 0, 0);
        }

        /// <summary>
        /// Rebuilds both outputs from the sheet's current column names. Outside design mode with a
        /// variable source, the connection is first pointed at the variable's stream.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Excel file connection manager (FormatType)
            if (!Utils.IsRunningInDesignMode() && SourceType == SourceTypes.Variable)
            {
                GetData();

                connMgr.FormatType = (int)Format;
                connMgr.Connect(inputStream);
            }

            // Without a sheet name no column can be read, so the method throws with an HRESULT
            // instead of refreshing the columns.
            if (string.IsNullOrEmpty(Sheet))
                throw new PipelineComponentHResultException(Res.ExcelSource.SheetNotSpecified, -1071628250);

            ArrayList excelColumnsNames = GetExcelColumnsNames();
            int columns = excelColumnsNames.Count;

            // Create output columns:

            ArrayList inField = new ArrayList();
            // Each output gets its own RefreshColumn objects, with the same name, DT_WSTR type and
            // length as on the regular output.
            ArrayList errField = new ArrayList();

            for (int i = 0; i < columns; i++)
            {
                string columnName = (string)excelColumnsNames[i];

                RefreshColumn rc = new RefreshColumn();
                rc.Name = columnName;
                rc.DataType = DataType.DT_WSTR;
                rc.Length = Consts.DefaultColumnLen;
                inField.Add(rc);

                rc = new RefreshColumn();
                rc.Name = columnName;
                rc.DataType = DataType.DT_WSTR;
                rc.Length = Consts.DefaultColumnLen;
                errField.Add(rc);
            }

            int errorOutputID = 0, errRow = 0;
            GetErrorOutputInfo(
                ref errorOutputID,
                ref errRow);

            IDTSOutput100 outputRow;
            IDTSOutput100 errorRow;

            // errRow is the error output's position, so the regular output is the other one of the
            // two.
            if (errRow == 0)
            {
                outputRow = ComponentMetaData.OutputCollection[1];
                errorRow = ComponentMetaData.OutputCollection[0];
            }
            else
            {
                outputRow = ComponentMetaData.OutputCollection[0];
                errorRow = ComponentMetaData.OutputCollection[1];
            }

            OrderedDictionary outputNames = new OrderedDictionary();
            outputNames[outputRow.Name] = inField;
            outputNames[errorRow.Name] = errField;

            // The ordered dictionary pairs each output name with its column list.
            ch.RefreshOutputColumns(outputNames, false, false);
        }

        /// <summary>
        /// Switching the source type to File clears SourceVariable, so an earlier variable name is
        /// not left behind.
        /// </summary>
        public override IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            // Discard any previously selected variable:
            if (propertyName == Consts.SourceType && (SourceTypes)propertyValue == SourceTypes.File)
                base.SetComponentProperty(Consts.SourceVariable, string.Empty);

            return base.SetComponentProperty(propertyName, propertyValue);
        }

        #endregion

        #region ITableNamesProvider Implementation

        /// <summary>
        /// Caches the sheet names by the ID of the component's first runtime connection. The same
        /// ID returns the cache without opening the workbook; otherwise the names are read from cm.
        /// </summary>
        string[] ITableNamesProvider.GetTables(ConnectionManager cm)
        {
            string connectionManagerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            // connString starts empty, so a first call with a non-empty ID reads the sheets.
            if (connectionManagerID == connString)
            {
                return tables.ToArray();
            }
            else
            {
                tables = new List<string>();
                IExcelConnection ec = (IExcelConnection)cm.AcquireConnection(null);
                ec.Connect();
                try
                {
                    // The names are sorted before they are cached. connString is updated only if
                    // reading succeeds, so a failure forces a fresh read next time.
                    tables.AddRange(ec.GetSheetsList());
                    tables.Sort();
                    connString = connectionManagerID;
                }
                finally
                {
                    // The connection is closed even when GetSheetsList throws.
                    ec.Close();
                }
                return tables.ToArray();
            }
        }
        #endregion

        #region Disabled Methods

        /// <summary>
        /// These four overrides fire an error and throw, so the component keeps no inputs and only
        /// the two outputs created in ProvideComponentProperties.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            // This component is source only, it does not have inputs:
            bool fail;
            ErrorSupport.FireError(ErrorCode.InsertInputNotApplicable, out fail);
            throw new PipelineComponentHResultException(ErrorCode.InsertInputNotApplicable);
        }

        public override void DeleteInput(int inputID)
        {
            // Inputs are not supported:
            bool fail;
            ErrorSupport.FireError(ErrorCode.DeleteInputNotApplicable, out fail);
            throw new PipelineComponentHResultException(ErrorCode.DeleteInputNotApplicable);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            // Custom outputs are not supported:
            bool fail;
            ErrorSupport.FireError(ErrorCode.InsertOutputNotApplicable, out fail);
            throw new PipelineComponentHResultException(ErrorCode.InsertOutputNotApplicable);
        }

        public override void DeleteOutput(int outputID)
        {
            // Custom outputs are not supported:
            bool fail;
            ErrorSupport.FireError(ErrorCode.DeleteOutputNotApplicable, out fail);
            throw new PipelineComponentHResultException(ErrorCode.DeleteOutputNotApplicable);
        }

        /// <summary>
        /// Only CannotConvert gets a description; every other code returns null.
        /// </summary>
        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string err = null;

            if (iErrorCode == ErrorCode.Common.CannotConvert)
            {
                err = ComponentMetaData.GetErrorDescription(iErrorCode);
            }

            return err;
        }

        /// <summary>
        /// Lets users give output columns a type other than the default DT_WSTR(250); PrimeOutput
        /// then converts each cell's text to that type through ConvertValue.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(
            int outputID,
            int outputColumnID,
            DataType dataType,
            int length,
            int precision,
            int scale,
            int codePage)
        {
            ComponentMetaData
                .OutputCollection.GetObjectByID(outputID)
                .OutputColumnCollection.GetObjectByID(outputColumnID)
                    .SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Design-time properties

        /// <summary>
        /// Gets the display clause of the category.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.ExcelSource.Description; }
        }

        /// <summary>
        /// Gets the display name of the component.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.ExcelSource.DisplayName; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts connMgr to the concrete ExcelConnection type; the result is null when no
        /// connection is held.
        /// </summary>
        internal ExcelConnection Connection
        {
            get { return (ExcelConnection)connMgr; }
        }

        /// <summary>
        /// Gets the name of the Excel worksheet.
        /// </summary>
        internal string Sheet
        {
            get { return ch.GetProperty(Consts.Sheet).Value.ToString(); }
        }

        /// <summary>
        /// Gets the flag specifying whether the the first row in
        /// sheet has column names.
        /// </summary>
        internal bool FirstRowHasColName
        {
            get { return (bool)ch.GetProperty(Consts.FirstRowHasColName).Value; }
        }

        /// <summary>
        /// Gets the flag specifying whether the the column names should be
        /// trimmed.
        /// </summary>
        internal bool TrimColumnNames
        {
            get { return (bool)ch.GetProperty(Consts.TrimColumnNames).Value; }
        }

        /// <summary>
        /// Gets the worksheet region from which the data extraction is done.
        /// </summary>
        internal Rectangle Region
        {
            get
            {
                // A value without a comma is treated as a named range on Sheet and resolved
                // through connMgr, so a named range needs an acquired connection. For example,
                // "2,5,3,-1" means column 2, row 5, three columns wide, down to the last row.
                string strRegion = ch.GetPropertyAsString(Consts.Region, string.Empty);

                if (!strRegion.Contains(","))
                {
                    int startCol, startRow, width, height;
                    connMgr.GetNamedRangeRegion(
                        Sheet,
                        strRegion,
                        out startCol,
                        out startRow,
                        out width,
                        out height);
                    // The named range's bounds are formatted back to "x,y,w,h" so both forms are
                    // parsed by GetRectangleFromString.
                    strRegion =
                        GetStringFromRectangle(new Rectangle(startCol, startRow, width, height));
                }

                return GetRectangleFromString(strRegion);
            }
        }

        /// <summary>
        /// Gets the output type that defines the source of data.
        /// </summary>
        internal OutputTypes OutputType
        {
            get { return (OutputTypes)ch.GetProperty(Consts.OutputType).Value; }
        }

        internal ExcelConnectionManager.FormatTypes Format
        {
            get { return (ExcelConnectionManager.FormatTypes)ch.GetProperty(Consts.Format).Value; }
        }

        internal string SourceVariable
        {
            get { return ch.GetProperty(Consts.SourceVariable).Value.ToString(); }
        }

        /// <summary>
        /// Defines the source type for the Excel file, either file or variable.
        /// </summary>
        internal SourceTypes SourceType
        {
            get { return (SourceTypes)ch.GetProperty(Consts.SourceType).Value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts the specified SSIS rectangle string to rectangle object.
        /// </summary>
        /// <param name="rectangle">The string representation of SSIS rectangle.</param>
        /// <returns>Rectangle object.</returns>
        internal static Rectangle GetRectangleFromString(string rectangle)
        {
            // Exactly four comma-separated integers are required. For example, "1,2,-1,-1" gives
            // X=1, Y=2, Width=-1, Height=-1; non-numeric parts make Convert.ToInt32 throw.
            string[] nums = rectangle.Split(',');
            Utils.Requires(nums.Length == 4, "Invalid number of arguments.");

            return new Rectangle(
                Convert.ToInt32(nums[0]),
                Convert.ToInt32(nums[1]),
                Convert.ToInt32(nums[2]),
                Convert.ToInt32(nums[3]));
        }

        internal static string GetStringFromRectangle(Rectangle rectangle)
        {
            // Produces the "x,y,w,h" form that GetRectangleFromString parses.
            return string.Format("{0},{1},{2},{3}", rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Extraxts Excel column names from the workboox.
        /// </summary>
        /// <returns>ArrayList object containign column names.</returns>
        private ArrayList GetExcelColumnsNames()
        {
            // Names follow sheet order from the region's start column; GetExcelColumns relies on a
            // name's position here to find its sheet column.
            ArrayList excelColumns = new ArrayList();

            Rectangle rect = Region;
            int startCol = rect.X;
            int cols = rect.Width;

            // When width equals to -1, the whole sheet should be read:
            if (cols == -1)
            {
                // For example, a sheet of 10 columns with X = 3 gives 10 - 3 + 1 = 8 columns,
                // covering columns 3 through 10.
                cols = connMgr.GetColumnsCount(Sheet) - startCol + 1;
            }

            if (FirstRowHasColName)
            {
                // Resolved locally because the sheetIndex field is set only in PreExecute, which
                // need not have run when metadata is rebuilt.
                int sheetIndex = connMgr.GetSheetIndex(Sheet);
                int startRow = rect.Y;

                Hashtable hash = Utils.CreateCaseInsensitiveHashtable();

                for (int i = 0; i < cols; i++)
                {
                    // Header names are always read as formatted values, whatever OutputType is set
                    // to.
                    string columnName =
                        ComponentHelper.GetValidColumnName(
                            connMgr.GetCellValue(sheetIndex, startCol + i, startRow));

                    // Trim column name:
                    if (TrimColumnNames)
                        columnName = columnName.Trim();

                    // Empty column name????  Ugh
                    if (string.IsNullOrEmpty(columnName))
                        columnName = string.Format("Column{0}", 1 + i);

                    // Check if name already exists, and if so build a new one:
                    string colname = columnName;
                    int iter = 1;

                    // A name already in hash gets _1, _2 and so on appended until it is unused.
                    // For example, headers A, A, A become A, A_1, A_2.
                    while (hash.Contains(colname))
                    {
                        colname = string.Format("{0}_{1}", columnName, iter);
                        iter++;
                    }
                    hash[colname] = null;

                    excelColumns.Add(colname);
                }
            }
            else
            {
                // Without a header row, names are Column1 through ColumnN, numbered from the
                // region's first column.
                for (int i = 0; i < cols; i++)
                {
                    excelColumns.Add(string.Format("Column{0}", 1 + i));
                }
            }

            return excelColumns;
        }

        /// <summary>
        /// Get column names in the current workbook.
        /// </summary>
        /// <returns>HashTable containing column indices and names.</returns>
        private Hashtable GetExcelColumns()
        {
            // Uses the regular output's external metadata columns. PrimeOutput also looks up
            // error-output column names in this same table.
            Hashtable excelColumns = new Hashtable();

            int splitterOuputID = 0;
            int splitterErrOutputID = 0;

            GetErrorOutputInfo(
                ref splitterOuputID,
                ref splitterErrOutputID);

            IDTSOutput100 output = ComponentMetaData.OutputCollection[splitterErrOutputID == 0 ? 1 : 0];

            ArrayList allColumns = GetExcelColumnsNames();

            int length = output.ExternalMetadataColumnCollection.Count;
            int startCol = Region.X;

            for (int i = 0; i < length; i++)
            {
                IDTSExternalMetadataColumn100 column = output.ExternalMetadataColumnCollection[i];

                // A name's position in the list rebuilt from the sheet gives its offset within the
                // region, so renamed or removed headers are not found.
                int colIndex = allColumns.IndexOf(column.Name);

                if (colIndex == -1)
                {
                    ch.FireWarning(Res.Common.ColumnNotFound_1P, column.Name);
                    excelColumns[column.Name] = -1;
                }
                else
                {
                    // For example, with X = 3, the name at position 2 maps to sheet column 5.
                    excelColumns[column.Name] = startCol + colIndex;
                }
            }
            return excelColumns;
        }

        /// <summary>
        /// Loads the variable's content once and keeps it for the instance's lifetime until
        /// PostExecute disposes it.
        /// </summary>
        private void GetData()
        {
            if (inputStream == null)
            {
                // The loaded stream is wrapped so that Position can be reset below.
                Stream stream = ch.LoadStream(SourceVariable, true, 65001);
                inputStream = Utils.GetSeekableStream(stream);
            }

            // Rewinding lets every Connect, whether from ReinitializeMetaData or PreExecute, read
            // the workbook from its start.
            inputStream.Position = 0;
        }

        /// <summary>
        /// Shared by PrimeOutput for both the main and the error buffer, so both read cells in the
        /// same way.
        /// </summary>
        internal static string GetCellValue(
            IExcelConnection connMgr,
            OutputTypes outputType,
            int sheetIndex,
            int colIndex,
            int rowIndex)
        {
            string val = null;

            // A column missing from the sheet (-1 from GetExcelColumns) yields null without
            // touching the connection.
            if (colIndex == -1)
                return val;

            switch (outputType)
            {
                case OutputTypes.FormattedValue:
                    val = connMgr.GetCellValue(sheetIndex, colIndex, rowIndex);
                    break;
                case OutputTypes.RawValue:
                    val = connMgr.GetCellRawValue(sheetIndex, colIndex, rowIndex);
                    break;
                case OutputTypes.Formula:
                    val = connMgr.GetCellFormula(sheetIndex, colIndex, rowIndex);
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, outputType));
            }
            return val;
        }

        /// <summary>
        /// Converts the local formatted value to the buffer data type.
        /// </summary>
        private object ConvertValue(DataType dt, string val)
        {
            // With the invariant locale, the text is returned unchanged and no conversion is
            // attempted here.
            if (ComponentMetaData.LocaleID == CultureInfo.InvariantCulture.LCID)
                return val;

            bool field = false;
            // The buffer type is mapped to one that fits a managed type, and the text is converted
            // using the thread culture that PrimeOutput set. For example, DT_I4 and "42" give
            // Int32 42; a failure throws into PrimeOutput's disposition handling.
            dt = PipelineComponent.ConvertBufferDataTypeToFitManaged(dt, ref field);
            return Convert.ChangeType(val, PipelineComponent.BufferTypeToDataRecordType(dt));
        }

        #endregion
    }
}
