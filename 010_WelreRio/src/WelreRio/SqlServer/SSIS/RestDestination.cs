using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(ComponentType = ComponentType.Destination, IconResource = "Rest.Destination.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.RestDestinationUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        LocalizationType = typeof(RestDestination))]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic()]
    public class RestDestination : PipelineComponent
    {
        private ComponentHelper m_helper;

        WelreRio.Rest.IConnection m_connection;

        private ArrayList m_tables;
        private Hashtable m_inputIdx;
        private Hashtable m_errorIdx;
        private Hashtable m_procs;
        private Thread m_procThread;
        private Exception m_procException;

        private PipelineBuffer m_errorBuffer;

        private string m_prevTablesID = string.Empty;

        #region Initialize method

        public enum ActionTypes
        {
            Create = 0,
            Update = 1,
            Delete = 2,
            Upsert = 3
        };

        /// <summary>
        /// Sets the data type for the specified output column.
        /// </summary>
        /// <param name="outputID">The ID of the output that contains the output column.</param>
        /// <param name="outputColumnID">The ID of the output column.</param>
        /// <param name="dataType">The value of the IDTSOutputColumn90.DataType property.</param>
        /// <param name="length">The value of the IDTSOutputColumn90.Length property.</param>
        /// <param name="precision">The value of the IDTSOutputColumn90.Precision property.</param>
        /// <param name="scale">The value of the IDTSOutputColumn90.Scale property.</param>
        /// <param name="codePage">The value of the IDTSOutputColumn90.CodePage property.</param>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, System.Int32 length, System.Int32 precision, System.Int32 scale, int codePage)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 column = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            column.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }
        #endregion

        #region Runtime methods
        public override void Initialize()
        {
            base.Initialize();
            try
            {
                m_helper.CheckLicense();

                IDTSCustomProperty90 cp;

                cp = m_helper.GetProperty("ComponentObject");
                // ComponentObject is set to this live instance on each load, because the stored
                // value cannot be kept between loads.
                cp.Value = this;

                cp = m_helper.GetProperty("Action");
                cp.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

                cp = m_helper.GetProperty("DestinationResource");
                cp.TypeConverter = Utils.GetTableEditor();

                try
                {
                    // Packages saved without ExtendMetadata get the property added here when they
                    // load.
                    cp = m_helper.GetProperty("ExtendMetadata");
                    cp.UITypeEditor = Utils.GetTextEditor();
                }
                catch
                {
                    cp = ComponentMetaData.CustomPropertyCollection.New();
                    cp.Name = "ExtendMetadata";
                    cp.Value = string.Empty;
                    cp.UITypeEditor = Utils.GetTextEditor();
                    cp.Description = Res.RestDestination.ExtendMetadataDescription;
                    cp.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
                    cp.State = DTSPersistState.PS_DEFAULT;
                }

                cp = m_helper.GetProperty("Parameter");
                cp.UITypeEditor = Utils.GetTextEditor();

                // Make the error output asynchronous.
                int newErrorOutputID = -1;
                int newErrorOutputErrorID = -1;
                base.GetErrorOutputInfo(ref newErrorOutputID, ref newErrorOutputErrorID);
                IDTSOutput90 errorOutput = ComponentMetaData.OutputCollection.GetObjectByID(newErrorOutputID);
                errorOutput.SynchronousInputID = 0;
                errorOutput.ExclusionGroup = 0;
            }
            catch (ApplicationException ex)
            {
                // Only ApplicationException, for example from the license check, stops
                // initialization.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch
            {
            }
        }

        /// <summary>
        /// ProcessInput is called once for each buffer that is passed into the data flow task.
        /// </summary>	
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                InputProcessor proc = (InputProcessor)m_procs[inputID];
                proc.QueueBuffer(ComponentMetaData, buffer);

                uint rows = (uint)buffer.RowCount;
                IDTSInput90 defInput = ComponentMetaData.InputCollection[0];
                InputProcessor firstProc = (InputProcessor)m_procs[defInput.ID];
                // Once the main input's processor reports it has finished, the worker is joined
                // here. Any exception it caught is kept in m_procException and rethrown in
                // PostExecute, not here.
                if (firstProc.HasFinished())
                {
                    m_procThread.Join();
                }
                ComponentMetaData.IncrementPipelinePerfCounter(103, rows);
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            // The error output is the component's only output, at index 0. When it is not
            // attached, m_errorBuffer stays null and all error writing is skipped.
            IDTSOutput90 errorOutput = ComponentMetaData.OutputCollection[0];
            if (errorOutput.IsAttached)
                m_errorBuffer = buffers[0];
        }

        /// <summary>
        /// The Validate method is called by the designer, and by the package upgrade process.
        /// </summary>	
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus res = base.Validate();
            if (res == DTSValidationStatus.VS_ISCORRUPT)
                return res;

            bool cancel;
            // Exactly one output, the error output, is allowed. The error output is also required.
            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int newErrorOutput = -1;
            int newErrorOutputError = -1;
            if (!GetErrorOutputInfo(ref newErrorOutput, ref newErrorOutputError))
            {
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, ComponentMetaData.InputCollection[0].ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (String.IsNullOrEmpty(Resource))
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.RestDestination.ResourceNotSpecified);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            // Missing external metadata is checked only while a connection is available.
            if (m_connection != null)
            {
                if (ComponentMetaData.ValidateExternalMetadata)
                {
                    if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                    {
                        return DTSValidationStatus.VS_ISBROKEN;
                    }
                }
            }

            // Child inputs are named after their resource. The delegate maps a name to its parent
            // by cutting trailing "_" segments until an existing input matches. For example,
            // "A_B_C" tries "A_B", then "A". If nothing matches, the last cut is returned.
            return CompositeUtils.DestinationValidate(this, delegate(string name)
            {
                string parent = name;
                int pos = parent.LastIndexOf("_");
                while (pos != -1)
                {
                    parent = parent.Substring(0, pos);
                    try
                    {
                        IDTSInput90 inp = ComponentMetaData.InputCollection[parent];
                    }
                    catch
                    {
                        pos = parent.LastIndexOf("_");
                        continue;
                    }
                    break;
                }
                return parent;
            }
            );
        }
        #endregion

        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            Hashtable colsInfo = m_helper.GetInputColumnsIndex();

            m_inputIdx = new Hashtable();
            foreach (IDTSInputColumn90 column in input.InputColumnCollection)
            {
                m_inputIdx[column.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
            }

            m_procs = new Hashtable();

            string[] resList = _GetResources();
            foreach (string res in resList)
            {
                // With a single input, the input keeps its generic name. Otherwise each input is
                // named after its resource, matching how ReinitializeMetaData names them.
                string name = ComponentMetaData.InputCollection.Count == 1 ? Res.RestDestination.InputName : Utils.GetObjectName(res);

                IDTSInput90 inp = null;

                try
                {
                    inp = ComponentMetaData.InputCollection[name];
                }
                catch
                {
                    // Resources with no matching input are skipped. This covers composites that
                    // were left out because they had no writable fields, or because the action is
                    // Delete.
                    continue;
                }

                if (!m_procs.Contains(inp.ID))
                {
                    // The column map is looked up by input name first, then by the full resource
                    // name.
                    Hashtable colsMap = (Hashtable)colsInfo[name];
                    if (colsMap == null)
                    {
                        colsMap = (Hashtable)colsInfo[res];
                        if (colsMap == null)
                        {
                            continue;
                        }
                    }

                    WelreRio.Rest.IResourceManager manager = _GetResourceManager(res);

                    InputProcessor proc = new InputProcessor(manager);
                    proc.SetColumns(colsMap);
                    m_procs[inp.ID] = proc;
                }
            }

            // Parent and child processors must be linked before the worker starts, because
            // WriteRecord reads m_children.
            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);

            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
            m_errorIdx = new Hashtable();
            foreach (IDTSOutputColumn90 column in output.OutputColumnCollection)
                m_errorIdx[column.Name] = m_helper.GetColumnBufferIndex(output.Buffer, output, column.Name);

            // The worker thread drains the queued buffers and sends batches to the service, while
            // ProcessInput keeps queueing. Every lookup table it reads (m_procs, m_inputIdx,
            // m_errorIdx) must already be filled before Start is called.
            m_procThread = new Thread(new ThreadStart(_ProcessBuffers));
            m_procThread.Start();
        }

        private uint _SetupData(ArrayList inputRows, ArrayList records)
        {
            uint total = 0;

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            InputProcessor proc = (InputProcessor)m_procs[input.ID];
            WelreRio.Rest.IResourceManager manager = proc.GetResourceManager();

            object[] _records = records.ToArray();

            switch (Action)
            {
            case ActionTypes.Create:
                WelreRio.Rest.IStatus[] createRes = manager.Create(_records);
                total = _HandleResult(inputRows, createRes);
                break;
            case ActionTypes.Update:
                WelreRio.Rest.IStatus[] updateRes = manager.Update(_records);
                total = _HandleResult(inputRows, updateRes);
                break;
            case ActionTypes.Delete:
                WelreRio.Rest.IStatus[] deleteRes = manager.Delete(_records);
                total = _HandleResult(inputRows, deleteRes);
                break;
            case ActionTypes.Upsert:
                WelreRio.Rest.IStatus[] upsertRes = manager.Upsert(_records);
                total = _HandleResult(inputRows, upsertRes);
                break;
            default:
                throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }

            // Both lists are cleared after each send, so the caller reuses them for the next
            // batch. Rows and records stay paired by index.
            records.Clear();
            inputRows.Clear();

            return total;
        }

        private uint _HandleResult(ArrayList inputRows, WelreRio.Rest.IStatus[] resList)
        {
            uint total = 0;

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            IDTSOutput90 errorOutput = ComponentMetaData.OutputCollection[0];

            int newCount = resList.Length;

            StringBuilder sb = new StringBuilder();

            // idx counts rows from the first row written in this batch and gives the 1-based
            // number shown in failure messages. Without an error buffer it starts at 0, so the
            // first row is reported as (1).
            int idx = -1;

            // resList is matched to inputRows by position, so the manager must return exactly one
            // status per record, in order.
            for (int newIdx = 0; newIdx < newCount; newIdx++)
            {
                WelreRio.Rest.IStatus newRes = resList[newIdx];

                int errCode = -1;

                if (m_errorBuffer != null)
                {
                    m_errorBuffer.AddRow();
                    CompositeUtils.InsertInputToOutput((object[])inputRows[newIdx], m_inputIdx, errorOutput, m_errorIdx, m_errorBuffer);
                }

                if (idx == -1)
                {
                    idx = m_errorBuffer != null ? m_errorBuffer.CurrentRow : 0;
                }

                // A Code of 0 means success. A successful row still goes to the error output when
                // it is attached, carrying the ID returned by the service in the Id column and
                // ErrorCode -1.
                if (newRes.Code == 0)
                {
                    total++;

                    int col = (int)m_errorIdx[Consts.ErrorId];
                    if (col != -1)
                        m_errorBuffer[col] = newRes.ID;
                }
                else
                {
                    string err = newRes.Message;
                    
                    // Under RD_FailComponent, the messages are collected and thrown together after
                    // the whole batch, so one exception lists every failed row. RD_IgnoreFailure
                    // leaves the row with no description and ErrorCode -1.
                    switch (input.ErrorRowDisposition)
                    {
                    case DTSRowDisposition.RD_FailComponent:
                        sb
                            .Append(Environment.NewLine)
                            .Append(string.Format("({0}) ", idx + 1))
                            .Append(err);
                        break;
                    case DTSRowDisposition.RD_RedirectRow:
                        m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], err);
                        errCode = newRes.Code;
                        break;
                    }
                }
                m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorCode], errCode);
                idx++;
            }

            // The exception is thrown only after every status has been written, so the error
            // buffer already holds the whole batch.
            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
            {
                if (sb.Length > 0)
                    throw new Exception(sb.ToString());
            }

            return total;
        }
        
        internal class InputProcessor : CompositeInputProcessor
        {
            private WelreRio.Rest.IResourceManager m_resourceMan;

            public InputProcessor(WelreRio.Rest.IResourceManager resourceMan)
            {
                m_resourceMan = resourceMan;
            }

            public WelreRio.Rest.IResourceManager GetResourceManager()
            {
                return m_resourceMan;
            }

            protected override bool IsParent(CompositeProcessor proc)
            {
                InputProcessor inputProc = (InputProcessor)proc;
                // One processor is a child of another when its resource name begins with this
                // one's name followed by ".". For example, "Order.Lines" is a child of "Order".
                return (inputProc.m_resourceMan.Name.StartsWith(m_resourceMan.Name + "."));
            }

            protected override bool IsComposite()
            {
                return !String.IsNullOrEmpty(m_resourceMan.Composite);
            }

            protected override object WriteRecord(PipelineBuffer buffer)
            {
                object record = m_resourceMan.NewResource();

                foreach (DictionaryEntry de in m_colsMap)
                {
                    string fieldID = (string)de.Key;
                    int col = (int)de.Value;

                    object val = ReadColumnValue(buffer, fieldID);

                    try
                    {
                        m_resourceMan.SetFieldValue(record, fieldID, val);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format(Res.Common.FailedToProcess_2P, val, fieldID), ex);
                    }
                }

                // Each child processor's pending data is merged into the parent record. A child
                // that returns null adds nothing.
                foreach (InputProcessor inputProc in m_children)
                {
                    object[] compositeRecord = (object[])inputProc.GetData();
                    if (compositeRecord != null)
                    {
                        inputProc.GetResourceManager().UpdateComposite(record, compositeRecord);
                    }
                }

                return record;
            }
        }

        #region Designtime methods

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.RestDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.RestDestination.DisplayName; }
        }

        /// <summary>
        /// Exposed properties.
        /// </summary>	
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string Connection = "REST";
            public const string Action = "Action";
            public const string Resource = "DestinationResource";
            public const string ExtendMetadata = "ExtendMetadata";
            public const string BatchSize = "BatchSize";
            public const string Parameter = "Parameter";
            public const string ErrorCode = "ErrorCode";
            public const string ErrorDescription = "ErrorDescription";
            public const string ErrorId = "Id";
        }

        #endregion

        #region Views

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            RemoveAllInputsOutputsAndCustomProperties();

            // Let the designer know which information is external.
            ComponentMetaData.ValidateExternalMetadata = true;
            // UsesDispositions enables the per-input error row disposition that _HandleResult and
            // _ProcessBuffers read.
            ComponentMetaData.UsesDispositions = true;

            ComponentMetaData.Description = Res.RestDestination.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description +
                "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" + 0;

            IDTSRuntimeConnection90 runtime = ComponentMetaData.RuntimeConnectionCollection.New();
            runtime.Name = Consts.Connection.ToString();
            runtime.Description = Res.RestDestination.ConnectionDescription;

            IDTSCustomProperty90 property = null;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = Consts.ComponentObject.ToString();
            property.Value = this;
            property.TypeConverter = "NOTBROWSABLE";
            property.Description = Res.RestDestination.Description;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = Consts.Action.ToString();
            property.Value = ActionTypes.Create;
            property.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            property.Description = Res.RestDestination.ActionDescription;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = Consts.Resource.ToString();
            property.Value = string.Empty;
            property.TypeConverter = Utils.GetTableEditor();
            property.Description = Res.RestDestination.ResourceDescription;
            property.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = Consts.ExtendMetadata.ToString();
            property.Value = string.Empty;
            property.UITypeEditor = Utils.GetTextEditor();
            property.Description = Res.RestDestination.ExtendMetadataDescription;
            property.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            property.State = DTSPersistState.PS_DEFAULT;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = Consts.BatchSize.ToString();
            property.Value = 200;
            property.Description = Res.RestDestination.BatchSizeDescription;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = Consts.Parameter.ToString();
            property.Value = string.Empty;
            property.UITypeEditor = Utils.GetTextEditor();
            property.Description = Res.RestDestination.ParameterDescription;
            property.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            IDTSInput90 newInput = ComponentMetaData.InputCollection.New();
            newInput.Name = Res.RestDestination.InputName;
            // HasSideEffects keeps the component from being removed when nothing is attached
            // downstream.
            newInput.HasSideEffects = true;
            newInput.ExternalMetadataColumnCollection.IsUsed = true;
            newInput.ErrorOrTruncationOperation = "Insert";
            newInput.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

            AddErrorOutput(Res.RestDestination.ErrorOutput, 0, 0);

            IDTSOutput90 errorOutput = ComponentMetaData.OutputCollection[0];

            IDTSOutputColumn90 errorIdOutput = errorOutput.OutputColumnCollection.New();
            errorIdOutput.Name = Consts.ErrorId;
            // The Id column is 36 characters wide. Longer IDs returned by the service will not
            // fit.
            errorIdOutput.SetDataTypeProperties(DataType.DT_WSTR, 36, 0, 0, 0);

            IDTSOutputColumn90 errorColumnOutput = errorOutput.OutputColumnCollection.New();
            errorColumnOutput.Name = Consts.ErrorDescription;
            errorColumnOutput.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            string res = Resource;

            if (String.IsNullOrEmpty(res))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071607640, out cancel, "DestinationResource", ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607640);
            }

            if (m_connection == null)
                throw new Exception(Res.Common.NoConnectionForMetadata);

            string[] resList = _GetResources();
            // Sorting makes child inputs be created in a stable order on every refresh.
            Array.Sort(resList);

            // Every input except the first is removed. Index 0 is the main input, and it is kept
            // so that its ID and attached path survive.
            for (int idx = ComponentMetaData.InputCollection.Count - 1; idx > 0; idx--)
                ComponentMetaData.InputCollection.RemoveObjectByIndex(idx);

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            input.InputColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.RemoveAll();

            ActionTypes action = Action;

            foreach (string _res in resList)
            {
                WelreRio.Rest.IResourceManager manager = _GetResourceManager(_res);

                // Nested child resources get no input under Delete.
                if (!String.IsNullOrEmpty(manager.Composite) && action == ActionTypes.Delete)
                    continue;

                WelreRio.Rest.IField[] fieldList = manager.GetFields();

                IDTSInput90 curInput = input;
                if (!String.IsNullOrEmpty(manager.Composite))
                {
                    curInput = ComponentMetaData.InputCollection.New();
                    curInput.Name = Utils.GetObjectName(_res);
                    curInput.ExternalMetadataColumnCollection.IsUsed = true;
                    curInput.HasSideEffects = true;
                }

                foreach (WelreRio.Rest.IField field in fieldList)
                {
                    // A field named "{}" never becomes a column.
                    if (field.Name == "{}")
                        continue;

                    switch (action)
                    {
                    case ActionTypes.Create:
                    case ActionTypes.Update:
                    case ActionTypes.Delete:
                    case ActionTypes.Upsert:
                        // Read-only fields are left out for every action. The switch exists so
                        // that an unknown action value fails loudly.
                        if (field.ReadOnly)
                            continue;
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
                    }

                    IDTSExternalMetadataColumn90 metaColumn = curInput.ExternalMetadataColumnCollection.New();
                    metaColumn.Name = field.Id;
                    metaColumn.DataType = (DataType)field.FieldType;
                    metaColumn.Length = field.Length;
                    metaColumn.Precision = field.Precision;
                    metaColumn.Scale = field.Scale;
                    metaColumn.CodePage = 0;
                }

                // A child input left with no writable columns is removed, so that no empty input
                // is exposed.
                if (!String.IsNullOrEmpty(manager.Composite) &&
                    curInput.ExternalMetadataColumnCollection.Count == 0)
                    ComponentMetaData.InputCollection.RemoveObjectByID(curInput.ID);
            }

            // The main input is renamed last, once the final number of inputs is known.
            input.Name = ComponentMetaData.InputCollection.Count == 1 ? Res.RestDestination.InputName : Utils.GetObjectName(res);
        }
        #endregion

        #region Event Handlers
        public override void AcquireConnections(Object transaction)
        {
            // m_connection is reset first, so that a failed acquire leaves it null and Validate
            // skips its external metadata checks.
            m_connection = null;

            IDTSRuntimeConnection90 runtime;
            try
            {
                runtime = ComponentMetaData.RuntimeConnectionCollection[Consts.Connection.ToString()];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.Connection.ToString());
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager90 manager = runtime.ConnectionManager;

            if (manager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, runtime.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                m_connection = (WelreRio.Rest.IConnection)manager.AcquireConnection(null);
                m_connection.Connect();
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        public override void PostExecute()
        {
            base.PostExecute();

            // Per-run state is dropped, so nothing from this run is carried into the next
            // execution.
            m_procs = null;
            m_inputIdx = null;
            m_errorIdx = null;
            m_errorBuffer = null;

            if (m_procException != null)
                throw new Exception("Processor Exception", m_procException);
        }

        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);
            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            // Only attaching or detaching the main input triggers the composite handling.
            if (inputID != input.ID) return;

            CompositeUtils.OnInputPathAttached(ComponentMetaData);
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);
            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            if (inputID != input.ID) return;

            CompositeUtils.OnInputPathDetached(ComponentMetaData);
        }
        #endregion

        #region Helpers
        internal ArrayList GetTables(ConnectionManager manager)
        {
            // The cached resource list is keyed by connection manager ID and action, so changing
            // either one reloads it.
            string nextTablesID = string.Format("{0}_{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);

            if (nextTablesID == m_prevTablesID)
                return m_tables;

            m_tables = new ArrayList();

            // A separate connection is opened here for design time, and it is always closed in the
            // finally block.
            WelreRio.Rest.IConnection connection = (WelreRio.Rest.IConnection)manager.AcquireConnection(null);
            connection.Connect();

            try
            {
                // The list call takes the action value plus one. For example, Create (0) is sent
                // as 1 and Upsert (3) as 4.
                string[] list = connection.GetResourceList((uint)Action + 1);
                Array.Sort(list);
                m_tables.AddRange(list);
                // The cache key is stored only after a successful load, so a failed call is
                // retried on the next request.
                m_prevTablesID = nextTablesID;
            }
            finally
            {
                connection.Close();
            }

            return m_tables;
        }

        /// <summary>
        /// The set of inputs and outputs is fixed and comes from the resource metadata, so users
        /// cannot add or remove them by hand.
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

        internal ActionTypes Action
        {
            get { return (ActionTypes)m_helper.GetProperty(Consts.Action.ToString()).Value; }
        }

        internal string Resource
        {
            get { return m_helper.GetPropertyAsString(Consts.Resource.ToString()); }
        }

        internal string ExtendMetadata
        {
            // This returns an empty string when the property is missing, as it can be in packages
            // saved without it.
            get { try { return m_helper.GetPropertyAsString(Consts.ExtendMetadata.ToString()); } catch { return string.Empty; } }
        }

        internal int BatchSize
        {
            get { return (int)m_helper.GetProperty(Consts.BatchSize.ToString()).Value; }
        }

        internal string Parameter
        {
            get { return m_helper.GetPropertyAsString(Consts.Parameter.ToString()); }
        }

        public RestDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        private void _ProcessBuffers()
        {
            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            IDTSOutput90 errorOutput = ComponentMetaData.OutputCollection[0];

            InputProcessor inProc = (InputProcessor)m_procs[input.ID];

            ArrayList inputRows = new ArrayList();
            ArrayList records = new ArrayList();

            int batchSize = BatchSize;

            try
            {
                while (inProc.NextInput())
                {
                    object[] inputData = inProc.GetInputData();

                    object record = null;
                    try
                    {
                        // A row that cannot be turned into a record is handled by the input's
                        // disposition before it reaches a batch. A redirected row gets the
                        // exception text and ErrorCode 1.
                        record = inProc.GetData();
                    }
                    catch (Exception ex)
                    {
                        switch (input.ErrorRowDisposition)
                        {
                        case DTSRowDisposition.RD_FailComponent:
                            throw;
                        case DTSRowDisposition.RD_IgnoreFailure:
                            // An ignored row is dropped and is never added to the batch.
                            continue;
                        case DTSRowDisposition.RD_RedirectRow:
                            if (m_errorBuffer != null)
                            {
                                m_errorBuffer.AddRow();
                                CompositeUtils.InsertInputToOutput(inputData, m_inputIdx, errorOutput, m_errorIdx, m_errorBuffer);
                                m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription], ex.ToString());
                                m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorCode], 1);
                            }
                            continue;
                        }
                    }

                    inputRows.Add(inputData);
                    records.Add(record);

                    // Rows are sent in groups of BatchSize, which defaults to 200. With 450 good
                    // rows, sends happen after rows 200 and 400, and the last 50 go out after the
                    // loop ends.
                    if (records.Count >= batchSize)
                        _SetupData(inputRows, records);
                }
                _SetupData(inputRows, records);
                _SetupData(inputRows, records);
            }
            catch (Exception ex)
            {
                // A failure is stored rather than rethrown because it happens on the worker
                // thread. Finish is called on the processor so that ProcessInput's HasFinished
                // check lets the join go ahead.
                m_procException = ex;
                inProc.Finish();
            }

            // End of rowset is signalled on every path, including after a failure, so the
            // downstream error path can complete.
            if (m_errorBuffer != null)
                m_errorBuffer.SetEndOfRowset();
        }

        private string[] _GetParameters()
        {
            // Parameters are entered one per line. Empty lines are dropped. A "\r" left before
            // each "\n" stays in the value.
            return Parameter.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Each manager receives the current ExtendMetadata and parameters, so property changes
        /// take effect the next time a manager is obtained.
        /// </summary>
        private WelreRio.Rest.IResourceManager _GetResourceManager(string name)
        {
            WelreRio.Rest.IResourceManager manager = m_connection.GetResourceManager(name);
            manager.ExtendMetadata = ExtendMetadata;
            manager.SetParameters(_GetParameters());
            return manager;
        }

        /// <summary>
        /// The main resource comes first, followed by its nested collections as reported by the
        /// resource manager.
        /// </summary>
        private string[] _GetResources()
        {
            ArrayList retVal = new ArrayList();

            string table = Resource;

            retVal.Add(table);

            WelreRio.Rest.IResourceManager manager = _GetResourceManager(table);
            retVal.AddRange(manager.GetCollections());

            return (string[])retVal.ToArray(typeof(System.String));
        }
        #endregion
    }
}
