#region Usings

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Data;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

#endregion

namespace WelreRio.SqlServer.SSIS
{
    using Res = global::Res.GpDestination;

    #region GpDestination

    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsPipelineComponentAttribute(
        ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.DestinationAdapter,
        LocalizationType = typeof(GpDestination),
        IconResource = "Dynamics.GpDestination.Icon.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.GpDestinationUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class GpDestination : PipelineComponent
    {
        #region Constants

        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string GpConnection = "DYNAMICS-GP";
            public const string Action = "Action";
            public const string Object = "DestinationObject";
            public const string ErrorDescription = "ErrorDescription";
        }

        #endregion

        #region Actions

        public enum ActionTypes
        {
            Create,
            Update,
            Delete,
            Void,
        }

        #endregion

        #region Fields

        private ComponentHelper m_helper;
        private WelreRio.Dynamics.Gp.IConnection m_connection;
        private string m_prevTablesID = string.Empty;
        private ArrayList m_tables;
        private Hashtable m_inputIdx;
        private Hashtable m_errorIdx;
        private Hashtable m_procs;               // input ID -> processor
        private Thread m_procThread;             // processor thread
        private Exception m_procException;   // processor exception, if any
        private PipelineBuffer m_errorBuffer;

        #endregion

        #region Constructors

        public GpDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        #endregion

        #region Component Overrides

        public override void Initialize()
        {
            base.Initialize();

            try
            {
                m_helper.CheckLicense();

                IDTSCustomProperty90 property = null;

                property = m_helper.GetProperty(Consts.ComponentObject);
                property.Value = this;
 
                property = m_helper.GetProperty(Consts.Action);
                property.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
 
                property = m_helper.GetProperty(Consts.Object);
                property.TypeConverter = Utils.GetTableEditor();

                // Setup output properties.

                IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
                output.SynchronousInputID = 0;
                output.ExclusionGroup = 0;
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                    out cancel, ex.Message);

                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            #if DEBUG
                throw;
            #endif
            }
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                InputProcessor proc = (InputProcessor) m_procs[inputID];

                // Queue the PipelineBuffer from the input to the processor 
                proc.QueueBuffer(ComponentMetaData, buffer);

                uint bufferRows = (uint) buffer.RowCount;

                IDTSInput90 input = ComponentMetaData.InputCollection[0];
                InputProcessor inputProc = (InputProcessor) m_procs[input.ID];
                if (inputProc.HasFinished())
                {
                    // Detach from thread.
                    m_procThread.Join();
                }

                ComponentMetaData.IncrementPipelinePerfCounter(103u, bufferRows);
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                    out cancel, ex.Message);
                ErrorSupport.FireErrorWithArgs(-1071607559,
                    out cancel, ComponentMetaData.IdentificationString);

                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
            if (output.IsAttached)
                m_errorBuffer = buffers[0];
        }

        #endregion

        #region DesignTime

        public override DTSValidationStatus Validate()
        {
            if (null != m_connection
                && ComponentMetaData.ValidateExternalMetadata
                && 0 == ComponentMetaData.InputCollection.Count)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            DTSValidationStatus vStatus = base.Validate();
            if (DTSValidationStatus.VS_ISCORRUPT == vStatus)
                return vStatus;

            // Only one output.

            if (1 != ComponentMetaData.OutputCollection.Count)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071636456,
                    out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int synchronousInputId = -1;
            int exclusionGroup = -1;
            if (!GetErrorOutputInfo(ref synchronousInputId, ref exclusionGroup))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-939524088,
                    out cancel, ComponentMetaData.InputCollection[0].ID);

                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (null == this.Object || 0 == this.Object.Length)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636414,
                    out cancel);

                return DTSValidationStatus.VS_ISBROKEN;
            }

            return CompositeUtils.DestinationValidate(this);
        }

        #endregion

        #region Execution

        public override void PreExecute()
        {
            base.PreExecute();
        
            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            // Cache buffer columns index.

            Hashtable inputsCols = m_helper.GetInputColumnsIndex();
            m_inputIdx = new Hashtable();
            foreach (IDTSInputColumn90 inputColumn in input.InputColumnCollection)
                m_inputIdx[inputColumn.LineageID] = BufferManager.FindColumnByLineageID(input.Buffer,
                    inputColumn.LineageID);

            // Allocate buffers.

            m_procs = new Hashtable();
            foreach (DictionaryEntry dictItem in inputsCols)
            {
                IDTSInput90 dtsInput = ComponentMetaData.InputCollection[dictItem.Key];
                Hashtable cols = (Hashtable) dictItem.Value;
                string name = dtsInput.Name.Replace("_",".");

                InputProcessor proc = new InputProcessor(m_connection.GetObject(name));
                proc.SetColumns(cols);

                m_procs[dtsInput.ID] = proc;
            }

            CompositeUtils.DestinationSetupChildren(ComponentMetaData, m_procs);
 
            // Allocate error columns.

            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
            m_errorIdx = new Hashtable();
            foreach (IDTSOutputColumn90 column in output.OutputColumnCollection)
                m_errorIdx[column.Name] = m_helper.GetColumnBufferIndex(output.Buffer, output, column.Name);

            // Start execution.

            m_procThread = new Thread(_ProcessBuffers);
            m_procThread.Start();
        }

        public override void PostExecute()
        {
            base.PostExecute();

            // Dispose of buffers.
            m_procs = null;
            m_inputIdx = null;
            m_errorIdx = null;
            m_errorBuffer = null;

            if (m_procException != null)
                throw new Exception("Processor Exception", m_procException);
        }

        public override void AcquireConnections(object transaction)
        {
            m_connection = null;

            // Get the connection
            IDTSRuntimeConnection90 conn;
            try
            {
                conn = ComponentMetaData.RuntimeConnectionCollection[Consts.GpConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878,
                    out cancel, Consts.GpConnection);
                    
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager90 connMgr = conn.ConnectionManager;
            if (null == connMgr)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877,
                    out cancel, conn.ConnectionManagerID);
                    
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                m_connection = (WelreRio.Dynamics.Gp.IConnection) connMgr.AcquireConnection(null);
                m_connection.Connect();
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540,
                    out cancel, ex.Message);
                    
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        public override void ReleaseConnections()
        {
            if (null != m_connection)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        #endregion

        #region ProvideComponentProperties

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            // Provide comprehensive help / version info.
            ComponentMetaData.Description = Res.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description + "; " +
                "WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" +
                0;

            // Add connection to Dynamics GP.

            IDTSRuntimeConnection90 conn = ComponentMetaData.RuntimeConnectionCollection.New();
            conn.Name = Consts.GpConnection;
            conn.Description = Res.ConnectionDescription;

            IDTSCustomProperty90 property = null;

            // Add custom properties to the component.
            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = GpDestination.Consts.ComponentObject;
            property.Value = this;
            property.TypeConverter = "NOTBROWSABLE";
            property.Description = Res.Description;

            // This should only be settable from within the editor.
            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = GpDestination.Consts.Action;
            property.Value = ActionTypes.Create;
            property.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            property.Description = Res.ActionDescription;

            property = ComponentMetaData.CustomPropertyCollection.New();
            property.Name = GpDestination.Consts.Object;
            property.Value = string.Empty;
            property.TypeConverter = Utils.GetTableEditor();
            property.Description = Res.ObjectDescription;

            AddErrorOutput(Res.ErrorOutput, 0, 0);
            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

            IDTSOutputColumn90 error_column = output.OutputColumnCollection.New();
            error_column.Name = Consts.ErrorDescription;
            error_column.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        #endregion

        #region ReinitializeMetaData

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            if (null == this.Object || 0 == this.Object.Length)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071607640,
                    out cancel, "DestinationObject", ComponentMetaData.IdentificationString);
                    
                throw new PipelineComponentHResultException(-1071607640);
            }

            if (null == this.m_connection)
                throw new Exception(global::Res.Common.NoConnectionForMetadata);

            string[] objs = this.m_connection.GetCompositeObjectList(this.Object);

            CompositeUtils.OnInputPathDetached(ComponentMetaData);
            ComponentMetaData.InputCollection.RemoveAll();

            ActionTypes action = this.Action;

            foreach (string obj in objs)
            {
                WelreRio.Dynamics.Gp.IObject dynObject = this.m_connection.GetObject(obj);

                if (dynObject.IsComposite && (ActionTypes.Delete == action || ActionTypes.Void == action))
                    continue;

                WelreRio.Dynamics.Gp.IProperty[] dynProps = dynObject.GetProperties(false);
                Array.Sort(dynProps, delegate(WelreRio.Dynamics.Gp.IProperty p1, WelreRio.Dynamics.Gp.IProperty p2)
                {
                    return p1.Name.CompareTo(p2.Name);
                });

                IDTSInput90 dtsInput = ComponentMetaData.InputCollection.New();
                dtsInput.Name = Utils.GetObjectName(obj);
                dtsInput.ExternalMetadataColumnCollection.IsUsed = true;
                dtsInput.HasSideEffects = true;
                if (!dynObject.IsComposite)
                {
                    dtsInput.ErrorOrTruncationOperation = "Insert";
                    dtsInput.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                }

                foreach (WelreRio.Dynamics.Gp.IProperty dynProp in dynProps)
                {
                    switch (action)
                    {
                        case ActionTypes.Delete:
                        case ActionTypes.Void:
                            if (!dynProp.IsKey)
                                continue;
                            break;
                    }

                    IDTSExternalMetadataColumn90 dtsCol = dtsInput.ExternalMetadataColumnCollection.New();
                    dtsCol.Name = dynProp.Name;
                    dtsCol.DataType = (DataType)dynProp.PropertyType;
                    dtsCol.Length = dynProp.Length;
                    dtsCol.Precision = dynProp.Precision;
                    dtsCol.Scale = dynProp.Scale;
                    dtsCol.CodePage = 0;
                }
            }

            CompositeUtils.OnInputPathAttached(ComponentMetaData);
        }

        #endregion

        #region Notifications

        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            if (inputID != input.ID)
                return;

            CompositeUtils.OnInputPathAttached(ComponentMetaData);
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            if (inputID != input.ID)
                return;

            CompositeUtils.OnInputPathDetached(ComponentMetaData);
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.DisplayName;
            }
        }

        internal ActionTypes Action
        {
            get
            {
                return (ActionTypes) m_helper.GetProperty(Consts.Action).Value;
            }
        }

        internal string Object
        {
            get
            {
                return m_helper.GetPropertyAsString(Consts.Object);
            }
        }
        
        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            string id = string.Format("{0}_{1}", 
                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
                Action);
    
            if (id == m_prevTablesID)
                return m_tables;

            m_tables = new ArrayList();

            WelreRio.Dynamics.Gp.IConnection conn =
                (WelreRio.Dynamics.Gp.IConnection) manager.AcquireConnection(null);

            try
            {
                uint[] types = new uint[] { 2u, 3u, 4u, 5u };

                m_tables.AddRange(conn.GetObjectList(types[(int) Action]));
                m_tables.Sort();

                m_prevTablesID = id;
            }
            finally
            {
                conn.Close();
            }

            return m_tables;
        }

        #endregion

        #region Component Interface Redirects

        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611890,
                out cancel);

            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888,
                out cancel);

            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889,
                out cancel);

            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611887,
                out cancel);

            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex,
            string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879,
                out cancel);

            throw new PipelineComponentHResultException(-1071611879);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611880,
                out cancel);

            throw new PipelineComponentHResultException(-1071611880);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale,
            int codePage)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #region Helper Classes

        internal class InputProcessor : CompositeInputProcessor
        {
            #region Fields

            private WelreRio.Dynamics.Gp.IObject m_object;

            #endregion

            #region Constructors

            public InputProcessor(WelreRio.Dynamics.Gp.IObject obj)
            {
                m_object = obj;
            }
            
            #endregion

            #region CompositeProcessor Overloads

            public WelreRio.Dynamics.Gp.IObject GetObject()
            {
                return m_object;
            }

            #endregion

            #region CompositeInputProcessor Overloads

            protected override bool IsParent(CompositeProcessor proc)
            {
                InputProcessor inProc = (InputProcessor) proc;
                return inProc.m_object.Name.StartsWith(m_object.Name + ".");
            }

            protected override bool IsComposite()
            {
                return m_object.IsComposite;
            }

            protected override object WriteRecord(PipelineBuffer buffer)
            {
                object dynRec = m_object.NewObject(false);

                foreach (DictionaryEntry entry in m_colsMap)
                {
                    string name = (string)entry.Key;
                    int colIndex = (int) entry.Value;

                    object value = ReadColumnValue(buffer, name);
         
                    try
                    {
                        m_object.SetPropertyValue(dynRec, name, value);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format(global::Res.Common.FailedToProcess_2P, value, name), ex);
                    }
                }

                foreach (CompositeProcessor childProc in m_children)
                {
                    InputProcessor inProc = (InputProcessor) childProc;
                    inProc.GetObject().UpdateComposite(dynRec, string.Empty, inProc.GetData());
                }
 
                return dynRec;
            }

            #endregion
        }

        #endregion

        #region Runtime

        private void _ProcessBuffers()
        {
            IDTSInput90 inputMetaData = ComponentMetaData.InputCollection[0];
            IDTSOutput90 outputMetaData = ComponentMetaData.OutputCollection[0];
            ActionTypes action = Action;
            InputProcessor inProc = (InputProcessor) m_procs[inputMetaData.ID];

            try
            {
                while (inProc.NextInput())
                {
                    try
                    {
                        object dynObj = inProc.GetData();

                        switch (action)
                        {
                            case ActionTypes.Create:
                                inProc.GetObject().Create(dynObj);
                                break;
                            case ActionTypes.Update:
                                inProc.GetObject().Update(dynObj);
                                break;
                            case ActionTypes.Delete:
                                inProc.GetObject().Delete(dynObj);
                                break;
                            case ActionTypes.Void:
                                inProc.GetObject().Void(dynObj);
                                break;
                            default:
                                throw new Exception(string.Format(global::Res.Common.UnhandledType_1P, action));
                        }
                    }
                    catch (Exception ex)
                    {
                        switch (inputMetaData.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_NotUsed:
                            case DTSRowDisposition.RD_FailComponent:
                                throw;

                            case DTSRowDisposition.RD_RedirectRow:
                                if (null != m_errorBuffer)
                                {
                                    m_errorBuffer.AddRow();
                                    CompositeUtils.InsertInputToOutput(inProc.GetInputData(), m_inputIdx,
                                        outputMetaData, m_errorIdx, m_errorBuffer);
                                    m_helper.SetErrorColumn(m_errorBuffer, (int)m_errorIdx[Consts.ErrorDescription],
                                        ex.ToString());
                                }
                                break;

                            case DTSRowDisposition.RD_IgnoreFailure:
                                break;
                        }
                    }
                } // while
            }
            catch (Exception ex)
            {
                m_procException = ex;
                inProc.Finish();
            }

            if (null != m_errorBuffer)
                m_errorBuffer.SetEndOfRowset();
        }

        #endregion
    }

    #endregion    
}

namespace Res
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class GpDestination
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal GpDestination()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager(
                        "Dynamics.GpDestination.GpDestination", typeof(GpDestination).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ActionDescription
        {
            get
            {
                return ResourceManager.GetString("ActionDescription", resourceCulture);
            }
        }

        internal static string ConnectionDescription
        {
            get
            {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string DescriptionUI
        {
            get
            {
                return ResourceManager.GetString("DescriptionUI", resourceCulture);
            }
        }

        internal static string DisplayName
        {
            get
            {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }

        internal static string ErrorOutput
        {
            get
            {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }

        internal static string GeneralTab
        {
            get
            {
                return ResourceManager.GetString("GeneralTab", resourceCulture);
            }
        }

        internal static string ObjectDescription
        {
            get
            {
                return ResourceManager.GetString("ObjectDescription", resourceCulture);
            }
        }

        internal static string ObjectNotSpecified
        {
            get
            {
                return ResourceManager.GetString("ObjectNotSpecified", resourceCulture);
            }
        }

        internal static string Title
        {
            get
            {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
