/*
 * Provides an SSIS data-flow source that reads records of a chosen entity through an IConnection
 * and fills one output per entry in that entity's composite list. At design time
 * ProvideComponentProperties creates the single runtime connection slot and the custom properties.
 * ReinitializeMetaData then turns entity properties into output columns, prefixing columns of
 * nested entities with their dotted path. At run time AcquireConnections must run first, because
 * PrimeOutput, ReinitializeMetaData and _GetProcessor all use m_connection, which
 * ReleaseConnections closes and clears. The component refuses inputs, new outputs and new columns;
 * the only layout change it allows is deleting an output.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registered as a source adapter whose LocalizationType is the class itself, so the static
	/// ComponentDescription and ComponentDisplayName properties supply the text shown in the
	/// designer.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[DtsPipelineComponent(ComponentType = ComponentType.SourceAdapter, IconResource = "Sage.Source.Icon.ico", LocalizationType = typeof(SageSource))]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SageSource : PipelineComponent
	{
        /// <summary>
        /// Names of the runtime connection and the custom properties. They are lookup keys for
        /// m_helper and the collections, so renaming one makes lookups miss properties already
        /// stored under the old name.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";

            public const string SageConnection = "SAGE";
            public const string BatchSize = "BatchSize";
            public const string Entity = "Entity";
            public const string QueryParams = "QueryParameters";
        }

        /// <summary>
        /// Codes raised through ErrorSupport and as PipelineComponentHResultException.
        /// RedirectedRowError is the only one DescribeRedirectedErrorCode answers for.
        /// </summary>
        private static class ErrorCodes
        {
            public const int ErrorWithMessage = -1073548540;
            public const int InitializeFailed = -1073741774;
            public const int ProcessingFailed = -1071607563;
            public const int ConnectionNotFound = -1071611878;
            public const int ConnectionManagerNotFound = -1071611877;
            public const int CannotAcquireConnection = -1071611876;
            public const int PropertyNotSet = -1071607640;
            public const int CannotAddInput = -1071611890;
            public const int CannotDeleteInput = -1071611888;
            public const int CannotAddOutput = -1071611889;
            public const int CannotAddOutputColumn = -1071611879;
            public const int RedirectedRowError = -1071628257;
        }

        private ComponentHelper m_helper;             //regular methods used by the component
        /// <summary>
        /// Set by AcquireConnections and cleared by ReleaseConnections. It is null whenever no
        /// connection is held, including after a failed acquire.
        /// </summary>
        private WelreRio.Sage.IConnection m_connection;
        /// <summary>
        /// Sorted entity names returned by GetTables, reused while the connection manager ID still
        /// equals m_prevTablesID.
        /// </summary>
        private ArrayList m_tables;
        private string m_prevTablesID = string.Empty;
		
        public SageSource ()
        {
            // Created in the constructor so that Initialize and the property getters below can use
            // it before any other call.
            m_helper = new ComponentHelper(this);
        }

        #region Design Time

        public override void Initialize()
        {
            base.Initialize();

            // An ApplicationException from these steps is reported with its message and becomes an
            // InitializeFailed HResult.
            try
            {
                m_helper.CheckLicense();
                
                IDTSCustomProperty100 prop = null;

                // Points the hidden ComponentObject property at this live instance and reattaches
                // the editors on Entity and QueryParameters. These are the same settings
                // ProvideComponentProperties applies when the component is first created.
                prop = m_helper.GetProperty(Consts.ComponentObject);
                prop.Value = this;

                prop = m_helper.GetProperty(Consts.Entity);
                prop.TypeConverter = Utils.GetTableEditor();

                prop = m_helper.GetProperty(Consts.QueryParams);
                prop.UITypeEditor = Utils.GetTextEditor();
            }
            catch (System.ApplicationException ex)
            {
                bool fireAgain = false;
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out fireAgain, ex.Message);
                throw new PipelineComponentHResultException(ErrorCodes.InitializeFailed);
            }
            catch (System.Exception)
            {
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            try
            {
                // The root entity is named by the Entity property. Its records arrive through an
                // enumerator driven by QueryParams and BatchSize, and each record goes to the root
                // processor.
                WelreRio.Sage.IEntity entity = m_connection.GetEntity(Entity);
                System.Collections.IEnumerator e = entity.Read(QueryParams, BatchSize);
                OutputProcessor proc = null;
                while (e.MoveNext())
                {
                    // The processor tree is built lazily on the first record, so an entity with no
                    // records builds nothing and its outputs only receive end-of-rowset.
                    if (proc == null)
                    {
                        proc = _GetProcessor(outputIDs, buffers);
                    }
                    // Null means _GetProcessor registered nothing under the Entity name, so the
                    // records have nowhere to go.
                    if (proc == null)
                    {
                        throw new Exception(string.Format(Res.Common.OutputNotFound_1P, entity.Name));
                    }
                    proc.Read(e.Current);
                    // DataCache is one Hashtable shared by every processor in the tree. Clearing
                    // it after each record keeps values from one record out of the next.
                    proc.DataCache.Clear();
                }

                // Every buffer handed in gets end-of-rowset, whether or not any rows were written
                // to it.
                foreach (PipelineBuffer b in buffers)
                {
                    b.SetEndOfRowset();
                }
            }
            catch (Exception ex)
            {
                // Reports the full exception text, then ProcessingFailed with the component's
                // identification string. It then throws an HResult so the data flow stops.
                bool cancel;
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out cancel, ex.ToString());
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.ProcessingFailed, out cancel, this.ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(ErrorCodes.ProcessingFailed);
            }
        }

        public override void AcquireConnections(object transaction)
        {
            // Cleared first so that any failure below leaves no stale connection behind.
            m_connection = null;
            IDTSRuntimeConnection100 connection;
            try
            {
                // The indexer throws when no runtime connection has this name. That case is
                // reported as ConnectionNotFound.
                connection = this.ComponentMetaData.RuntimeConnectionCollection[Consts.SageConnection];
            }
            catch (Exception)
            {
                bool fireAgain = false;
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.ConnectionNotFound, out fireAgain, Consts.SageConnection);
                throw new PipelineComponentHResultException(ErrorCodes.ConnectionNotFound);
            }
            IDTSConnectionManager100 manager = connection.ConnectionManager;
            // A runtime connection slot with no connection manager assigned is reported with its
            // manager ID.
            if (manager == null)
            {
                bool fireAgain = false;
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.ConnectionManagerNotFound, out fireAgain, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(ErrorCodes.ConnectionManagerNotFound);
            }
            try
            {
                // The object returned by the manager must be an IConnection. A failed cast or a
                // failed Connect is reported with its message as CannotAcquireConnection.
                m_connection = (WelreRio.Sage.IConnection)manager.AcquireConnection(null);
                m_connection.Connect();
            }
            catch (System.Exception e)
            {
                bool fireAgain = false;
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out fireAgain, e.Message);
                throw new PipelineComponentHResultException(ErrorCodes.CannotAcquireConnection);
            }
        }

        public override void ReleaseConnections()
        {
            // Closes the connection opened in AcquireConnections and drops it, so any later use
            // needs a fresh acquire.
            m_connection.Close();
            m_connection = null;
        }

        public override DTSValidationStatus Validate()
        {
            // With no outputs, returning VS_NEEDSNEWMETADATA makes the designer call
            // ReinitializeMetaData to build them.
            if (ComponentMetaData.OutputCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
            {
                return status;
            }

            // A source may not have inputs; any input marks the metadata corrupt.
            if (this.ComponentMetaData.InputCollection.Count > 0)
            {
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // When external metadata validation is switched off, the Entity check below is
            // skipped.
            if (!this.ComponentMetaData.ValidateExternalMetadata)
            {
                return status;
            }

            if (string.IsNullOrEmpty(Entity))
            {
                bool f;
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorWithMessage, out f, Res.SageSource.EntityNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        /// <summary>
        /// This method is called once to allow the component to set its name, description, user 
        /// assistance metadata, connection managers, input and outputs with any and all default 
        /// values that can be specified at design time. 
        /// The user instantiates one instance of the component from the SSIS Designer, and then 
        /// adds it to the Data Flow workflow. Once you place the instance of the component in a 
        /// data flow, the ProvideComponentProperties method is called once. 
        /// At design time, the component cannot use and input or output collections. At run time, 
        /// in the Validate method, the component validates all the properties and users changes 
        /// have been persisted. 
        /// At run time the Validate method validates the component properties. However because of 
        /// validation order, at validation time, the component cannot use any coumputed information 
        /// that is based on component metadata. For example, if you want to pre-compute some buffer 
        /// processing information based on input or output metadata, you need to do this in 
        /// ReInitializeMetaData.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Clears any existing inputs, outputs and properties so that the defaults below are
            // the complete set.
            this.RemoveAllInputsOutputsAndCustomProperties();

            // Without dispositions the component exposes no error output.
            this.ComponentMetaData.UsesDispositions = false;

            this.ComponentMetaData.Description = Res.SageSource.Description;
            this.ComponentMetaData.ContactInfo =
                this.ComponentMetaData.Description
                 + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;"
                 + 0.ToString();

            // This is the only runtime connection created, which is why GetTables can read it at
            // index 0.
            IDTSRuntimeConnection100 con = this.ComponentMetaData.RuntimeConnectionCollection.New();
            con.Name = Consts.SageConnection;
            con.Description = Res.SageSource.ConnectionDescription;

            IDTSCustomProperty100 prop = null;

            prop = this.ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.ComponentObject;
            prop.Value = this;
            // "NOTBROWSABLE" keeps the object reference out of the property grid.
            prop.TypeConverter = "NOTBROWSABLE";

            prop = this.ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.BatchSize;
            // Stored as an int, which is the type the BatchSize getter casts back to.
            prop.Value = (int)5000;
            prop.Description = Res.SageSource.BatchSizeDescription;

            prop = this.ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Entity;
            prop.Value = string.Empty;
            prop.TypeConverter = Utils.GetTableEditor();
            prop.Description = Res.SageSource.EntityDescription;
            // CPET_NOTIFY lets package expressions set Entity and QueryParameters.
            prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            prop = this.ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.QueryParams;
            prop.Value = string.Empty;
            prop.UITypeEditor = Utils.GetTextEditor();
            prop.Description = Res.SageSource.QueryParamsDescription;
            prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            ComponentMetaData.ValidateExternalMetadata = true;
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Needs a non-empty Entity and an already acquired m_connection.
            string entity = Entity;
            if (string.IsNullOrEmpty(entity))
            {
				bool cancel;
                this.ErrorSupport.FireErrorWithArgs(ErrorCodes.PropertyNotSet, out cancel, Consts.Entity, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(ErrorCodes.PropertyNotSet);
            }
            string[] entities = m_connection.GetCompositeEntityList(entity);
            Hashtable key2ColMap = new Hashtable();
            foreach (string e in entities)
            {
                ArrayList props = new ArrayList();
                // Each composite entry is walked one dotted segment at a time. For "A.B.C" the
                // names visited are "A", "A.B" and "A.B.C", with prefixes "", "B." and "B.C.". As
                // a result, the output for "A.B.C" also carries the columns of its ancestors.
                string[] ents = e.Split(new string[] { "." }, StringSplitOptions.None);
                string name = string.Empty;
                foreach (string s in ents)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        name += ".";
                    }
                    name += s;
                    string prefix = _GetColumnPrefix(name);
                    WelreRio.Sage.IEntity ent = m_connection.GetEntity(name);
                    WelreRio.Sage.IProperty[] sourceProps = ent.GetProperties();
                    foreach (WelreRio.Sage.IProperty sourceProp in sourceProps)
                    {
                        // Property names that themselves contain a dot are kept only when the
                        // entry is the requested entity itself and the current segment has no
                        // prefix.
                        if (!sourceProp.Name.Contains(".")
                            || (e == entity && string.IsNullOrEmpty(prefix)))
                        {
                            string name1 = prefix + sourceProp.Name;
                            RefreshColumn col = new RefreshColumn();
                            col.Name = name1;
                            // The entity's PropertyType is cast directly to an SSIS DataType, and
                            // the code page is fixed at 0.
                            col.DataType = (DataType)sourceProp.PropertyType;
                            col.Length = sourceProp.Length;
                            col.Precision = sourceProp.Precision;
                            col.Scale = sourceProp.Scale;
                            col.CodePage = 0;
                            props.Add(col);
                        }
                    }
                }
                // Keyed by Utils.GetObjectName of the entry, the same key _GetProcessor uses to
                // find each output and its column index.
                key2ColMap[Utils.GetObjectName(e)] = props;
            }
            m_helper.RefreshColumns(key2ColMap, true);
        }

        #endregion

        internal ArrayList GetTables(ConnectionManager manager)
        {
            // The cache key is the manager ID of the first runtime connection, not the manager
            // passed in.
            string id = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (id == m_prevTablesID)
            {
                return m_tables;
            }
            m_tables = new ArrayList();
            // Opens a separate connection just for the listing and always closes it in finally.
            WelreRio.Sage.IConnection c = (WelreRio.Sage.IConnection)manager.AcquireConnection(null);
            c.Connect();
            try
            {
                m_tables.AddRange(c.GetEntityList(0));
                m_tables.Sort();
                // The ID is recorded only after the list loads and sorts, so a failed load is
                // attempted again on the next call.
                m_prevTablesID = id;
            }
            finally
            {
                c.Close();
            }
            return m_tables;
        }

        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            // Every layout change except DeleteOutput reports its error and throws.
            this.ErrorSupport.FireError(ErrorCodes.CannotAddInput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddInput);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(ErrorCodes.CannotDeleteInput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotDeleteInput);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            this.ErrorSupport.FireError(ErrorCodes.CannotAddOutput, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddOutput);
        }

        public override void DeleteOutput(int outputID)
        {
            // A deleted output is no longer found by _GetProcessor, so its entity is skipped
            // unless it has child processors.
            this.ComponentMetaData.OutputCollection.RemoveObjectByID(outputID);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            this.ErrorSupport.FireError(ErrorCodes.CannotAddOutputColumn, out cancel);
            throw new PipelineComponentHResultException(ErrorCodes.CannotAddOutputColumn);
        }

        public override string DescribeRedirectedErrorCode(int iErrorCode)
        {
            string description = null;
            // Returns null for any code other than RedirectedRowError.
            if (iErrorCode == ErrorCodes.RedirectedRowError)
            {
                description = this.ComponentMetaData.GetErrorDescription(iErrorCode);
            }
            return description;
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            // Applies whatever data type properties the caller supplies, without checking them
            // against the entity's properties.
            IDTSOutput100 output = this.ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn100 column = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            column.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.SageSource.Description; }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.SageSource.DisplayName; }
        }

        internal int BatchSize
        {
            // The cast throws if the stored value is not an int.
            get { return (int)m_helper.GetProperty(Consts.BatchSize).Value; }
        }

        internal string Entity
        {
            get { return m_helper.GetPropertyAsString(Consts.Entity); }
        }

        internal string QueryParams
        {
            get { return m_helper.GetPropertyAsString(Consts.QueryParams); }
        }

        /// <summary>
        /// Returns the text after the first dot plus a trailing dot, for example "A.B.C" gives
        /// "B.C.". A name with no dot, or with a dot only at index 0, gives an empty prefix.
        /// </summary>
        private static string _GetColumnPrefix(string entityName)
        {
            string prefix = string.Empty;
            int i = entityName.IndexOf(".");
            if (i > 0)
            {
                prefix = entityName.Substring(i + 1)
                    + ".";
            }
            return prefix;
        }

        private OutputProcessor _GetProcessor(int[] outputIDs, PipelineBuffer[] buffers)
        {
            
            // props collects processors by output key, and cache is the DataCache shared by all of
            // them.
            Hashtable props = new Hashtable();
            Hashtable cache = new Hashtable();
            Hashtable key2ColMap = m_helper.GetOutputColumnsIndex();
            string[] entities = m_connection.GetCompositeEntityList(Entity);
            int n = entities.Length;
            // Iterates from the end of the composite list, so later entries are already in props
            // when earlier ones call SetChildren and HasChildren.
            for (int i = n - 1; i >= 0; i--)
            {
                string name = entities[i];
                OutputProcessor proc = new OutputProcessor(m_connection.GetEntity(name));
                proc.DataCache = cache;
                proc.SetChildren(props);
                string key = Utils.GetObjectName(name);
                IDTSOutput100 output = null;
                try
                {
                    // The indexer throws when no output has this key; the empty catch leaves
                    // output null.
                    output = ComponentMetaData.OutputCollection[key];
                }
                catch { }
                // Only attached outputs get columns and a buffer. The buffer is the entry of
                // buffers at the same index as the output's ID in outputIDs, wrapped with the
                // component's locale culture.
                if (output != null
                    && output.IsAttached)
                {
                    proc.SetColumns((Hashtable)key2ColMap[key]);
                    int id = Array.FindIndex(outputIDs, item => (item == output.ID));
                    PipelineBufferWS buf = new PipelineBufferWS(buffers[id],
                        CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                    proc.SetBuffer(buf);
                }
                else if (!proc.HasChildren())
                {
                    continue;
                }
                props[key] = proc;
            }
            // The root processor is looked up under the raw Entity value.
            return (OutputProcessor)props[Entity];
        }

        /// <summary>
        /// There is one processor per entity. It writes property values into the shared DataCache
        /// under the same prefixed names ReinitializeMetaData gave the columns.
        /// </summary>
        private class OutputProcessor : CompositeOutputProcessorWS
        {
            private WelreRio.Sage.IEntity m_entity;
            private WelreRio.Sage.IProperty[] m_props;

            public OutputProcessor(WelreRio.Sage.IEntity entity)
			{
                m_entity = entity;
                m_props = m_entity.GetProperties();
			}

            /// <summary>
            /// Returns true when the given processor's entity lies below this one's dotted name:
            /// for "A" it matches "A.B" and "A.B.C". Because of the appended dot, it does not match
            /// "AB".
            /// </summary>
            protected override bool IsParent(CompositeProcessor proc)
            {
                OutputProcessor pr = (OutputProcessor)proc;
                return pr.m_entity.Name.StartsWith(m_entity.Name + ".");
            }

            /// <summary>
            /// A non-composite entity returns false without reading anything. A composite one reads
            /// the child records of the given record with batch size 0 and passes each to
            /// ReadRecord.
            /// </summary>
            protected override bool ReadComposite(object entity)
            {
                bool composite = m_entity.IsComposite;
                if (!composite)
                {
                    return composite;
                }
                System.Collections.IEnumerator e = m_entity.Read(entity, 0);
                while (e.MoveNext())
                {
                    ReadRecord(e.Current);
                }
                return composite;
            }

            protected override void LoadData(object entity)
            {
                int n = m_props.Length;
                for (int i = 0; i < n; i++)
                {
                    WelreRio.Sage.IProperty p = m_props[i];
                    object l = m_entity.GetPropertyValue(entity, p.Name);
                    // The prefix is the same for every property of this entity. For entity "A.B"
                    // and property "X" the cache key is "B.X".
                    string prefix = _GetColumnPrefix(m_entity.Name);
                    DataCache[prefix + p.Name] = l;
                }
            }
        }
    }
}
