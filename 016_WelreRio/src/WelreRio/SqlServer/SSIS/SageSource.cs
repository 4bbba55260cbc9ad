/*
 * Reads records from a Sage connection and writes them to pipeline outputs, one output per entity
 * in a composite hierarchy whose names are joined by "**". At design time ReinitializeMetaData
 * builds each output's columns from the entity list for the selected Entity property. Each child
 * output also gets its ancestors' columns, prefixed with the parent path. AcquireConnections must
 * open sageConnection before ReinitializeMetaData or PrimeOutput use it, and ReleaseConnections
 * closes it. PrimeOutput reads root records in batches and passes each to a tree of
 * OutputProcessor objects that share one value cache and write a record and its child records to
 * the attached outputs.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.Sage;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
    using IDTSConnectionManager100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100;

	[
    EditorBrowsable(EditorBrowsableState.Never),
	DtsPipelineComponent
    (
        ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter,
        IconResource = "Sage.Source.Icon.ico",
        LocalizationType = typeof(SageSource)
    ),
	ComVisible(false)	
    ]
    public class SageSource : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Bound to this component; reads and writes the custom properties, registers the runtime
        /// connection and refreshes output columns, and every property getter below goes through
        /// it.
        /// </summary>
        private ComponentHelper componentHelper;
        /// <summary>
        /// Set only by AcquireConnections after Connect succeeds and cleared by ReleaseConnections,
        /// so ReinitializeMetaData, PrimeOutput and PrepareEntityOutput all need it acquired first.
        /// </summary>
        private WelreRio.Sage.IConnection sageConnection;
        /// <summary>
        /// Sorted entity names cached by GetTables together with the connection manager ID in
        /// tablesProviderConnection that they were read for.
        /// </summary>
        private List<string> tableNames;
        string tablesProviderConnection = string.Empty;

        #region Design

        /// <summary>
        /// Initializes a new instance of the SageSource.
        /// </summary>
        public SageSource()
        {
            componentHelper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            // A freshly created component has no custom properties until
            // ProvideComponentProperties adds them, so there is nothing to rebind yet.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0) return; //new instance

            try
            {
                componentHelper.SetComponentObjectReference();

                // Attaches the same entity picker and text editor that ProvideComponentProperties
                // sets, so a reloaded component offers the same editing as a new one.
                componentHelper.GetProperty(Consts.Entity).TypeConverter = Utils.GetTableEditor();

                componentHelper.GetProperty(Consts.QueryParams).UITypeEditor = Utils.GetTextEditor();
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                // An ApplicationException is reported through the error event with its message
                // before the component fails with an HResult.
                ErrorSupport.FireErrorWithArgs(ComponentSupportHResults.DTS_E_OBJECTCOMPONENT_ERROR, out cancel, ex.Message);
                throw new PipelineComponentHResultException(unchecked((int)0xC0000032));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Validates the state of the component.
        /// </summary>
        /// <returns>
        /// Result of the validation (VS_ISVALID if no errors found).
        /// </returns>
        public override DTSValidationStatus Validate()
        {
            // The checks run in a fixed order: missing outputs ask for new metadata before base
            // validation runs, and a corrupt base result wins over every later check.
            componentHelper.VerifyLicensed();

            if (ComponentMetaData.OutputCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            DTSValidationStatus result = base.Validate();
            if (result == DTSValidationStatus.VS_ISCORRUPT)
                return result;

            // The component is a source, and InsertInput always refuses, so any input at all is
            // treated as corrupt metadata.
            if (ComponentMetaData.InputCollection.Count > 0)
                return DTSValidationStatus.VS_ISCORRUPT;

            //check external metadata
            if (!ComponentMetaData.ValidateExternalMetadata)
                return result;

            if (string.IsNullOrEmpty(Entity))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ComponentSupportHResults.DTS_E_OBJECTCOMPONENT_ERROR, out cancel, Res.SageSource.EntityNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return result;
        }

        /// <summary>
        /// This method is called when this instance of the component is created and gives an opportunity for
        /// the component to build its own collection of properties. The complete set of properties must be
        /// provided as the starting component will be persisted and reloaded, and calls made only to
        /// SetComponentProperty.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Starts from no inputs, no outputs and only the properties created below; outputs
            // appear later through ReinitializeMetaData.
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            componentHelper.SetDescriptionAndContactInfo(Res.SageSource.Description);

            componentHelper.SetRuntimeConnection(Consts.SageConnection, Res.SageSource.ConnectionDescription);

            componentHelper.SetComponentObjectReference();

            // Batch size defaults to 5000 and is passed to the entity read in PrimeOutput; Entity
            // and QueryParameters use CPET_NOTIFY so they can be driven by expressions.
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.SageSource.BatchSizeDescription, 5000, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
            ComponentMetaData.CustomPropertyCollection.New(Consts.Entity, Res.SageSource.EntityDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
            ComponentMetaData.CustomPropertyCollection.New(Consts.QueryParams, Res.SageSource.QueryParamsDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string rootEntity = Entity;
            if (string.IsNullOrEmpty(rootEntity))
                throw new PipelineComponentHResultException(Res.SageSource.EntityNotSpecified, unchecked((int)0xC0204026));

            // Each returned name is a composite path joined by "**", for example "Order" and
            // "Order**Line"; requires an acquired sageConnection.
            string[] entityNames = sageConnection.GetCompositeEntityList(rootEntity);

            // Keeps outputs in entity-list order; keys are the object names from
            // Utils.GetObjectName and values are lists of RefreshColumn.
            System.Collections.Specialized.OrderedDictionary refreshColumns = new System.Collections.Specialized.OrderedDictionary();
            foreach (string entityName in entityNames)
            {
                ArrayList columns = new ArrayList();
                string[] objectNames = entityName.Split(new string[]{ compositeSeperator }, StringSplitOptions.None);
                string fullEntity = string.Empty;
                // Walks the path one segment at a time, so for "Order**Line" columns are gathered
                // first from "Order" and then from "Order**Line", giving a child output all of its
                // ancestors' columns.
                foreach (string name in objectNames)
                {
                    if (!string.IsNullOrEmpty(fullEntity))
                        fullEntity += compositeSeperator;
                    fullEntity += name;

                    string parent = ParentObjectName(fullEntity);

                    foreach (IProperty property in sageConnection.GetEntity(fullEntity).GetProperties())
                    {
                        // Properties whose names already contain "**" are taken only when reading
                        // the root entity entry at its top level; in composite entries or at
                        // deeper levels they are skipped.
                        if (property.Name.Contains(compositeSeperator) && (entityName != rootEntity || !string.IsNullOrEmpty(parent)))
                            continue;

                        // The parent prefix keeps names apart across levels: property "Qty" of
                        // "Order**Line" becomes "Order**Qty", the same key LoadRecordDataInCache
                        // writes.
                        string compositeName = parent + property.Name;
                        RefreshColumn rc = new RefreshColumn();
                        rc.Name = compositeName;
                        // The Sage property type is cast straight to the SSIS DataType, so its
                        // numeric values must line up with that enum.
                        rc.DataType = (DataType)property.PropertyType;
                        rc.Length = property.Length;
                        rc.Precision = property.Precision;
                        rc.Scale = property.Scale;
                        rc.CodePage = 0;
                        columns.Add(rc);
                    }
                }
                refreshColumns[Utils.GetObjectName(entityName)] = columns;
            }

            componentHelper.RefreshOutputColumns(refreshColumns, true, false);
        }
        #endregion

        #region RunTime

        internal int BatchSize
        {
            // Unboxes the stored value directly, so the BatchSize property must hold an int.
            get { return (int)componentHelper.GetProperty(Consts.BatchSize).Value; }
        }

        internal string Entity
        {
            get { return componentHelper.GetPropertyAsString(Consts.Entity, string.Empty); }
        }

        internal string QueryParams
        {
            get { return componentHelper.GetPropertyAsStringInvariant(Consts.QueryParams); }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try
            {
                IEntity selectedEntity = sageConnection.GetEntity(Entity);
                IEnumerator rs = selectedEntity.Read(QueryParams, BatchSize);
                OutputProcessor outputProcessor = null;
                while (rs.MoveNext())
                {
                    IncrementRowsRead(1);
                    // Processors are built on the first record only, so an empty read goes
                    // straight to SetEndOfRowset without looking up outputs.
                    if (outputProcessor == null)
                        outputProcessor = PrepareEntityOutput(outputIDs, buffers);
                    // PrepareEntityOutput returns null when nothing was stored under the Entity
                    // value.
                    if (outputProcessor == null)
                        throw new Exception(string.Format(Res.Common.OutputNotFound_1P, selectedEntity.Name));

                    outputProcessor.OutputRecordWithChildren(rs.Current);
                    // The cache holds the values of the current root record and its descendants as
                    // they are written; clearing it after each root record keeps values from
                    // carrying into the next one.
                    outputProcessor.DataCache.Clear();
                }
                // Every buffer is closed, including those of outputs that received no rows, so
                // downstream components can finish.
                foreach (PipelineBuffer buffer in buffers)
                    buffer.SetEndOfRowset();
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ComponentSupportHResults.DTS_E_OBJECTCOMPONENT_ERROR, out cancel, Utils.GetExceptionMessage(ex));
                // Any failure, including a missing output, is reported twice, first with its
                // message and then with the component identification, and surfaces as one HResult
                // exception.
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC02090F5), out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(unchecked((int)0xC02090F5));
            }
        }

        #region Data cache

        const string compositeSeperator = "**";
        /// <summary>
        /// Returns the path before the last "**" with the separator kept: "A**B**C" gives "A**B**",
        /// and "A" gives an empty string; a separator at index 0 also gives empty because mark must
        /// be positive.
        /// </summary>
        static string ParentObjectName(string argName)
        {
            string parent = string.Empty;
            int mark = argName.LastIndexOf(compositeSeperator);
            if (mark > 0)
                parent = argName.Substring(0, mark) + compositeSeperator;
            return parent;
        }
        #endregion

        private OutputProcessor PrepareEntityOutput(int[] outputIDs, PipelineBuffer[] buffers)
        {
            // procs is shared with every processor through SetChildren, so processors built in
            // earlier iterations are visible to those built later.
            Hashtable procs = new Hashtable();
            System.Collections.Generic.Dictionary<string, object> cache = new System.Collections.Generic.Dictionary<string, object>();

            Hashtable allColumnIndexes = componentHelper.GetOutputColumnsIndex();

            string[] entityNames = sageConnection.GetCompositeEntityList(Entity);

            // Going backwards through the entity list puts deeper entities into procs before their
            // parents are created and handed the table.
            for (int i = entityNames.Length - 1; i >= 0; i--)//from most child
            {
                string entityName = entityNames[i];

                OutputProcessor proc = new OutputProcessor(sageConnection.GetEntity(entityName));
                proc.DataCache = cache;
                proc.SetChildren(procs);
                string objectName = Utils.GetObjectName(entityName);
                
                IDTSOutput100 output = null;
                // The indexer throws for an unknown name; the empty catch leaves output null, and
                // the entity is then handled like a detached one.
                try
                {
                    output = ComponentMetaData.OutputCollection[objectName];
                }
                catch
				{
				}

                if (output != null && output.IsAttached)
                {
                    proc.SetColumns((Hashtable)allColumnIndexes[objectName]);//all output columns
                    // buffers is parallel to outputIDs, so this output's buffer sits at the index
                    // of its ID.
                    int bufferIndex = Array.FindIndex<int>(outputIDs, (int id) => id == output.ID);
                    // Wraps the buffer with the culture of the component's LocaleID.
                    PipelineBufferWS pipelineBuffer = new PipelineBufferWS(buffers[bufferIndex],System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                    proc.SetBuffer(pipelineBuffer);
                    proc.SetOutput(output);
                }
                else if (!proc.HasChildren())
                {
                    continue; //ignore
                }
                procs[objectName] = proc;
            }

            // Looked up by the Entity property value, not by objectName; returns null when no
            // processor is stored under that key.
            return (OutputProcessor)procs[Entity];
        }
        #endregion

        #region BaseClass

        public override void AcquireConnections(object transaction)
        {
            // A second acquire without ReleaseConnections in between is refused instead of opening
            // another connection.
            if (sageConnection != null)
            {
                bool cancel;
                ErrorSupport.FireError(HResults.DTS_E_ALREADYCONNECTED, out cancel);
                throw new PipelineComponentHResultException(HResults.DTS_E_ALREADYCONNECTED);
            }

            IDTSRuntimeConnection100 conn;
            try
            {
                // The indexer throws when no runtime connection has this name, which is reported
                // as a connection error.
                conn = ComponentMetaData.RuntimeConnectionCollection[Consts.SageConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ComponentSupportHResults.DTS_E_CONNECTION, out cancel, Consts.SageConnection);
                throw new PipelineComponentHResultException(ComponentSupportHResults.DTS_E_CONNECTION);
            }

            IDTSConnectionManager100 connManager = conn.ConnectionManager;
            if (connManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(ComponentSupportHResults.DTS_E_CM_NOT_FOUND, out cancel, conn.ConnectionManagerID);
                throw new PipelineComponentHResultException(ComponentSupportHResults.DTS_E_CM_NOT_FOUND);
            }

            try
            {
                // The connection manager must return an WelreRio.Sage.IConnection. A failed cast or
                // a failed Connect goes to HandleAcquireConnectionError, and sageConnection then
                // stays null.
                WelreRio.Sage.IConnection connection = (WelreRio.Sage.IConnection)connManager.AcquireConnection(null);
                connection.Connect();

                sageConnection = connection;
            }
            catch (Exception exc)
            {
                componentHelper.HandleAcquireConnectionError(exc);
            }
        }

        public override void ReleaseConnections()
        {
            // Closing and clearing the field lets AcquireConnections run again; a second call does
            // nothing.
            if (sageConnection != null)
            {
                sageConnection.Close();
                sageConnection = null;
            }
        }

        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            // Inputs are always refused, which matches Validate treating any input as corruption.
            ErrorSupport.FireError(HResults.DTS_E_CANTADDINPUT, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTADDINPUT);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(HResults.DTS_E_CANTDELETEINPUT, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTDELETEINPUT);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(HResults.DTS_E_CANTADDOUTPUT, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTADDOUTPUT);
        }

        public override void DeleteOutput(int outputID)
        {
            // Outputs can be removed, although InsertOutput never adds one.
            ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(HResults.DTS_E_CANTADDCOLUMN, out cancel);
            throw new PipelineComponentHResultException(HResults.DTS_E_CANTADDCOLUMN);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            // Passes the requested type straight to the column without checking it against the
            // Sage property.
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region UI Support

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.SageSource.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.SageSource.DisplayName; }
        }

        string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
        {
            // The cache key is the first runtime connection's manager ID, not the
            // connectionManager argument.
            string connID = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (connID == tablesProviderConnection)
                return tableNames.ToArray();

            List<string> names = new List<string>();
            // Opens a separate connection, independent of sageConnection, and closes it in the
            // finally block even if listing fails.
            WelreRio.Sage.IConnection connection = (WelreRio.Sage.IConnection)connectionManager.AcquireConnection(null);
            connection.Connect();
            try
            {
                names.AddRange(connection.GetEntityList(0U));
                names.Sort();
                // The cache fields change only after the list has been read and sorted
                // successfully.
                tableNames = names;
                tablesProviderConnection = connID;
            }
            finally
            {
                connection.Close();
            }
            return names.ToArray();
        }
        #endregion

        #region OutputProcessor

        /// <summary>
        /// One processor per entity in the composite chain: it writes a record, stores that
        /// record's values in the shared DataCache under parent-prefixed keys, and reads the
        /// record's child records.
        /// </summary>
        sealed class OutputProcessor : CompositeOutputProcessorWS
        {
            private WelreRio.Sage.IEntity entity;
            private WelreRio.Sage.IProperty[] properties;

            public OutputProcessor(WelreRio.Sage.IEntity entity)
            {
                this.entity = entity;
                properties = this.entity.GetProperties();
            }

            protected override bool IsParentOf(CompositeProcessor proc)
            {
                // A plain name prefix test, so it also holds for deeper descendants: "A" counts as
                // parent of both "A**B" and "A**B**C".
                return ((OutputProcessor)proc).entity.Name.StartsWith(entity.Name + compositeSeperator);
            }

            protected override void OutputChildRecords(object record)
            {
                // Reads this entity's records that belong to the given parent record and writes
                // each one with its own children, so output recurses down the tree.
                IEnumerator children = entity.Read(record, 0);
                while (children.MoveNext())
                    OutputRecordWithChildren(children.Current);
            }

            protected override void LoadRecordDataInCache(object record)
            {
                foreach (WelreRio.Sage.IProperty sp in properties)
                {
                    object value = entity.GetPropertyValue(record, sp.Name);
                    // Matches the column names built in ReinitializeMetaData: entity "Order**Line"
                    // with property "Qty" stores under "Order**Qty".
                    string parent = ParentObjectName(entity.Name);
                    DataCache[parent + sp.Name] = value;
                }
            }
        }
        
        #endregion

        #region Consts

        /// <summary>
        /// Properties and the runtime connection are looked up by these names, so renaming one
        /// leaves existing components unable to find their saved value.
        /// </summary>
        static class Consts
        {
            public const string SageConnection = "SAGE";

            public const string BatchSize = "BatchSize";
            public const string Entity = "Entity";
            public const string QueryParams = "QueryParameters";
        }

        #endregion
    }
}
