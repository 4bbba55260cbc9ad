/*
 * Implements an SSIS data-flow destination that writes incoming pipeline rows into one database
 * table, reached through a DbConnection taken from a connection manager.
 * ProvideComponentProperties builds the component's fixed shape: one input, one runtime connection
 * slot and the Table, BatchSize and Timeout properties. AcquireConnections stores the connection
 * in a field that ReleaseConnections disposes and clears. ReinitializeMetaData reads the table's
 * schema through that connection into external metadata columns. At run time PreExecute copies the
 * connection and properties into a SybaseDestinationWriter, ProcessInput hands it each buffer, and
 * PostExecute disposes it; any attempt to add or remove inputs, outputs or output columns is
 * refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// LocalizationType points back at this class, whose static ComponentDescription and
    /// ComponentDisplayName properties return resource text.
    /// </summary>
    [DataFlowDynamic]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "SybaseDestination.Icon.ico",
        LocalizationType = typeof(SybaseDestination))
    ]
    public class SybaseDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Names of the runtime connection and the custom properties; the same constants are used
        /// when the properties are created and when they are looked up, so changing a value changes
        /// both.
        /// </summary>
        private static class Consts
        {
            public const string DbConnection = "IDbConnection";
            public const string Table = "DestinationTable";
            public const string BatchSize = "BatchSize";
            public const string Timeout = "Timeout";
        }

        /// <summary>
        /// Error codes raised and thrown by the overrides that refuse structural edits.
        /// </summary>
        private static class ErrorCodes
        {
            public const int CantAddInput = -1071611890;
            public const int CantAddOutput = -1071611889;
            public const int CantDeleteInput = -1071611888;
            public const int CantDeleteOutput = -1071611887;
            public const int CantDeleteColumn = -1071611880;
            public const int CantAddColumn = -1071611879;
        }

        /// <summary>
        /// Created once per component instance; it is initialised in PreExecute and disposed in
        /// PostExecute, so it holds run-time state only between those two calls.
        /// </summary>
        private readonly SybaseDestinationWriter dataWriter = new SybaseDestinationWriter();
        private ComponentHelper cmpHelper;
        /// <summary>
        /// Non-null only between AcquireConnections and ReleaseConnections; Validate and
        /// ReinitializeMetaData both depend on it being set.
        /// </summary>
        private DbConnection connection;
        /// <summary>
        /// Table-name cache for GetTables; it is only read when tablesRCMID matches the current
        /// connection manager ID, and both fields are assigned together.
        /// </summary>
        private List<string> tables;
        private string tablesRCMID = string.Empty;

        public SybaseDestination()
        {
            cmpHelper = new ComponentHelper(this);
        }
        public override void Initialize()
        {
            base.Initialize();

            // A component whose properties have not been provided yet has no custom properties, so
            // the table property looked up below would not exist.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                cmpHelper.SetComponentObjectReference();

                // Sets the same table editor that ProvideComponentProperties attaches, so a
                // component whose properties already exist gets it again on each Initialize.
                cmpHelper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();
            }
            catch (ApplicationException appEx)
            {
                // An ApplicationException is reported with its message and then rethrown as an
                // unexpected-error HRESULT; any other exception falls into the empty catch below
                // and Initialize returns normally.
                bool fireAgain = false;
                ErrorSupport.FireErrorWithArgs(Res.Errors.Error_GeneralTextMessage,
                    out fireAgain, new object[] { appEx.Message });
                throw new PipelineComponentHResultException(Errors.COMPONENTRES_E_UNEXPECTED);
            }
            catch
            {
            }
        }
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            try
            {
                // Rows are counted only after Process returns, so a buffer that fails adds nothing
                // to the written-row count.
                dataWriter.Process(buffer);

                // Update counters
                IncrementRowsWritten(buffer.RowCount);
            }
            catch (Exception ex)
            {
                bool fireAgain;
                // Two errors are fired, first the exception text and then the component's
                // identification string, before the throw stops execution.
                ErrorSupport.FireErrorWithArgs(Res.Errors.Error_GeneralTextMessage,
                    out fireAgain, new object[] { Utils.GetExceptionMessage(ex, null) });
                ErrorSupport.FireErrorWithArgs(Res.Errors.Error_ProcessInput,
                    out fireAgain, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(Res.Errors.Error_ProcessInput);
            }
        }

        public override DTSValidationStatus Validate()
        {
            // The licence check runs before every metadata check, including the base validation.
            cmpHelper.VerifyLicensed();

            DTSValidationStatus result = base.Validate();
            // A corrupt result from the base class is returned at once; the checks below would
            // otherwise index collections that may not be in the expected shape.
            if (DTSValidationStatus.VS_ISCORRUPT == result)
                return result;

            // Structural problems return VS_ISCORRUPT, while a missing table name or unmapped
            // columns below return VS_ISBROKEN, which the user can fix in the editor.
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Errors.COMPONENTRES_E_INVALID_NUMBER_INPUTS,
                    out fireAgain, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }
            if (ComponentMetaData.OutputCollection.Count != 0)
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Errors.COMPONENTRES_E_INVALID_NUMBER_OUTPUTS,
                    out fireAgain, new object[] { 0 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }
            // === Error disposition ===
            if (ComponentMetaData.InputCollection[0].ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Errors.COMPONENTRES_E_UNEXPECTED_ERROR_DISPOSITION,
                    out fireAgain, new object[] { ComponentMetaData.InputCollection[0].IdentificationString });
                return DTSValidationStatus.VS_ISCORRUPT;
            }
            // === Check Custom Properties ===
            if (string.IsNullOrEmpty(Table))
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Res.Errors.Error_GeneralTextMessage,
                  out fireAgain, new object[] { Res.Common.DestinationTableNotSpecified }
                  );
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // In the case where the connected input or output columns
            // are empty, check the external metadatacolumns for any
            // input columns. 
            if (connection != null && ComponentMetaData.ValidateExternalMetadata &&
                ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            if (input.InputColumnCollection.Count == 0)
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Res.Errors.Error_GeneralTextMessage,
                    out fireAgain, new object[] { string.Format(Res.Common.ColumnsNotMapped_1P, input.Name) }
                    );
                return DTSValidationStatus.VS_ISBROKEN;
            }
            // With all checks passed, the base validation result is returned unchanged.
            return result;
        }
        public override void PreExecute()
        {
            base.PreExecute();

            dataWriter.Init(this);
        }
        public override void PostExecute()
        {
            base.PostExecute();

            dataWriter.Dispose();
        }

        public override void AcquireConnections(object transaction)
        {
            // A connection still held from an earlier call is an error, so each AcquireConnections
            // must be paired with a ReleaseConnections.
            if (connection != null)
            {
                bool fireAgain;
                ErrorSupport.FireError(Errors.COMPONENTRES_E_CONNECTION_NOT_RELEASED, out fireAgain);
                throw new PipelineComponentHResultException(Errors.COMPONENTRES_E_CONNECTION_NOT_RELEASED);
            }

            IDTSRuntimeConnection100 runtimeConnection;
            try
            {
                // Looking the connection up by the name it was registered under throws when that
                // connection is absent, which is turned into a not-found error.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Errors.COMPONENTRES_E_CONNECTION_NOT_FOUND,
                    out fireAgain, new object[] { Consts.DbConnection });
                throw new PipelineComponentHResultException(Errors.COMPONENTRES_E_CONNECTION_NOT_FOUND);
            }

            IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
            if (null == connectionManager)
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Errors.COMPONENTRES_E_INVALID_CONNECTION_TYPE,
                    out fireAgain, new object[] { runtimeConnection.ConnectionManagerID });
                throw new PipelineComponentHResultException(Errors.COMPONENTRES_E_INVALID_CONNECTION_TYPE);
            }

            // The `as` cast leaves null for a connection object that is not a DbConnection; the
            // error then reports the creation name of the connection manager that supplied it.
            connection = connectionManager.AcquireConnection(transaction) as DbConnection;
            if (connection == null)
            {
                bool fireAgain;
                ErrorSupport.FireErrorWithArgs(Res.Errors.Error_ConnectionInvalidCreatorType,
                    out fireAgain, new object[] { 
                    Consts.DbConnection, 
                    Res.SybaseDestination.ConnectionDescription,
                    Utils.GetConnectionManager(connectionManager).CreationName });
                throw new PipelineComponentHResultException(Res.Errors.Error_ConnectionInvalidCreatorType);
            }
        }
        public override void ReleaseConnections()
        {
            if (connection != null)
            {
                connection.Dispose();
                // Clearing the field lets the next AcquireConnections pass its already-acquired
                // check.
                connection = null;
            }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Clears any existing inputs, outputs and properties so the component always starts
            // from the shape built below.
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            cmpHelper.SetDescriptionAndContactInfo(Res.SybaseDestination.Description);
            cmpHelper.SetRuntimeConnection(Consts.DbConnection, Res.SybaseDestination.ConnectionDescription);

            cmpHelper.SetComponentObjectReference();

            // CPET_NOTIFY allows the table name to be set by a property expression.
            ComponentMetaData.CustomPropertyCollection.New(Consts.Table, Res.SybaseDestination.TableDescription,
                string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY).TypeConverter = Utils.GetTableEditor();

            // Defaults: BatchSize 10000 and Timeout 30; the writer receives them as BatchSize and
            // BulkCopyTimeout.
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.SybaseDestination.BatchSizeDescription, 10000);
            ComponentMetaData.CustomPropertyCollection.New(Consts.Timeout, Res.SybaseDestination.TimeoutDescription, 30);

            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.SybaseDestination.InputName;
            // Marking the input as having side effects keeps the engine from removing the
            // component even though it has no outputs.
            input.HasSideEffects = true;
            input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
            // External metadata columns are filled by ReinitializeMetaData and checked by
            // Validate.
            input.ExternalMetadataColumnCollection.IsUsed = true;
        }
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string tableName = Table;
            if (string.IsNullOrEmpty(tableName))
            {
                throw new PipelineComponentHResultException(
                        Res.Common.DestinationTableNotSpecified,
                        Errors.COMPONENTRES_E_INVALID_PROPERTY_VALUE);
            }

            if (connection == null)
            {
                throw new PipelineComponentHResultException(
                    Res.Common.NoConnectionForMetadata,
                    Errors.COMPONENTRES_E_INVALID_PROPERTY_VALUE);
            }

            DbCommand cmd = connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // The table name is used exactly as stored; for example a GetTables entry
            // "sales.dbo.orders" gives "SELECT TOP 1 * FROM sales.dbo.orders".
            cmd.CommandText = "SELECT TOP 1 * FROM " + tableName;
            // SchemaOnly returns column information without reading rows; each row of the schema
            // table describes one column.
            DataTable schemaTable = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();
            cmd.Dispose();

            List<RefreshColumn> refreshColumns = new List<RefreshColumn>();

            try
            {
                // A null schema returns from inside the try, so the finally still runs but the
                // external columns are not refreshed.
                if (schemaTable == null) return;

                foreach (DataRow row in schemaTable.Rows)
                {
                    DataType dataType;
                    int length;
                    int precision;
                    int scale;
                    int codepage;

                    // Converts the provider's column description into SSIS type, length,
                    // precision, scale and code page.
                    Utils.GetDtsTypeFromDataRow(row, out dataType, out length, out precision, out scale, out codepage);

                    refreshColumns.Add(
                        new RefreshColumn()
                        {
                            Name = ((string)row["ColumnName"]),
                            DataType = dataType,
                            Length = length,
                            Precision = precision,
                            Scale = scale,
                            CodePage = codepage
                        });
                }
            }
            finally
            {
                if (schemaTable != null)
                {
                    schemaTable.Dispose();
                }
            }
            // Replaces the input's external metadata columns with the columns just read.
            cmpHelper.RefreshExternalColumns(refreshColumns, true);
        }
        string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
        {
            // The cache is keyed by the ID of the first runtime connection, not by the
            // connectionManager argument; a matching ID returns the cached list without opening a
            // connection.
            string connectionID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (connectionID == tablesRCMID)
            {
                return tables.ToArray();
            }
            List<string> tablesResult = new List<string>();

            // Acquires a separate connection with no transaction, independent of the component's
            // own field, and disposes it in the finally block.
            DbConnection conn = (DbConnection)connectionManager.AcquireConnection(null);
            try
            {
                DataTable userTablesSchema = conn.GetSchema("Tables");
                foreach (DataRow row in userTablesSchema.Rows)
                {
                    // Only rows whose fourth column equals TABLE, ignoring case, are kept; any
                    // other type in that column is skipped.
                    if (((string)row[3]).ToUpper() != "TABLE")
                    {
                        continue;
                    }

                    // Joins the first three schema columns with dots; for example values sales,
                    // dbo and orders give "sales.dbo.orders".
                    string tableName = string.Format("{0}.{1}.{2}", row[0], row[1], row[2]);
                    tablesResult.Add(tableName);
                }

                //Cache tables
                tables = tablesResult;
                // The cache is updated only after the whole list is built, so a failure leaves the
                // previous cache in place.
                tablesRCMID = connectionID;

            }
            finally
            {
                conn.Dispose();
            }
            return tablesResult.ToArray();
        }

        /// <summary>
        /// This and the overrides below refuse every change to inputs, outputs and output columns
        /// by firing an error and then throwing, keeping the single input built in
        /// ProvideComponentProperties.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool fireAgain;
            ErrorSupport.FireError(ErrorCodes.CantAddInput, out fireAgain);
            throw new PipelineComponentHResultException(ErrorCodes.CantAddInput);
        }
        public override void DeleteInput(int inputID)
        {
            bool fireAgain;
            ErrorSupport.FireError(ErrorCodes.CantDeleteInput, out fireAgain);
            throw new PipelineComponentHResultException(ErrorCodes.CantDeleteInput);
        }
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool fireAgain;
            ErrorSupport.FireError(ErrorCodes.CantAddOutput, out fireAgain);
            throw new PipelineComponentHResultException(ErrorCodes.CantAddOutput);
        }
        public override void DeleteOutput(int outputID)
        {
            bool fireAgain;
            ErrorSupport.FireError(ErrorCodes.CantDeleteOutput, out fireAgain);
            throw new PipelineComponentHResultException(ErrorCodes.CantDeleteOutput);
        }
        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID,
            int outputColumnIndex, string name, string description)
        {
            // Force a failure.
            bool fireAgain;
            ErrorSupport.FireError(ErrorCodes.CantAddColumn, out fireAgain);
            throw new PipelineComponentHResultException(ErrorCodes.CantAddColumn);
        }
        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            // Force a failure.
            bool fireAgain;
            ErrorSupport.FireError(ErrorCodes.CantDeleteColumn, out fireAgain);
            throw new PipelineComponentHResultException(ErrorCodes.CantDeleteColumn);
        }
        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID,
            DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            // Force a failure.
            bool fireAgain;
            ErrorSupport.FireErrorWithArgs(Errors.COMPONENTRES_E_OUTPUTCOLUMN_DATATYPE,
                out fireAgain, new object[] { ComponentMetaData.IdentificationString });
            // This one throws a COMException with the output-column datatype code instead of a
            // PipelineComponentHResultException.
            throw new COMException(string.Empty, Errors.COMPONENTRES_E_OUTPUTCOLUMN_DATATYPE);
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.SybaseDestination.Description; }
        }
        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.SybaseDestination.DisplayName; }
        }
        /// <summary>
        /// Internal pass-throughs so other code in the assembly can reach these PipelineComponent
        /// type conversions through this class.
        /// </summary>
        internal static DataType ConvertBufferDataTypeToFitManaged(DataType dataType, ref bool isSupported)
        {
            return PipelineComponent.ConvertBufferDataTypeToFitManaged(dataType, ref isSupported);
        }
        internal static System.Type BufferTypeToDataRecordType(DataType dataType)
        {
            return PipelineComponent.BufferTypeToDataRecordType(dataType);
        }

        internal DbConnection Connection { get { return connection; } }
        internal string Table
        {
            get
            {
                // Read on each access from the custom property, so a value set by an expression is
                // seen at the time of the call.
                return cmpHelper.GetPropertyAsString(Consts.Table);
            }
        }
        internal int BatchSize
        {
            get
            {
                // The unboxing cast throws unless the property value is stored as an int.
                return (int)cmpHelper.GetProperty(Consts.BatchSize).Value;
            }
        }
        internal int Timeout
        {
            get
            {
                return (int)cmpHelper.GetProperty(Consts.Timeout).Value;
            }
        }
    }

    internal sealed class SybaseDestinationWriter : SybaseDataWriter
    {
        public SybaseDestinationWriter() : base()
        {
        }

        /// <summary>
        /// Must run after AcquireConnections, because it copies the owner's Connection, which is
        /// null before then; PreExecute calls it at that point.
        /// </summary>
        public void Init(SybaseDestination owner)
        {
            // Values are copied once here, so changes to the owner's properties after Init are not
            // seen until Init runs again.
            m_componentMetadata = owner.ComponentMetaData;
            m_parameters.Connection = owner.Connection;
            m_parameters.DestinationTableName = owner.Table;
            m_parameters.BatchSize = owner.BatchSize;
            m_parameters.BulkCopyTimeout = owner.Timeout;
            m_parameters.BufferManager = owner.BufferManager;

            // Base initialisation runs last, after all parameters it may use have been assigned.
            _Init();
        }
    }
}
