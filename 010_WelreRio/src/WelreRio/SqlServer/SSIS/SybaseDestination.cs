/*
 * Runs as an SSIS data flow destination that passes incoming pipeline buffers to a
 * SybaseDataWriter, which writes them through a DbConnection taken from a connection manager. At
 * design time ProvideComponentProperties builds one input, one runtime connection and four custom
 * properties. ReinitializeMetaData fills the input's external metadata from a schema-only query on
 * the chosen table. GetTables lists base tables for the table editor and caches them per
 * connection manager ID. At run time the engine calls AcquireConnections, then PreExecute (writer
 * Init), ProcessInput per buffer, PostExecute (writer Dispose) and ReleaseConnections. Every
 * method that would add or remove inputs, outputs or output columns fails instead.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// LocalizationType points back at this class, which exposes the static ComponentDescription
    /// and ComponentDisplayName properties further down.
    /// </summary>
    [
    ComVisible(false),
    EditorBrowsable(EditorBrowsableState.Never),
    DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        IconResource = "SybaseDestination.Icon.ico",
        LocalizationType = typeof(SybaseDestination)
        )]
    [DataFlowDynamic]
    public class SybaseDestination : PipelineComponent
    {
        /// <summary>
        /// Created in the constructor, so every instance method can look up custom properties by
        /// the names in Consts.
        /// </summary>
        private ComponentHelper m_helper;
        /// <summary>
        /// Set only by AcquireConnections and cleared by ReleaseConnections; null means no
        /// connection is held, which Validate and ReinitializeMetaData both test.
        /// </summary>
        private DbConnection m_connection;
        /// <summary>
        /// Table list built by GetTables and returned unchanged while the first runtime
        /// connection's manager ID still equals m_prevTablesID.
        /// </summary>
        private ArrayList m_tables;
        /// <summary>
        /// One writer per component instance; PreExecute calls Init, ProcessInput calls Process for
        /// each buffer, and PostExecute calls Dispose.
        /// </summary>
        private SybaseDataWriter m_writer = new SybaseDataWriter();
        /// <summary>
        /// Empty until GetTables finishes reading a table list; it is assigned only after the loop
        /// completes, so a failed read makes the next call query again.
        /// </summary>
        private string m_prevTablesID = string.Empty;

        public SybaseDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            try
            {
                // The license check runs before any property is touched; if it or the lookups
                // below raise an ApplicationException, the first catch reports the message and
                // fails initialization with an HRESULT.
                m_helper.CheckLicense();

                IDTSCustomProperty90 objectProperty = m_helper.GetProperty(Consts.ComponentObject);
                // Refreshed on every Initialize so the ComponentObject property refers to the
                // current instance rather than an earlier one.
                objectProperty.Value = this;

                IDTSCustomProperty90 tableProperty = m_helper.GetProperty(Consts.Table);
                // The table editor converter is attached again here as well as in
                // ProvideComponentProperties.
                tableProperty.TypeConverter = Utils.GetTableEditor();
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    new object[] { ex.Message }
                    );

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                // The input ID is not checked because Validate allows only one input, so every
                // buffer belongs to it.
                m_writer.Process(buffer);
            }
            catch (Exception ex)
            {
                bool cancel = false;
                // Two errors are raised: first the full exception text with its stack, then one
                // naming this component, before the HRESULT exception fails the data flow.
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.ToString() });
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();

            // A corrupt result from the base class is returned at once; the checks below would add
            // nothing to it.
            if (DTSValidationStatus.VS_ISCORRUPT == status)
                return status;

            bool cancel;

            // The structural checks come first and return VS_ISCORRUPT; the table and mapping
            // checks later return VS_ISBROKEN.
            if (1 != ComponentMetaData.InputCollection.Count)
            {
                ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (0 != ComponentMetaData.OutputCollection.Count)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 0 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (DTSRowDisposition.RD_NotUsed != ComponentMetaData.InputCollection[0].ErrorRowDisposition)
            {
                ErrorSupport.FireErrorWithArgs(-1071607777, out cancel, new object[] { ComponentMetaData.InputCollection[0].IdentificationString });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(Table))
            {
                ErrorSupport.FireError(-1071636414, out cancel);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // External metadata can only be rebuilt while a connection is held, so an empty
            // external column list is reported as VS_NEEDSNEWMETADATA only in that case; the
            // designer then calls ReinitializeMetaData.
            if (null != m_connection)
            {
                if (ComponentMetaData.ValidateExternalMetadata && (0 == ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count))
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // Index 0 is always present here because the count check above allows exactly one
            // input.
            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            if (0 == input.InputColumnCollection.Count)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.Common.ColumnsNotMapped_1P, input.Name) });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Returns the base status, so any warning state from the base validation passes
            // through when every check here succeeds.
            return status;
        }

        public override void PreExecute()
        {
            base.PreExecute();

            m_writer.Init(this);
        }

        public override void PostExecute()
        {
            base.PostExecute();

            m_writer.Dispose();
        }

        public override void AcquireConnections(object transaction)
        {
            bool cancel;

            // A second acquire without an intervening ReleaseConnections is refused rather than
            // overwriting and leaking the held connection.
            if (null != m_connection)
            {
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection90 runtimeConnection;

            try
            {
                // The indexer throws when no runtime connection has this name, and that case is
                // turned into a named error.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.DbConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager90 manager = runtimeConnection.ConnectionManager;

            if (null == manager)
            {
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            // The as cast yields null when the manager returns an object that is not a
            // DbConnection, and that case is reported with the manager's creation name.
            m_connection = manager.AcquireConnection(transaction) as DbConnection;

            if (null == m_connection)
            {
                ErrorSupport.FireErrorWithArgs(
                    -1071611874,
                    out cancel,
                    new object[] {
                        Consts.DbConnection,
                        Res.SybaseDestination.ConnectionDescription,
                        Utils.GetConnectionManager(manager).CreationName
                        }
                    );
                throw new PipelineComponentHResultException(-1071611874);
            }
        }

        public override void ReleaseConnections()
        {
            if (null != m_connection)
            {
                m_connection.Dispose();
                // Clearing the field lets the next AcquireConnections pass its already-acquired
                // check.
                m_connection = null;
            }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Everything is removed first, so calling this again rebuilds the same layout instead
            // of adding duplicates.
            this.RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.Description = Res.SybaseDestination.Description;
            ComponentMetaData.ContactInfo = string.Concat(
                ComponentMetaData.Description,
                "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
                0.ToString());

            // Add runtime connection.

            IDTSRuntimeConnection90 connection = ComponentMetaData.RuntimeConnectionCollection.New();
            connection.Name = Consts.DbConnection;
            connection.Description = Res.SybaseDestination.ConnectionDescription;

            // Add custom properties.

            IDTSCustomProperty90 property = null;

            property = ComponentMetaData.CustomPropertyCollection.New();
            // These literal names must equal the values in Consts, or the GetProperty lookups in
            // Initialize and the properties below find nothing.
            property.Name = "ComponentObject";
            property.Value = this;
            // NOTBROWSABLE hides this object reference from the property grid.
            property.TypeConverter = "NOTBROWSABLE";
            property.Description = Res.SybaseDestination.Description;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = "DestinationTable";
            property.Value = string.Empty;
            property.TypeConverter = Utils.GetTableEditor();
            property.Description = Res.SybaseDestination.TableDescription;
            // CPET_NOTIFY lets a property expression supply the table name at run time.
            property.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = "BatchSize";
            // Stored as a boxed int; the BatchSize and Timeout getters cast the value back to int.
            property.Value = 10000;
            property.Description = Res.SybaseDestination.BatchSizeDescription;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = "Timeout";
            property.Value = 30;
            property.Description = Res.SybaseDestination.TimeoutDescription;

            // Add input and set properties.

            IDTSInput90 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.SybaseDestination.InputName;
            // HasSideEffects keeps the engine from removing this component, which has no outputs
            // that downstream components read.
            input.HasSideEffects = true;
            input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
            // External metadata columns are used, so ReinitializeMetaData can record the table's
            // real columns for mapping.
            input.ExternalMetadataColumnCollection.IsUsed = true;
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string table = this.Table;

            if (string.IsNullOrEmpty(table))
            {
                bool cancel;
                ErrorSupport.FireError(-1071636414, out cancel);
                throw new PipelineComponentHResultException(-1071636414);
            }

            if (null == m_connection)
            {
                // The schema query below needs an open connection, so metadata cannot be rebuilt
                // before AcquireConnections.
                throw new Exception(Res.Common.NoConnectionForMetadata);
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            // Obtain metadata.

            DbCommand cmd = m_connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // The table name is inserted as written; names from GetTables already have the form
            // [x].[y].
            cmd.CommandText = string.Format(CultureInfo.InvariantCulture,
                                            "SELECT * FROM {0}",
                                            table);

            // SchemaOnly returns column information without reading rows; each schema row
            // describes one column of the table.
            DataTable schemaTable = cmd.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();

            cmd.Dispose();

            try
            {
                // Input columns are removed along with the external ones, so existing mappings
                // must be made again against the new metadata.
                input.InputColumnCollection.RemoveAll();
                input.ExternalMetadataColumnCollection.RemoveAll();

                // A table with zero columns leaves both collections empty, which Validate then
                // reports as columns not mapped.
                int colCount = schemaTable.Rows.Count;

                for (int i = 0; i < colCount; i++)
                {
                    DataRow dr = schemaTable.Rows[i];

                    // NewAt(i) keeps the external columns in the same order as the table's
                    // columns.
                    IDTSExternalMetadataColumn90 c = input.ExternalMetadataColumnCollection.NewAt(i);

                    c.Name = (string)dr["ColumnName"];

                    DataType dataType = 0;
                    int length = 0;
                    int precision = 0;
                    int scale = 0;
                    int codePage = 0;

                    // The helper maps the provider schema row to a DTS type and its length,
                    // precision, scale and code page, which are copied to the column as given.
                    Utils.GetDtsTypeFromDataRow(dr, out dataType, out length, out precision, out scale, out codePage);

                    c.DataType = dataType;
                    c.Length = length;
                    c.Precision = precision;
                    c.Scale = scale;
                    c.CodePage = codePage;
                }
            }
            finally
            {
                schemaTable.Dispose();
            }
        }

        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            // The cache key comes from the first runtime connection, while the table list is read
            // through the manager passed in.
            string connectionID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            if (connectionID == m_prevTablesID)
                return m_tables;

            m_tables = new ArrayList();

            // The connection is acquired without a transaction and disposed in the finally block
            // even when reading the schema fails.
            DbConnection conn = (DbConnection)manager.AcquireConnection(null);

            try
            {
                DataTable tables = conn.GetSchema("Tables");

                string table_type;
                string table_name;

                foreach (DataRow dataRow in tables.Rows)
                {
                    // Index 3 of the Tables schema row holds the table type; ToUpper makes the
                    // comparison case-insensitive, and every type other than BASE TABLE, such as
                    // views, is skipped.
                    table_type = ((string)dataRow[3]).ToUpper();

                    if ("BASE TABLE" != table_type)
                        continue;

                    // Indices 1 and 2 give the two name parts; for example "dbo" and "Orders"
                    // produce "[dbo].[Orders]".
                    table_name = string.Format("[{0}].[{1}]", (string)dataRow[1], (string)dataRow[2]);

                    m_tables.Add(table_name);
                }

                m_prevTablesID = connectionID;
            }
            finally
            {
                conn.Dispose();
            }

            return m_tables;
        }

        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            // The input layout is fixed at one input, so adding or deleting inputs, outputs or
            // output columns is always rejected with an error and an HRESULT.
            ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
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

        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611880, out cancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

        public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID,
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            bool cancel;
            // No outputs exist, so output column types cannot be set; the COMException carries the
            // same HRESULT as the error fired above.
            ErrorSupport.FireErrorWithArgs(-1071611011, out cancel, new object[] { ComponentMetaData.IdentificationString });

            System.Runtime.InteropServices.COMException ex = new System.Runtime.InteropServices.COMException(string.Empty, -1071611011);
            throw ex;
        }

        #region Properties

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

        #endregion // Properties

        #region Static methods

        /// <summary>
        /// Exposes the protected static helpers of PipelineComponent to other types in this
        /// assembly.
        /// </summary>
        internal static DataType ConvertBufferDataTypeToFitManaged(DataType dt, ref bool IsLong)
        {
            return PipelineComponent.ConvertBufferDataTypeToFitManaged(dt, ref IsLong);
        }

        internal static Type BufferTypeToDataRecordType(DataType type)
        {
            return PipelineComponent.BufferTypeToDataRecordType(type);
        }

        #endregion // Static methods

        #region Private and internal members

        /// <summary>
        /// Null before AcquireConnections and after ReleaseConnections.
        /// </summary>
        internal DbConnection Connection
        {
            get { return m_connection; }
        }
        internal string Table
        {
            // Read from the custom property on each access, so an expression-updated value is
            // picked up.
            get { return m_helper.GetPropertyAsString(Consts.Table); }
        }
        internal int BatchSize
        {
            get { return (int)m_helper.GetProperty(Consts.BatchSize).Value; }
        }
        internal int Timeout
        {
            get { return (int)m_helper.GetProperty(Consts.Timeout).Value; }
        }

        #endregion // Private and internal members

        /// <summary>
        /// Names used by the property and connection lookups; they must match the literals used in
        /// ProvideComponentProperties.
        /// </summary>
        private static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string DbConnection = "IDbConnection";
            public const string Table = "DestinationTable";
            public const string BatchSize = "BatchSize";
            public const string Timeout = "Timeout";
        }
    }
}
