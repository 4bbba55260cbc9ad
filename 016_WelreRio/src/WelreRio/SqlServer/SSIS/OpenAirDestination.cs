/*
 * Writes incoming data flow rows to an OpenAir service as create, modify, delete or upsert calls,
 * sending them in batches. At design time it builds its custom properties, one input and a single
 * error output. It finds its external columns by reading one record of the chosen type and adding
 * the custom fields of an association type. At run time AcquireConnections opens the service,
 * PreExecute maps each input column to a record property or a custom field, and ProcessInput turns
 * rows into records and hands full batches to SendBatch. ProcessResults then walks back over those
 * rows to write returned ids or route failures, and PostExecute and ReleaseConnections drop the
 * cached mapping and connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using WelreRio.NetSuite.OpenAir;
using WelreRio.NetSuite.OpenAir.Service;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Attribute = WelreRio.NetSuite.OpenAir.Service.Attribute;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Destination adapter with one input and one output. Its "Id" special column is the record id
    /// that ProcessResults writes back for each row the service accepts.
    /// </summary>
    [DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "NetSuite.OpenAirDestination.Icon.ico", LocalizationType = typeof(OpenAirDestination))]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    [SpecialColumn("Id", true)]
    public class OpenAirDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Key for the tables cache in GetTables. It starts empty, so the first call, whose
        /// connection manager ID is compared against it, goes to the service.
        /// </summary>
        string cachedConnectionId = string.Empty;
        ComponentHelper helper;
        /// <summary>
        /// Non-null only after both AcquireConnections steps succeed. AcquireConnections fails if
        /// it is already set, and ReleaseConnections closes and clears it.
        /// </summary>
        IConnection openAirConnection;
        /// <summary>
        /// Service proxy returned by Connect. ReinitializeMetaData, SendBatch and the batch calls
        /// use it, so they need AcquireConnections to have run first.
        /// </summary>
        OpenAirServiceEx service;
        List<string> tables;

        #nullable enable
        /// <summary>
        /// Built by PreExecute and cleared by PostExecute. CreateRecord and CreateCustomFields
        /// dereference them, so ProcessInput must run between the two.
        /// </summary>
        ConstructorInfo? recordConstructor;
        /// <summary>
        /// Indexed by input column position. Each slot holds the buffer index of that input column
        /// and lines up with the same slot in columnProperties.
        /// </summary>
        int[]? bufferIndexes;
        PropertyInfo?[]? columnProperties;
        /// <summary>
        /// External column name to buffer index, for columns that match no property of the record
        /// type; these are sent as custom fields.
        /// </summary>
        Hashtable? customFieldIndexes;
        #nullable disable
        /// <summary>
        /// -1 means the column was not found in the input buffer; ProcessResults then skips writing
        /// the id.
        /// </summary>
        private int errorColumnIndex = -1, idColumnIndex = -1;

        public OpenAirDestination()
        {
            helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Runs each time the component is loaded. A component that has not yet received its custom
        /// properties from ProvideComponentProperties has nothing to set up, so it returns early.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                helper.SetComponentObjectReference();
                // Type converters are set again on every load so the designer shows the table
                // picker and the action drop-down.
                helper.GetProperty(Consts.Type).TypeConverter = Utils.GetTableEditor();
                helper.GetProperty(Consts.Action).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            }
            catch (ApplicationException e)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, e.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rows are collected into records until BatchSize is reached, then sent while the buffer
        /// still points at the last row of the batch, which ProcessResults relies on to find the
        /// batch's rows again. The lists are local, so a batch never spans two buffers. With
        /// BatchSize 1000 and 2500 rows, batches go out at rows 1000 and 2000, and the last 500 go
        /// after the loop.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            base.ProcessInput(inputID, buffer);

            try
            {
                var recordList = new ArrayList();
                var customFieldList = new ArrayList();
                var batchSize = BatchSize;

                while (buffer.NextRow())
                {
                    recordList.Add(CreateRecord(buffer));

                    // Custom field arrays are collected only when some columns map to custom
                    // fields. Otherwise customFieldList stays empty and is passed as an empty
                    // array.
                    if (customFieldIndexes.Count > 0)
                        customFieldList.Add(CreateCustomFields(buffer));

                    if (recordList.Count >= batchSize)
                    {
                        SendBatch(buffer, recordList, customFieldList);
                    }
                }
                // Sends the remainder. SendBatch returns at once when the row count was an exact
                // multiple of the batch size.
                SendBatch(buffer, recordList, customFieldList);
            }
            catch (Exception e)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, e.Message);
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }
        /// <summary>
        /// The checks run in a fixed order and the first failing one decides the result. Otherwise
        /// the base result is returned, so warnings from the base class come through.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();
            var baseValidateResult = base.Validate();
            if (baseValidateResult == DTSValidationStatus.VS_ISCORRUPT)
                return baseValidateResult;

            // Exactly one input and one output are required. The one output is the error output
            // added in ProvideComponentProperties.
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // ERROR output is setup?
            int lo = -1;
            int eo = -1;
            if (!GetErrorOutputInfo(ref lo, ref eo))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, ComponentMetaData.InputCollection[0].ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(Type))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.OpenAirDestination.TypeNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Asks for new metadata only when a connection is held at design time and no external
            // columns have been built yet.
            if (openAirConnection != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            var ipi = ComponentMetaData.InputCollection[0];

            if (ipi.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.ColumnsNotMapped_1P, ipi.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return baseValidateResult;
        }
        /// <summary>
        /// Resolves the record type from the Type property and builds the column mappings that
        /// CreateRecord and CreateCustomFields use for every row.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            var ipi = ComponentMetaData.InputCollection[0];
            var opo = ComponentMetaData.OutputCollection[0];

            // Both lookups go through the error output columns. A missing column leaves -1, which
            // ProcessResults checks before writing the id.
            errorColumnIndex = helper.GetColumnBufferIndex(ipi.Buffer, opo, Consts.ErrorId);
            idColumnIndex = helper.GetColumnBufferIndex(ipi.Buffer, opo, Consts.IdField);

            var objectType = Connection.GetOpenAirType(Type);

            // GetConstructor returns null when the type has no public parameterless constructor,
            // and CreateRecord invokes this constructor for every row.
            recordConstructor = objectType.GetConstructor(new Type[0]);

            var property_dic = new Hashtable();

            // Hashtable keys compare case-sensitively, so an external column maps to a property
            // only when the names match exactly.
            foreach (var property in objectType.GetProperties())
                property_dic[property.Name] = property;

            var numColumns = ipi.InputColumnCollection.Count;

            bufferIndexes = new int[numColumns];
            columnProperties = new PropertyInfo[numColumns];
            customFieldIndexes = new Hashtable();

            for (int i = 0; i < numColumns; i++)
            {
                var input_column = ipi.InputColumnCollection[i];
                var external_column = ipi.ExternalMetadataColumnCollection.GetObjectByID(input_column.ExternalMetadataColumnID);

                // Input columns are found in the buffer by lineage ID, because buffer positions
                // differ from collection positions.
                bufferIndexes[i] = BufferManager.FindColumnByLineageID(ipi.Buffer, input_column.LineageID);

                // For example, an external column named like a record property becomes that
                // property. A column with no matching property becomes a custom field read from
                // the same buffer index.
                if (property_dic.Contains(external_column.Name))
                    columnProperties[i] = (PropertyInfo)property_dic[external_column.Name];
                else
                    customFieldIndexes[external_column.Name] = bufferIndexes[i];
            }
        }
        /// <summary>
        /// Clears the run-time state built in PreExecute so a later run has to rebuild it.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            // Free resources.
            errorColumnIndex = -1;
            idColumnIndex = -1;
            recordConstructor = null;
            bufferIndexes = null;
            columnProperties = null;
            customFieldIndexes = null;
        }
        /// <summary>
        /// Finds the runtime connection named OPENAIR, obtains its connection object and connects.
        /// Failures are handed to the helper, which leaves openAirConnection unset.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (openAirConnection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 connection;

            try
            {
                // The collection indexer throws when no runtime connection has that name, so the
                // lookup is wrapped and reported as a missing connection.
                connection = ComponentMetaData.RuntimeConnectionCollection["OPENAIR"];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, "OPENAIR");
                throw new PipelineComponentHResultException(-1071611878);
            }

            var connectionManager = connection.ConnectionManager;

            if (null == connectionManager)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                var osi = (IConnection)connectionManager.AcquireConnection(null);
                service = (OpenAirServiceEx)osi.Connect();
                // Assigned last, so a failed Connect does not leave a half-open connection
                // recorded.
                openAirConnection = osi;
            }
            catch (Exception e)
            {
                helper.HandleAcquireConnectionError(e);
            }
        }
        /// <summary>
        /// Does nothing when no connection was acquired. The service reference is dropped before
        /// the connection is closed.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (openAirConnection != null)
            {
                service = null;
                openAirConnection.Close();
                openAirConnection = null;
            }
        }
        /// <summary>
        /// Resets the component and creates its properties: Type with the table editor, BatchSize
        /// defaulting to 1000, Action defaulting to Create, and an empty AssociationCustom. It also
        /// creates the single input and the error output.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            helper.SetDescriptionAndContactInfo(Res.OpenAirDestination.Description);
            helper.SetRuntimeConnection(Consts.OpenAirConnection, Res.OpenAirDestination.ConnectionDescription);
            helper.SetComponentObjectReference();

            var p = ComponentMetaData.CustomPropertyCollection.New(Consts.Type, Res.OpenAirDestination.TypeDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
            p.TypeConverter = Utils.GetTableEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.OpenAirDestination.BatchSizeDescription, 1000, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            var actionProperty = ComponentMetaData.CustomPropertyCollection.New(Consts.Action, Res.OpenAirDestination.ActionDescription, ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
            actionProperty.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(Consts.AssociationCustom, Res.OpenAirDestination.AssociationCustomDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            var ipi = ComponentMetaData.InputCollection.New();
            ipi.Name = Res.OpenAirDestination.InputName;
            // Tells the pipeline the input has external effects, so the component is kept even
            // when nothing reads its output.
            ipi.HasSideEffects = true; // doing updates to external database.
            ipi.ExternalMetadataColumnCollection.IsUsed = true;
            ipi.ErrorOrTruncationOperation = "Updating";
            // By default a failed row fails the component. ProcessResults collects every failure
            // of a batch before throwing.
            ipi.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            ComponentMetaData.UsesDispositions = true;

            // AddErrorOutput creates the error output, which becomes OutputCollection[0] and is
            // the output PreExecute and ProcessResults use.
            AddErrorOutput(Res.OpenAirDestination.ErrorOutput, ipi.ID, 1);

            var opo = ComponentMetaData.OutputCollection[0];

            // Id of created or modified record.
            var opocid = opo.OutputColumnCollection.New();
            opocid.Name = Consts.IdField;
            // Holds the id the service returns for each row that succeeds, as a Unicode string of
            // up to 20 characters.
            opocid.SetDataTypeProperties(DataType.DT_WSTR, 20, 0, 0, 0);

            helper.AddErrorDescriptionToErrorOutput(opo);
        }

        /// <summary>
        /// Builds the external columns from a sample record. It reads at most one record of the
        /// chosen type; if none exists, it falls back to a new empty instance of the type. If the
        /// type has no parameterless constructor either, it returns without refreshing the columns.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            var type = Type;

            if (string.IsNullOrEmpty(type))
                throw new PipelineComponentHResultException(Res.OpenAirDestination.TypeNotSpecified, -1071628250);

            if (openAirConnection == null)
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);

            object obj = null;

            ReadRequest readRequest = null;
            ReadResult readResult = null;

            var maxResultsAttribute = new Attribute();
            maxResultsAttribute.name = "maxResults";
            maxResultsAttribute.value = "1";

            readRequest = new ReadRequest();
            readRequest.type = type;
            readRequest.method = "findAll";
            readRequest.attributes = new Attribute[] { maxResultsAttribute };

            // One request goes out, so the first result is the one for this request.
            readResult = (ReadResult)service.read(new[] { readRequest })[0];

            if (readResult.objects == null || readResult.objects.Length == 0)
                obj = Connection.GetOpenAirType(type).GetConstructor(new Type[0])?.Invoke(new object[0]);
            else
                obj = readResult.objects[0];

            if (obj == null)
                return;

            var properties = obj.GetType().GetProperties();
            var action = Action;

            var refreshColumns = new List<RefreshColumn>();

            foreach (var property in properties)
            {
                var columnName = property.Name;

                // For Delete only the id column is exposed, matched case-insensitively, because
                // CreateRecord sends only the id.
                if (action == ActionTypes.Delete && !columnName.Equals("id", StringComparison.OrdinalIgnoreCase))
                    continue;

                // A null property value becomes an empty string, so the column type is then
                // derived from the name alone with an empty value.
                var value = property.GetValue(obj, null) ?? string.Empty;

                Connection.GetDtsTypeFromNameValue(columnName, value.ToString(), out var meta_type, out var length, out var precision, out var scale, out var code_page);

                refreshColumns.Add(new RefreshColumn
                {
                    Name = columnName,
                    DataType = meta_type,
                    Length = length,
                    Precision = precision,
                    Scale = scale,
                    CodePage = code_page
                });
            }

            // Custom fields of the association type are appended after the record properties.
            // Their names are the names PreExecute later fails to match to a property, which makes
            // them custom fields.
            var association_type = AssociationCustom;

            if (!string.IsNullOrEmpty(association_type))
            {
                var fields = openAirConnection.GetCustomFields(association_type);

                foreach (var field in fields)
                {
                    Connection.GetDtsTypeFromCustomField(field, out var meta_type, out int length, out int precision, out int scale, out int code_page);

                    refreshColumns.Add(new RefreshColumn
                    {
                        Name = field.name,
                        DataType = meta_type,
                        Length = length,
                        Precision = precision,
                        Scale = scale,
                        CodePage = code_page,
                        Description = field.description
                    });
                }
            }

            helper.RefreshExternalColumns(refreshColumns, true);
        }

        /// <summary>
        /// Lists the type names for the table editor, sorted alphabetically. The cache is keyed on
        /// the component's first runtime connection manager ID, while the list itself comes from
        /// the connection manager passed in.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
        {
            var connectionID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

            if (connectionID == this.cachedConnectionId)
                return tables.ToArray();

            var new_tables = new List<string>();

            var c = (IConnection)connectionManager.AcquireConnection(null);

            try
            {
                new_tables.AddRange(c.GetTypeList());
                new_tables.Sort();

                // The cache and its key are updated only after the list is fetched, so a failed
                // fetch leaves the old cache in place.
                tables = new_tables;
                this.cachedConnectionId = connectionID;
            }
            finally
            {
                // The connection is closed even when listing fails.
                c.Close();
            }

            return new_tables.ToArray();
        }

        /// <summary>
        /// The input and output shape is fixed, so each of these overrides reports an error and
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

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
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

        /// <summary>
        /// Applies the requested type settings straight to the chosen output column, without
        /// deferring to the base class.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            var output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            var outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        [Browsable(false)]
        public static string ComponentDescription => Res.OpenAirDestination.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.OpenAirDestination.DisplayName;

        /// <summary>
        /// Stored as the Action property value. SendBatch picks the service call from it, and
        /// CreateRecord and ReinitializeMetaData treat Delete as id-only.
        /// </summary>
        public enum ActionTypes
        {
            Create,
            Modify,
            Delete,
            Upsert
        }

        private static class Consts
        {
            public const string OpenAirConnection = "OPENAIR";
            public const string Type = "DestinationType";
            public const string BatchSize = "BatchSize";
            public const string Action = "Action";
            public const string AssociationCustom = "AssociationCustom";

            /// <summary>
            /// The two names differ only in case and are looked up separately in PreExecute, as the
            /// error column and the id column.
            /// </summary>
            public const string ErrorId = "Id";
            public const string IdField = "id";

            /// <summary>
            /// With this destination type, Create sends one createUser call per record instead of a
            /// batched add.
            /// </summary>
            public const string UserType = "User";
        }

        internal string Type => helper.GetPropertyAsString(Consts.Type);

        /// <summary>
        /// The property value is cast straight to int, so it must hold an integer.
        /// </summary>
        internal int BatchSize => (int)helper.GetProperty(Consts.BatchSize).Value;

        internal ActionTypes Action => (ActionTypes)helper.GetProperty(Consts.Action).Value;

        /// <summary>
        /// When the AssociationCustom property is found, its value is used even if empty. The
        /// association derived from Type is used only when the property is not found.
        /// </summary>
        internal string AssociationCustom
        {
            get
            {
                var associationCustom = string.Empty;

                if (helper.GetProperty(Consts.AssociationCustom) != null)
                    associationCustom = helper.GetPropertyAsString(Consts.AssociationCustom);
                else if (!string.IsNullOrEmpty(Type))
                    associationCustom = Connection.GetAssociation(Type);

                return associationCustom;
            }
        }

        /// <summary>
        /// Builds one record from the current buffer row with the parameterless constructor
        /// PreExecute found. Delete needs only the id, taken from the first input column, so that
        /// column must carry the id.
        /// </summary>
        private object CreateRecord(PipelineBuffer buffer)
        {
            // Delete is different because we don't populate properties - just ID.
            object entity = null;

            var action = Action;

            if (action == ActionTypes.Delete)
            {
                var id = buffer[bufferIndexes[0]];

                // A missing id throws, and ProcessInput turns that into a component failure for
                // the whole buffer.
                if (id == null)
                    throw new Exception(Res.OpenAirDestination.IdNotSpecified);

                entity = recordConstructor.Invoke(new object[0]);
                Utils.SetProperty(entity, "id", id.ToString());
                return entity;
            }

            entity = recordConstructor.Invoke(new object[0]);

            var propertiesCount = columnProperties.Length;

            for (int i = 0; i < propertiesCount; i++)
            {
                var p = columnProperties[i];
                if (p == null)
                    continue;

                var bufferIndex = bufferIndexes[i];

                // Null columns are skipped, so the property keeps whatever the constructor gave
                // it.
                if (buffer.IsDbNull(bufferIndex))
                    continue;

                var value = buffer[bufferIndex];

                // Text blobs are decoded, DT_NTEXT as UTF-16 and DT_TEXT with the column's code
                // page. Any other blob is sent as Base64.
                if (value is BlobColumn bc)
                {
                    var dataType = bc.ColumnInfo.DataType;

                    if (dataType == DataType.DT_TEXT || dataType == DataType.DT_NTEXT)
                        value = dataType == DataType.DT_NTEXT
                            ? System.Text.Encoding.Unicode.GetString(bc.GetBlobData(0, (int)bc.Length))
                            : System.Text.Encoding.GetEncoding(bc.ColumnInfo.CodePage).GetString(bc.GetBlobData(0, (int)bc.Length));
                    else
                        value = Convert.ToBase64String(bc.GetBlobData(0, (int)bc.Length));
                }
                else if (value is DateTime dt)
                    value = dt.ToString("yyyy-MM-ddTHH:mm:ss");

                var propertyType = p.PropertyType;

                // String properties take the value's text. Any other property type is read as XML
                // and deserialized into that type, so such columns must hold XML for it.
                if (propertyType == typeof(string))
                {
                    value = value.ToString();
                    p.SetValue(entity, value, null);
                }
                else
                {
                    var doc = Utils.LoadXmlDocSafe(value.ToString());
                    var xs = new XmlSerializer(propertyType);
                    var o = xs.Deserialize(new StringReader(doc.InnerXml));
                    p.SetValue(entity, o, null);
                }
            }

            return entity;
        }

        /// <summary>
        /// Builds one custom field per non-null custom column on the current row. The field order
        /// follows Hashtable enumeration, not column order.
        /// </summary>
        private WelreRio.NetSuite.OpenAir.Service.oaCustomField[] CreateCustomFields(PipelineBuffer buffer)
        {
            var fields = new ArrayList();

            foreach (DictionaryEntry pair in customFieldIndexes)
            {
                var bufferIndex = (int)pair.Value;

                if (buffer.IsDbNull(bufferIndex))
                    continue;

                var field = new WelreRio.NetSuite.OpenAir.Service.oaCustomField();
                field.name = (string)pair.Key;
                field.value = buffer[bufferIndex].ToString();
                fields.Add(field);
            }

            // An all-null row still yields an empty array, so this list stays aligned by position
            // with the record list.
            return (WelreRio.NetSuite.OpenAir.Service.oaCustomField[])fields.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField));
        }

        /// <summary>
        /// Sends the collected records with the call chosen by Action, then clears both lists so
        /// they can be reused for the next batch.
        /// </summary>
        private void SendBatch(PipelineBuffer buffer, ArrayList recordList, ArrayList customFieldList)
        {
            if (recordList.Count == 0)
                return;

            var action = Action;

            switch (action)
            {
                case ActionTypes.Create:
                    UpdateResult[] createResults = null;

                    // The user path ignores collected custom fields and calls the service once per
                    // record. Every record here must be an oaUser, or the foreach cast throws.
                    if (Type == Consts.UserType)
                    {
                        var com = new WelreRio.NetSuite.OpenAir.Service.oaCompany();
                        com.nickname = openAirConnection.Company;

                        var createResultsList = new ArrayList();

                        foreach (WelreRio.NetSuite.OpenAir.Service.oaUser user in recordList)
                            createResultsList.Add(service.createUser(user, com));

                        createResults = (UpdateResult[])createResultsList.ToArray(typeof(UpdateResult));
                    }
                    else
                    {
                        var recordsArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])recordList.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));
                        var customFieldsArray = (WelreRio.NetSuite.OpenAir.Service.oaCustomField[][])customFieldList.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField[]));
                        // Records and their custom field arrays are passed as parallel arrays,
                        // matched by position.
                        createResults = service.add2(recordsArray, customFieldsArray);
                    }

                    ProcessResults(buffer, createResults);
                    break;
                case ActionTypes.Modify:
                    {
                        // Modify sends an "options" attribute with each batch.
                        var attributes = new Attribute[] { new Attribute
                        {
                            name = "options",
                            value = "1"
                        }};

                        var recordsArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])recordList.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));
                        var customFieldsArray = (WelreRio.NetSuite.OpenAir.Service.oaCustomField[][])customFieldList.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField[]));
                        var updateResults = service.modify2(attributes, recordsArray, customFieldsArray);
                        ProcessResults(buffer, updateResults);
                    }
                    break;
                case ActionTypes.Delete:
                    {
                        var recordsArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])recordList.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));
                        // Delete sends only the record objects; no custom fields go with it.
                        var deleteResults = service.delete(recordsArray);
                        ProcessResults(buffer, deleteResults);
                    }
                    break;
                case ActionTypes.Upsert:
                    {
                        // Upsert passes the externalKey attribute set to name.
                        var attributes = new Attribute[] { new Attribute
                        {
                            name = "externalKey",
                            value = "name"
                        }};

                        var recordsArray = (WelreRio.NetSuite.OpenAir.Service.oaBase[])recordList.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaBase));
                        var customFieldsArray = (WelreRio.NetSuite.OpenAir.Service.oaCustomField[][])customFieldList.ToArray(typeof(WelreRio.NetSuite.OpenAir.Service.oaCustomField[]));
                        var upsertResults = service.upsert2(attributes, recordsArray, customFieldsArray);
                        ProcessResults(buffer, upsertResults);
                    }
                    break;
                default:
                    // Reached only when the Action property holds a value outside the enum.
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }

            recordList.Clear();
            customFieldList.Clear();
        }

        /// <summary>
        /// Expects one result per row of the batch, in row order. It moves the buffer back to the
        /// batch's first row, handles each result, then leaves the buffer on the batch's last row.
        /// </summary>
        private void ProcessResults(PipelineBuffer buffer, UpdateResult[] result)
        {
            var input = ComponentMetaData.InputCollection[0];
            var output = ComponentMetaData.OutputCollection[0];

            var numEntries = result.Length;
            var errorData = new StringBuilder();

            // Guarantee correct row modify when over multiple batches.
            try
            {
                // Steps back from the batch's last row to its first. For example, a batch of 1000
                // sent at row index 999 gives 999 - 999 = 0.
                buffer.CurrentRow -= numEntries - 1;
            }
            catch
            {
                // If stepping back fails, as it can after NextRow has run past the end, the start
                // is recomputed from the row count. With 2500 rows and a last batch of 500, that
                // is 2500 - 500 = 2000.
                buffer.CurrentRow = buffer.RowCount - numEntries;
            }

            for (int i = 0; i < numEntries; i++)
            {
                var r = result[i];

                var errorCode = -1;

                // Any status other than "error" counts as written, and the returned id is stored
                // when the id column exists.
                if (r.status != "error")
                {
                    IncrementRowsWritten(1);
                    if (idColumnIndex != -1)
                        buffer[idColumnIndex] = r.id;
                }
                else
                {
                    var errorDescription = Connection.GetErrorString(r.errors);

                    switch (input.ErrorRowDisposition)
                    {
                        case DTSRowDisposition.RD_RedirectRow:
                            helper.SetErrorColumn(buffer, errorColumnIndex, errorDescription);

                            // The first error's code becomes the row's error code. A code that is
                            // not an integer becomes 1.
                            if (!int.TryParse(((WelreRio.NetSuite.OpenAir.Service.oaError)r.errors[0]).code, out errorCode))
                                errorCode = 1;

                            break;
                        case DTSRowDisposition.RD_FailComponent:
                            // Failures are collected with 1-based row numbers in the buffer, so a
                            // single exception can list every failed row in the batch.
                            errorData
                                .Append(Environment.NewLine)
                                .Append(string.Format("Record {0}: ", buffer.CurrentRow + 1))
                                .Append(errorDescription);
                            break;
                    }
                }

                // With the redirect disposition, every row of the batch goes to the single output:
                // successful rows carry code -1 and their new id. With the ignore disposition no
                // row is directed.
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                    buffer.DirectErrorRow(output.ID, errorCode, -1);

                buffer.NextRow();
            }

            try
            {
                // Moves back one row so ProcessInput's next NextRow lands on the first row after
                // the batch. A failure here is ignored.
                buffer.CurrentRow--;
            }
            catch
            { }

            // Thrown only after the whole batch is processed, so rows that succeeded in the batch
            // remain written on the service.
            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && errorData.Length > 0)
                throw new Exception(errorData.ToString());
        }
    }
}
