/*
 * Exposes records from an IConnection as an SSIS source, with one pipeline output for each entity
 * in the selected entity's composite list. At design time, ProvideComponentProperties creates the
 * custom properties and the named runtime connection, but no outputs. ReinitializeMetaData then
 * builds each output's columns from the entity properties along its path. At run time,
 * AcquireConnections opens the shared _connection, PrimeOutput streams the main entity's records
 * through a tree of OutputProcessor objects, and ReleaseConnections closes the connection.
 * ReinitializeMetaData and PrimeOutput both use _connection, so they must run between
 * AcquireConnections and ReleaseConnections.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Sage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Source adapter with no inputs: inserting or deleting inputs, inserting outputs or inserting
    /// output columns raises an error, while deleting an output is allowed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter, IconResource = "Sage.Source.Icon.ico", LocalizationType = typeof (SageSource))]
    public class SageSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Shared helper that this class uses for property lookup, error handling, connection setup
        /// and output column refresh.
        /// </summary>
        private ComponentHelper helper;
        /// <summary>
        /// Set only after Connect succeeds in AcquireConnections and cleared in ReleaseConnections;
        /// a second AcquireConnections while it is set fails.
        /// </summary>
        private IConnection _connection;
        /// <summary>
        /// Cached, sorted entity names from the last successful GetTables call, reused while the
        /// first runtime connection's manager ID is unchanged.
        /// </summary>
        private List<string> _tables;
        private string _currentConnectionString = string.Empty;

        public SageSource()
        {
            helper = new ComponentHelper(this);
        }

        /// <summary>
        /// These names are written into the component metadata by ProvideComponentProperties and
        /// read back by the property getters, so both sides must use the same strings.
        /// </summary>
        private static class Consts
        {
            public const string SageConnection = "SAGE";
            public const string BatchSize = "BatchSize";
            public const string Entity = "Entity";
            public const string QueryParams = "QueryParameters";
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.SageSource.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.SageSource.DisplayName;
            }
        }

        #region Overrides

        /// <summary>
        /// Returns early when no custom properties exist yet, which is the case before
        /// ProvideComponentProperties has run; otherwise it re-attaches the property editors.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                helper.SetComponentObjectReference();

                // set editors
                helper.GetProperty(Consts.Entity).TypeConverter = Utils.GetTableEditor();
                helper.GetProperty(Consts.QueryParams).UITypeEditor = Utils.GetTextEditor();
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The main entity is read using QueryParams and BatchSize; every other output is filled
        /// through the processor tree.
        /// </summary>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                IEntity mainEntity = _connection.GetEntity(Entity);
                IEnumerator enumerator = mainEntity.Read(QueryParams, BatchSize);

                OutputProcessor mainProcessor = null;
                while (enumerator.MoveNext())
                {
                    IncrementRowsRead(1);
                    
                    // The processor tree is built lazily on the first record, so an empty read
                    // never builds it and only marks the buffers finished; with three records it
                    // is built once and IncrementRowsRead runs three times.
                    if (mainProcessor == null)
                    {
                        mainProcessor = GetEntityProcessor(outputIDs, buffers);
                        if (mainProcessor == null)
                            throw new Exception(string.Format(Res.Common.OutputNotFound_1P, mainEntity.Name));
                    }

                    // Writes the record to its output, and child processors read and write their
                    // own records beneath it.
                    mainProcessor.OutputRecordWithChildren(enumerator.Current);

                    // workflow entities can consume significant amount of memory
                    mainProcessor.DataCache.Clear();
                }

                // End of rowset is signalled on every buffer only after the last main record,
                // because child rows are written while the parent loop runs.
                foreach (PipelineBuffer buffer in buffers)
                {
                    buffer.SetEndOfRowset();
                }
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex, null));
                ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        /// <summary>
        /// Steps run in order: reject a second acquire, look up the named runtime connection, check
        /// its manager, then acquire and connect.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 runtimeConnection;

            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.SageConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[]
                {
                    Consts.SageConnection
                });
                throw new PipelineComponentHResultException(-1071611878);
            }

            // A runtime connection that exists but has no manager assigned is reported using the
            // manager ID it refers to.
            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
            if (connectionManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[]
                {
                    runtimeConnection.ConnectionManagerID
                });
                throw new PipelineComponentHResultException(-1071611877);
            }


            try
            {
                // _connection is assigned only after Connect returns, so a failed connect leaves
                // it null and a later acquire is not rejected.
                IConnection conn = (IConnection)connectionManager.AcquireConnection(null);
                conn.Connect();
                _connection = conn;
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections()
        {
            // Nulling the field after Close lets AcquireConnections run again without hitting the
            // already-connected error.
            if (_connection != null)
            {
                _connection.Close();
                _connection = null;
            }
        }

        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();

            // With no outputs, which is the state right after ProvideComponentProperties, the
            // designer is told to call ReinitializeMetaData.
            if (ComponentMetaData.OutputCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            // Any input at all makes the metadata corrupt, because this component only produces
            // data.
            if (ComponentMetaData.InputCollection.Count != 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            // The entity check is skipped when external metadata validation is turned off.
            if (!ComponentMetaData.ValidateExternalMetadata)
                return status;

            if (string.IsNullOrEmpty(Entity))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.SageSource.EntityNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Clears everything before recreating it, so calling this again resets all properties
            // and the connection definition.
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            helper.SetDescriptionAndContactInfo(Res.SageSource.Description);

            helper.SetRuntimeConnection(Consts.SageConnection, Res.SageSource.ConnectionDescription);
            helper.SetComponentObjectReference();

            // BatchSize
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.SageSource.BatchSizeDescription, 5000);

            // Entity
            ComponentMetaData.CustomPropertyCollection.New(Consts.Entity, Res.SageSource.EntityDescription, string.Empty,
                                                           DTSCustomPropertyExpressionType.CPET_NOTIFY).TypeConverter =
                Utils.GetTableEditor();
            // QueryParameters
            ComponentMetaData.CustomPropertyCollection.New(Consts.QueryParams, Res.SageSource.QueryParamsDescription,
                                                           string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY).UITypeEditor
                = Utils.GetTextEditor();
        }

        /// <summary>
        /// For a sub-entity such as "A\B\C", the inner loop visits "A", "A\B" and "A\B\C" and adds
        /// each level's properties with prefixes "", "B\" and "B\C\", so each output also carries
        /// its ancestors' values.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string _entity = Entity;
            if (string.IsNullOrEmpty(_entity))
                throw new PipelineComponentHResultException(Res.SageSource.EntityNotSpecified,
                                                            -1071628250);

            // Needs an open _connection, so AcquireConnections must have run first.
            string[] subEntities = _connection.GetCompositeEntityList(_entity);

            // An OrderedDictionary keeps the outputs in the order of the composite entity list.
            OrderedDictionary outputSet = new OrderedDictionary();
            foreach (string subEntity in subEntities)
            {
                ArrayList columns = new ArrayList();

                string path = string.Empty;
                string[] entityParts = subEntity.Split(new[] { "\\" }, StringSplitOptions.None);
                foreach (string entityPart in entityParts)
                {
                    if (!string.IsNullOrEmpty(path))
                        path += "\\";
                    path += entityPart;

                    string prefix = GetEntityName(path);

                    IEntity _sageEntity = _connection.GetEntity(path);
                    IProperty[] properties = _sageEntity.GetProperties();
                    foreach (IProperty p in properties)
                    {
                        // Do not create  holding columns for any child attachment tables.  
                        // (Only the parent attachments table is needed).
                        bool skip = p.Name.Contains("\\") && (subEntity != _entity || !string.IsNullOrEmpty(prefix));
                        if (skip)
                            continue;

                        string name = prefix + p.Name;

                        RefreshColumn column = new RefreshColumn();

                        column.Name = name;
                        // The property type's numeric value is reused directly as the SSIS data
                        // type.
                        column.DataType = (global::Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)p.PropertyType;
                        column.Length = p.Length;
                        column.Precision = p.Precision;
                        column.Scale = p.Scale;
                        column.CodePage = 0;

                        columns.Add(column);
                    }
                }

                // Two sub-entities that map to the same object name would share one entry, and the
                // later one wins.
                outputSet[Utils.GetObjectName(subEntity)] = columns;
            }

            helper.RefreshOutputColumns(outputSet, true, false);
        }
        #endregion

        #region tables provider support

        string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
        {
            // The cache key is the connection manager ID of the first runtime connection, not a
            // connection string.
            string newConnectionString = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (newConnectionString == _currentConnectionString)
                return _tables.ToArray();

            List<string> tableNames = new List<string>();
            // Uses its own short-lived connection rather than _connection, so it works at design
            // time without AcquireConnections.
            IConnection conn = (IConnection)connectionManager.AcquireConnection(null);
            conn.Connect();
            try
            {
                // Populate list of tables
                tableNames.AddRange(conn.GetEntityList(0));
                tableNames.Sort();

                // The cache is updated only when listing succeeds; an exception leaves the
                // previous cache in place.
                _tables = tableNames;
                _currentConnectionString = newConnectionString;
            }
            finally
            {
                conn.Close();
            }

            return tableNames.ToArray();
        }

        #endregion

        #region dis-supported inputs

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

        #endregion

        #region dis-supported outputs

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            // Outputs may be removed; PrimeOutput and GetEntityProcessor then treat that entity as
            // having no output.
            ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        #region Helpers

        /// <summary>
        /// Drops the first path segment and appends a backslash, giving the column prefix:
        /// "Org\Acct\Contact" becomes "Acct\Contact\", while "Org" or a path starting with a
        /// backslash gives "".
        /// </summary>
        private static String GetEntityName(string path)
        {
            string entityName = string.Empty;

            // Remove Organizations Prefix
            int prefixIndex = path.IndexOf("\\");
            if (prefixIndex > 0)
            {
                entityName = path.Substring(prefixIndex + 1) + "\\";
            }

            return entityName;
        }

        /// <summary>
        /// Processors represent entities tree structures
        /// Processors data is loaded in the order of individual entities read
        /// </summary>
        private OutputProcessor GetEntityProcessor(int[] outputIDs, PipelineBuffer[] buffers)
        {
            // Maps output names to the processors created so far; each new processor adopts its
            // children from this map through SetChildren.
            Hashtable parents = new Hashtable();
            Dictionary<string, object> dataCache = new Dictionary<string, object>();

            // Get indexes for output columns
            Hashtable outputsIndex = helper.GetOutputColumnsIndex();

            string[] entities = _connection.GetCompositeEntityList(Entity);
            // Walks the composite list from last to first, so a processor can only adopt entries
            // that appear later in the list.
            for (int i = entities.Length - 1; i >= 0; i--)
            {
                string entity = entities[i];
                OutputProcessor processor = new OutputProcessor(_connection.GetEntity(entity));
                processor.DataCache = dataCache;

                processor.SetChildren(parents);
                string outputName = Utils.GetObjectName(entity);

                IDTSOutput100 output = null;
                try
                {
                    output = ComponentMetaData.OutputCollection[outputName];
                }
                catch { }

                if (output != null && output.IsAttached)
                {
                    processor.SetColumns((Hashtable) outputsIndex[outputName]);

                    // Buffers are parallel to outputIDs, so the position of this output's ID
                    // selects its buffer.
                    int outputIndex = Array.FindIndex(outputIDs, i2 => i2 == output.ID);
                    // Values are written using the culture of the component's LocaleID.
                    PipelineBufferWS buffer = new PipelineBufferWS(buffers[outputIndex], CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                    processor.SetBuffer(buffer);

                    processor.SetOutput(output);
                }
                else
                {
                    // A detached output is still kept when it has children, so the reads can reach
                    // descendants whose outputs are attached.
                    if (!processor.HasChildren())
                        continue;
                }

                // Detached outputs with no children are skipped and never registered here.
                parents[outputName] = processor;
            }

            // Returns null when the main entity was not registered, and PrimeOutput then raises
            // OutputNotFound.
            return (OutputProcessor) parents[Entity];
        }
        
        #endregion

        #region Output Processor

        /// <summary>
        /// One node per entity in the output tree; the base class handles output and recursion,
        /// while this class supplies entity reads and value lookup.
        /// </summary>
        private sealed class OutputProcessor : CompositeOutputProcessorWS
        {
            private IEntity entity;
            private IProperty[] properties;

            public OutputProcessor(IEntity entity)
            {
                this.entity = entity;
                this.properties = this.entity.GetProperties();
            }

            protected override bool IsParentOf(CompositeProcessor processor)
            {
                OutputProcessor op = (OutputProcessor) processor;
                // The trailing backslash makes "A\B" a parent of "A\B\C" and of deeper names such
                // as "A\B\C\D", but not of "A\BX".
                return op.entity.Name.StartsWith(entity.Name + "\\");
            }

            protected override void OutputChildRecords(object parentKey)
            {
                // Reads child records for the given parent key with a batch size of 0, and each
                // one recurses through OutputRecordWithChildren.
                IEnumerator sageProcessor = entity.Read(parentKey, 0);
                while (sageProcessor.MoveNext())
                {
                    OutputRecordWithChildren(sageProcessor.Current);
                }
            }

            protected override void LoadRecordDataInCache(object record)
            {
                foreach (IProperty property in this.properties)
                {
                    object data = this.entity.GetPropertyValue(record, property.Name);
                    string prefix = GetEntityName(entity.Name);
                    // Keys match the column names built in ReinitializeMetaData: property "Name"
                    // of entity "Org\Acct" is stored as "Acct\Name".
                    DataCache[prefix + property.Name] = data;
                }
            }
        }

        #endregion

        #endregion

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale,
            int codePage)
        {
            // Applies the requested type, length, precision, scale and code page to the column
            // without any checks.
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID)
                .SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

        #region Properties

        internal int BatchSize
        {
            get
            {
                // Unboxes directly to int, matching the int default set in
                // ProvideComponentProperties.
                return (int)helper.GetProperty(Consts.BatchSize).Value;
            }
        }

        internal string Entity
        {
            // Falls back to an empty string, which Validate and ReinitializeMetaData report as no
            // entity specified.
            get { return helper.GetPropertyAsString(Consts.Entity, string.Empty); }
        }

        internal string QueryParams
        {
            get { return helper.GetPropertyAsStringInvariant(Consts.QueryParams); }
        }

        #endregion
    }
}
