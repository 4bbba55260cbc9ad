/*
 * Writes rows from an SSIS data flow into Sage entities through an IConnection obtained from the
 * SAGE runtime connection, and can send each row's outcome to an error output.
 * ReinitializeMetaData builds one input for each entity of the chosen composite, and each input is
 * wrapped in an InputProcessor during PreExecute. PreExecute also starts a background thread
 * running ProcessData. ProcessInput hands buffers to that thread and joins it once the main input
 * has received all of them. ProcessData groups built root records into batches of BatchSize and
 * calls Create, Update or Delete on the main entity. ProcessResults then turns each result into a
 * written-row count or an error, based on the main input's error row disposition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using DTSBufferWrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DTSRuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Attributes;

using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The two SpecialColumn attributes name the same Id and Id_line columns that
    /// ProvideComponentProperties adds to the error output.
    /// </summary>
    [DtsPipelineComponent(
        ComponentType = ComponentType.DestinationAdapter,
        LocalizationType = typeof(WelreRio.SqlServer.SSIS.SageDestination),
        IconResource = "Sage.Destination.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.SageDestinationUI, " +
            "WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [ComVisible(false)]
    [SpecialColumn(Consts.ErrorId, true)]
    [SpecialColumn(Consts.ErrorId + "_line", true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SageDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// The value is stored in the Action custom property, and ActionTypes is set as its
        /// TypeConverter so the property can be chosen by name.
        /// </summary>
        public enum ActionTypes
        {
            Create = 0,
            Update = 1,
            Delete = 2,
        }

        /// <summary>The help keyword of the editor's mappings page.</summary>
        internal const string PageMappings = "Mappings";

        /// <summary>
        /// Keys of the runtime connection and custom properties, and the names of the error output
        /// columns.
        /// </summary>
        internal static class Consts
        {
            public const string SageConnection = "SAGE";
            public const string Action         = "Action";
            public const string BatchSize      = "BatchSize";
            public const string Entity         = "DestinationEntity";
            public const string ErrorCode      = "ErrorCode";
            /// <summary>
            /// "Id" has two uses: it names the error text column on the error output, and for
            /// Delete it is the only entity property kept as an input column.
            /// </summary>
            public const string ErrorId        = "Id";					
        }

        /// <summary>
        /// Builds Sage entity records for one input, nesting the records of child inputs beneath
        /// its own.
        /// </summary>
        internal sealed class InputProcessor : CompositeInputProcessor
        {
            private WelreRio.Sage.IEntity m_entity;

            public InputProcessor(WelreRio.Sage.IEntity entity)
            {
                m_entity = entity;
            }

            public WelreRio.Sage.IEntity GetEntity()
            {
                return m_entity;
            }

            /// <summary>
            /// A processor is a child when its entity name begins with this entity's name plus the
            /// classifier delimiter. With the delimiter written as D, "A" is the parent of "ADB".
            /// Because this is a prefix test, it also matches "ADBDC".
            /// </summary>
            protected override bool IsParentOf(CompositeProcessor processor)
            {
                return ((InputProcessor)processor).m_entity.Name.StartsWith(m_entity.Name + Res.Common.ClassifierDelimiter);
            }

            /// <summary>
            /// Creates an empty entity object and fills it from the mapped columns of the current
            /// row. After that it attaches the records built by each child processor.
            /// </summary>
            protected override object BuildRecord(PipelineBuffer buffer)
            {
                object record = m_entity.NewEntity();

                foreach (string colName in m_colsMap.Keys)
                {
                    object colValue = ReadColumnValue(buffer, colName);
                    // A null column value leaves that property as NewEntity created it.
                    if (colValue == null) continue;

                    try
                    {
                        // Each value is passed as its string form, so the entity does its own
                        // conversion to the property's type.
                        m_entity.SetPropertyValue(record, colName, colValue.ToString());
                    }
                    catch (Exception e)
                    {
                        // The message carries the failing value and column, and the original
                        // exception is kept as the inner exception.
                        throw new Exception(string.Format(Res.Common.FailedToProcess_2P, colValue, colName), e);
                    }
                }

                // Nested objects
                foreach (InputProcessor child in m_children)
                {
                    // A child that returns null has no rows for this record and adds nothing.
                    object[] cRecords = (object[])child.BuildCompositeRecords();
                    if (cRecords == null) continue;
                    child.GetEntity().UpdateComposite(record, string.Empty, cRecords);
                }
                return record;
            }
        }


        /// <summary>
        /// Handles property access, licensing, connection setup and error columns for this
        /// component.
        /// </summary>
        private ComponentHelper             m_helper;

        /// <summary>
        /// Set only after Connect succeeds in AcquireConnections, and cleared by
        /// ReleaseConnections. ReinitializeMetaData and PreExecute read entities through it.
        /// </summary>
        private WelreRio.Sage.IConnection    m_connection;

        /// <summary>
        /// Entity names returned by GetTables, reused while m_connStamp still matches the current
        /// connection manager and action.
        /// </summary>
        private List<string>                m_tableNamesCache;
        private string                      m_connStamp = string.Empty;

        // Input processors
        private Hashtable	                m_inputs;
        /// <summary>
        /// Output column name mapped to its buffer index in the error output, built in PreExecute.
        /// </summary>
        private Hashtable                   m_outputIdxCols;
        /// <summary>
        /// Input column lineage ID mapped to its buffer index in the main input, used when copying
        /// input values to the error output.
        /// </summary>
        private Hashtable                   m_inputIdxCols;

        // Background thread for processing
        private Thread	                    m_processingThread;
        
        // Processing exception
        private Exception	                m_processingEx;

        /// <summary>
        /// Stays null unless the error output is attached, and every write to the error output is
        /// guarded by this check.
        /// </summary>
        private PipelineBuffer              m_errorOutput;

        public SageDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Before ProvideComponentProperties has run there are no custom properties to
            // configure.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0) return;

            try
            {
                m_helper.SetComponentObjectReference();

                IDTSCustomProperty100 property;
                property = m_helper.GetProperty(Consts.Action);
                // TypeConverters are set again each time the component is loaded, both here and in
                // ProvideComponentProperties.
                property.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

                property = m_helper.GetProperty(Consts.Entity);
                property.TypeConverter = Utils.GetTableEditor();
            }
            catch (ApplicationException ap)
            {
                bool bCancel = false;
                // An ApplicationException is reported as an error event, then surfaced as an
                // HRESULT exception.
                ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { ap.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            // Stops early with any exception the processing thread has already stored, so no
            // further buffers are queued after a failure.
            base.ProcessInput(inputID, buffer);

            try
            {
                CompositeUtils.RethrowProcessingExceptionIfAny(m_processingEx);

                // Enqueue the buffer
                ((InputProcessor)m_inputs[inputID]).EnqueueBuffer(ComponentMetaData, buffer);

                // Only the main input, which is index 0, decides when processing is complete.
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                if (((InputProcessor)m_inputs[input.ID]).WereAllBuffersEnqueued())
                {
                    // Wait for thread to exit
                    m_processingThread.Join();

                    // Rethrows a failure that happened during the last batch, which the join has
                    // now made visible.
                    CompositeUtils.RethrowProcessingExceptionIfAny(m_processingEx);
                }
            }
            catch (Exception e)
            {
                bool bCancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { e.Message });
                ErrorSupport.FireErrorWithArgs(-1071607559, out bCancel, new object[] { ComponentMetaData.IdentificationString });
                // Any failure fires two error events, one with the message and one with the
                // component's identification string.
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        // ---------------------------------------------------------------
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            if (ComponentMetaData.OutputCollection[0].IsAttached)
            {
                // Outputs that are not attached get no buffer, and m_errorOutput keeps its null
                // value.
                m_errorOutput = buffers[0];
            }
        }

        // ///////////////////////////////////////////////////////////////
        #region Overriden methods
        public override DTSValidationStatus Validate()
        {
            // The licence is checked before any other validation.
            m_helper.VerifyLicensed();

            //
            // Without inputs, the metadata has to be created.
            //
            if (m_connection != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection.Count == 0)
            {
                // This status makes the designer call ReinitializeMetaData, which creates the
                // inputs from the selected entity.
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT) return status;

            // Exactly one output, the error output, is required.
            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                bool b;
                ErrorSupport.FireErrorWithArgs(-1071636456, out b, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int errOutId   = -1;
            int errOutLine = -1;
            if (!GetErrorOutputInfo(ref errOutId, ref errOutLine))			
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, new object[] { ComponentMetaData.InputCollection[0].ID });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(Entity))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.SageDestination.EntityNotSpecified });
                return DTSValidationStatus.VS_ISBROKEN;
            }
            
            // All the checks above come before the shared destination checks, so their errors are
            // reported first.
            return CompositeUtils.DestinationValidate(this);
        }

        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput100 input = ComponentMetaData.InputCollection[0];

            // Groups mapped columns by input. Each entry's key selects the input, and its value is
            // that input's column map.
            Hashtable colsMap = m_helper.GetInputColumnsIndex();

            // Make cache of input buffes for all columns
            m_inputIdxCols = new Hashtable();
            foreach (IDTSInputColumn100 col in input.InputColumnCollection)
            {
                // Found once here, so the per-row copy to the error output does not search the
                // buffer again.
                m_inputIdxCols[col.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);
            }

            // Convert each input into an input processor
            m_inputs = new Hashtable();
            foreach (DictionaryEntry entry in colsMap)
            {
                IDTSInput100 colInput = ComponentMetaData.InputCollection[entry.Key];

                Hashtable cols = (Hashtable)entry.Value;

                // The entity name comes from the input name, with the metadata prefix changed back
                // to the classifier delimiter. This is the reverse of the naming used in
                // ReinitializeMetaData.
                string entityName = colInput.Name.Replace(Res.Common.MetaInputNamePrefix, Res.Common.ClassifierDelimiter);

                InputProcessor inputProcessor = new InputProcessor(m_connection.GetEntity(entityName));
                inputProcessor.SetColumns(cols);

                m_inputs[colInput.ID] = inputProcessor;
            }

            // Links the processors into the parent/child tree that BuildRecord walks, using
            // InputProcessor.IsParentOf.
            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_inputs);

            // ------------------
            // Give each output column an index. This will be used to write values to 
            // each column in the row.
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            m_outputIdxCols = new Hashtable();
            foreach (IDTSOutputColumn100 col in output.OutputColumnCollection)
            {
                // Error output column name mapped to its buffer index. ProcessResults reads
                // entries for ErrorCode, Id and Id_line, and expects -1 where a column has no
                // buffer slot.
                m_outputIdxCols[col.Name] = m_helper.GetColumnBufferIndex(output.Buffer, output, col.Name);
            }

            // Prepare for processing.
            m_processingThread = new Thread(ProcessData);
            // The thread starts before any buffer arrives. It waits in NextInput for what
            // ProcessInput enqueues.
            m_processingThread.Start();
        }

        public override void PostExecute()
        {
            // m_inputs may still be null if PreExecute never ran, so the null-conditional passes
            // null instead of throwing.
            CompositeUtils.CompleteProcessing(m_processingThread, m_inputs?.Values);
            base.PostExecute();

            m_inputs = null;
            m_inputIdxCols = null;
            m_outputIdxCols = null;

            m_errorOutput = null;
        }

        public override void AcquireConnections(Object transaction)
        {
            // A component that is already connected refuses a second acquisition.
            if (m_connection != null)
            {
                bool b;
                ErrorSupport.FireError(-1071636470, out b);
                throw new PipelineComponentHResultException(-1071636470);
            }

            // Get connection name
            IDTSRuntimeConnection100 dtsConn = null;
            try
            {
                // The collection indexer throws when no runtime connection named SAGE exists. That
                // case is turned into an error naming it.
                dtsConn = ComponentMetaData.RuntimeConnectionCollection[Consts.SageConnection];
            }
            catch (Exception)
            {
                bool b;
                ErrorSupport.FireErrorWithArgs(-1071611878, out b, new object[] { Consts.SageConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 dtsConnMgr = dtsConn.ConnectionManager;
            if (dtsConnMgr == null)
            {
                bool b;
                ErrorSupport.FireErrorWithArgs(-1071611877, out b, new object[] { dtsConn.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }
            try
            {
                // The connection manager's object must be a Sage IConnection, and it is only kept
                // after Connect succeeds.
                WelreRio.Sage.IConnection connection = (WelreRio.Sage.IConnection)dtsConnMgr.AcquireConnection(null);
                connection.Connect();
                m_connection = connection;
            }
            catch (Exception e)
            {
                // A cast or connect failure goes to the helper, and m_connection stays null.
                m_helper.HandleAcquireConnectionError(e);
            }
        }

        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                // Cleared so a later AcquireConnections is not refused.
                m_connection = null;
            }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Starts from an empty component, so calling this again rebuilds everything below from
            // defaults.
            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;

            m_helper.SetDescriptionAndContactInfo(Res.SageDestination.Description);
            m_helper.SetRuntimeConnection(Consts.SageConnection, Res.SageDestination.ConnectionDescription);
            m_helper.SetComponentObjectReference();

            // Default action is Create.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Action,
                Res.SageDestination.ActionDescription,
                ActionTypes.Create)
                .TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

            // Default batch size is 200 rows for each Create, Update or Delete call.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.BatchSize, 
                Res.SageDestination.BatchSizeDescription,
                200);

            // The entity starts empty. Validate reports it as broken until one is chosen.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Entity, 
                Res.SageDestination.EntityDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT)
                .TypeConverter = Utils.GetTableEditor();

            // Turns on per-input error row dispositions, which ProcessData and ProcessResults
            // read.
            ComponentMetaData.UsesDispositions = true;

            AddErrorOutput(Res.SageDestination.ErrorOutput, 0, 0);
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            IDTSOutputColumn100 colError = output.OutputColumnCollection.New();
            colError.Name = Consts.ErrorCode;
            // ErrorCode receives the string returned for each written row.
            colError.SetDataTypeProperties(DataType.DT_WSTR, 20, 0, 0, 0);
            // The error text of a failed row and its error code (-1 for a written row), as the results step writes them.
            IDTSOutputColumn100 colId = output.OutputColumnCollection.New();
            colId.Name = Consts.ErrorId;
            colId.SetDataTypeProperties(DataType.DT_WSTR, 20, 0, 0, 0);
            IDTSOutputColumn100 colLine = output.OutputColumnCollection.New();
            colLine.Name = Consts.ErrorId + "_line";
            colLine.SetDataTypeProperties(DataType.DT_I4, 0, 0, 0, 0);
            m_helper.AddErrorDescriptionToErrorOutput(output);
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Metadata can only be built once an entity is chosen and a connection exists.
            if (string.IsNullOrEmpty(Entity))
            {
                throw new PipelineComponentHResultException(Res.SageDestination.EntityNotSpecified, -1071628250);
            }

            if (m_connection == null)
            {
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
            }

            // Returns the chosen entity together with its nested entities. Each name becomes one
            // input.
            string[] entities = m_connection.GetCompositeEntityList(Entity);

            // Output columns copied from the old main input are removed before the inputs are
            // dropped.
            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
            ComponentMetaData.InputCollection.RemoveAll();

            ActionTypes action = this.Action;

            List<InputDefinition> inputs = new List<InputDefinition>();
            foreach (string objName in entities)
            {
                WelreRio.Sage.IEntity entity = m_connection.GetEntity(objName);

                // Delete builds no inputs for composite entities.
                if (entity.IsComposite && action == ActionTypes.Delete)
                    continue;

                WelreRio.Sage.IProperty[] props = entity.GetProperties();
                // Ordinal sorting by name gives the columns a stable order, whatever order the
                // entity returns them in.
                Array.Sort(props, (a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));

                InputDefinition input = new InputDefinition { Name = Utils.GetObjectName(objName), HasSideEffects = true };
                inputs.Add(input);
                List<RefreshColumn> cols = new List<RefreshColumn>();

                if (!entity.IsComposite)
                {
                    input.ErrorOrTruncationOperation = "Insert";
                    // Non-composite inputs fail the component on error by default.
                    input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                }

                foreach (WelreRio.Sage.IProperty prop in props)
                {
                    string sColName = prop.Name;

                    switch (action)
                    {
                        case ActionTypes.Create:
                        case ActionTypes.Update:
                            // Create and Update skip read-only properties.
                            if (prop.IsReadOnly) continue;
                            break;
                        case ActionTypes.Delete:
                            // Delete keeps only the property named "Id", so its single input
                            // column is the record key.
                            if (prop.Name != Consts.ErrorId) continue;
                            break;
                    }

                    cols.Add(new RefreshColumn
                    {
                        Name = sColName,
                        DataType = (DataType)prop.PropertyType,
                        Length = prop.Length,
                        Precision = prop.Precision,
                        Scale = prop.Scale,
                        CodePage = 0
                    });
                }
                input.Columns = cols;
            }

            m_helper.RefreshExternalColumns(inputs, false);

            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
            // Copies the new main input's columns onto the error output, so failed rows can be
            // sent with their values.
            CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
        }

        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            // Only the main input feeds the error output's copied columns.
            if (inputID == input.ID)
            {
                CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
            }

            // Runs for every attached input, including nested ones.
            ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            if (inputID == input.ID)
            {
                // Detaching the main input also removes the output columns it contributed.
                CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
            }

            ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }
        #endregion

        #region ITableNamesProvider Members

        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
        {
            // The cache key joins the connection manager ID and the action. Changing either
            // fetches the list again.
            string stamp = string.Format("{0}:{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);
            if (stamp == m_connStamp) return m_tableNamesCache.ToArray();

            List<string> entities = new List<string>();
            // This connection is opened just for the lookup, separate from m_connection, and
            // closed in the finally block.
            WelreRio.Sage.IConnection connection = (WelreRio.Sage.IConnection)connectionManager.AcquireConnection(null);
            connection.Connect();
            try
            {
                // Create and Update request entity type 1. Delete requests type 2.
                uint entityType = uint.MaxValue;
                switch (Action)
                {
                    case ActionTypes.Create:
                    case ActionTypes.Update:
                        entityType = 1u;
                        break;
                    case ActionTypes.Delete:
                        entityType = 2u;
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                entities.AddRange(connection.GetEntityList(entityType));
                entities.Sort();

                // The cache is updated only after the list has been fetched successfully.
                m_tableNamesCache = entities;
                m_connStamp = stamp;
            }
            finally
            {
                connection.Close();
            }
            return entities.ToArray();
        }

        #endregion

		#region Properties

        [Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.SageDestination.Description;
			}
		}

        [Browsable(false)]
        public static string ComponentDisplayName
        {
			get
			{
				return Res.SageDestination.DisplayName;
			}
        }

        internal ActionTypes Action
        {
            get
            {
                // Stored as the enum's underlying value and cast back here.
                return (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
            }
        }

        internal Int32 BatchSize
        {
            get 
            {
                return (Int32)m_helper.GetProperty(Consts.BatchSize).Value;
            }
        }

        internal string Entity
        {
            get
            {
                // Returns an empty string when the property is not set. Validate and
                // ReinitializeMetaData check for this.
                return m_helper.GetPropertyAsString(Consts.Entity, string.Empty);
            }
        }

        #endregion Properties

		#region Unimplemented methods
		/// <summary>
		/// Inputs and outputs come only from ReinitializeMetaData. Structural edits from the
		/// designer fire an error and throw.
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
			
		public override IDTSOutputColumn100 InsertOutputColumnAt(Int32 outputID, Int32 outputColumnIndex, string name, string description)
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
		/// Only the data type settings of an existing output column may be changed.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(Int32 outputID, Int32 outputColumnID, DataType dataType, Int32 length, Int32 precision, Int32 scale, Int32 codePage)
		{
            IDTSOutputColumn100 outputCol = ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);
            outputCol.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}
        #endregion
        
        /// <summary>
        /// ProcessData passes its raw input rows as buffering and its built records as dataToSend.
        /// Both lists must have the same count and order, so that result i matches row i in
        /// ProcessResults.
        /// </summary>
        private void SendBatch(ArrayList buffering, ArrayList dataToSend)
        {
            if (buffering.Count == 0) return;

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            // Every batch is sent through the main input's entity, and child records travel inside
            // their root records.
            WelreRio.Sage.IEntity entity = ((InputProcessor)m_inputs[input.ID]).GetEntity();

            switch (Action)
            {
                case ActionTypes.Create:
                    object[] resCreate = entity.Create(dataToSend);
                    ProcessResults(buffering, resCreate);
                    break;
                case ActionTypes.Update:
                    object[] resUpdate = entity.Update(dataToSend);
                    ProcessResults(buffering, resUpdate);
                    break;
                case ActionTypes.Delete:
                    object[] resDelete = entity.Delete(dataToSend);
                    ProcessResults(buffering, resDelete);
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }

            // The lists are cleared only after results are processed, so the caller can reuse them
            // for the next batch. If the entity call throws, they are not cleared.
            dataToSend.Clear();
            buffering.Clear();
        }

        /// <summary>
        /// Takes each entity result together with its raw input row. A string result counts as a
        /// written row. Any other value counts as a failure, which is handled according to the main
        /// input's error row disposition.
        /// </summary>
        private void ProcessResults(ArrayList buffers, object[] arr)
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            int resCnt = arr.Length;
            StringBuilder sbe = new StringBuilder();
            // rowBase numbers the rows for failure messages. It starts at the error buffer's
            // current row, or 0 when there is no error output, and then goes up by one per result.
            // For example, with no error output, a failure at idx 1 is reported as row 2.
            int rowBase = -1;
            for (int idx = 0; idx < resCnt; idx++)
            {
                object item = arr[idx];
                int errInputRowIdx = -1;
                if (m_errorOutput != null)
                {
                    m_errorOutput.AddRow();
                    // Every result is added to the attached error output with its input values,
                    // including successful rows.
                    CompositeUtils.InsertInputToOutput((object[])buffers[idx], m_inputIdxCols, output, m_outputIdxCols, m_errorOutput);
                }
                if (rowBase == -1) rowBase = m_errorOutput != null ? m_errorOutput.CurrentRow : 0;
                if (item is string)
                {
                    // Processed row
                    IncrementRowsWritten(1);

                    int idxOutErrCode = (int)m_outputIdxCols[Consts.ErrorCode];
                    if (idxOutErrCode != -1)
                        m_errorOutput[idxOutErrCode] = (string)item;
                }
                else
                {
                    string strErr = item.ToString();
                    switch (input.ErrorRowDisposition)
                    {
                        case DTSRowDisposition.RD_RedirectRow:  // Copy error data to output errors
                            m_helper.SetErrorColumn(m_errorOutput, (int)m_outputIdxCols[Consts.ErrorId], strErr);
                            // For redirected rows, the failing result is unboxed as an int and
                            // written to the Id_line column.
                            errInputRowIdx = (int)item;
                            break;
                        case DTSRowDisposition.RD_FailComponent:
                            // Failures are collected rather than thrown at once, so the whole
                            // batch is handled before the component fails.
                            sbe.Append(Environment.NewLine)
                                .Append(string.Format(Res.SageDestination.RowId, rowBase + 1))
                                .Append(strErr);
                            break;
                    }
                }
                // Written for every result. It stays at -1 unless a redirected failure set it.
                m_helper.SetErrorColumn(m_errorOutput, (int)m_outputIdxCols[Consts.ErrorId + "_line"], errInputRowIdx);
                rowBase++;
            }

            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
            {
                // Raised once after the loop, with one line per failed row.
                if (sbe.Length > 0) throw new Exception(sbe.ToString());
            }
        }

        /// <summary>
        /// Runs on the background thread started in PreExecute. It reads rows from the main
        /// processor until input ends, builds a root record for each, and sends them in batches.
        /// </summary>
        private void ProcessData()
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            InputProcessor inputProcessor = (InputProcessor)m_inputs[input.ID];

            ArrayList buffering = new ArrayList();
            ArrayList dataToSend = new ArrayList();

            Int32 batchSize = BatchSize;
            try
            {
                while(inputProcessor.NextInput())
                {
                    object[] inputData = inputProcessor.GetInputData();

                    object rootRecord = null;
                    try
                    {
                        rootRecord = inputProcessor.BuildRootRecord();
                    }
                    catch (Exception e)
                    {
                        // The composite inputs are flushed before the disposition is applied, in
                        // all three cases.
                        inputProcessor.FlushCompositeInputsAfterFailure();
                        switch (input.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                // Rethrown to the outer catch, which stores it for ProcessInput to
                                // report.
                                throw;
                            case DTSRowDisposition.RD_IgnoreFailure:
                                continue;
                            case DTSRowDisposition.RD_RedirectRow:
                                if (m_errorOutput != null)
                                {
                                    m_errorOutput.AddRow();
                                    CompositeUtils.InsertInputToOutput(inputData, m_inputIdxCols, output, m_outputIdxCols, m_errorOutput);

                                    m_helper.SetErrorColumn(m_errorOutput, (int)m_outputIdxCols[Consts.ErrorId], e.ToString());
                                    // A row that failed while being built is redirected with the
                                    // exception text and an Id_line value of 1.
                                    m_helper.SetErrorColumn(m_errorOutput, (int)m_outputIdxCols[Consts.ErrorId + "_line"], 1);
                                }
                                continue;
                        }
                    }

                    dataToSend.Add(inputData);
                    buffering.Add(rootRecord);

                    // With a batch size of 200 and 450 rows, batches of 200, 200 and 50 are sent.
                    // A size of 0 or less sends every row on its own.
                    if (buffering.Count >= batchSize)
                    {
                        SendBatch(dataToSend, buffering);
                    }
                }

                // Sends the remaining partial batch. SendBatch returns at once if nothing is left.
                SendBatch(dataToSend, buffering);
            }
            catch (Exception ex)
            {
                // Stored for ProcessInput to rethrow on the pipeline thread, and passed to Finish.
                m_processingEx = ex;
                inputProcessor.Finish(ex);
            }
            // The error rowset is closed even after a failure, so downstream components receive
            // end of data.
            if (m_errorOutput != null)
                m_errorOutput.SetEndOfRowset();
        }
    }
}
