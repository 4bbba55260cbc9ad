/*
 * Supplies an SSIS data flow with rows taken from a linked DataFlowDestination component reached
 * through a package connection, acting as a source adapter with no inputs and a single output. At
 * design time ProvideComponentProperties and ReinitializeMetaData build the output columns from
 * the destination's schema table, and Validate checks them against it column by column. At run
 * time AcquireConnections obtains the package connection and resolves the destination object from
 * the path in the DataFlowDestination property; PreExecute starts the connection and PostExecute
 * waits on it. PrimeOutput registers with the destination, waits on its read event, maps output
 * columns to the destination's buffer columns by name, and copies each row it gets into the output
 * buffer until the destination reports end of rowset.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Patch;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class as an SSIS source adapter; the LocalizationType points at this class,
    /// whose static ComponentDisplayName and ComponentDescription properties supply those strings
    /// from resources.
    /// </summary>
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter, IconResource = "DataFlowLink.Source.ico", LocalizationType = typeof(DataFlowSource))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    public class DataFlowSource : PipelineComponentEx
    {
        /// <summary>
        /// Names of the runtime connection and custom properties. The DataFlowDestination name is
        /// used twice: on this component the property holds the destination's path as a string,
        /// while on the destination component's metadata the property of the same name holds the
        /// DataFlowDestination object itself.
        /// </summary>
        private static class Consts
        {
            public const string PackageConnection = "PackageConnection";
            /// <summary>
            /// Hidden property whose value ProvideComponentProperties and Initialize set to this
            /// instance.
            /// </summary>
            public const string SourceRef = "DataFlowSource";
            public const string DataFlowDestination = "DataFlowDestination";
        }

        /// <summary>
        /// Negative HRESULT-style codes passed to ErrorSupport when firing errors and carried by
        /// the PipelineComponentHResultException or COMException thrown afterwards.
        /// </summary>
        private static class ErrorCodes
        {
            public const int UnexpectedError = -1073548540;
            public const int Uninitialized = -1073741774;
            public const int PrimeOutputFailed = -1071607563;
            public const int InvalidConnectionManagerId = -1071611878;
            public const int NoConnectionManager = -1071611877;
            public const int InvalidCustomPropertyValue = -1071607640;
            public const int DispositionsRequired = -1073450961;
            public const int ColumnMissing = -1071611008;
            public const int ColumnMetadataMismatch = -1071611009;
            public const int CannotAddInput = -1071611890;
            public const int CannotDeleteInput = -1071611888;
            public const int CannotAddOutput = -1071611889;
            public const int CannotDeleteOutput = -1071611887;
            public const int CannotAddOutputColumn = -1071611879;
            public const int CannotDeleteOutputColumn = -1071611880;
            /// <summary>
            /// The only code DescribeRedirectedErrorCode gives a description for; every other code
            /// gets null.
            /// </summary>
            public const int RedirectedRowError = -1071628257;
            public const int CannotSetDataTypeProperties = -1071611011;
            public const int MissingColumnName = -1071615978;
        }

        #region Private Members

        /// <summary>
        /// Helper object that does most of the attribute handling for the datasource component.
        /// </summary>
        private ComponentHelper m_componentHelper;

        /// <summary>
        /// Package connection for reading.
        /// </summary>
        private IPackageConnection m_packageConnection;

        /// <summary>
        /// Linked destination component supplying the rows.
        /// </summary>
        private DataFlowDestination m_destination;
        #endregion

        public MulticastData MulticastData;

        public DataFlowSource()
        {
            // Created at construction so every override, including Initialize and
            // ProvideComponentProperties, can read and write properties through the helper.
            m_componentHelper = new ComponentHelper(this);
        }

        #region Overridden Methods

        /// <summary>
        /// Initialize the component.
        /// </summary>
        public override void Initialize()
        {
            // The early return below covers metadata that has no custom properties yet, such as
            // before ProvideComponentProperties has run, where there is nothing to look up.
            base.Initialize();

            // Nothing to initialize without custom properties.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            // Points the hidden SourceRef property at the current instance and re-attaches the
            // editor type name to the DataFlowDestination property; an ApplicationException from
            // these steps is reported and turned into an initialization failure, while any other
            // exception is swallowed.
            try
            {
                // Store a reference to this component.
                m_componentHelper.GetProperty(Consts.SourceRef).Value = this;

                // Set UITypeEditor
                m_componentHelper.GetProperty(Consts.DataFlowDestination).UITypeEditor = GetSourceComponentType();
            }
            catch (System.ApplicationException ex)
            {
                bool cancel;
                // Reports the message first so the cause is visible, then throws with the
                // Uninitialized code.
                ErrorSupport.FireErrorWithArgs(ErrorCodes.UnexpectedError, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(ErrorCodes.Uninitialized);
            }
            catch (System.Exception) // Ignore.
            {
            }
        }

        /// <summary>
        /// Called to get data rows.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                // Only the first buffer is used; Validate requires exactly one output.
                PipelineBuffer output = buffers[0];

                // Import all the rows from the result set.
                IDTSBufferR buffer = (IDTSBufferR)Utils.GetField(output, "wrapper");

                // Index of the pipeline column accepting the data.
                int[] outputColumnIndex = null;

                // Result row data, copied as a write-thru buffer, so we don't have extra memory usage.
                DTP_VARIANT[] value = null;

                // BLOB cache and flags.
                IDTSBLOBObject100[] blobCache = null;
                // Starts empty and is replaced by Map on the first pass, together with the column
                // index, value and BLOB arrays sized to the output column count.
                var rowDataIsBlob = new bool[0];

                // Registers once, before the first wait; GetData and IncrementProcessedRows later
                // pass the same instance back to the destination.
                m_destination.RegisterConsumer(this);

                // Each pass blocks on the destination's EventRead until it is signalled, then
                // tries to take one row; a pass where GetData returns false adds nothing, and the
                // loop keeps going until the destination's EndOfRowset is true.
                do
                {
                    m_destination.EventRead.WaitOne();

                    // If first time, initialize enough memory at once.
                    if (outputColumnIndex == null)
                    {
                        // Wait until the destination buffer manager is available.
                        if (m_destination.BufferManager == null)
                        {
                            // A continue inside this do-while jumps to the EndOfRowset test, which
                            // is false here, so the loop waits on EventRead again; if the rowset
                            // ended before any buffer manager appeared, the break leaves the loop
                            // and only the end of rowset is sent.
                            if (!m_destination.EndOfRowset)
                                continue;
                            break;
                        }

                        // Fetch the output columns so we can fill them from the adapter.
                        outputColumnIndex = Map(out rowDataIsBlob);
                        // Map has filled outputColumnIndex with the destination buffer's column
                        // index for each output column, matched by name, and rowDataIsBlob with
                        // the text and image flags.
                        int outputColumnCount = outputColumnIndex.Length;

                        // Adapt to the number of columns in the output.
                        value = new DTP_VARIANT[outputColumnCount];
                        // BLOB slots start null; only non-BLOB columns get a DTP_VARIANT below.
                        blobCache = new IDTSBLOBObject100[outputColumnCount];

                        // Clean the buffer. Nulls will not be copied over.
                        for (int count = 0; count < outputColumnCount; count++)
                        {
                            if (!rowDataIsBlob[count])
                                value[count] = new DTP_VARIANT();
                        }
                    }

                    // Get next record from the result set.
                    if (m_destination.GetData(this, value, blobCache, outputColumnIndex, rowDataIsBlob))
                    {
                        // Only passes where GetData returned true count toward rows read and add
                        // an output row.
                        IncrementRowsRead(1);

                        // Add a row to the output.
                        output.AddRow();
                        // CurrentRow is the row AddRow just appended, and the loop index count is
                        // passed as the column index to SetData and SetBLOBFromObject.
                        int rowIndex = output.CurrentRow;

                        // Copy each record of the adapter to the output column.
                        for (int count = 0; count < outputColumnIndex.Length; count++)
                        {
                            if (rowDataIsBlob[count])
                            {
                                buffer.SetBLOBFromObject(rowIndex, count, blobCache[count]);

                                // Clears the cached BLOB object after copying so the same
                                // blobCache entry can take the next row's data.
                                blobCache[count].ResetData();
                                continue;
                            }

                            // Copy the data to the buffer.
                            unsafe
                            {
                                // fixed pins the array element so its address stays valid while
                                // SetData copies from it; the value array is reused for every row.
                                fixed (void* data = &value[count])
                                {
                                    buffer.SetData(rowIndex, count, data);
                                }
                            }
                        }
                        // Reported to the destination only after every column of the row has been
                        // written to the output buffer.
                        m_destination.IncrementProcessedRows(this);
                    }
                } while(!m_destination.EndOfRowset);

                // Mark this buffer as being finished, so it is sent downstream.
                output.SetEndOfRowset();
            }
            catch (System.Exception ex)
            {
                bool cancel;
                // Fire the error to the user interface.
                ErrorSupport.FireErrorWithArgs(ErrorCodes.UnexpectedError, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });

                // Fire fatal error as well; exception is wrapped. 
                ErrorSupport.FireErrorWithArgs(ErrorCodes.PrimeOutputFailed, out cancel, new object[] { ComponentMetaData.IdentificationString });
 
                // Rethrow as a fatal pipeline error. This stops the pipeline quickly.
                throw new PipelineComponentHResultException(ErrorCodes.PrimeOutputFailed);
            }
        }

        public override void PreExecute()
        {
            base.PreExecute();

            // Starts the package connection stored by AcquireConnections; if that left
            // m_packageConnection null, this call throws NullReferenceException.
            m_packageConnection.Execute();
        }

        public override void PostExecute()
        {
            base.PostExecute();
            // Pairs with the Execute call in PreExecute, waiting on the same connection object.
            m_packageConnection.WaitToFinish();
        }

        public override void AcquireConnections(object transaction)
        {
            // Cleared first so a failed acquisition never leaves the connection from an earlier
            // call in place.
            m_packageConnection = null;
            IDTSRuntimeConnection100 runtimeConnection;
            // Any exception from looking up the runtime connection by name is reported as an
            // invalid connection manager id.
            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.PackageConnection];
            }
            catch (System.Exception)
            {
                bool errorVal;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidConnectionManagerId, out errorVal, new object[] { Consts.PackageConnection });
                throw new PipelineComponentHResultException(ErrorCodes.InvalidConnectionManagerId);
            }

            // If there's no connection manager, throw.
            IDTSConnectionManager100 connMgr = runtimeConnection.ConnectionManager;
            if (connMgr == null)
            {
                bool errorVal;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.NoConnectionManager, out errorVal, new object[] { runtimeConnection.ConnectionManagerID });
                throw new PipelineComponentHResultException(ErrorCodes.NoConnectionManager);
            }

            try
            {
                // AcquireConnection returns the package connection.
                m_packageConnection = (IPackageConnection)connMgr.AcquireConnection(null);
            }
            catch (System.Exception ex)
            {
                // If HandleAcquireConnectionError returns instead of throwing, m_packageConnection
                // stays null and a later FindDataFlowLinkSource call fails, which the catch below
                // reports as an invalid DataFlowDestination value.
                m_componentHelper.HandleAcquireConnectionError(ex);
            }

            // Locate the linked destination component.
            string propertyValue = m_componentHelper.GetPropertyAsString(Consts.DataFlowDestination, string.Empty, null, null, null);
            // With an empty path no destination is resolved and m_destination keeps its current
            // value; Validate and ReinitializeMetaData report the empty property as invalid.
            if (!string.IsNullOrEmpty(propertyValue))
            {
                try
                {
                    IDTSComponentMetaData100 sourceMetaData = FindDataFlowLinkSource(propertyValue);

                    // Reads the destination's property under a lock on its metadata object,
                    // serializing with any other code that locks the same object.
                    lock (sourceMetaData)
                    {
                        m_destination = (DataFlowDestination)sourceMetaData.CustomPropertyCollection[Consts.DataFlowDestination].Value;
                    }
                }
                catch (System.Exception)
                {
                    // Any failure while resolving the path, including a wrong ObjectType or a
                    // property holding another type, is reported as an invalid DataFlowDestination
                    // value.
                    bool errorVal;
                    ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidCustomPropertyValue, out errorVal, new object[] { Consts.DataFlowDestination, ComponentMetaData.IdentificationString });
                    throw new PipelineComponentHResultException(ErrorCodes.InvalidCustomPropertyValue);
                }
            }
        }

        public override void ReleaseConnections()
        {
            // Drops only the link to the destination; m_packageConnection is left as it was.
            m_destination = null;
        }

        /// <summary>
        /// Validates the current state of the component.
        /// </summary>
        /// <returns></returns>
        public override DTSValidationStatus Validate()
        {
            // Called before base.Validate, so it runs on every validation.
            m_componentHelper.VerifyLicensed();

            // First, check base.
            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return DTSValidationStatus.VS_ISCORRUPT;

            // Now check related to this component.
            if (ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;
 
            // Exactly one output and no inputs is the shape ProvideComponentProperties creates and
            // the Insert and Delete overrides keep fixed.
            if (ComponentMetaData.OutputCollection.Count != 1)
                return DTSValidationStatus.VS_ISCORRUPT;

            if (!ComponentMetaData.UsesDispositions)
            {
                bool cancel;
                // Error: This component requires dispositions.
                ErrorSupport.FireError(ErrorCodes.DispositionsRequired, out cancel);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Check external metadata only when requested.
            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;

            // Empty external metadata means ReinitializeMetaData has not yet built the columns, so
            // VS_NEEDSNEWMETADATA asks for it to run.
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            // First need to make sure we are actually connected.
            if (output.ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            string dataFlowDestName = m_componentHelper.GetPropertyAsString(Consts.DataFlowDestination, string.Empty, null, null, null);
            // An empty path or an unresolved destination leaves nothing to compare against, so the
            // component is reported broken rather than needing new metadata.
            if (string.IsNullOrEmpty(dataFlowDestName) || (m_destination == null))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidCustomPropertyValue, out cancel, new object[] { Consts.DataFlowDestination, ComponentMetaData.IdentificationString });
                return DTSValidationStatus.VS_ISBROKEN;
            }
            
            // Schema must match the linked destination exactly, at the column level.
            DataTable schemaTable = m_destination.GetSchemaTable();
            int rowCount = schemaTable.Rows.Count;

            // Stays true only if every output column is found and matches; the loop goes on after
            // a failure so each bad column fires its own error.
            bool metaDataIsGood = true;
            int outputColumnCount = output.OutputColumnCollection.Count;
            // Only output columns are checked, so columns present in the schema table but absent
            // from the output do not fail validation.
            for (int count = 0; count < outputColumnCount; count++)
            {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[count];

                // Get the name of the external column.
                IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);

                string columnName = externalColumn.Name;

                // Find the column name in the external table list.
                bool found = false;
                DataRow metaData = null;
                // Linear search by exact, case-sensitive name; the first schema row with that name
                // is used.
                for (int schemaCount = 0; schemaCount < rowCount; schemaCount++)
                {
                    metaData = schemaTable.Rows[schemaCount];
                    if (columnName == (string)metaData[SchemaTableColumn.ColumnName])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    bool cancel;
                    // Error: Column %1! is no longer found in the external metadata.
                    ErrorSupport.FireErrorWithArgs(ErrorCodes.ColumnMissing, out cancel, new object[] { outputColumn.IdentificationString });
                    metaDataIsGood = false;
                }
                else
                {
                    // Convert the .NET type to DTS type to compare with PipelineColumn.
                    DataType type;
                    int length;
                    int precision;
                    int scale;
                    int codePage;
                    // Converts through the same helper ReinitializeMetaData used, so an unchanged
                    // schema row yields identical values. For example, a column built with length
                    // 50 fails here once the schema reports a ColumnSize of 100.
                    GetDtsTypeFromDataRecord(metaData, out type, out length, out precision, out scale, out codePage);

                    // Note that if the external types change, users can always use Advanced Editor to repair.
                    if ((outputColumn.DataType != type) ||
                        (outputColumn.Length != length) ||
                        (outputColumn.Precision != precision) ||
                        (outputColumn.Scale != scale) ||
                        (outputColumn.CodePage != codePage))
                    {
                        bool cancel;
                        // The .NET type in the schema's DataType cell is used only for the error
                        // text.
                        System.Type netType = (System.Type)metaData[SchemaTableColumn.DataType];

                        ErrorSupport.FireErrorWithArgs(ErrorCodes.ColumnMetadataMismatch, out cancel, new object[] { outputColumn.IdentificationString, netType.ToString(), (string)metaData[SchemaTableColumn.ColumnName] });

                        metaDataIsGood = false;
                    }
                }
            }

            // Release resources acquired in GetSchemaTable().
            schemaTable.Dispose();

            // If one of the checks above found an error -- return.
            if (!metaDataIsGood)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            return status;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            // Every insert and delete override fires its error and then throws with the same code,
            // so the input and output shape set up by ProvideComponentProperties cannot be changed
            // through the component.
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotAddInput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddInput);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotDeleteInput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteInput);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotAddOutput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddOutput);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotDeleteOutput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteOutput);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override IDTSOutputColumn100 InsertOutputColumnAt(
            int outputID,
            int outputColumnIndex,
            string name,
            string description)
        {
            // Output columns come only from ReinitializeMetaData, which adds them through the
            // collection directly rather than through this override.
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotAddOutputColumn, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddOutputColumn);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            // Columns are removed only by the RemoveAll calls in ReinitializeMetaData.
            bool cancel;
            ErrorSupport.FireError(ErrorCodes.CannotDeleteOutputColumn, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteOutputColumn);
        }

#pragma warning disable 618

        /// <summary>
        /// Warning CS0618 about obsolete members is suppressed around this override.
        /// </summary>
        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            // Describes the error code in a way that can be understood in the 
            // context of this source. This is required for the error report 
            // mechanism.
            string description = null;

            // Describe our failure code - the runtime knows the rest.
            if (iErrorCode == ErrorCodes.RedirectedRowError)
            {
                description = ComponentMetaData.GetErrorDescription(iErrorCode);
            }

            return description;
        }
#pragma warning restore 618

        public override void SetOutputColumnDataTypeProperties(
            int iOutputID,
            int iOutputColumnID,
            DataType eDataType,
            int iLength,
            int iPrecision,
            int iScale,
            int iCodePage)
        {
            bool cancel;
            // Data types follow the linked destination's schema, so manual changes are refused;
            // ReinitializeMetaData sets types directly on the column objects instead.
            ErrorSupport.FireErrorWithArgs(ErrorCodes.CannotSetDataTypeProperties, out cancel, new object[] { ComponentMetaData.IdentificationString });
            // Unlike the other refusals this throws a COMException with an empty message, carrying
            // the same code.
            throw new COMException(string.Empty, ErrorCodes.CannotSetDataTypeProperties);
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Clearing first means running this again rebuilds the properties, connection and
            // output from scratch.
            RemoveAllInputsOutputsAndCustomProperties();

            // Validate compares against the destination schema only while this flag is on, and
            // refuses the component when UsesDispositions below is off.
            ComponentMetaData.ValidateExternalMetadata = true;

            // Must be a disposition aware data source.
            ComponentMetaData.UsesDispositions = true;

            m_componentHelper.SetDescriptionAndContactInfo(Res.DataFlowLink.SourceDescription);

            // Add the package connection.
            m_componentHelper.SetRuntimeConnection(Consts.PackageConnection, Res.DataFlowLink.PackageConnectionDescription);

            // Hidden property holding the reference to this instance, refreshed by Initialize.
            ComponentMetaData.CustomPropertyCollection.NewHidden(
                Consts.SourceRef,
                this).Description = Res.DataFlowLink.SourceDescription;

            // Empty by default; AcquireConnections resolves its value as a path through the
            // package connection, and the editor type name lets the designer edit it with
            // DataFlowDestinationUI.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.DataFlowDestination,
                Res.DataFlowLink.DataFlowDestinationDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT).UITypeEditor = GetSourceComponentType();

            // The single output; its columns are added later by ReinitializeMetaData, and external
            // metadata is marked used so Validate can tie each output column to a schema column.
            ComponentMetaData.OutputCollection.New();
            ComponentMetaData.OutputCollection[0].Name = Res.DataFlowLink.SourceOutputName;
            ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string dataFlowDestName = m_componentHelper.GetPropertyAsString(Consts.DataFlowDestination, string.Empty, null, null, null);

            // Needs the destination resolved by AcquireConnections, since the schema comes from
            // it.
            if (string.IsNullOrEmpty(dataFlowDestName) || (m_destination == null))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ErrorCodes.InvalidCustomPropertyValue, out cancel, new object[] { Consts.DataFlowDestination, ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(ErrorCodes.InvalidCustomPropertyValue);
            }

            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            DataTable schemaTable = m_destination.GetSchemaTable();
            
            // Existing columns are dropped before rebuilding, so the new set reflects only the
            // current schema table.
            output.OutputColumnCollection.RemoveAll();
            output.ExternalMetadataColumnCollection.RemoveAll();

            int rowCount = schemaTable.Rows.Count;
            // Each schema row yields an external metadata column and an output column at the same
            // index, with identical name and type properties, linked through
            // ExternalMetadataColumnID; Map later matches these output names against the
            // destination's input column names.
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                DataRow schemaRow = schemaTable.Rows[rowIndex];
                string columnName = schemaRow[SchemaTableColumn.ColumnName] as string;
                // Cells that are not strings count as missing names too, because the as cast
                // yields null.
                if (string.IsNullOrEmpty(columnName))
                {
                    bool cancel;
                    // Error: Column name cannot be missing.
                    ErrorSupport.FireError(ErrorCodes.MissingColumnName, out cancel);
                    throw new PipelineComponentHResultException(ErrorCodes.MissingColumnName);
                }

                // Translate the .NET data schema description to SSIS types.
                DataType colDataType;
                int colLength;
                int colPrecision;
                int colScale;
                int colCodePage;
                GetDtsTypeFromDataRecord(schemaRow, out colDataType, out colLength, out colPrecision, out colScale, out colCodePage);

                // Add the external metadata column.
                IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.NewAt(rowIndex);
                externalColumn.Name = columnName;
                externalColumn.DataType = colDataType;
                externalColumn.Length = colLength;
                externalColumn.Precision = colPrecision;
                externalColumn.Scale = colScale;
                externalColumn.CodePage = colCodePage;

                // Column which help align input/output fields and defines data flow.
                IDTSOutputColumn100 column = output.OutputColumnCollection.NewAt(rowIndex);
                column.Name = columnName;
                column.SetDataTypeProperties(colDataType, colLength, colPrecision, colScale, colCodePage);

                // Correlate with external metadata.
                column.ExternalMetadataColumnID = externalColumn.ID;

                // This is a data source, so define disposition options on all outputs.
                column.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                // Errors and truncations fail the component rather than redirecting rows.
                column.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                column.ErrorOrTruncationOperation = Res.DataFlowLink.ErrorOrTruncationOperationConversion;
            }

            // Release resources acquired in GetSchemaTable().
            schemaTable.Dispose();

            // No exclusion group.
            output.ExclusionGroup = 0;
            // Asynchronous output.
            output.SynchronousInputID = 0;
        }

        #endregion

        /// <summary>
        /// Shared by Validate and ReinitializeMetaData; the code page is taken from the
        /// NonVersionedProviderType cell. The (int) casts unbox, so ProviderType, ColumnSize and
        /// NonVersionedProviderType must hold boxed Int32 values or an InvalidCastException
        /// follows; precision and scale go through Convert.ToInt16, which accepts other numeric
        /// types but throws on DBNull and on values above 32767.
        /// </summary>
        internal static void GetDtsTypeFromDataRecord(
            DataRow schemaRow,
            out DataType colDataType,
            out int colLength,
            out int colPrecision,
            out int colScale,
            out int colCodePage)
        {
            colDataType = (DataType)schemaRow[SchemaTableColumn.ProviderType];
            colLength = (int)schemaRow[SchemaTableColumn.ColumnSize];
            colPrecision = Convert.ToInt16(schemaRow[SchemaTableColumn.NumericPrecision]);
            colScale = Convert.ToInt16(schemaRow[SchemaTableColumn.NumericScale]);
            colCodePage = (int)schemaRow[SchemaTableColumn.NonVersionedProviderType];
        }

        #region Properties
        /// <summary>
        /// Static and hidden from property grids; with LocalizationType set to this class, this and
        /// ComponentDisplayName supply the component's description and display name.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.DataFlowLink.SourceDescription; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.DataFlowLink.SourceDisplayName; }
        }

        /// <summary>
        /// Both are null before AcquireConnections has set them, and Destination is null again
        /// after ReleaseConnections.
        /// </summary>
        internal IPackageConnection Connection { get { return m_packageConnection; } }
        internal DataFlowDestination Destination { get { return m_destination; } }
        #endregion

        /// <summary>
        /// Maps the output columns to the columns of the linked destination buffer.
        /// </summary>
        /// <param name="rowDataIsBlob">TRUE for columns requiring special handling for big column data.</param>
        private int[] Map(out bool[] rowDataIsBlob)
        {
            // Relies on the destination's BufferManager being non-null, which PrimeOutput checks
            // before calling, and on the destination having at least one input.
            int[] outputColumnIndex = null;

            // Input of the linked destination.
            IDTSInput100 input = m_destination.ComponentMetaData.InputCollection[0];

            int inputColumnCount = input.InputColumnCollection.Count;

            // Output of this component.
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            int outputColumnCount = output.OutputColumnCollection.Count;

            outputColumnIndex = new int [outputColumnCount];
            rowDataIsBlob = new bool[outputColumnCount];

            // For each output column the destination's input columns are scanned by name, and a
            // match's lineage id is turned into a column index in the destination's input buffer.
            // Without a match the index stays 0 and the flag false; with several matches the last
            // one wins, because the inner loop does not stop early.
            for (int count = 0; count < outputColumnCount; count++)
            {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[count];

                string outputColumnName = outputColumn.Name;

                for (int inputCount = 0; inputCount < inputColumnCount; inputCount++)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[inputCount];
                    if (outputColumnName == inputColumn.Name)
                    {
                        outputColumnIndex[count] = m_destination.BufferManager.FindColumnByLineageID(
                            input.Buffer,
                            inputColumn.LineageID);

                        // DT_TEXT, DT_NTEXT and DT_IMAGE columns are copied through blobCache
                        // instead of DTP_VARIANT.
                        rowDataIsBlob[count] =
                            outputColumn.DataType == DataType.DT_TEXT ||
                            outputColumn.DataType == DataType.DT_NTEXT ||
                            outputColumn.DataType == DataType.DT_IMAGE;
                    }
                }
            }

            return outputColumnIndex;
        }

        private IDTSComponentMetaData100 FindDataFlowLinkSource(string path)
        {
            IDTSComponentMetaData100 resultMetaData = null;
            // Resolves the path through the package connection and accepts the object only when
            // the bit with value 2 is set in its ObjectType; otherwise it throws
            // ApplicationException with the invalid destination message.
            IDTSComponentMetaData100 metaData = (IDTSComponentMetaData100)m_packageConnection.GetObjectFromPackage(path);

            if (((int)metaData.ObjectType & 2) != 0)
            {
                // The cast throws if the metadata's DataFlowDestination property holds some other
                // type, so a wrong target fails here before the caller reads the same property
                // again.
                DataFlowDestination dataFlowDestinationNode = (DataFlowDestination)metaData.CustomPropertyCollection[Consts.DataFlowDestination].Value;

                resultMetaData = metaData;
            }
            else
            {
                throw new ApplicationException(Res.Connections.InvalidDataFlowDestination);
            }

            return resultMetaData;
        }

        /// <summary>
        /// Maps the PipelineBuffer status offset to each output column.
        /// </summary>
        /// <param name="output">Pipeline data that arrived to this component.</param>
        /// <returns>Zero-based byte offset of the pipeline status flag for the current row.</returns>
        private unsafe int[] Map(PipelineBuffer output)
        {
            // Local pointer usage requires unsafe scope, as the buffer is handled directly.
            int outputColumnCount = output.ColumnCount;
            int[] outputColumnStatusOffset = new int[outputColumnCount];

            // Reads the native column descriptors through the buffer's buffCols field, unboxed
            // with Pointer.Unbox into a DTP_BUFFCOL pointer, and copies each column's
            // lStatusOffset in column order.
            Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_BUFFCOL* bufColData = 
                (Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTP_BUFFCOL*)Pointer.Unbox(Utils.GetField(output, "buffCols"));

            for (int count = 0; count < outputColumnCount; count++)
            {
                outputColumnStatusOffset[count] = bufColData[count].lStatusOffset;
            }

            return outputColumnStatusOffset;
        }

        private string GetSourceComponentType()
        {
            // Assembly-qualified so the designer can load the editor type by name; used by both
            // ProvideComponentProperties and Initialize.
            return typeof(DataFlowDestinationUI).AssemblyQualifiedName;
        }
    }
}
