/*
 * Writes the rows that reach this SSIS destination into objects reached through a GP connection,
 * applying the configured Action (Create, Update, Delete or Void) once per root row. At design
 * time ReinitializeMetaData builds one input per name in the DestinationObject's composite list,
 * and the single error output mirrors the main input's columns. At run time AcquireConnections
 * opens the connection, PreExecute builds an InputProcessor for each input and starts a worker
 * thread running FetchData, and ProcessInput only queues buffers for that worker. The worker
 * builds each root record together with its child records and performs the action. Rows that fail
 * go to the error buffer captured in PrimeOutput, and a fatal error is stored in m_processingError
 * for the pipeline thread to rethrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Inputs and the error output are generated or fixed by the component itself, and GetTables
    /// supplies object names through ITableNamesProvider.
    /// </summary>
    [ComVisible(false)]
    [DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, 
        UITypeName = "WelreRio.SqlServer.SSIS.GpDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea", IconResource = "Dynamics.GpDestination.Icon.ico",
        LocalizationType=typeof(GpDestination))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GpDestination : PipelineComponentEx, ITableNamesProvider
    {
        private ComponentHelper m_helper;
        /// <summary>
        /// Cache for GetTables. m_tableNames holds the sorted list last fetched, and this tag
        /// records the connection manager ID and Action it was fetched for. A computed tag always
        /// starts with the connection name, so it can never equal this empty initial value, and the
        /// first call always fetches.
        /// </summary>
        private string m_tableNamesTag = string.Empty;
        private List<string> m_tableNames;

        internal static class Consts
        {
            /// <summary>
            /// Also used as a separator. PreExecute replaces each occurrence of it in an input name
            /// with a dot to get the name passed to GetObject, and GetTables uses it as the cache
            /// tag prefix.
            /// </summary>
            public const string GpConnection = @"DYNAMICS-GP";
            public const string Action = @"Action";
            public const string Object = @"DestinationObject";
        }

        /// <summary>
        /// Member order matters: GetTables indexes a four-element array with (int)Action.
        /// Reordering members changes which type code each action sends, and adding a fifth member
        /// would index past the end of the array.
        /// </summary>
        public enum ActionTypes
        {
            Create,
            Update,
            Delete,
            Void
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.GpDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.GpDestination.DisplayName; }
        }

        public GpDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Assigned only after Connect succeeds and cleared by ReleaseConnections. Validate and
        /// ReinitializeMetaData use non-null to mean external metadata can be read.
        /// </summary>
        protected WelreRio.Dynamics.Gp.IConnection m_connection = null;

        #region Runtime Operations

        /// <summary>
        /// Runs when the component is loaded and re-applies the type converters and output settings
        /// to the existing metadata. An ApplicationException fails initialization; any other
        /// exception is swallowed.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // An empty collection means ProvideComponentProperties has not yet added Action and
            // DestinationObject, so the property lookups below would have nothing to find.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                m_helper.SetComponentObjectReference();

                m_helper.GetProperty(Consts.Action).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
                m_helper.GetProperty(Consts.Object).TypeConverter = Utils.GetTableEditor();

                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                // A SynchronousInputID of 0 makes the error output asynchronous. Its rows are
                // added explicitly by FetchData through the buffer handed over in PrimeOutput.
                output.SynchronousInputID = 0;
                output.ExclusionGroup = 0;
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The worker's error is checked before queuing, so a failure stops the pipeline on the
        /// next buffer. Once the main input has queued all its buffers, this thread joins the
        /// worker, so the call returns only after every row has been processed. The error is then
        /// checked again to catch anything thrown during the final rows.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            CompositeUtils.RethrowProcessingExceptionIfAny(m_processingError);

            base.ProcessInput(inputID, buffer);

            try
            {
                GetInputProcessor(inputID).EnqueueBuffer(ComponentMetaData, buffer);

                IDTSInput100 input = this.ComponentMetaData.InputCollection[0];
                // Completion is tested on the main input (index 0) only, whichever input delivered
                // this buffer.
                if (GetInputProcessor(input.ID).WereAllBuffersEnqueued())
                {
                    m_processingThread.Join();
                    CompositeUtils.RethrowProcessingExceptionIfAny(m_processingError);
                }
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// Stays null when the error output has no downstream path. FetchData checks it before
        /// redirecting rows and before ending the rowset.
        /// </summary>
        PipelineBuffer m_errorBuffer;

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            base.PrimeOutput(outputs, outputIDs, buffers);

            if (ComponentMetaData.OutputCollection[0].IsAttached)
            {
                m_errorBuffer = buffers[0];
            }
        }

        #endregion

        #region Design-Time Operations

        /// <summary>
        /// The order of checks matters. A connected component that should validate external
        /// metadata but has no inputs yet returns VS_NEEDSNEWMETADATA, which prompts
        /// ReinitializeMetaData to build the inputs. Structural problems return VS_ISCORRUPT. A
        /// missing DestinationObject returns VS_ISBROKEN, which the user can fix. The remaining
        /// checks are delegated to CompositeUtils.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();

            if (m_connection != null &&
                ComponentMetaData.ValidateExternalMetadata &&
                ComponentMetaData.InputCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            // Verify output

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, (object)1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // GetErrorOutputInfo fills both values by ref. A false result means no usable error
            // output was found, which is treated as corrupt metadata.
            int errorOutputIndex = -1;
            int errorRowDisposition = -1;
            if (!GetErrorOutputInfo(ref errorOutputIndex, ref errorRowDisposition))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, ComponentMetaData.InputCollection[0].ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(Object))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540, out cancel, Res.GpDestination.ObjectNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return CompositeUtils.DestinationValidate(this);
        }

        /// <summary>
        /// Depends on AcquireConnections having set m_connection, because GetObject is called on it
        /// below. Every map is built before the worker thread starts, because FetchData reads all
        /// of them.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];
            Hashtable inputIndexes = m_helper.GetInputColumnsIndex();

            m_colIndexes = new Hashtable();
            foreach (IDTSInputColumn100 col in input.InputColumnCollection)
            {
                // Covers the main input only. These lineage-to-buffer-index entries are what
                // FetchData uses to copy a failed row into the error output.
                m_colIndexes[col.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);
            }

            m_inputProcessors = new Hashtable();
            foreach (DictionaryEntry de in inputIndexes)
            {
                // Each key selects an input in InputCollection, and each value is that input's
                // column map, which is handed to its processor.
                IDTSInput100 inputx = ComponentMetaData.InputCollection[de.Key];
                Hashtable colsMap = (Hashtable)de.Value;

                // For example, an input named "ParentDYNAMICS-GPChild" yields the object name
                // "Parent.Child".
                string objectName = inputx.Name.Replace(Consts.GpConnection, @".");
                InputProcessor processor = new InputProcessor(m_connection.GetObject(objectName));
                processor.SetColumns(colsMap);

                // Keyed by input ID, which is how GetInputProcessor finds the processor in
                // ProcessInput and FetchData.
                m_inputProcessors[inputx.ID] = processor;
            }
            // Must run before the worker starts, because BuildRecord walks each processor's
            // m_children to add child records.
            CompositeUtils.DestinationSetupChildren(this.ComponentMetaData, m_inputProcessors);

            IDTSOutput100 output = this.ComponentMetaData.OutputCollection[0]; // error output

            m_outIndexes = new Hashtable();
            foreach (IDTSOutputColumn100 col in output.OutputColumnCollection)
            {
                int indx = m_helper.GetColumnBufferIndex(output.Buffer, output, col.Name);
                m_outIndexes[col.Name] = indx;
            }

            m_processingThread = new Thread(FetchData);
            m_processingThread.Start();
        }

        /// <summary>
        /// Passes null when PreExecute never built the processors. The per-run maps and the error
        /// buffer are then cleared, so the next execution rebuilds them.
        /// </summary>
        public override void PostExecute()
        {
            CompositeUtils.CompleteProcessing(m_processingThread, m_inputProcessors == null ? null : m_inputProcessors.Values);

            base.PostExecute();

            m_inputProcessors = null;
            m_colIndexes = null;
            m_outIndexes = null;
            m_errorBuffer = null;
        }

        /// <summary>
        /// Calling this while already connected is an error rather than a reconnect. The connection
        /// named by Consts.GpConnection must exist and must have a connection manager.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            if (m_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 runtimeConnection = null;
            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.GpConnection];
            }
            catch (System.Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.GpConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
            if (null == connectionManager)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // If the manager returns an object that is not an IConnection, the cast throws and
                // the failure goes to HandleAcquireConnectionError. m_connection stays null in
                // that case.
                WelreRio.Dynamics.Gp.IConnection wrapper = (WelreRio.Dynamics.Gp.IConnection)connectionManager.AcquireConnection(null);
                wrapper.Connect();

                m_connection = wrapper;
            }
            catch (Exception ex)
            {
                m_helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Nulling the field after Close lets a later AcquireConnections succeed instead of
        /// reporting that a connection is already held.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        /// <summary>
        /// Rebuilds the component from scratch. Action defaults to Create and DestinationObject to
        /// an empty string, so Validate reports the component as broken until an object is chosen.
        /// The error output is the only output, which is why the rest of the class addresses it as
        /// OutputCollection[0].
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            m_helper.SetDescriptionAndContactInfo(Res.GpDestination.Description);
            m_helper.SetRuntimeConnection(Consts.GpConnection, Res.GpDestination.ConnectionDescription);
            m_helper.SetComponentObjectReference();

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Action,
                Res.GpDestination.ActionDescription, ActionTypes.Create,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT).TypeConverter =
                typeof (ActionTypes).AssemblyQualifiedName;

            ComponentMetaData.CustomPropertyCollection.New(
                Consts.Object,
                Res.GpDestination.ObjectDescription, String.Empty,
                DTSCustomPropertyExpressionType.CPET_NONE,
                DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();

            ComponentMetaData.UsesDispositions = true;

            AddErrorOutput(Res.GpDestination.ErrorOutput, 0, 0);

            // Add column to error output

            m_helper.AddErrorDescriptionToErrorOutput(ComponentMetaData.OutputCollection[0]);
        }

        /// <summary>
        /// Requires both a DestinationObject and an open connection. One InputDefinition is built
        /// per name returned by GetCompositeObjectList. Outdated error-output columns are removed
        /// before and after the external columns are refreshed, and the error output is then
        /// resynced with the main input.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            if (string.IsNullOrEmpty(Object))
            {
                throw new PipelineComponentHResultException(Res.GpDestination.ObjectNotSpecified, -1071628250);
            }

            if (m_connection == null)
            {
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
            }

            string[] namelist = m_connection.GetCompositeObjectList(Object);

            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);

            List<InputDefinition> inputMeta = new List<InputDefinition>();

            ActionTypes action = Action;
            foreach (string name in namelist)
            {
                WelreRio.Dynamics.Gp.IObject obj = m_connection.GetObject(name);

                // Check composites for non Delete/Void types
                if (obj.IsComposite && (action == ActionTypes.Delete || action == ActionTypes.Void))
                    continue;

                WelreRio.Dynamics.Gp.IProperty[] props = obj.GetProperties(false);

                List<RefreshColumn> ic = new List<RefreshColumn>();

                foreach (WelreRio.Dynamics.Gp.IProperty prop in props)
                {
                    // skip non-key properties in Delete/Void
                    if ((action == ActionTypes.Delete || action == ActionTypes.Void) && !prop.IsKey)
                        continue;

                    ic.Add(new RefreshColumn()
                    {
                        Name = prop.Name,
                        DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)prop.PropertyType,
                        Length = prop.Length,
                        Precision = prop.Precision,
                        Scale = prop.Scale,
                        CodePage = 0
                    });
                }

                InputDefinition nidef = new InputDefinition()
                {
                    Name = Utils.GetObjectName(name),
                    HasSideEffects = true,
                    Columns = ic
                };

                // Only non-composite inputs get a Fail disposition. Composite inputs keep the
                // default, which FetchData handles the same way as Fail.
                if (!obj.IsComposite)
                {
                    nidef.ErrorOrTruncationOperation = Consts.Object;
                    nidef.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                }

                inputMeta.Add(nidef);
            }

            m_helper.RefreshExternalColumns(inputMeta, true);

            CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
            CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
        }

        /// <summary>
        /// Attaching the main input resyncs the error output's columns with it. Every attached
        /// input gets its external metadata column IDs assigned.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];

            if (inputID == input.ID)
            {
                CompositeUtils.SyncOutputColumnsWithMainInput(ComponentMetaData, 0);
            }

            ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        /// <summary>
        /// Detaching the main input drops error-output columns that no longer match it. Every
        /// detached input loses all of its input columns.
        /// </summary>
        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);

            IDTSInput100 input = this.ComponentMetaData.InputCollection[0];
            if (inputID == input.ID)
            {
                CompositeUtils.RemoveOutdatedOutputColumns(ComponentMetaData, 0);
            }

            ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
        }

        /// <summary>
        /// The cache is reused while both the first runtime connection's manager ID and the Action
        /// are unchanged. The list is fetched over a separate connection from the supplied manager
        /// and closed in the finally block, and the cache is updated only if the fetch succeeds.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
        {
            string tableNamesTag = string.Format(Consts.GpConnection + @"_common_{0}_{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);

            if (tableNamesTag == m_tableNamesTag)
                return m_tableNames.ToArray();

            List<string> tables = new List<string>();

            WelreRio.Dynamics.Gp.IConnection con = (WelreRio.Dynamics.Gp.IConnection)connectionManager.AcquireConnection(null);
            try
            {
                // Maps Create, Update, Delete and Void to the codes 2, 3, 4 and 5 that are passed
                // to GetObjectList.
                uint[] get_tables_component_types = new uint[] { 2u, 3u, 4u, 5u };

                tables.AddRange(con.GetObjectList(get_tables_component_types[(int)Action]));
                tables.Sort();

                m_tableNames = tables;
                m_tableNamesTag = tableNamesTag;
            }
            finally
            {
                con.Close();
            }

            // ToArray returns a new array each time, so callers never hold the cached list itself.
            return tables.ToArray();
        }

        /// <summary>
        /// The input and output layout is generated by ReinitializeMetaData and
        /// ProvideComponentProperties. Every manual insert or delete of an input, output or output
        /// column fires an error and throws.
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
        /// The only edit allowed on output columns. The requested type properties are applied as
        /// given, with no checks here.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
                                                               Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length,
                                                               int precision, int scale, int codePage)
        {
            IDTSOutputColumn100 outputColumn =
                ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);

            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the stored property value to ActionTypes, so the stored value must hold one of its
        /// members.
        /// </summary>
        internal ActionTypes Action
        {
            get { return (ActionTypes)m_helper.GetProperty(Consts.Action).Value; }
        }

        internal string Object
        {
            get { return m_helper.GetPropertyAsString(Consts.Object); }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// One processor per input. It turns queued buffer rows into records of its GP object and
        /// nests the records built by its children into them.
        /// </summary>
        internal sealed class InputProcessor : CompositeInputProcessor
        {
            private WelreRio.Dynamics.Gp.IObject m_object;

            public InputProcessor(WelreRio.Dynamics.Gp.IObject gpObject)
            {
                m_object = gpObject;
            }

            public WelreRio.Dynamics.Gp.IObject GetObject()
            {
                return m_object;
            }

            /// <summary>
            /// Assumes every possible child is an InputProcessor. For example, a parent named "A"
            /// owns "A.B" but not "AB".
            /// </summary>
            protected override bool IsParentOf(CompositeProcessor possibleChild)
            {
                return ((InputProcessor)possibleChild).m_object.Name.StartsWith(m_object.Name + @".");
            }

            /// <summary>
            /// Every mapped column is set on a new object. A failed set is rethrown with the value
            /// and column name. Each child then contributes its composite records through
            /// UpdateComposite.
            /// </summary>
            protected override object BuildRecord(PipelineBuffer buffer)
            {
                object record = m_object.NewObject(false);

                foreach (string colName in m_colsMap.Keys)
                {
                    object val = ReadColumnValue(buffer, colName);

                    try
                    {
                        m_object.SetPropertyValue(record, colName, val);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format(Res.Common.FailedToProcess_2P, val, colName), ex);
                    }
                }

                foreach (InputProcessor childProcessor in m_children)
                {
                    childProcessor.GetObject().UpdateComposite(record, string.Empty, childProcessor.BuildCompositeRecords());
                }

                return record;
            }
        }

        private InputProcessor GetInputProcessor(int inputID)
        {
            return (InputProcessor)m_inputProcessors[inputID];
        }

        Hashtable m_inputProcessors;
        Hashtable m_colIndexes;
        Hashtable m_outIndexes;
        Thread m_processingThread;
        /// <summary>
        /// Written only by the worker thread. The pipeline thread reads it in ProcessInput,
        /// including after the join.
        /// </summary>
        Exception m_processingError;

        /// <summary>
        /// Runs on the worker thread started in PreExecute and loops while the root processor
        /// reports another row. A row is counted as written only if its action completes. A
        /// rethrown row error or any other failure is stored, and the root processor is finished
        /// with it, which ends the loop.
        /// </summary>
        void FetchData()
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0]; // error output
            ActionTypes action = Action;
            InputProcessor rootProcessor = (InputProcessor)m_inputProcessors[input.ID];

            try
            {
                while (rootProcessor.NextInput())
                {
                    try
                    {
                        object record = rootProcessor.BuildRootRecord();
                        switch (action)
                        {
                            case ActionTypes.Create:
                                rootProcessor.GetObject().Create(record);
                                break;
                            case ActionTypes.Update:
                                rootProcessor.GetObject().Update(record);
                                break;
                            case ActionTypes.Delete:
                                rootProcessor.GetObject().Delete(record);
                                break;
                            case ActionTypes.Void:
                                rootProcessor.GetObject().Void(record);
                                break;
                            default:
                                // Reachable only if Action holds a value outside the enum. The row
                                // then fails like any other.
                                throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
                        }
                        IncrementRowsWritten(1);
                    }
                    catch (Exception ex)
                    {
                        // Per-row failures follow the main input's error disposition. Fail (or
                        // none set, as on a composite input) rethrows to the outer catch, which
                        // stops the loop. Redirect writes the row to the error output. Ignore
                        // drops the row, and it is not counted as written.
                        switch (input.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_NotUsed:
                            case DTSRowDisposition.RD_FailComponent:
                                {
                                    throw;
                                }

                            case DTSRowDisposition.RD_RedirectRow:
                                {
                                    if (m_errorBuffer != null)
                                    {
                                        m_errorBuffer.AddRow();
                                        // Copies the current main-input row into the error row,
                                        // matching input lineage indexes to output column indexes.
                                        // The error description receives the exception's full
                                        // ToString text. If the error output is unattached, the
                                        // redirected row is dropped.
                                        CompositeUtils.InsertInputToOutput(rootProcessor.GetInputData(), m_colIndexes, output, m_outIndexes, m_errorBuffer);
                                        m_helper.SetErrorColumn(m_errorBuffer, (int)m_outIndexes[Res.Common.ErrorDescriptionColumn], ex.ToString());
                                    }
                                    break;
                                }

                            default:
                                {
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_processingError = ex;
                rootProcessor.Finish(ex);
            }

            // Reached after normal completion and after failure alike, so the error path is always
            // told that no more rows will come.
            if (m_errorBuffer != null)
            {
                m_errorBuffer.SetEndOfRowset();
            }
        }

        #endregion
    }
}
