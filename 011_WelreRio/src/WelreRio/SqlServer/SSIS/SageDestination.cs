#region Using directives

using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.Sage;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;

#endregion

namespace WelreRio.SqlServer.SSIS
{
    [ComVisibleAttribute(false)]
    [DtsPipelineComponent(
        IconResource = "Sage.Destination.Icon.ico",
        LocalizationType = typeof(SageDestination),
        ComponentType = ComponentType.DestinationAdapter,
        UITypeName = "WelreRio.SqlServer.SSIS.SageDestinationUI, WelreRio.SSISPlus.UI.2008, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SageDestination : PipelineComponent
    {
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string SageConnection = "SAGE";
            public const string Action = "Action";
            public const string BatchSize = "BatchSize";
            public const string Entity = "DestinationEntity";
            public const string ErrorCode = "ErrorCode";
            public const string ErrorDescription = "ErrorDescription";
            public const string ErrorId = "Id";
        }


        public enum ActionTypes
        {
            Create = 0,
            Update = 1,
            Delete = 2
        }

        internal class InputProcessor : CompositeInputProcessor
        {
            private IEntity m_entity;

            public InputProcessor(IEntity entity)
            {
                m_entity = entity;
            }

            public IEntity GetEntity()
            {
                return m_entity;
            }

            protected override bool IsParent(CompositeProcessor proc)
            {
                InputProcessor sip = (InputProcessor)proc;
                return sip.m_entity.Name.StartsWith(m_entity.Name + ".");
            }

            protected override bool IsComposite()
            {
                return m_entity.IsComposite;
            }

            protected override Object WriteRecord(PipelineBuffer buffer)
            {
                // create new record
                Object record = m_entity.NewEntity();

                // write data from pipe to record
                foreach( DictionaryEntry entry in m_colsMap )
                {
                    String name = (String)entry.Key;
                    int colIndex = (int)entry.Value;
                    
                    // obtain the column value from pipe
                    Object value = ReadColumnValue(buffer, name);

                    if (value == null)
                    {
                        continue;
                    }

                    // set the new record value
                    try
                    {
                        m_entity.SetPropertyValue(record, name, value.ToString());
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format(Res.Common.FailedToProcess_2P, value, name), ex);
                    }
                }

                // write child data to record
                foreach( InputProcessor child in m_children )
                {
                    Object[] childData = (Object[])child.GetData();
                    if (childData != null)
                    {
                        child.GetEntity().UpdateComposite(record, string.Empty, childData);
                    }
                }

                return record;
            }
        }

        private ComponentHelper m_helper;
        private WelreRio.Sage.IConnection m_connection;
        private ArrayList m_tables;
        private Hashtable m_procs;
        private Hashtable m_inputIdx;
        private Hashtable m_errorIdx;
        private Thread m_procThread;
        private Exception m_procException;
        private Microsoft.SqlServer.Dts.Pipeline.PipelineBuffer m_errorBuffer;
        private String m_prevTablesID = string.Empty;

        #region Component overrides

        public SageDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            // reset the ComponentObject property to pass the component to the UI
            try
            {
                m_helper.CheckLicense();

                IDTSCustomProperty100 prp;

                // set ComponentObject
                prp = m_helper.GetProperty(Consts.ComponentObject);
                prp.Value = this;

                // set Action
                prp = m_helper.GetProperty(Consts.Action);
                prp.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

                // set destination entity
                prp = m_helper.GetProperty(Consts.Entity);
                prp.TypeConverter = Utils.GetTableEditor();
            }
            catch (ApplicationException e)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { e.Message });

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Records the input data from the data buffer.
        /// </summary>
        /// 
        /// <param name="inputID">The input identifier.</param>
        /// <param name="buffer">
        /// A <see cref="PipelineBuffer">buffer</see> containing data.
        /// </param>
        /// 
        /// <remarks>
        /// Called after PreExecute and may be called multiple times.
        /// Corresponds to the IDTSComponentEvents::ProcessInput event.
        /// </remarks>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                InputProcessor processor = (InputProcessor)m_procs[inputID];
                processor.QueueBuffer(ComponentMetaData, buffer);

                // NOTE:
                // In order to avoid excessive consumption of memory,
                // the code below waits until all data is processed.

                uint rows = (uint)buffer.RowCount;

                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                InputProcessor inputProcessor = (InputProcessor)m_procs[input.ID];
                if (inputProcessor.HasFinished())
                {
                    m_procThread.Join();
                }

                // Log number of synchronously processed rows
                ComponentMetaData.IncrementPipelinePerfCounter(103, rows);
            }
            catch (Exception ex)
            {
                bool cancel;

                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });

                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel,
                    new object[] { ComponentMetaData.IdentificationString });

                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        /// <summary>
        /// Acquires reference to the pipe error output.
        /// Needed because ProccessInput is synchronous!
        /// This helps us avoid buffer locks.
        /// </summary>
        /// 
        /// <param name="outputs">The number of outputs.</param>
        /// <param name="outputIDs">Array of output identifiers.</param>
        /// <param name="buffers">
        /// Array of <see cref="PipelineBuffer">buffers</see> for the outputs.
        /// </param>
        /// 
        /// <remarks>
        /// Called prior to ProcessInput, but after PreExecute.
        /// Corresponds to the IDTSComponentEvents::PrimeOutput event.
        /// </remarks>
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            if (output.IsAttached)
                m_errorBuffer = buffers[0];
        }

        /// <summary>
        /// Validates the properties for this component during design-time.
        /// </summary>
        /// 
        /// <remarks>
        /// Optional method. If not implemented, the pipeline uses the default
        /// implementation a component that does not have connections, label and
        /// error outputs.
        /// </remarks>
        public override DTSValidationStatus Validate()
        {
            if (m_connection != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
            {
                return status;
            }

            bool cancel;

            // Check error output
            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int errorOutputId = -1, errorOutputType = -1;
            if (!GetErrorOutputInfo(ref errorOutputId, ref errorOutputType))
            {
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel,
                    new object[] { ComponentMetaData.InputCollection[0].ID });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if( String.IsNullOrEmpty(Entity) )
            {
                ErrorSupport.FireError(-1071636414, out cancel);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return CompositeUtils.DestinationValidate(this);
        }

        /// <summary>
        /// Performs pre-execution initialization.
        /// </summary>
        /// 
        /// <remarks>
        /// Called once during execution.
        /// Corresponds to the IDTSComponentEvents::PreExecute event.
        /// </remarks>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput100 input = ComponentMetaData.InputCollection[0];

            Hashtable inCols = m_helper.GetInputColumnsIndex();

            // Buffer indexes
            m_inputIdx = new Hashtable();
            foreach (IDTSInputColumn100 column in input.InputColumnCollection)
            {
                m_inputIdx[column.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
            }

            // Setup processors
            m_procs = new Hashtable();
            foreach (DictionaryEntry entry in inCols)
            {
                IDTSInput100 inpDef = ComponentMetaData.InputCollection[entry.Key];
                Hashtable colsMap = (Hashtable)entry.Value;
                string entName = inpDef.Name.Replace("_", ".");
                InputProcessor proc = new InputProcessor(m_connection.GetEntity(entName));
                proc.SetColumns(colsMap);
                m_procs[inpDef.ID] = proc;
            }
            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);

            {
                // Error output index
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                m_errorIdx = new Hashtable();
                foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
                {
                    m_errorIdx[column.Name] = m_helper.GetColumnBufferIndex(output.Buffer, output, column.Name);
                }

                m_procThread = new Thread(_ProcessBuffers);
                m_procThread.Start();
            }
        }

        /// <summary>
        /// Performs post-execution cleanup. Called once during execution.
        /// </summary>
        /// 
        /// <remarks>
        /// Corresponds to the IDTSComponentEvents::PostExecute event.
        /// </remarks>
        public override void PostExecute()
        {
            base.PostExecute();

            m_procs = null;
            m_inputIdx = null;
            m_errorIdx = null;
            m_errorBuffer = null;

            if (m_procException != null)
            {
                throw new Exception("Processor Exception", m_procException);
            }
        }

        /// <summary>
        /// Acquires a connection at run-time.
        /// </summary>
        /// 
        /// <param name="transaction">The DTS transaction.</param>
        /// 
        /// <remarks>
        /// Called once prior to PreExecute during execution.
        /// Corresponds to the IDTSComponentEvents::AcquireConnections event.
        /// </remarks>
        public override void AcquireConnections(Object transaction)
        {
            m_connection = null;

            IDTSRuntimeConnection100 conn;
            try
            {
                conn = ComponentMetaData.RuntimeConnectionCollection[Consts.SageConnection];
            }
            catch (Exception)
            {
                bool cancel;

                // Could not find a connection 
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.SageConnection });

                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 cm = conn.ConnectionManager;

            if (cm == null)
            {
                bool cancel;

                // Invalid connection manager name or ID 
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { conn.ConnectionManagerID });

                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                m_connection = (IConnection)cm.AcquireConnection(null);
                m_connection.Connect();
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        /// <summary>
        /// Releases connections.
        /// </summary>
        /// 
        /// <remarks>
        /// Called once during execution.
        /// Corresponds to the IDTSComponentEvents::ReleaseConnections event.
        /// </remarks>
        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        /// <summary>
        /// Provides information about this Data Flow component.
        /// </summary>
        /// 
        /// <remarks>
        /// Called exactly once, during design, after a new instance of the
        /// PipelineComponent class has been instantiated.
        /// Pipeline Category: DestinationAdapter
        /// Corresponds to the IDTSDesigntimeComponent100::ProvideComponentProperties event.
        /// </remarks>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            ComponentMetaData.Description = Res.SageDestination.Description;

            // Component info
            ComponentMetaData.ContactInfo =
                ComponentMetaData.Description +
                "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;" + 0;

            // Connections
            IDTSRuntimeConnection100 newConn = ComponentMetaData.RuntimeConnectionCollection.New();
            newConn.Name = Consts.SageConnection;
            newConn.Description = Res.SageDestination.ConnectionDescription;

            IDTSCustomProperty100 prp;

            // component object needed by the UI
            prp = ComponentMetaData.CustomPropertyCollection.New();
            prp.Name = Consts.ComponentObject;
            prp.Value = this;
            prp.TypeConverter = "NOTBROWSABLE";
            prp.Description = Res.SageDestination.Description;

            // Action
            prp = ComponentMetaData.CustomPropertyCollection.New();
            prp.Name = Consts.Action;
            prp.Value = ActionTypes.Create;
            prp.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            prp.Description = Res.SageDestination.ActionDescription;

            // BatchSize
            prp = ComponentMetaData.CustomPropertyCollection.New();
            prp.Name = Consts.BatchSize;
            prp.Value = 200;
            prp.Description = Res.SageDestination.BatchSizeDescription;

            // destination entity
            prp = ComponentMetaData.CustomPropertyCollection.New();
            prp.Name = Consts.Entity;
            prp.Value = string.Empty;
            prp.TypeConverter = Utils.GetTableEditor();
            prp.Description = Res.SageDestination.EntityDescription;

            // Error output
            AddErrorOutput(Res.SageDestination.ErrorOutput, 0, 0);

            // Error output columns
            IDTSOutput100 outp;
            IDTSOutputColumn100 col;

            outp = ComponentMetaData.OutputCollection[0];
            // column Id
            col = outp.OutputColumnCollection.New();
            col.Name = Consts.ErrorId;
            col.SetDataTypeProperties(DataType.DT_WSTR, 20, 0, 0, 0);
            // column ErrorDescription
            col = outp.OutputColumnCollection.New();
            col.Name = Consts.ErrorDescription;
            col.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        /// <summary>
        /// Reinitializes the metadata of the component.
        /// </summary>
        /// 
        /// <remarks>
        /// Occurs when the component is reopened in the user interface.
        /// Corresponds to the IDTSDesigntimeComponent100::ReinitializeMetaData event.
        /// </remarks>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            if (String.IsNullOrEmpty(Entity))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071607640, out cancel,
                    new object[] { "DestinationEntity", ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607640);
            }

            if (m_connection == null)
            {
                throw new Exception(Res.Common.NoConnectionForMetadata);
            }

            // Construct composite
            string[] entities = m_connection.GetCompositeEntityList(Entity);

            CompositeUtils.OnInputPathDetached(ComponentMetaData);

            ComponentMetaData.InputCollection.RemoveAll();

            ActionTypes action = this.Action;

            foreach( String e in entities )
            {
                IEntity entity = m_connection.GetEntity(e);

                // no need to obtain columns for mains of composite deletes
                if (entity.IsComposite && action == ActionTypes.Delete)
                {
                    continue;
                }

                IProperty[] props = entity.GetProperties();

                Array.Sort(props, delegate(IProperty p1, IProperty p2)
                {
                    return p1.Name.CompareTo(p2.Name);
                });

                IDTSInput100 inp;
                inp = ComponentMetaData.InputCollection.New();
                inp.Name = Utils.GetObjectName(e);
                inp.ExternalMetadataColumnCollection.IsUsed = true;
                inp.HasSideEffects = true;

                if (!entity.IsComposite)
                {
                    inp.ErrorOrTruncationOperation = "Insert";
                    inp.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                }

                foreach (IProperty prop in props)
                {
                    string name = prop.Name;

                    switch (action)
                    {
                        case ActionTypes.Create:
                        case ActionTypes.Update:
                            {
                                // If column is read-only, no point adding it.
                                if (prop.IsReadOnly)
                                {
                                    continue;
                                }
                            }
                            break;

                        case ActionTypes.Delete:
                            {
                                if (prop.Name.Equals("Key"))
                                {
                                    //NOP - keep name as is.
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            break;
                    }

                    IDTSExternalMetadataColumn100 exprop = inp.ExternalMetadataColumnCollection.New();
                    exprop.Name = name;
                    exprop.DataType = (DataType)prop.PropertyType;
                    exprop.Length = prop.Length;
                    exprop.Precision = prop.Precision;
                    exprop.Scale = prop.Scale;
                    exprop.CodePage = 0;
                }
            }

            CompositeUtils.OnInputPathAttached(ComponentMetaData);
        }

        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            if (inputID != input.ID)
            {
                return;
            }

            CompositeUtils.OnInputPathAttached(ComponentMetaData);
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            if (inputID != input.ID)
            {
                return;
            }

            CompositeUtils.OnInputPathDetached(ComponentMetaData);
        }

        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            string tablesID = string.Format("{0}_{1}",
                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
                Action);

            if (tablesID == m_prevTablesID)
            {
                return m_tables;
            }

            m_tables = new ArrayList();

            IConnection connection = (IConnection)manager.AcquireConnection(null);
            connection.Connect();
            try
            {
                uint scope;
                switch (Action)
                {
                    case ActionTypes.Create:
                    case ActionTypes.Update:
                        scope = 1;
                        break;
                    case ActionTypes.Delete:
                        scope = 2;
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                m_tables.AddRange(connection.GetEntityList(scope));

                m_prevTablesID = tablesID;
            }
            finally
            {
                connection.Close();
            }

            return m_tables;
        }
        #endregion

        #region Disabled methods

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

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput100 outp = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn100 outpCol = outp.OutputColumnCollection.GetObjectByID(outputColumnID);
            outpCol.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Overriden properties

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.SageDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.SageDestination.DisplayName; }
        }
        #endregion

        #region Helpers

        internal ActionTypes Action
        {
            get { return (ActionTypes)m_helper.GetProperty(Consts.Action).Value; }
        }

        internal int BatchSize
        {
            get { return (int)(m_helper.GetProperty(Consts.BatchSize).Value); }
        }

        internal String Entity
        {
            get { return m_helper.GetPropertyAsString(Consts.Entity); }
        }

        private uint _SetupData(ArrayList inputRows, ArrayList records)
        {
            uint rowsProcessed = 0;

            if (inputRows.Count == 0)
            {
                return rowsProcessed;
            }

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            InputProcessor processor = (InputProcessor)m_procs[input.ID];
            IEntity entity = processor.GetEntity();

            switch (Action)
            {
                case ActionTypes.Create:
                    {
                        Object[] resList = entity.Create(records);
                        rowsProcessed = _HandleResult(inputRows, resList);
                    }
                    break;

                case ActionTypes.Update:
                    {
                        Object[] resList = entity.Update(records);
                        rowsProcessed = _HandleResult(inputRows, resList);
                    };
                    break;

                case ActionTypes.Delete:
                    {
                        Object[] resList = entity.Delete(records);
                        rowsProcessed = _HandleResult(inputRows, resList);
                    }
                    break;

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }

            records.Clear();
            inputRows.Clear();

            return rowsProcessed;
        }

        private uint _HandleResult(ArrayList inputRows, Object[] resList)
        {
            uint rowsProcessed = 0;

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            int len = resList.Length;
            StringBuilder err = new StringBuilder();
            int idx = -1;
            for (int i = 0; i < len; i++)
            {
                Object res = resList[i];

                int errorCode = -1;

                if (m_errorBuffer != null)
                {
                    m_errorBuffer.AddRow();
                    CompositeUtils.InsertInputToOutput((Object[])inputRows[i], m_inputIdx, output, m_errorIdx, m_errorBuffer);
                }

                if (idx == - 1)
                {
                    idx = m_errorBuffer != null ? m_errorBuffer.CurrentRow : 0;
                }

                if (res is String)
                {
                    rowsProcessed++;

                    int textIdIdx = (int)m_errorIdx[Consts.ErrorId];
                    if (textIdIdx != -1 && m_errorBuffer != null)
                    {
                        // record the full id of the record which can be used for updating
                        m_errorBuffer[textIdIdx] = (string)res;
                    }
                }
                else
                {
                    string errText = res.ToString();

                    switch (input.ErrorRowDisposition)
                    {
                        case DTSRowDisposition.RD_FailComponent:
                            err.Append(Environment.NewLine).Append(string.Format("({0}) ", idx + 1)).Append(errText);
                            break;

                        case DTSRowDisposition.RD_RedirectRow:
                            // labels
                            m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], errText);
                            errorCode = (int)res;
                            break;
                    }
                }

                m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorCode], errorCode);

                idx++;
            }

            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent &&
                err.Length > 0)
            {
                throw new Exception(err.ToString());
            }

            return rowsProcessed;
        }

        private void _ProcessBuffers()
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            InputProcessor processor = (InputProcessor)m_procs[input.ID];

            ArrayList inputRows = new ArrayList();
            ArrayList records = new ArrayList();
            int batchSize = BatchSize;
            try
            {
                while (processor.NextInput())
                {
                    Object[] inputRow = processor.GetInputData();

                    Object record = null;
                    try
                    {
                        record = processor.GetData();
                    }
                    catch (Exception ex)
                    {
                        switch (input.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                throw;

                            case DTSRowDisposition.RD_IgnoreFailure:
                                continue;

                            case DTSRowDisposition.RD_RedirectRow:
                                if (m_errorBuffer != null)
                                {
                                    m_errorBuffer.AddRow();
                                    CompositeUtils.InsertInputToOutput(inputRow, m_inputIdx, output, m_errorIdx, m_errorBuffer);
                                    m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], ex.ToString());
                                    m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorCode], 1);
                                }
                                continue;
                        }
                    }

                    inputRows.Add(inputRow);
                    records.Add(record);

                    if (records.Count >= batchSize)
                    {
                        _SetupData(inputRows, records);
                    }
                }

                _SetupData(inputRows, records);
            }
            catch (Exception ex)
            {
                m_procException = ex;
                processor.Finish();
            }

            if (m_errorBuffer != null)
            {
                m_errorBuffer.SetEndOfRowset();
            }
        }
        #endregion
    }
}

namespace Res
{
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class SageDestination
    {
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SageDestination() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Sage.Destination.SageDestination", typeof(SageDestination).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ActionDescription {
            get {
                return ResourceManager.GetString("ActionDescription", resourceCulture);
            }
        }

        internal static string BatchSizeDescription {
            get {
                return ResourceManager.GetString("BatchSizeDescription", resourceCulture);
            }
        }

        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }

        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string DescriptionUI {
            get {
                return ResourceManager.GetString("DescriptionUI", resourceCulture);
            }
        }

        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }

        internal static string EntityDescription {
            get {
                return ResourceManager.GetString("EntityDescription", resourceCulture);
            }
        }

        internal static string EntityNotSpecified {
            get {
                return ResourceManager.GetString("EntityNotSpecified", resourceCulture);
            }
        }

        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }

        internal static string GeneralTab {
            get {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }

        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
