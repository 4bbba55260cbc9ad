/*
 * Implements a data flow destination that turns each incoming row into a record object of the
 * selected OpenAir type and sends the rows in batches to the OpenAir service to create, modify,
 * delete or upsert them. Design-time calls set up the custom properties, one input and an error
 * output, and ReinitializeMetaData builds the external columns from a sample record plus any
 * custom fields. At run time AcquireConnections opens the service proxy, and PreExecute caches the
 * type constructor, the buffer indexes and the column-to-property map. ProcessInput then fills
 * batches through _NewRecord and _NewCustomFields and flushes them with _SetupData, and
 * _HandleResult walks back over each batch's rows to write returned ids or route failures.
 * PostExecute and ReleaseConnections drop the cached state and the connection.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using WelreRio.NetSuite.OpenAir;
using WelreRio.NetSuite.OpenAir.Service;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Collections.Generic;
using oasis = WelreRio.NetSuite.OpenAir.Service;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Destination component writing records to NetSuite OpenAir
    /// </summary>
    [ComVisible(false), DataFlowDynamic]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponent(IconResource = "NetSuite.OpenAirDestination.Icon.ico",
        ComponentType = ComponentType.DestinationAdapter,
        LocalizationType = typeof(OpenAirDestination))]
    public class OpenAirDestination : PipelineComponent
    {
        /// <summary>
        /// Supported actions that can be passed to the service
        /// </summary>
        public enum ActionTypes
        {
            /// <summary>
            /// The Action custom property stores one of these values; Delete also limits the input
            /// to the id column in ReinitializeMetaData and in _NewRecord.
            /// </summary>
            Create = 0,
            Modify = 1,
            Delete = 2,
            Upsert = 3
        }

        /// <summary>
        /// Constants
        /// </summary>
        internal static class Consts
        {
            // component property names
            public const string ComponentObject = "ComponentObject";

            public const string OpenAirConnection = "OPENAIR";
            public const string Type = "DestinationType";
            public const string BatchSize = "BatchSize";
            public const string Action = "Action";
            public const string ErrorDescription = "ErrorDescription";
            /// <summary>
            /// Name of the error output column that receives the id the service returns for each
            /// successful row, despite the constant's name.
            /// </summary>
            public const string ErrorId = "Id";

            /// <summary>
            /// Record id property name; ReinitializeMetaData matches it case-insensitively when the
            /// action is Delete, and _NewRecord sets it on delete records.
            /// </summary>
            public const string IdField = "id";
            /// <summary>
            /// Compared exactly, with case, to the Type property in _SetupData to send creates
            /// through createUser instead of add2.
            /// </summary>
            public const string UserType = "User";
            
            /// <summary>
            /// When this property is empty, ReinitializeMetaData adds no custom field columns.
            /// </summary>
            public const string AssociationCustom = "AssociationCustom";
        }

        private ComponentHelper m_helper = null;            // expand with component specifics
        private IConnection m_connection = null;            // NetSuite OpenAir connection
        private OpenAirServiceEx m_service = null;          // NetSuite OpenAir proxy
        /// <summary>
        /// Filled and replaced only by GetTables, together with m_prevTablesID, which records the
        /// connection manager the list came from.
        /// </summary>
        private ArrayList m_tables = null;                  // cache values if same connection, read once
        private ConstructorInfo m_typeCI = null;            // cache product of type constructor
        /// <summary>
        /// m_idxInput and m_inputProps are parallel arrays indexed by input column position, built
        /// in PreExecute; a null entry in m_inputProps marks a custom field column.
        /// </summary>
        private int[] m_idxInput = null;                    // cache column buffer indexes
        private PropertyInfo[] m_inputProps = null;         // cache column types
        /// <summary>
        /// Maps an external column name to its buffer index for columns that match no property of
        /// the OpenAir type.
        /// </summary>
        private Hashtable m_custFldsIdx = null;             // cache custom fields and indexes
        private string m_prevTablesID = string.Empty;       // cache tables id of the connection
        /// <summary>
        /// Both indexes hold -1 outside PreExecute/PostExecute; _HandleResult skips writing ids
        /// while m_idxId is -1.
        /// </summary>
        private int m_idxErrorDesc = -1;                    // error description index
        private int m_idxId = -1;                           // NetSuite record id

        /// <summary>
        /// Default constructor
        /// </summary>
        public OpenAirDestination()
            : base()
        {
            // Created in the constructor so every later property lookup and error-column write can
            // go through it.
            m_helper = new ComponentHelper(this);
        }

        #region Events
        /// <summary>
        /// This method is called once, during package validation.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            try
            {
                // An ApplicationException raised here or in the property lookups below is reported
                // through ErrorSupport and rethrown as an HResult exception.
                m_helper.CheckLicense();

                IDTSCustomProperty90 prop = null;

                // attach the component object
                prop = m_helper.GetProperty(Consts.ComponentObject);
                // Re-attaches this live instance to the ComponentObject property each time the
                // component is initialized.
                prop.Value = this;

                // set type editor
                prop = m_helper.GetProperty(Consts.Type);
                // Type converters are assigned again on load, matching the ones set in
                // ProvideComponentProperties.
                prop.TypeConverter = Utils.GetTableEditor();

                prop = m_helper.GetProperty(Consts.Action);
                prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                bool pbCancel = false;
                base.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Copy data to memory, then write to destination
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                // records and customFields run in parallel: entry k of customFields belongs to
                // record k when custom fields are mapped; otherwise customFields stays empty.
                ArrayList records = new ArrayList();
                ArrayList customFields = new ArrayList();

                // Example: with BatchSize 1000 and 2500 rows in the buffer, batches go out at rows
                // 1000 and 2000, and the last 500 are sent after the loop. A size of 0 or less
                // makes every row its own batch.
                int batchSize = BatchSize;
                uint numSent = 0;
                while (buffer.NextRow())
                {
                    // form batches
                    records.Add(_NewRecord(buffer));

                    // m_custFldsIdx is built in PreExecute, so this relies on PreExecute having
                    // run first.
                    if (m_custFldsIdx.Count > 0)
                    {
                        customFields.Add(_NewCustomFields(buffer));
                    }

                    // send to service if we are in full
                    if (records.Count >= batchSize)
                    {
                        // _HandleResult rewinds the buffer to the batch's first row and leaves it
                        // back on the current row, so NextRow continues from the right place.
                        numSent += _SetupData(buffer, records, customFields);
                        // _SetupData clears the arrays
                    }
                }

                // send whatever is left
                numSent += _SetupData(buffer, records, customFields);

                // increment performance counter (rows written)
                ComponentMetaData.IncrementPipelinePerfCounter(103u, numSent);
            }
            catch (Exception ex)
            {
                // Any failure, including the collected row errors _HandleResult throws under
                // RD_FailComponent, is reported with its message and the component's
                // identification, then rethrown so execution stops.
                bool pbCancel = false;
                base.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, ex.Message);
                base.ErrorSupport.FireErrorWithArgs(-1071607559, out pbCancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// This method is called once, after package validation, before execution.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            // Base validation runs first; a broken result from it is returned unchanged and the
            // checks below are skipped.
            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISBROKEN)
            {
                return status;
            }

            // this component should have one input
            bool pbCancel;
            // Checks run in a fixed order and the first failure decides the returned status.
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                base.ErrorSupport.FireErrorWithArgs(-1071636454, out pbCancel, 1);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // this component should have one output
            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                base.ErrorSupport.FireErrorWithArgs(-1071636456, out pbCancel, 1);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // this component should have one error output
            int errorOutputId = -1;
            int errorOutputLineId = -1;
            // GetErrorOutputInfo returns false when the component has no error output, which
            // ProvideComponentProperties normally adds.
            if (!base.GetErrorOutputInfo(ref errorOutputId, ref errorOutputLineId))
            {
                // This component should have error output specified
                base.ErrorSupport.FireErrorWithArgs(-939524088, out pbCancel,
                    ComponentMetaData.InputCollection[0].ID);

                return DTSValidationStatus.VS_ISBROKEN;
            }

            // check type property is specified
            if (string.IsNullOrEmpty(Type))
            {
                base.ErrorSupport.FireError(-1071636414, out pbCancel);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // if there is a connection to the service, external columns must exist
            if (m_connection != null && ComponentMetaData.ValidateExternalMetadata
                && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // check if at least one column is mapped between SSIS and Product table
            IDTSInput90 input1 = ComponentMetaData.InputCollection[0];
            // At least one input column must be mapped, otherwise there is nothing to write.
            if (input1.InputColumnCollection.Count == 0)
            {
                bool pbCancel1;
                base.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel1,
                    string.Format(Res.Common.ColumnsNotMapped_1P, input1.Name));

                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // The base status is returned when every check passes.
            return status;
        }

        /// <summary>
        /// Pre-execute initialization
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput90 input0 = ComponentMetaData.InputCollection[0];
            IDTSOutput90 output0 = ComponentMetaData.OutputCollection[0];

            // cache error description buffer index
            m_idxErrorDesc = m_helper.GetColumnBufferIndex(input0.Buffer, output0, Consts.ErrorDescription);

            // cache id buffer index
            m_idxId = m_helper.GetColumnBufferIndex(input0.Buffer, output0, Consts.ErrorId);

            // cache type constructor
            Type type = Connection.GetOpenAirType(Type);
            m_typeCI = type.GetConstructor(new Type[] { });

            // create map of OpenAir type properties
            Hashtable typeProps_ht = new Hashtable();
            // Property map keyed by exact name, with the default case-sensitive Hashtable
            // comparer.
            foreach (PropertyInfo pi in type.GetProperties())
            {
                typeProps_ht[pi.Name] = pi;
            }

            // cache column types
            int iCount = input0.InputColumnCollection.Count;
            m_idxInput = new int[iCount];
            m_inputProps = new PropertyInfo[iCount];
            m_custFldsIdx = new Hashtable();
            for (int i = 0; i < iCount; i++)
            {
                IDTSInputColumn90 iCol = input0.InputColumnCollection[i];
                // The external column carries the OpenAir field name; the input column itself only
                // gives the lineage id.
                IDTSExternalMetadataColumn90 extCol = input0.ExternalMetadataColumnCollection.GetObjectByID(iCol.ExternalMetadataColumnID);

                // 0 based index to speed things up ...
                m_idxInput[i] = BufferManager.FindColumnByLineageID(input0.Buffer, iCol.LineageID);

                // An external column whose name matches a property of the type becomes a typed
                // field; any other name is treated as a custom field and only recorded in
                // m_custFldsIdx.
                if (typeProps_ht.Contains(extCol.Name))
                {
                    m_inputProps[i] = (PropertyInfo)typeProps_ht[extCol.Name];
                }
                else
                {
                    // assume custom field
                    m_custFldsIdx[extCol.Name] = m_idxInput[i];
                }
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            // Resets the run-time caches to their initial values so a later execution repeats
            // PreExecute's lookups.
            m_idxErrorDesc = -1;
            m_idxId = -1;

            m_typeCI = null;
            m_idxInput = null;
            m_inputProps = null;
            m_custFldsIdx = null;
        }

        /// <summary>
        /// Acquire NetSuite connection object
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // Cleared first so a failure below leaves no stale connection; ReinitializeMetaData
            // and Validate test m_connection for null.
            m_connection = null;
            IDTSRuntimeConnection90 conn;

            try
            {
                // The indexer throws when no runtime connection named OPENAIR exists; that is
                // turned into a component error.
                conn = ComponentMetaData.RuntimeConnectionCollection[Consts.OpenAirConnection];
            }
            catch (Exception )
            {
                // Cannot find the runtime connection in collection: {0}
                bool pbCancel;
                base.ErrorSupport.FireErrorWithArgs(-1071611878, out pbCancel, Consts.OpenAirConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            // The runtime connection may exist with no connection manager assigned to it.
            IDTSConnectionManager90 cm = conn.ConnectionManager;
            if (cm == null)
            {
                // could not reference the connection object
                bool pbCancel;
                base.ErrorSupport.FireErrorWithArgs(-1071611877, out pbCancel, conn.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // The connection manager returns the connection object, and Connect returns the
                // service proxy used by ReinitializeMetaData and _SetupData; any failure here is
                // reported with its message.
                m_connection = (IConnection)cm.AcquireConnection(null);
                m_service = (OpenAirServiceEx)m_connection.Connect();
            }
            catch (Exception ex)
            {
                bool pbCancel;
                // got an exception {0}
                base.ErrorSupport.FireErrorWithArgs(-1073548540, out pbCancel, ex.Message);
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        /// <summary>
        /// Dispose NetSuite connection object
        /// </summary>
        public override void ReleaseConnections()
        {
            // Guarded so a second call does nothing; the proxy reference is dropped before the
            // connection is closed.
            if (m_connection != null)
            {
                m_service = null;
                m_connection.Close();
                m_connection = null;
            }
        }
        #endregion

        /// <summary>
        /// This method is called only once
        /// </summary>
        public override void ProvideComponentProperties()
        {
            // Existing inputs, outputs and properties are removed first so repeated calls do not
            // add duplicates.
            base.ProvideComponentProperties();

            // clear any existing inputs, outputs and properties
            base.RemoveAllInputsOutputsAndCustomProperties();

            // the destination needs service metadata and was designed for external metadata
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions         = true;
            
            ComponentMetaData.Description = Res.OpenAirDestination.Description;
            ComponentMetaData.ContactInfo = (ComponentMetaData.Description
                                               + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;"
                                               + 0.ToString());

            // add connection
            IDTSRuntimeConnection90 conn = ComponentMetaData.RuntimeConnectionCollection.New();
            conn.Name = Consts.OpenAirConnection;
            conn.Description = Res.OpenAirDestination.ConnectionDescription;

            // add properties
            IDTSCustomProperty90 prop = null;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.ComponentObject;
            prop.Value = this;
            // The NOTBROWSABLE converter keeps this object reference out of the property editor.
            prop.TypeConverter = "NOTBROWSABLE";
            prop.Description = Res.OpenAirDestination.Description;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Type;
            prop.Value = string.Empty;
            prop.TypeConverter = Utils.GetTableEditor();
            prop.Description = Res.OpenAirDestination.TypeDescription;
            // CPET_NOTIFY allows the destination type to be set by a property expression.
            prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.BatchSize;
            // Default batch size for ProcessInput.
            prop.Value = 1000;
            prop.Description = Res.OpenAirDestination.BatchSizeDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Action;
            // New components default to Create.
            prop.Value = ActionTypes.Create;
            prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            prop.Description = Res.OpenAirDestination.ActionDescription;
            
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.AssociationCustom;
            prop.Value = string.Empty;
            prop.Description = Res.OpenAirDestination.AssociationCustomDescription;

            // add input
            IDTSInput90 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.OpenAirDestination.InputName;
            // HasSideEffects keeps the input from being treated as removable although nothing
            // consumes the destination's rows downstream.
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true;
            input.ErrorOrTruncationOperation = "Insert";
            // By default a failed row fails the component: _HandleResult gathers a batch's errors
            // and throws them together.
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

            // add error output
            base.AddErrorOutput(Res.OpenAirDestination.ErrorOutput, input.ID, 1);

            // error output columns
            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

            // The Id column holds up to 20 characters; PreExecute finds it by this name.
            IDTSOutputColumn90 outCol = output.OutputColumnCollection.New();
            outCol.Name = Consts.ErrorId;
            outCol.SetDataTypeProperties(DataType.DT_WSTR, 20, 0, 0, 0);

            // Error descriptions are held in up to 1024 characters; PreExecute finds this column
            // by name.
            outCol = output.OutputColumnCollection.New();
            outCol.Name = Consts.ErrorDescription;
            outCol.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        /// <summary>
        /// Create and save custom output columns
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // check the input - Type property must exist at this point
            string type = Type;
            // Without a destination type there is nothing to describe, so an error is fired and
            // the call is aborted.
            if (string.IsNullOrEmpty(type))
            {
                bool pbCancel;
                base.ErrorSupport.FireErrorWithArgs(-1071607640, out pbCancel,
                    "DestinationType", ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607640);
            }

            // can not get metadata if we can't connect to service
            if (m_connection == null)
            {
                // Metadata is read from the service through the connection opened in
                // AcquireConnections.
                throw new Exception(Res.Common.NoConnectionForMetadata);
            }

            //get a representative record of table Type
            ReadRequest request = null;
            ReadResult res = null;

            // limit the result to one record
            oasis.Attribute att = new oasis.Attribute();
            att.name = "limit";
            att.value = "1";

            object record = null;

            request = new ReadRequest();
            request.type = type;
            request.method = "all";
            request.attributes = new oasis.Attribute[] { att };
            // One request is sent and its single result is taken.
            res = m_service.read(new ReadRequest[] { request })[0];
            // When the service has no record of this type, a new default instance supplies the
            // property list instead.
            if (res.objects == null || res.objects.Length == 0)
            {
                // no records of this type exist - create one
                record = Connection.GetOpenAirType(type).GetConstructor(new Type[] { }).Invoke(new object[] { });
            }
            else
            {
                record = res.objects[0];
            }

            //sort properties
            PropertyInfo[] typeProps = record.GetType().GetProperties();
            // Properties are sorted by name so external columns are created in alphabetical order.
            Array.Sort(typeProps, delegate(PropertyInfo pi1, PropertyInfo pi2)
            {
                return pi1.Name.CompareTo(pi2.Name);
            });

            // get ssis input
            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            // remove existing columns and external columns (recreate future columns)
            input.InputColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.RemoveAll();

            // create ssis input columns
            ActionTypes action = Action;
            foreach (PropertyInfo pi in typeProps)
            {
                string name = pi.Name;

                // For Delete, every property except id is skipped, leaving one external column.
                switch (action)
                {
                    case ActionTypes.Delete:
                        // when deleting, only Id is required
                        if (!name.Equals(Consts.IdField, StringComparison.OrdinalIgnoreCase))
                            continue;
                        break;
                }

                // A null value becomes an empty string so the type inference below always receives
                // a string.
                object val = pi.GetValue(record, null);
                if (val == null)
                    val = string.Empty;

                DataType dataType = DataType.DT_EMPTY;
                int length = 0;
                int precision = 0;
                int scale = 0;
                int codepage = 0;

                // Data type, length, precision, scale and code page come from the property name
                // and its sample value.
                Connection.GetDtsTypeFromNameValue(name, val.ToString(), out dataType, out length, out precision, out scale, out codepage);

                // add external columns now

                #region setup ssis input column
                IDTSExternalMetadataColumn90 col = input.ExternalMetadataColumnCollection.New();
                col.Name = name;
                col.DataType = dataType;
                col.Length = length;
                col.Precision = precision;
                col.Scale = scale;
                col.CodePage = codepage;
                #endregion
            }

            // if custom type, add custom fields as well
            if (!string.IsNullOrEmpty(AssociationCustom))
            {
                // Each returned field becomes an external column named after the field, which
                // PreExecute later classifies as custom because no type property has that name.
                object[] fields = m_connection.GetCustomFields(AssociationCustom);

                foreach (oaCustField f in fields)
                {
                    DataType dataType = DataType.DT_EMPTY;
                    int length = 0;
                    int precision = 0;
                    int scale = 0;
                    int codepage = 0;

                    Connection.GetDtsTypeFromCustomField(f, out dataType, out length, out precision, out scale, out codepage);

                    IDTSExternalMetadataColumn90 col = input.ExternalMetadataColumnCollection.New();
                    col.Name = f.name;
                    col.DataType = dataType;
                    col.Length = length;
                    col.Precision = precision;
                    col.Scale = scale;
                    col.CodePage = codepage;
                    col.Description = f.description;
                }
            }
        }

        /// <summary>
        /// Get list of available product tables - cache on connection change
        /// </summary>
        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            // cache tables, connection probed only once (we don't want to overstress the proxy).
            string conID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            // The type list is reloaded only when the first runtime connection's manager ID
            // differs from the one cached.
            if (conID != m_prevTablesID)
            {
                m_tables = new ArrayList();

                // Uses a separate connection from the given manager, not m_connection, so it works
                // without AcquireConnections.
                IConnection conn = (IConnection)manager.AcquireConnection(null);
                try
                {
                    m_tables.AddRange(conn.GetTypeList());
                    m_tables.Sort();
                    // The manager ID is recorded only after the list loaded, so a failed load is
                    // retried on the next call.
                    m_prevTablesID = conID;
                }
                finally
                {
                    // The probe connection is closed whether or not loading succeeds.
                    conn.Close();
                }
            }
            return m_tables;
        }

        #region Non-supported functions

        /// <summary>
        /// The component keeps a fixed shape of one input and one error output; these overrides
        /// fire an error and throw instead of changing it.
        /// </summary>
        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool pbCancel;
            // You cannot add inputs or ouputs to this component
            base.ErrorSupport.FireError(-1071611890, out pbCancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool pbCancel;
            // You cannot delete inputs or ouputs from this component
            base.ErrorSupport.FireError(-1071611888, out pbCancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool pbCancel;
            // You cannot add inputs or ouputs to this component
            base.ErrorSupport.FireError(-1071611889, out pbCancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool pbCancel;
            // You cannot delete inputs or ouputs from this component
            base.ErrorSupport.FireError(-1071611887, out pbCancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool pbCancel;
            // You cannot add or remove columns from this component
            base.ErrorSupport.FireError(-1071611879, out pbCancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        /// <summary>
        /// Output columns are fixed as well; removing one fires an error and throws.
        /// </summary>
        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool pbCancel;
            base.ErrorSupport.FireError(-1071611880, out pbCancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

        /// <summary>
        /// Changing an output column's data type is allowed and applied to the column found by the
        /// given ids.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 outputcol = output.OutputColumnCollection.GetObjectByID(outputColumnID);

            // Set the properties of the output column.
            outputcol.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Properties

        [Browsable(false)]
        static public string ComponentDescription { get { return Res.OpenAirDestination.Description; } }

        [Browsable(false)]
        static public string ComponentDisplayName { get { return Res.OpenAirDestination.DisplayName; } }

        /// <summary>
        /// Read from the custom property on each access, so a changed value takes effect at once.
        /// </summary>
        internal string Type
        {
            get
            {
                return m_helper.GetPropertyAsString(Consts.Type);
            }
        }

        internal int BatchSize
        {
            get
            {
                // The stored value is cast directly, so it has to be a boxed int.
                return (int)m_helper.GetProperty(Consts.BatchSize).Value;
            }
        }

        internal ActionTypes Action
        {
            get
            {
                // The stored value is cast directly to the enum; a number outside the defined
                // values passes the cast and reaches the default case in _SetupData.
                return (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
            }
        }

        internal string AssociationCustom
        {
            get
            {
                string association = string.Empty;
                try
                {
                    // If reading the property throws, the association is derived from Type when
                    // Type is set; otherwise the result stays empty.
                    association = m_helper.GetPropertyAsString(Consts.AssociationCustom);
                }
                catch
                {
                    // property missing - derive the association from the type
                    if (!string.IsNullOrEmpty(Type))
                    {
                        association = Connection.GetAssociation(Type);
                    }
                }
                return association;
            }
        }

        #endregion

        /// <summary>
        /// Create new OpenAirDestination product record from current buffer record
        /// </summary>
        private object _NewRecord(PipelineBuffer buffer)
        {
            object rec = null;

            // Action is read once per row from the custom property.
            ActionTypes action = Action;
            switch (action)
            {
                case ActionTypes.Delete:
                    // id is the only required field for delete
                    object id = buffer[m_idxInput[0]];
                    if (id == null)
                    {
                        throw new Exception(Res.OpenAirDestination.IdNotSpecified);
                    }

                    // m_typeCI is set by PreExecute; each row gets its own new record object.
                    rec = m_typeCI.Invoke(new object[] { });
                    Utils.SetProperty(rec, Consts.IdField, id.ToString());
                    break;

                default:
                    #region create entry from selected inputs
                    rec = m_typeCI.Invoke(new object[] { });

                    int iCols = m_inputProps.Length;
                    for (int i = 0; i < iCols; i++)
                    {
                        PropertyInfo prop = m_inputProps[i];
                        // A null entry marks a custom field column, which _NewCustomFields handles
                        // instead.
                        if (prop == null)
                            continue;

                        int iBufIdx = m_idxInput[i];

                        // do not select Nulls
                        if (buffer.IsNull(iBufIdx) || buffer[iBufIdx].Equals(DBNull.Value))
                            continue;

                        object val = buffer[iBufIdx];
                        // Text blobs are decoded to strings: DT_NTEXT as UTF-16 and DT_TEXT with
                        // the column's code page. The blob length is cast to int, so the whole
                        // blob is read in one call.
                        if (val is BlobColumn)
                        {
                            DataType dataType = ((BlobColumn)val).ColumnInfo.DataType;
                            if (dataType == DataType.DT_NTEXT
                                || dataType == DataType.DT_TEXT)
                            {
                                // text blobs are sent as strings
                                BlobColumn blob = (BlobColumn)val;
                                val = dataType == DataType.DT_NTEXT
                                    ? System.Text.Encoding.Unicode.GetString(blob.GetBlobData(0, (int)blob.Length))
                                    : System.Text.Encoding.GetEncoding(blob.ColumnInfo.CodePage).GetString(blob.GetBlobData(0, (int)blob.Length));
                            }
                            else
                            {
                                // Any other blob type, such as binary image data, is sent as
                                // Base64 text.
                                val = Convert.ToBase64String(((BlobColumn)val).GetBlobData(0, (int)((BlobColumn)val).Length));
                            }
                        }
                        else if (val is DateTime)
                        {
                            // Dates become text in year-month-day order with a 24-hour clock and
                            // no fractional seconds.
                            val = ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss");
                        }

                        // strings are assigned directly, not deserialized (keeps values such as 007 intact)
                        Type pType = prop.PropertyType;
                        // String properties take the text as is and skip XML deserialization.
                        if (pType == typeof(string))
                        {
                            val = val.ToString();
                            prop.SetValue(rec, val, null);
                            continue;
                        }

                        // Any other property type expects the value's text to be an XML fragment
                        // of that type; no external resources are resolved while loading, and text
                        // that is not XML throws, which ends ProcessInput.
                        XmlDocument xml = new XmlDocument();
                        xml.XmlResolver = null;
                        xml.LoadXml(val.ToString());

                        // A serializer for the property's type is built for every such value.
                        XmlSerializer serializer = new XmlSerializer(pType);
                        object outVal = serializer.Deserialize(new StringReader(xml.InnerXml));

                        prop.SetValue(rec, outVal, null);
                    }
                    #endregion
                    break;
            }

            return rec;
        }

        /// <summary>
        /// Create new OpenAirDestination custom fields record from current buffer record
        /// </summary>
        private oaCustomField[] _NewCustomFields(PipelineBuffer buffer)
        {
            ArrayList al = new ArrayList();

            // Hashtable enumeration order is unspecified, so the fields may come out in any order.
            foreach (DictionaryEntry de in m_custFldsIdx)
            {
                int idx = (int)de.Value;

                // do not select Nulls
                if (!buffer.IsNull(idx) && !buffer[idx].Equals(DBNull.Value))
                {
                    oaCustomField cust = new oaCustomField();
                    cust.name = (string)de.Key;
                    cust.value = buffer[idx].ToString();
                    al.Add(cust);
                }
            }

            // Returns an empty array when every custom field in the row is null.
            return (oaCustomField[])al.ToArray(typeof(oaCustomField));
        }

        /// <summary>
        /// invoke the actual service call and set the records' ids
        /// </summary>
        private uint _SetupData(PipelineBuffer buffer, ArrayList records, ArrayList customFields)
        {
            uint numSent = 0;
            // An empty batch returns 0 without a service call.
            if (records.Count > 0)
            {
                UpdateResult[] resList;
                #region send request
                ActionTypes action = Action;
                switch (action)
                {
                    case ActionTypes.Create:
                        resList = null;
                        // Users are created one call at a time with createUser, each paired with a
                        // company object holding the connection's company nickname; custom fields
                        // are not sent on this path.
                        if (Type == Consts.UserType)
                        {
                            oaCompany comp = new oaCompany();
                            comp.nickname = m_connection.Company;
                            ArrayList rl = new ArrayList();
                            // Each record must be an oaUser here, or the foreach cast throws.
                            foreach (oaUser user in records)
                            {
                                rl.Add(m_service.createUser(user, comp));
                            }
                            resList = (UpdateResult[])rl.ToArray(typeof(UpdateResult));
                        }
                        else
                        {
                            // Every record has to be an oaBase for ToArray to succeed; the custom
                            // field array lines up with it by index or is empty when none are
                            // mapped.
                            oaBase[] recs = (oaBase[])records.ToArray(typeof(oaBase));
                            oaCustomField[][] fields = (oaCustomField[][])customFields.ToArray(typeof(oaCustomField[]));
                            resList = m_service.add2(recs, fields);
                        }
                        numSent = _HandleResult(buffer, resList);
                        break;

                    case ActionTypes.Modify:
                        oasis.Attribute att = new oasis.Attribute();
                        // update_custom set to 1 is sent with modifies so the custom field values
                        // are applied as well.
                        att.name = "update_custom";
                        att.value = "1";
                        oaBase[] recs0 = (oaBase[])records.ToArray(typeof(oaBase));
                        oaCustomField[][] fields0 = (oaCustomField[][])customFields.ToArray(typeof(oaCustomField[]));
                        resList = m_service.modify2(new oasis.Attribute[] { att }, recs0, fields0);
                        numSent = _HandleResult(buffer, resList);
                        break;

                    case ActionTypes.Delete:
                        oaBase[] delRecs = (oaBase[])records.ToArray(typeof(oaBase));
                        // Deletes send only the records, each holding just its id.
                        resList = m_service.delete(delRecs);
                        numSent = _HandleResult(buffer, resList);
                        break;

                    case ActionTypes.Upsert:
                        oasis.Attribute att1 = new oasis.Attribute();
                        // Upserts look up existing records by external id.
                        att1.name = "lookup";
                        att1.value = "externalid";
                        oaBase[] recs1 = (oaBase[])records.ToArray(typeof(oaBase));
                        oaCustomField[][] fields1 = (oaCustomField[][])customFields.ToArray(typeof(oaCustomField[]));
                        resList = m_service.upsert2(new oasis.Attribute[] { att1 }, recs1, fields1);
                        numSent = _HandleResult(buffer, resList);
                        break;

                    default:
                        // Reached only for an Action value outside the enum's defined members.
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                #endregion

                // Both lists are cleared so ProcessInput can refill them for the next batch.
                records.Clear();
                customFields.Clear();
            }

            return numSent;
        }

        /// <summary>
        /// handle the errors or success for each record and set their ids
        /// </summary>
        private uint _HandleResult(PipelineBuffer buffer, oasis.UpdateResult[] resList)
        {
            uint numSent = 0;

            IDTSInput90 input0 = ComponentMetaData.InputCollection[0];
            IDTSOutput90 output0 = ComponentMetaData.OutputCollection[0];

            // Results are matched to buffer rows by position: result i belongs to the i-th row of
            // the batch.
            int numRes = resList.Length;
            StringBuilder error_message = new StringBuilder();

            // reset order position
            try
            {
                // The buffer sits on the batch's last row. Example: 3 results with the current row
                // at index 9 move it to index 7, the batch's first row.
                buffer.CurrentRow -= (numRes - 1);
            }
            catch
            {
                // fall back to the position counted from the end of the buffer
                buffer.CurrentRow = buffer.RowCount - numRes;
            }

            for (int i = 0; i < numRes; i++)
            {
                oasis.UpdateResult res = resList[i];

                int errorCode = -1;

                // status '-1' as in -1 index = failed id
                if (res.status != "-1")
                {
                    numSent++;
                    // send id only for successful entries
                    if (m_idxId != -1)
                    {
                        // Returned ids are written only for successful rows and only when the Id
                        // column is in the buffer.
                        buffer[m_idxId] = res.id;
                    }
                }
                else
                {
                    // report the error
                    string errString = Connection.GetErrorString(res.errors);

                    switch (input0.ErrorRowDisposition)
                    {
                        case DTSRowDisposition.RD_FailComponent:
                            // Errors are collected with a 1-based row number, so index 7 appears
                            // as "(8)"; they are thrown only after the whole batch has been
                            // walked.
                            error_message.Append(Environment.NewLine)
                            	.Append(string.Format("({0}) ", buffer.CurrentRow + 1))
                            	.Append(errString);
                            break;

                        case DTSRowDisposition.RD_RedirectRow:
                            // The message is written to the row's error description column before
                            // the row is redirected.
                            m_helper.SetErrorColumn(buffer, m_idxErrorDesc, errString);
                            
                            // The first error's code becomes the row's error code; a code that is
                            // not an integer is replaced with 1.
                            if (!int.TryParse(((oaError)res.errors[0]).code, out errorCode))
                            {
                                // ErrorInformation code value is represented by a String type.
                                errorCode = 1;
                            }
                            
                            break;
                    }
                }

                switch (input0.ErrorRowDisposition)
                {
                    case DTSRowDisposition.RD_RedirectRow:
                        buffer.DirectErrorRow(output0.ID, errorCode, -1);
                        break;
                }

                // Advances to the next row of the batch; after the last result the buffer sits one
                // past the batch.
                buffer.NextRow();
            }

            // recover order position
            try
            {
                // Steps back onto the batch's last row. Example: index 10 after the loop returns
                // to 9, where ProcessInput left off.
                buffer.CurrentRow -= 1;
            }
            catch { }

            switch (input0.ErrorRowDisposition)
            {
                case DTSRowDisposition.RD_FailComponent:
                    // All failures collected for the batch are thrown together, which ProcessInput
                    // reports and rethrows.
                    if (error_message.Length > 0)
                    {
                        throw new Exception(error_message.ToString());
                    }
                    break;
            }

            return numSent;
        }
    }
}
