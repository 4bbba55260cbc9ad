/*
 * Implements an SSIS source adapter that outputs rows handed over by a separate
 * DataFlowDestination component, which it reaches through a package connection. At design time,
 * ProvideComponentProperties creates the single output, a hidden self-reference property and the
 * property holding the destination's reference id. ReinitializeMetaData builds the output columns
 * from the destination's schema table, and Validate checks them against it. At run time
 * AcquireConnections must run first: it gets the IPackageConnection and resolves the destination
 * object from the reference id. PreExecute then starts the connection, PrimeOutput copies each row
 * the destination delivers until it signals end of rowset, and PostExecute waits for the
 * connection to finish; any edit to inputs, outputs, columns or data types is refused.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using BLOBObject = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSBLOBObject100;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Source for DataFlow Link
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "DataFlowLink.Source.ico",
        LocalizationType = typeof(DataFlowSource))]
    public class DataFlowSource : PipelineComponentEx
    {
        /// <summary>
        /// Helper bound to this component in the constructor, used for property lookup, runtime
        /// connection setup, connection error handling and the licence check.
        /// </summary>
        private ComponentHelper helper;
        /// <summary>
        /// Cleared and reassigned by AcquireConnections; PreExecute, PostExecute and
        /// FindDestinationMetaData dereference it, so AcquireConnections has to have run first.
        /// </summary>
        private IPackageConnection packageConnection;
        /// <summary>
        /// Resolved in AcquireConnections only when the DataFlowDestination property is non-empty,
        /// and cleared in ReleaseConnections. Validate and ReinitializeMetaData check it for null,
        /// while PrimeOutput and GetInputColumns use it directly.
        /// </summary>
        private DataFlowDestination destination;
        public MulticastData MulticastData;

        /// <summary>
        /// Constructor
        /// </summary>
        public DataFlowSource()
        {
            // use the helper
            helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // if metadata was not initialized than exit
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            // Stores this instance in the hidden SourceRef property so the live object can be
            // reached through the metadata. It also reattaches the editor type name, which is
            // rebuilt from the loaded assembly's full name.
            try
            {
                // get the references to properties
                helper.GetProperty(Consts.SourceRef).Value = this;
                helper.GetProperty(Consts.DataFlowDestination).UITypeEditor = GetUITypeEditor();
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException from these property lookups is reported with its message
                // and then turned into an InitializeFailed HRESULT, which stops initialization.
                bool fail = false;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.GeneralError,
                    out fail,
                    ex.Message);
                throw new PipelineComponentHResultException(ErrorCodes.InitializeFailed);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// PrimeOutput
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Validate requires exactly one output, so the first buffer is the only one.
                var buffer = buffers[0];
                // Reads the managed buffer's private native buffer field through reflection, so
                // cells can be written directly from raw DTP_VARIANT values and BLOB objects.
                var nativeBuffer = (WelreRio.SqlServer.SSIS.Patch.IDTSBufferR)
                    Utils.GetField(buffer, "m_pbuffer");
                // These stay null until the destination has a buffer manager. The column mapping
                // is then built once and reused for every later row.
                int[] inputColumns = null;
                DTP_VARIANT[] inBuffer = null;
                BLOBObject[] blobs = null;
                bool[] lobColumns = null;
                // Registers before the first wait; GetData and IncrementProcessedRows later
                // receive this same instance.
                destination.RegisterConsumer(this);

                do
                {
                    // Blocks until the destination signals; each wake-up copies at most one row.
                    destination.EventRead.WaitOne();
                    // read the source
                    if (inputColumns == null)
                    {
                        // Without a buffer manager there is nothing to map yet. The loop stops if
                        // the destination already reports end of rowset; otherwise it waits again.
                        // In a do-while, continue jumps to the condition, so the loop also ends if
                        // end of rowset was set in the meantime.
                        if (destination.BufferManager == null)
                        {
                            if (destination.EndOfRowset)
                                break;
                            continue;
                        }
                        // LOB columns get no DTP_VARIANT, because their values travel through the
                        // blobs array instead. For example, with three columns where the second is
                        // DT_NTEXT, inBuffer[1] stays default and blobs[1] carries the value.
                        inputColumns = GetInputColumns(out lobColumns);
                        var columnCount = inputColumns.Length;
                        inBuffer = new DTP_VARIANT[columnCount];
                        blobs = new BLOBObject[columnCount];
                        for (var i = 0; i < columnCount; i++)
                            if (!lobColumns[i])
                                inBuffer[i] = new DTP_VARIANT();
                    }

                    // GetData fills inBuffer and blobs for the next row; when it returns false,
                    // nothing is added on this wake-up.
                    if (destination.GetData(this, inBuffer, blobs, inputColumns, lobColumns))
                    {
                        IncrementRowsRead(1);

                        // Cells are written by position i, the same index used for inputColumns,
                        // which follows the order of the output column collection.
                        buffer.AddRow();
                        var row = buffer.CurrentRow;

                        for (var i = 0; i < inputColumns.Length; i++)
                        {
                            if (lobColumns[i])
                            {
                                // The BLOB is copied into the row and then reset, so the same
                                // object can be reused for the next row's value.
                                nativeBuffer.SetBLOBFromObject(row, i, blobs[i]);
                                blobs[i].ResetData();
                                continue;
                            }

                            unsafe
                            {
                                // Pinning keeps the array element's address fixed while the native
                                // SetData reads from it.
                                fixed (void* pV = &inBuffer[i])
                                {
                                    nativeBuffer.SetData(row, i, pV);
                                }
                            }
                        }
                        // Reported only after every column of the row has been written.
                        destination.IncrementProcessedRows(this);
                    }
                } while (!destination.EndOfRowset);

                // Reached when the destination reports end of rowset, including when no row was
                // ever delivered.
                buffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                bool cancel;
                // Reports the exception text first and the component identity second. The HRESULT
                // exception then fails the component in the pipeline.
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.GeneralError,
                    out cancel,
                    Utils.GetExceptionMessage(ex,
                        null));
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.ComponentFailed,
                    out cancel,
                    ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(ErrorCodes.ComponentFailed);
            }
        }

        /// <summary>
        /// PreExecute
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();
            // Starts the package connection's work before PrimeOutput begins waiting for rows;
            // PostExecute's WaitToFinish is its counterpart.
            packageConnection.Execute();
        }

        /// <summary>
        /// PostExecute
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();
            packageConnection.WaitToFinish();
        }

        /// <summary>
        /// AcquireConnections
        /// </summary>
        /// <param name="transaction"></param>
        public override void AcquireConnections(object transaction)
        {
            // Reset first, so a failed acquisition leaves no connection from an earlier call.
            packageConnection = null;

            // get the connection
            IDTSRuntimeConnection100 runtimeConnection;

            try
            {
                // The indexer throws when no runtime connection has this name; that case is
                // reported as MissingRuntimeConnection.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.PackageConnection];
            }
            catch (Exception)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.MissingRuntimeConnection,
                    out fail,
                    Consts.PackageConnection);

                throw new PipelineComponentHResultException(ErrorCodes.MissingRuntimeConnection);
            }

            var connectionManager = runtimeConnection.ConnectionManager;

            // The runtime connection exists but no connection manager is assigned to it.
            if (connectionManager == null)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.MissingConnectionManager,
                    out fail,
                    runtimeConnection.ConnectionManagerID);

                throw new PipelineComponentHResultException(ErrorCodes.MissingConnectionManager);
            }

            try
            {
                // The object returned by the connection manager must be an IPackageConnection. Any
                // failure, an invalid cast included, goes to the helper.
                packageConnection = (IPackageConnection)connectionManager.AcquireConnection(null);
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }


            // An empty reference leaves destination unresolved, which Validate and
            // ReinitializeMetaData later report as PropertyNotLocated.
            string refId = helper.GetPropertyAsString(Consts.DataFlowDestination, string.Empty);
            if (!string.IsNullOrEmpty(refId))
                try
                {
                    // Any failure here becomes PropertyNotLocated: a wrong object type, a missing
                    // property or a value that is not a DataFlowDestination.
                    IDTSComponentMetaData100 dataFlowComponentMetaData = FindDestinationMetaData(refId);
                    lock (dataFlowComponentMetaData)
                        destination =
                            (DataFlowDestination)
                                dataFlowComponentMetaData.CustomPropertyCollection[Consts.DataFlowDestination].Value;
                }
                catch (Exception)
                {
                    bool fail;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCodes.PropertyNotLocated,
                        out fail,
                        Consts.DataFlowDestination,
                        base.ComponentMetaData.IdentificationString);
                    throw new PipelineComponentHResultException(ErrorCodes.PropertyNotLocated);
                }
        }

        /// <summary>
        /// ReleaseConnections
        /// </summary>
        public override void ReleaseConnections()
        {
            // Only the destination reference is dropped; packageConnection keeps its value until
            // the next AcquireConnections.
            destination = null;
        }

        /// <summary>
        /// Checks run in a fixed order. Structural problems return VS_ISCORRUPT, a missing
        /// destination returns VS_ISBROKEN, and column problems return VS_NEEDSNEWMETADATA. Every
        /// output column is checked, and each mismatch is reported before the result is returned.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            // call the base validation
            var result = base.Validate();
            if (result == DTSValidationStatus.VS_ISCORRUPT)
            {
                return result;
            }

            // this component has only one output
            if (ComponentMetaData.InputCollection.Count > 0)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // get the output
            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Check if there are no custom errors and warnings
            if (!ComponentMetaData.UsesDispositions)
            {
                bool cancel;
                ErrorSupport.FireError(ErrorCodes.DispositionsNotUsed, out cancel);

                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // if metadata are not validated, then exit
            if (!ComponentMetaData.ValidateExternalMetadata)
                return result;

            // Validate has already ensured this output exists.
            var output = ComponentMetaData.OutputCollection[0];

            // if no columns are selected then exit
            if (output.ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            // connect to the source
            string refId = helper.GetPropertyAsString(Consts.DataFlowDestination, string.Empty);
            // At design time destination is set only after AcquireConnections, so external
            // metadata can be checked only once the reference has been resolved.
            if (string.IsNullOrEmpty(refId) || null == destination)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.PropertyNotLocated,
                    out fail,
                    Consts.DataFlowDestination,
                    base.ComponentMetaData.IdentificationString);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            var schemaTable = destination.GetSchemaTable();

            var schemaTableRowCount = schemaTable.Rows.Count;

            var validateSuccess = true;

            var numOutputColumns = output.OutputColumnCollection.Count;
            for (var i = 0; i < numOutputColumns; i++)
            {
                var outColumn = output.OutputColumnCollection[i];
                // Follows the link that ReinitializeMetaData sets between each output column and
                // its external metadata column.
                var externalMetaDataColumn = output.ExternalMetadataColumnCollection.GetObjectByID(
                    outColumn.ExternalMetadataColumnID);

                var columnName = externalMetaDataColumn.Name;

                var found = false;

                DataRow schemaRow = null;
                // Linear search with exact, case-sensitive name comparison. After the break,
                // schemaRow holds the matching row.
                for (int j = 0; j < schemaTableRowCount; j++)
                {
                    schemaRow = schemaTable.Rows[j];

                    if (columnName == (string)schemaRow[SchemaTableColumn.ColumnName])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        ErrorCodes.SchemaMissingColumn,
                        out cancel,
                        outColumn.IdentificationString);

                    validateSuccess = false;
                    continue;
                }

                DataType dataType;
                int length;
                int precision;
                int scale;
                int codePage;

                GetDtsTypeFromDataRecord(schemaRow, out dataType, out length, out precision, out scale, out codePage);

                // All five type properties must match exactly. For example, an output column of
                // length 50 against a schema ColumnSize of 100 is reported as SchemaMismatch.
                if ((outColumn.DataType != dataType) ||
                    (outColumn.Length != length) ||
                    (outColumn.Precision != precision) ||
                    (outColumn.Scale != scale) ||
                    (outColumn.CodePage != codePage))
                {
                    bool cancel;
                    // The error message uses the CLR type from the schema row's DataType column,
                    // not the DTS type.
                    Type type = (Type)schemaRow[SchemaTableColumn.DataType];

                    ErrorSupport.FireErrorWithArgs(
                        ErrorCodes.SchemaMismatch,
                        out cancel,
                        outColumn.IdentificationString,
                        type.ToString(),
                        (string)schemaRow[SchemaTableColumn.ColumnName]);

                    validateSuccess = false;
                    continue;
                }
            }

            schemaTable.Dispose();

            if (!validateSuccess)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            return result;
        }

        /// <summary>
        /// The output layout is fixed by the destination's schema, so this and the following
        /// structural edits fire a design-time error and throw. The change therefore never takes
        /// effect.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool fail;
            ErrorSupport.FireError(
                ErrorCodes.CannotAddInput,
                out fail);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddInput);
        }

        public override void DeleteInput(int inputID)
        {
            bool fail;
            ErrorSupport.FireError(
                ErrorCodes.CannotDeleteInput,
                out fail);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteInput);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool fail;
            ErrorSupport.FireError(
                ErrorCodes.CannotAddOutput,
                out fail);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddOutput);
        }

        public override void DeleteOutput(int outputID)
        {
            bool fail;
            ErrorSupport.FireError(
                ErrorCodes.CannotDeleteOutput,
                out fail);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteOutput);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(
            int outputID,
            int outputColumnIndex,
            string name,
            string description)
        {
            bool fail;
            ErrorSupport.FireError(
                ErrorCodes.CannotAddOutputColumn,
                out fail);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddOutputColumn);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool fail;
            ErrorSupport.FireError(
                ErrorCodes.CannotDeleteOutputColumn,
                out fail);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteOutputColumn);
        }

        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string str = null;
            // A description is returned for this single code only; every other code yields null.
            if (iErrorCode == -1071628257)
            {
                str = ComponentMetaData.GetErrorDescription(iErrorCode);
            }

            return str;
        }

        public override void SetOutputColumnDataTypeProperties(
            int iOutputID,
            int iOutputColumnID,
            DataType eDataType,
            int iLength,
            int iPrecision,
            int iScale,
            int iCodePage)
        {
            // Column types come from the destination schema and cannot be set by hand. The
            // COMException carries the error code as its HRESULT.
            bool fail;
            ErrorSupport.FireErrorWithArgs(
                ErrorCodes.DataTypeChangeNotAllowed,
                out fail,
                ComponentMetaData.IdentificationString);
            throw new COMException(string.Empty, ErrorCodes.DataTypeChangeNotAllowed);
        }

        /// <summary>
        /// ProvideComponentProperties
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // clean all outputs and inputs
            RemoveAllInputsOutputsAndCustomProperties();

            // Validate returns VS_ISCORRUPT when UsesDispositions is false. With
            // ValidateExternalMetadata set, it also compares the columns against the destination
            // schema.
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            helper.SetDescriptionAndContactInfo(Res.DataFlowLink.SourceDescription);

            helper.SetRuntimeConnection(
                Consts.PackageConnection,
                Res.DataFlowLink.PackageConnectionDescription);

            // add ref to this class
            ExtensionMethods.NewHidden(ComponentMetaData.CustomPropertyCollection,
                Consts.SourceRef,
                this).Description = Res.DataFlowLink.SourceDescription;

            // add DataFlow destination property
            ExtensionMethods.New(ComponentMetaData.CustomPropertyCollection,
                Consts.DataFlowDestination,
                Res.DataFlowLink.DataFlowDestinationDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT).UITypeEditor
                = GetUITypeEditor();

            // add the output
            var output = ComponentMetaData.OutputCollection.New();

            output.Name = Res.DataFlowLink.SourceOutputName;
            // External metadata columns are enabled here and filled by ReinitializeMetaData.
            output.ExternalMetadataColumnCollection.IsUsed = true;
        }

        /// <summary>
        /// ReinitializeMetaData
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // connect to the source
            string refId = helper.GetPropertyAsString(Consts.DataFlowDestination, string.Empty);
            if (string.IsNullOrEmpty(refId) || null == destination)
            {
                bool fail;
                ErrorSupport.FireErrorWithArgs(
                    ErrorCodes.PropertyNotLocated,
                    out fail,
                    Consts.DataFlowDestination,
                    base.ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(ErrorCodes.PropertyNotLocated);
            }

            // Both column collections are rebuilt from scratch. Each schema row gets one external
            // and one output column at the same position, linked through ExternalMetadataColumnID.
            var output = ComponentMetaData.OutputCollection[0];
            var schemaTable = destination.GetSchemaTable();

            output.OutputColumnCollection.RemoveAll();
            output.ExternalMetadataColumnCollection.RemoveAll();

            var schemaTableRowCount = schemaTable.Rows.Count;
            for (var i = 0; i < schemaTableRowCount; i++)
            {
                var schemaRow = schemaTable.Rows[i];
                var name = schemaRow[SchemaTableColumn.ColumnName] as string;

                // A missing or empty name aborts the rebuild after both collections have already
                // been cleared.
                if (string.IsNullOrEmpty(name))
                {
                    bool fail;
                    ErrorSupport.FireError(
                        ErrorCodes.BadColumnName,
                        out fail);

                    throw new PipelineComponentHResultException(ErrorCodes.BadColumnName);
                }

                DataType dataType;
                int length;
                int precision;
                int scale;
                int codePage;

                GetDtsTypeFromDataRecord(schemaRow, out dataType, out length, out precision, out scale, out codePage);

                var extCol = output.ExternalMetadataColumnCollection.NewAt(i);

                extCol.Name = name;
                extCol.DataType = dataType;
                extCol.Length = length;
                extCol.Precision = precision;
                extCol.Scale = scale;
                extCol.CodePage = codePage;

                var outputColumn = output.OutputColumnCollection.NewAt(i);

                outputColumn.Name = name;
                outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
                outputColumn.ExternalMetadataColumnID = extCol.ID;

                // Any conversion error or truncation on these columns fails the component.
                outputColumn.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                outputColumn.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                outputColumn.ErrorOrTruncationOperation = Res.DataFlowLink.ErrorOrTruncationOperationConversion;
            }

            schemaTable.Dispose();

            // A SynchronousInputID of 0 makes the output asynchronous, so it gets its own buffer,
            // which PrimeOutput fills.
            output.ExclusionGroup = 0;
            output.SynchronousInputID = 0;
        }

        internal static void GetDtsTypeFromDataRecord(
            DataRow schemaRow,
            out DataType dataType,
            out int length,
            out int precision,
            out int scale,
            out int codePage)
        {
            // ProviderType must already hold a DTS DataType value, because it is cast directly.
            // ColumnSize and a CodePage column must both be present and hold ints; a missing
            // column or DBNull makes the indexer or the cast throw. Precision and scale pass
            // through Convert.ToInt16 before widening to int.
            dataType = (DataType)schemaRow[SchemaTableColumn.ProviderType];
            length = (int)schemaRow[SchemaTableColumn.ColumnSize];
            precision = Convert.ToInt16(schemaRow[SchemaTableColumn.NumericPrecision]);
            scale = Convert.ToInt16(schemaRow[SchemaTableColumn.NumericScale]);
            codePage = (int)schemaRow["CodePage"];
        }

        [Browsable(false)]
        public static string ComponentDescription => Res.DataFlowLink.SourceDescription;

        [Browsable(false)]
        public static new string ComponentDisplayName => Res.DataFlowLink.SourceDisplayName;

        /// <summary>
        /// Gives other classes in the assembly read access to the connection and destination
        /// resolved by AcquireConnections.
        /// </summary>
        internal IPackageConnection Connection => packageConnection;

        internal DataFlowDestination Destination => destination;

        /// <summary>
        /// Maps each output column, by name, to the matching input column of the destination and
        /// then to that column's index in the destination buffer, found through its lineage ID. It
        /// also flags DT_NTEXT, DT_TEXT and DT_IMAGE columns as LOBs. An output column with no
        /// same-named input keeps index 0 and is not flagged; with duplicate input names, the last
        /// match wins.
        /// </summary>
        private int[] GetInputColumns(out bool[] lobColumns)
        {
            int[] inputColumns = null;

            var inputMetaData = destination.ComponentMetaData.InputCollection[0];
            var numInputColumns = inputMetaData.InputColumnCollection.Count;

            var outputMetaData = base.ComponentMetaData.OutputCollection[0];
            var numOutputColumns = outputMetaData.OutputColumnCollection.Count;

            inputColumns = new int[numOutputColumns];
            lobColumns = new bool[numOutputColumns];

            // create the input and output columns cross reference
            for (int i = 0; i < numOutputColumns; i++)
            {
                IDTSOutputColumn100 column = outputMetaData.OutputColumnCollection[i];
                string columnName = column.Name;
                for (int j = 0; j < numInputColumns; j++)
                {
                    IDTSInputColumn100 inputColumn = inputMetaData.InputColumnCollection[j];

                    if (columnName == inputColumn.Name)
                    {
                        inputColumns[i] = destination.BufferManager.FindColumnByLineageID(
                            inputMetaData.Buffer,
                            inputColumn.LineageID);

                        lobColumns[i] =
                            column.DataType == DataType.DT_NTEXT ||
                            column.DataType == DataType.DT_TEXT ||
                            column.DataType == DataType.DT_IMAGE;
                    }
                }
            }
            return inputColumns;
        }

        /// <summary>
        /// Looks up the reference id through the package connection and requires bit 2 of the
        /// object's ObjectType; otherwise it throws ApplicationException. The discarded cast makes
        /// the call throw early when the property value is not a DataFlowDestination.
        /// </summary>
        private IDTSComponentMetaData100 FindDestinationMetaData(string refId)
        {
            IDTSComponentMetaData100 collectorComponentMetaData = null;
            // find the source by refId
            collectorComponentMetaData = (IDTSComponentMetaData100)packageConnection.GetObjectFromPackage(refId);

            if (((int)collectorComponentMetaData.ObjectType & 2) != 0)
            {
                _ = (DataFlowDestination)collectorComponentMetaData.CustomPropertyCollection[Consts.DataFlowDestination].Value;
            }
            else
                throw new ApplicationException(Res.Connections.InvalidDataFlowDestination);

            return collectorComponentMetaData;
        }

        /// <summary>
        /// Reads the native column layout array through reflection and returns each buffer column's
        /// status offset, indexed by buffer column.
        /// </summary>
        private unsafe int[] GetStatusOffsets(PipelineBuffer buffer)
        {
            var numBuffCols = buffer.ColumnCount;
            var buffCols = new int[numBuffCols];
            var buffColLayouts = (DTP_BUFFCOL*)Pointer.Unbox(Utils.GetField(buffer, "m_pBuffColLayout"));

            for (var iBuffCol = 0; iBuffCol < numBuffCols; iBuffCol++)
                buffCols[iBuffCol] = buffColLayouts[iBuffCol].lStatusOffset;

            return buffCols;
        }

        private string GetUITypeEditor()
        {
            // Builds an assembly-qualified type name from the assembly that the ComponentMetaData
            // runtime type was loaded from.
            return "WelreRio.SqlServer.SSIS.PackageMetaDataFormUITypeEditor, " +
                $"{ComponentMetaData.GetType().Assembly.FullName}";
        }

        /// <summary>
        /// HRESULT values passed to ErrorSupport and to the thrown exceptions.
        /// </summary>
        private static class ErrorCodes
        {
            public const int GeneralError = -1073548540;
            public const int InitializeFailed = -1073741774;
            public const int ComponentFailed = -1071607563;
            public const int MissingRuntimeConnection = -1071611878;
            public const int MissingConnectionManager = -1071611877;
            public const int PropertyNotLocated = -1071607640;
            public const int DispositionsNotUsed = -1073450961;
            public const int SchemaMissingColumn = -1071611008;
            public const int SchemaMismatch = -1071611009;
            public const int CannotAddInput = -1071611890;
            public const int CannotDeleteInput = -1071611888;
            public const int CannotAddOutput = -1071611889;
            public const int CannotDeleteOutput = -1071611887;
            public const int CannotAddOutputColumn = -1071611879;
            public const int CannotDeleteOutputColumn = -1071611880;
            public const int DataTypeChangeNotAllowed = -1071611011;
            public const int BadColumnName = -1071615978;
        }

        /// <summary>
        /// The same strings are used both when the properties and the runtime connection are
        /// created and when they are looked up, so the two must stay in step.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Connection name
            /// </summary>
            public const string PackageConnection = "PackageConnection";

            /// <summary>
            /// Source component reference
            /// </summary>
            public const string SourceRef = "DataFlowSource";

            /// <summary>
            /// Aggregated source type
            /// </summary>
            public const string DataFlowDestination = "DataFlowDestination";
        }
    }
}
