/*
 * Writes the rows of an Integration Services data flow into entity records through the IConnection
 * and IEntity interfaces, creating, updating, deleting or upserting them in batches. At design
 * time ProvideComponentProperties builds the custom properties, the connection slot, one input and
 * one error output. Initialize adds any property the stored metadata lacks, and
 * ReinitializeMetaData lists the entity's attributes as external columns. At run time the host
 * calls AcquireConnections to fill m_connection, and PreExecute caches the entity, the input
 * column map and the update options from it. ProcessInput then turns rows into entity objects and
 * flushes each batch through _SetupData, and _HandleResult walks back over the batch's rows to
 * count successes and report or redirect failures. PostExecute and ReleaseConnections reset the
 * cached state and close the connection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.Dynamics.Crm;
using System.Drawing.Design;
using System.Text;
using System.Globalization;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registered as a data flow destination adapter whose editing dialog is the UI type named
    /// here, loaded by assembly-qualified name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [DataFlowDynamic,
     DtsPipelineComponent(
         ComponentType = ComponentType.DestinationAdapter,
         IconResource = "Dynamics.CrmDestination.Icon.ico",
         LocalizationType = typeof(CrmDestination),
         UITypeName = "WelreRio.SqlServer.SSIS.CrmDestinationUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CrmDestination : PipelineComponent
    {
        /// <summary>
        /// Names of the custom properties, the runtime connection and the error output columns.
        /// Every lookup in this class goes through these strings, so renaming one would leave
        /// metadata that already holds the old name unfound.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";

            public const string CrmConnection = "DYNAMICS-CRM";
            public const string DtsComponentDesigner = "DtsComponentDesigner";

            public const string Entity = "DestinationEntity";
            public const string ErrorDescription = "ErrorDescription";
            public const string Action = "Action";
            public const string IgnoreMissingId = "IgnoreMissingIdentifier";
            public const string ErrorId = "Id";

            public const string DetectDuplicate = "DetectDuplicate";
            public const string BatchSize = "BatchSize";
            public const string MultiMatch = "MultipleMatch";
            public const string IgnoreUnchanged = "IgnoreUnchanged";
            public const string UpsertMatch = "UpsertMatch";
            public const string UpsertKeys = "UpsertAlternateKeys";
            public const string IgnoreNullValue = "IgnoreNullValue";
        }

        /// <summary>
        /// Stored as the value of the Action property. ReinitializeMetaData, GetTables and
        /// _SetupData each switch on it, and a member none of them handles falls into a default
        /// branch that throws.
        /// </summary>
        public enum ActionTypes
        {
            Create,
            Update,
            Delete,
            Upsert,
        }

        /// <summary>
        /// Cache key for m_tables, built from the connection manager ID and the action. It is empty
        /// until GetTables has finished one lookup.
        /// </summary>
        string m_prevTablesID = string.Empty;

        /// <summary>
        /// Gives access to custom properties, buffer column indexes and the error column by name.
        /// </summary>
        ComponentHelper m_helper;
        /// <summary>
        /// Set by AcquireConnections and cleared by ReleaseConnections. Validate, PreExecute,
        /// ReinitializeMetaData and GetKeys read it, so they depend on a connection having been
        /// acquired first.
        /// </summary>
        IConnection m_connection;
        ArrayList m_tables;

        /// <summary>
        /// The next four fields are filled in PreExecute and read for every row and batch in
        /// ProcessInput.
        /// </summary>
        IEntity m_entity;
        /// <summary>
        /// Maps attribute name (key) to the buffer index of its input column (value), as read by
        /// _NewRecord.
        /// </summary>
        Hashtable m_inputIdx;
        bool m_ignoreNullValue;
        UpdateOptions m_options;

        /// <summary>
        /// Buffer indexes of the Id and ErrorDescription error columns. They hold -1 outside
        /// execution, and _HandleResult skips writing the Id while m_idxId is -1.
        /// </summary>
        int m_idxErrorDesc = -1;
        int m_idxId = -1;

        #region Component Properties

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.CrmDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.CrmDestination.DisplayName; }
        }


        /// <summary>
        /// Name of the target entity. An empty value makes Validate report the component as broken.
        /// </summary>
        internal string Entity
        {
            get { return m_helper.GetPropertyAsString(Consts.Entity); }
        }

        /// <summary>
        /// Returns Create when the property is absent (GetProperty then yields null and the
        /// dereference throws) or when its value is not an ActionTypes. The getters below follow
        /// the same pattern, each with its own default.
        /// </summary>
        internal ActionTypes Action
        {
            get
            {
                ActionTypes value = ActionTypes.Create;
                try { value = (ActionTypes)m_helper.GetProperty(Consts.Action).Value; }
                catch (Exception) { }
                return value;
            }
        }

        internal bool IgnoreMissingId
        {
            get
            {
                bool value = false;
                try { value = (bool)m_helper.GetProperty(Consts.IgnoreMissingId).Value; }
                catch (Exception) { }
                return value;
            }
        }

        internal bool DetectDuplicate
        {
            get
            {
                bool value = false;
                try { value = (bool)m_helper.GetProperty(Consts.DetectDuplicate).Value; }
                catch (Exception) { }
                return value;
            }
        }

        /// <summary>
        /// Defaults to 1, which makes ProcessInput send every row in its own call.
        /// </summary>
        internal int BatchSize
        {
            get
            {
                int value = 1;
                try { value = (int)m_helper.GetProperty(Consts.BatchSize).Value; }
                catch (Exception) { }
                return value;
            }
        }

        /// <summary>
        /// Defaults to UpdateFirst and is passed on through UpdateOptions.MultipleMatch.
        /// </summary>
        internal UpsertMulti MultipleMatch
        {
            get
            {
                UpsertMulti value = UpsertMulti.UpdateFirst;
                try { value = (UpsertMulti)m_helper.GetProperty(Consts.MultiMatch).Value; }
                catch (Exception) { }
                return value;
            }
        }

        internal bool IgnoreUnchanged
        {
            get
            {
                bool value = false;
                try { value = (bool)m_helper.GetProperty(Consts.IgnoreUnchanged).Value; }
                catch (Exception) { }
                return value;
            }
        }

        /// <summary>
        /// Defaults to DuplicateDetectionRules. Validate requires UpsertKeys to be set only when
        /// this is AlternateKeys and Action is Upsert.
        /// </summary>
        internal UpsertMatch UpsertMatch
        {
            get
            {
                UpsertMatch value = UpsertMatch.DuplicateDetectionRules;
                try { value = (UpsertMatch)m_helper.GetProperty(Consts.UpsertMatch).Value; }
                catch (Exception) { }
                return value;
            }
        }

        /// <summary>
        /// Raw text of the alternate key list. PreExecute splits it into names.
        /// </summary>
        internal string UpsertKeys
        {
            get
            {
                string value = string.Empty;
                try { value = m_helper.GetPropertyAsString(Consts.UpsertKeys); }
                catch (Exception) { }
                return value;
            }
        }

        /// <summary>
        /// When true, _NewRecord leaves attributes whose column is NULL unset instead of setting
        /// them to null.
        /// </summary>
        internal bool IgnoreNullValue
        {
            get
            {
                bool value = false;
                try { value = (bool)m_helper.GetProperty(Consts.IgnoreNullValue).Value; }
                catch (Exception) { }
                return value;
            }
        }
        #endregion

        /// <summary>
        /// The helper is created here, before any other member can use it, because every property
        /// getter goes through it.
        /// </summary>
        public CrmDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        #region Component Public Methods

        /// <summary>
        /// Runs when a saved component is loaded. It refreshes the non-persisted values and adds
        /// any optional property missing from the stored metadata, using the same default that
        /// ProvideComponentProperties gives it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            try
            {
                m_helper.CheckLicense();

                IDTSCustomProperty90 prop = null;

                // ComponentObject and DtsComponentDesigner are assigned on every load rather than
                // taken from stored metadata, so they always refer to this instance and the
                // current designer type name.
                prop = m_helper.GetProperty(Consts.ComponentObject);
                prop.Value = this;

                prop = m_helper.GetProperty(Consts.DtsComponentDesigner);
                prop.Value = _GetComponentDesigner();

                prop = m_helper.GetProperty(Consts.Entity);
                prop.TypeConverter = Utils.GetTableEditor();

                // Each block below creates the property with its default only when the lookup
                // finds nothing, then reapplies the converter or editor so both existing and new
                // properties get it.
                prop = m_helper.GetProperty(Consts.Action);
                if(prop == null)
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();

                    prop.Name = Consts.Action;
                    prop.Value = ActionTypes.Create;
                    prop.Description = Res.CrmDestination.ActionDescription;
                }

                // The assembly-qualified enum name as TypeConverter makes the property present and
                // convert its value as ActionTypes.
                prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

                prop = m_helper.GetProperty(Consts.BatchSize);
                if(prop == null)
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();

                    prop.Name = Consts.BatchSize;
                    prop.Value = 1;
                    prop.Description = Res.CrmDestination.BatchSizeDescription;
                }

                prop = m_helper.GetProperty(Consts.MultiMatch);
                if(prop == null)
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();

                    prop.Name = Consts.MultiMatch;
                    prop.Value = UpsertMulti.UpdateFirst;
                    prop.Description = Res.CrmDestination.MultiMatchDescription;
                }

                prop.TypeConverter = typeof(UpsertMulti).AssemblyQualifiedName;

                prop = m_helper.GetProperty(Consts.IgnoreUnchanged);
                if(prop == null)
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();

                    prop.Name = Consts.IgnoreUnchanged;
                    prop.Value = false;
                    prop.Description = Res.CrmDestination.IgnoreUnchangedDescription;
                }

                prop = m_helper.GetProperty(Consts.UpsertMatch);
                if(prop == null)
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();

                    prop.Name = Consts.UpsertMatch;
                    prop.Value = UpsertMatch.DuplicateDetectionRules;
                    prop.Description = Res.CrmDestination.UpsertMatchDescription;
                }

                prop.TypeConverter = typeof(UpsertMatch).AssemblyQualifiedName;

                prop = m_helper.GetProperty(Consts.UpsertKeys);
                if(prop == null)
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();

                    prop.Name = Consts.UpsertKeys;
                    prop.Value = string.Empty;
                    prop.Description = Res.CrmDestination.UpsertKeysDescription;
                }

                // Attaches the list editor by type name whether or not the property was just
                // created.
                prop.UITypeEditor = _GetListEditor();

                prop = m_helper.GetProperty(Consts.IgnoreNullValue);
                if(prop == null)
                {
                    prop = ComponentMetaData.CustomPropertyCollection.New();

                    prop.Name = Consts.IgnoreNullValue;
                    prop.Value = false;
                    prop.Description = Res.CrmDestination.IgnoreNullValueDescription;
                }
            }
            catch(System.ApplicationException ex)
            {
                // An ApplicationException from this block is reported with its message and turned
                // into a failing HRESULT exception.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch(Exception)
            {
            }
        }

        public override void ProcessInput(
            int inputID,
            PipelineBuffer buffer)
        {
            try
            {
                // Wraps the raw buffer so values are read with the culture of the component's
                // LocaleID.
                PipelineBufferWS buffer1 = new PipelineBufferWS(buffer, CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

                ArrayList records = new ArrayList();

                // Read once per buffer rather than per row, since each read goes through the
                // property collection.
                int batchSize = BatchSize;

                uint inserted = 0;

                while(buffer.NextRow())
                {
                    records.Add(_NewRecord(buffer1));

                    // Flushes once the batch is full. _SetupData clears the list, so the count
                    // starts again from zero. With a batch size of 0 or less every row flushes at
                    // once, because a count of 1 already meets it.
                    if(records.Count >= batchSize)
                    {
                        inserted += _SetupData(buffer, records);
                    }
                }
                // Sends the rows left over after the last full batch. _SetupData returns 0 at once
                // when the list is empty, for example when the row count is a multiple of the
                // batch size.
                inserted += _SetupData(buffer, records);

                //
                // Fire off the proper number of rows written messages
                //
                ComponentMetaData.IncrementPipelinePerfCounter(DTS_PIPELINE_CTR_ROWSWRITTEN, inserted);
            }
            catch(Exception ex)
            {
                // Any failure, including the exception _HandleResult throws for accumulated row
                // errors, is reported with its full text and the component's identification string
                // before execution is failed.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.ToString());
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// The checks run from structural to configuration to column level, and the first failure
        /// returns. Structural problems yield VS_ISCORRUPT and configuration problems yield
        /// VS_ISBROKEN.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();

            if(status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            bool cancel;

            // Exactly one input and one output are required; the single output is the error output
            // created in ProvideComponentProperties.
            if(ComponentMetaData.InputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if(ComponentMetaData.OutputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int errorOuputPos = -1, errorOuputID = -1;

            // Fails when the error output cannot be located for the input.
            if(!GetErrorOutputInfo(ref errorOuputPos, ref errorOuputID))
            {
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, ComponentMetaData.InputCollection[0].ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if(string.IsNullOrEmpty(Entity))
            {
                ErrorSupport.FireError(-1071636414, out cancel);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // An upsert matched by alternate keys needs at least one key name.
            if(Action == ActionTypes.Upsert &&
                UpsertMatch == UpsertMatch.AlternateKeys &&
                string.IsNullOrEmpty(UpsertKeys))
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.CrmDestination.NoAlternateKeys);
                return DTSValidationStatus.VS_ISBROKEN;
            }


            // Only checked while connected. With external metadata validation on and no external
            // columns yet, it asks the host for new metadata, which leads to ReinitializeMetaData.
            if (m_connection != null)
            {
                if (ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            // At least one input column must be mapped, otherwise no attribute would be written.
            if(input.InputColumnCollection.Count == 0)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        /// <summary>
        /// Depends on AcquireConnections having set m_connection. It caches everything ProcessInput
        /// needs so that no properties are read per row.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            IDTSOutput90 outputErr = ComponentMetaData.OutputCollection[0];
            // Looks up the error output columns inside the input buffer's layout, because
            // _HandleResult writes them into the same buffer before it redirects rows.
            m_idxErrorDesc = m_helper.GetColumnBufferIndex(input.Buffer, outputErr, Consts.ErrorDescription);
            m_idxId = m_helper.GetColumnBufferIndex(input.Buffer, outputErr, Consts.ErrorId);

            m_entity = m_connection.GetEntity(Entity);
            // Builds the name-to-index map from the input columns mapped at this point.
            m_inputIdx = m_helper.GetInputColumnsIndex(input);

            m_ignoreNullValue = IgnoreNullValue;

            m_options = new UpdateOptions();
            m_options.IgnoreUnchanged = IgnoreUnchanged;
            m_options.IgnoreMissingId = IgnoreMissingId;
            m_options.DetectDuplicate = DetectDuplicate;
            m_options.MultipleMatch = MultipleMatch;
            m_options.UpsertMatch = UpsertMatch;
            // Keys are separated by a comma followed by a newline, and empty entries are dropped.
            // "a,\nb,\n" gives ["a", "b"], while "a,b" stays the single name "a,b".
            m_options.UpsertAlternateKeys = UpsertKeys.Split(new string[] { ",\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Clears the per-run indexes so that a later run recomputes them in PreExecute.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            // release
            m_inputIdx = null;

            m_idxErrorDesc = -1;
            m_idxId = -1;
        }

        /// <summary>
        /// Clears any previous connection first, so m_connection stays null if any step below
        /// throws.
        /// </summary>
        public override void AcquireConnections(
            object transaction)
        {
            m_connection = null;

            IDTSRuntimeConnection90 connection;

            try
            {
                // The slot is looked up by the name given in ProvideComponentProperties. A missing
                // slot is reported under that name.
                connection = ComponentMetaData.RuntimeConnectionCollection[Consts.CrmConnection];
            }
            catch(Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.CrmConnection);

                throw new PipelineComponentHResultException(-1071611878);
            }

            // Extract connection manager object
            IDTSConnectionManager90 manager = connection.ConnectionManager;
            // The slot exists but no connection manager has been assigned to it.
            if(manager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, connection.ConnectionManagerID);

                throw new PipelineComponentHResultException(-1071611877);
            }

            // Return actual connection object
            try
            {
                // The connection manager must return an IConnection. A failed cast or a failed
                // Connect is reported with the exception's message.
                m_connection = (IConnection)manager.AcquireConnection(null);

                m_connection.Connect();
            }
            catch(Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);

                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        /// <summary>
        /// Safe to call more than once, since a null connection is skipped.
        /// </summary>
        public override void ReleaseConnections()
        {
            if(m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        // Called when the user adds us to the pipeline.
        public override void ProvideComponentProperties()
        {
            // Runs when the component is first added. It wipes all existing metadata and rebuilds
            // it with defaults, so any earlier settings are lost.
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            // Turns on error row dispositions so rows can be redirected, and turns on external
            // metadata validation, which Validate checks.
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            ComponentMetaData.Description = Res.CrmDestination.Description;
            ComponentMetaData.ContactInfo
                = ComponentMetaData.Description
                + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;"
                + 0.ToString();

            // A single runtime connection slot named by Consts.CrmConnection. AcquireConnections
            // looks it up by that name.
            IDTSRuntimeConnection90 connection = ComponentMetaData.RuntimeConnectionCollection.New();
            connection.Name = Consts.CrmConnection;
            connection.Description = Res.CrmDestination.ConnectionDescription;

            IDTSCustomProperty90 prop = null;

            // The two NOTBROWSABLE properties hold values for the designer and are kept out of the
            // property grid.
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.ComponentObject;
            prop.Value = this;
            prop.TypeConverter = "NOTBROWSABLE";
            prop.Description = Res.CrmDestination.Description;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.DtsComponentDesigner;
            prop.Value = _GetComponentDesigner();
            prop.TypeConverter = "NOTBROWSABLE";

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Entity;
            prop.Value = string.Empty;
            prop.TypeConverter = Utils.GetTableEditor();
            prop.Description = Res.CrmDestination.EntityDescription;
            // CPET_NOTIFY lets the entity name be set by a property expression.
            prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Action;
            prop.Value = ActionTypes.Create;
            prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            prop.Description = Res.CrmDestination.ActionDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.IgnoreMissingId;
            prop.Value = false;
            prop.Description = Res.CrmDestination.IgnoreMissingIdDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.DetectDuplicate;
            prop.Value = false;
            prop.Description = Res.CrmDestination.DetectDuplicateDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.BatchSize;
            prop.Value = 1;
            prop.Description = Res.CrmDestination.BatchSizeDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.MultiMatch;
            prop.Value = UpsertMulti.UpdateFirst;
            prop.TypeConverter = typeof(UpsertMulti).AssemblyQualifiedName;
            prop.Description = Res.CrmDestination.MultiMatchDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.IgnoreUnchanged;
            prop.Value = false;
            prop.Description = Res.CrmDestination.IgnoreUnchangedDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.UpsertMatch;
            prop.Value = UpsertMatch.DuplicateDetectionRules;
            prop.TypeConverter = typeof(UpsertMatch).AssemblyQualifiedName;
            prop.Description = Res.CrmDestination.UpsertMatchDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.UpsertKeys;
            prop.Value = string.Empty;
            prop.UITypeEditor = _GetListEditor();
            prop.Description = Res.CrmDestination.UpsertKeysDescription;

            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.IgnoreNullValue;
            prop.Value = false;
            prop.Description = Res.CrmDestination.IgnoreNullValueDescription;

            // HasSideEffects keeps the input from being optimized away even though the component
            // has no regular output.
            IDTSInput90 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.CrmDestination.InputName;
            input.HasSideEffects = true;

            input.ExternalMetadataColumnCollection.IsUsed = true;

            input.ErrorOrTruncationOperation = "Insert";
            // By default any failed record fails the component. _HandleResult collects the
            // messages and throws them after the batch.
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

            // After RemoveAllInputsOutputsAndCustomProperties this error output is the only
            // output, which is why other methods address it as OutputCollection[0].
            AddErrorOutput(Res.CrmDestination.ErrorOutput, input.ID, 1);

            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
            
            // Id receives the record identifier returned for a successful row, and
            // ErrorDescription (up to 1024 characters) receives a failed row's message.
            IDTSOutputColumn90 col = output.OutputColumnCollection.New();
            col.Name = Consts.ErrorId;
            col.SetDataTypeProperties(DataType.DT_GUID, 0, 0, 0, 0);

            IDTSOutputColumn90 col1 = output.OutputColumnCollection.New();
            col1.Name = Consts.ErrorDescription;
            col1.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        /// <summary>
        /// Rebuilds the external columns from the entity's attributes. It needs both an entity name
        /// and an open connection, and it removes all existing input column mappings.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            bool cancel;

            if(string.IsNullOrEmpty(Entity))
            {
                ErrorSupport.FireErrorWithArgs(-1071607640, out cancel, Consts.Entity, ComponentMetaData.IdentificationString);

                throw new PipelineComponentHResultException(-1071607640);
            }

            if(m_connection == null)
                throw new Exception(Res.Common.NoConnectionForMetadata);

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            IEntity entity = m_connection.GetEntity(Entity);
            IAttribute[] cols = entity.GetAttributes();

            // Sorted by name so the column list comes out in alphabetical order whatever order the
            // connection returns.
            Array.Sort(cols,
                delegate(IAttribute x, IAttribute y)
                {
                    return x.Name.CompareTo(y.Name);
                });

            input.InputColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.RemoveAll();

            ActionTypes action = Action;

            for(int i = 0, c = cols.Length ; i < c ; ++i)
            {
                IAttribute col = cols[i];

                // Only attributes usable for the chosen action are listed. Create and Upsert need
                // CanCreate, Update needs CanUpdate, and Delete keeps only the primary key.
                switch(action)
                {
                    case ActionTypes.Create:
                    case ActionTypes.Upsert:
                        if (!col.CanCreate)
                            continue;
                        break;

                    case ActionTypes.Update:
                        if (!col.CanUpdate)
                            continue;
                        break;

                    case ActionTypes.Delete:
                        if (!col.IsPrimaryKey)
                            continue;
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
                }

                IDTSExternalMetadataColumn90 ext = input.ExternalMetadataColumnCollection.New();
                ext.Name = col.Name;
                // The attribute's type value is cast straight to the pipeline DataType through its
                // integer value.
                ext.DataType = (DataType)(int)col.AttributeType;
                ext.Length = col.Length;
                ext.Precision = col.Precision;
                ext.Scale = col.Scale;
                ext.CodePage = 0;
            }
        }

        /// <summary>
        /// Returns the sorted entity names for the designer, cached per connection manager and
        /// action. A key such as "&lt;managerID&gt;_Update" reuses the list until either part
        /// changes.
        /// </summary>
        internal ArrayList GetTables(ConnectionManager manager)
        {
            string id = string.Format("{0}_{1}",
                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
                Action);

            if(id == m_prevTablesID)
                return m_tables;

            //
            // Reinitialize the schema list
            //
            m_tables = new ArrayList();

            // Opens a separate connection from the given manager, independent of m_connection, and
            // the finally block closes it.
            IConnection connection = (IConnection)manager.AcquireConnection(null);
            connection.Connect();
            try
            {
                int c = 0;

                // The action picks the numeric filter handed to GetEntityList. Create and Upsert
                // share one value.
                switch(Action)
                {
                    case ActionTypes.Create:
                    case ActionTypes.Upsert:
                        c = 1;
                        break;

                    case ActionTypes.Update:
                        c = 3;
                        break;

                    case ActionTypes.Delete:
                        c = 4;
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }

                string[] entities = connection.GetEntityList(c);
                Array.Sort(entities);

                m_tables.AddRange(entities);

                // The key is stored only after the list has been filled, so a failed lookup is
                // retried on the next call.
                m_prevTablesID = id;
            }
            finally
            {
                connection.Close();
            }


            return m_tables;
        }

        /// <summary>
        /// All attribute names of the current entity, sorted. It uses m_connection, so it works
        /// only while a connection is acquired.
        /// </summary>
        public object[] GetKeys()
        {
            ArrayList keyList = new ArrayList();

            IEntity entity = m_connection.GetEntity(Entity);
            IAttribute[] attributes = entity.GetAttributes();
            foreach(IAttribute attribute in attributes)
            {
                keyList.Add(attribute.Name);
            }

            keyList.Sort();

            return keyList.ToArray();
        }

        /// <summary>
        /// The input and output layout is fixed. These overrides reject adding or removing inputs,
        /// outputs and output columns by firing an error and throwing.
        /// </summary>
        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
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

        public override IDTSOutputColumn90 InsertOutputColumnAt(
            int outputID, int outputColumnIndex, string name, string description)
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
        /// Unlike structure changes, data type changes on existing output columns are applied
        /// directly.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(
            int outputID, int outputColumnID,
            DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 col = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            col.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }
        #endregion

        #region Private Methods

        string _GetComponentDesigner() {
            return "WelreRio.SqlServer.SSIS.CrmDestinationDesigner, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
        }

        string _GetListEditor() {
            return "WelreRio.SqlServer.SSIS.ListEditor, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
        }

        /// <summary>
        /// Creates one entity object for the current row. Every mapped column is set by name,
        /// except NULL columns when m_ignoreNullValue is on.
        /// </summary>
        object _NewRecord(PipelineBufferWS buffer)
        {
            object entity = m_entity.NewEntity();

            foreach(DictionaryEntry de in m_inputIdx)
            {
                object value = _GetBufferValue(buffer, (int)de.Value);
                // With IgnoreNullValue off, a NULL column is written as an explicit null value
                // rather than being left out.
                if(value != null || !m_ignoreNullValue)
                    m_entity.SetAttributeValue(entity, (string)de.Key, value);
            }

            return entity;
        }

        /// <summary>
        /// Sends the batched entities in one call for the current action and returns how many
        /// succeeded. The buffer must still be positioned on the last row of the batch, because
        /// _HandleResult walks back from there.
        /// </summary>
        uint _SetupData(
            PipelineBuffer buffer,
            ArrayList records)
        {
            uint result = 0;

            int count = records.Count;
            if(count == 0)
                return result;

            object[] entities = records.ToArray();

            switch(Action)
            {
                case ActionTypes.Create:
                    {
                        // Create, Update and Upsert pass the cached options. Delete takes only the
                        // entities.
                        IStatus[] resList = m_entity.Create(entities, m_options);

                        result = _HandleResult(buffer, resList);
                    }
                    break;

                case ActionTypes.Update:
                    {
                        IStatus[] resList = m_entity.Update(entities, m_options);

                        result = _HandleResult(buffer, resList);
                    }
                    break;

                case ActionTypes.Delete:
                    {
                        IStatus[] resList = m_entity.Delete(entities);

                        result = _HandleResult(buffer, resList);
                    }
                    break;

                case ActionTypes.Upsert:
                    {
                        IStatus[] resList = m_entity.Upsert(entities, m_options);

                        result = _HandleResult(buffer, resList);
                    }
                    break;

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }

            // Emptying the list lets ProcessInput start the next batch, and the final call returns
            // 0 when nothing is left.
            records.Clear();

            return result;
        }

        /// <summary>
        /// Moves the buffer back to the first row of the batch and pairs the i-th status with the
        /// i-th row from there. With count 3 and the cursor on row 5, it starts at row 3, handles
        /// rows 3, 4 and 5, and ends on 5 again.
        /// </summary>
        uint _HandleResult(PipelineBuffer buffer, IStatus[] resList)
        {
            uint result = 0;

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            IDTSOutput90 outputErr = ComponentMetaData.OutputCollection[0];

            int count = resList.Length;

            StringBuilder errLog = new StringBuilder();

            try
            {
                // Stepping back count - 1 rows lands on the batch's first row. If that setter
                // throws, the batch is taken as the buffer's last count rows, for example RowCount
                // 10 and count 2 give row 8.
                buffer.CurrentRow -= count - 1;
            }
            catch
            {
                buffer.CurrentRow = buffer.RowCount - count;
            }

            for(int i = 0 ; i < count ; ++i)
            {
                IStatus status = resList[i];

                int errCode = -1;

                // Code 0 means success. The returned ID is parsed as a Guid into the Id error
                // column, which throws if the text is not a GUID.
                if(status.Code == 0)
                {
                    ++result;

                    if(m_idxId != -1 && !string.IsNullOrEmpty(status.ID))
                        buffer[m_idxId] = new Guid(status.ID);
                }
                else
                {
                    string err = status.Message;

                    // FailComponent only records the message with the 1-based row position, as
                    // "(4) message". RedirectRow writes the message to ErrorDescription and keeps
                    // the status code for the redirect.
                    switch(input.ErrorRowDisposition)
                    {
                        // log and throw exception after the batch
                        case DTSRowDisposition.RD_FailComponent:
                            errLog.Append(Environment.NewLine).Append(string.Format("({0}) ", buffer.CurrentRow + 1)).Append(err);
                            break;

                        // output the error to the error buffer
                        case DTSRowDisposition.RD_RedirectRow:
                            m_helper.SetErrorColumn(buffer, m_idxErrorDesc, err);
                            errCode = status.Code;
                            break;
                    }
                }

                //
                // Redirect the failed row
                //
                if(input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    buffer.DirectErrorRow(outputErr.ID, errCode, -1);
                }

                //
                // Move onto the next row
                //
                buffer.NextRow();
            }

            try
            {
                // Steps back from one past the batch to its last row, so ProcessInput's next
                // NextRow continues after the batch.
                buffer.CurrentRow -= 1;
            }
            catch
            {
            }


            // All of a batch's rows are handled before the collected messages fail the component,
            // one line per failed row.
            if(input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent &&
                errLog.Length > 0)
            {
                throw new Exception(errLog.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns null for a NULL column, the whole content as a byte array for DT_BYTES and
        /// DT_IMAGE columns, and otherwise the wrapper's value.
        /// </summary>
        object _GetBufferValue(
            PipelineBufferWS buffer,
            int index)
        {
            object value = null;

            if(buffer.IsNull(index))
                return value;

            DataType dt = buffer.GetColumnType(index);
            // These columns are read through the BlobColumn of the wrapped buffer from offset 0
            // for their full length. A length above int.MaxValue does not fit the cast.
            if(dt == DataType.DT_BYTES ||
                dt == DataType.DT_IMAGE)
            {
                BlobColumn blob = (BlobColumn)buffer.Wrapped[index];
                value = blob.GetBlobData(0, (int)blob.Length);
            }
            else
            {
                value = buffer[index];
            }

            return value;
        }
        #endregion
    }
}
