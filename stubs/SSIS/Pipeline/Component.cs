// Stand-in for SSIS: a data flow component's metadata and the design-time wrapper that drives its managed code.
using System;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
    internal sealed class ComponentMetaData : MetaObject, IDTSComponentMetaData100
    {
        internal InputCollection Inputs;
        internal OutputCollection Outputs;
        internal ComponentWrapper Designer;

        /// <summary>In the designer, the task host of the data flow holding the component, which hands out its variables.</summary>
        internal DtsContainer VariableDispenser { get { return (Model.VariableDispenser as Microsoft.SqlServer.Dts.Runtime.VariableDispenser)?.Container; } }

        internal ComponentMetaData Init()
        {
            Inputs = new InputCollection(Model, this);
            Outputs = new OutputCollection(Model, this);
            CustomPropertyCollection = new CustomPropertyCollection(Model);
            RuntimeConnectionCollection = new RuntimeConnectionCollection(Model);
            return this;
        }

        public string ComponentClassID { get; set; }
        public string ContactInfo { get; set; }
        public int Version { get; set; }
        public int LocaleID { get; set; } = System.Globalization.CultureInfo.CurrentCulture.LCID;
        public int PipelineVersion { get; set; }
        public bool UsesDispositions { get; set; }
        public bool ValidateExternalMetadata { get; set; } = true;
        public IDTSInputCollection100 InputCollection { get { return Inputs; } }
        public IDTSOutputCollection100 OutputCollection { get { return Outputs; } }
        public IDTSCustomPropertyCollection100 CustomPropertyCollection { get; private set; }
        public IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection { get; private set; }

        public override DTSObjectType ObjectType
        {
            get
            {
                if (Inputs.Count == 0) return DTSObjectType.OT_SOURCE_ADAPTER;
                if (Outputs.Items.All(o => o.IsErrorOut)) return DTSObjectType.OT_DESTINATION_ADAPTER;
                return DTSObjectType.OT_TRANSFORM_ADAPTER;
            }
        }

        /// <summary>Creates the managed component named by ComponentClassID (once) and gives its design-time wrapper.</summary>
        public CManagedComponentWrapper Instantiate()
        {
            if (Designer == null)
            {
                var type = Application.ResolveType(ComponentClassID)
                    ?? throw new System.Runtime.InteropServices.COMException("The component " + ComponentClassID + " cannot be created.", HResults.DTS_E_OBJECTNOTFOUND);
                var component = (PipelineComponent)Activator.CreateInstance(type);
                Designer = new ComponentWrapper(this, component);
            }
            return Designer;
        }

        IDTSComponentEvents100 Events { get { return Model.Events; } }

        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            cancel = false;
            if (Events != null) Events.FireError(errorCode, subComponent ?? Name, description, helpFile, helpContext, out cancel);
            else Model.Pipe?.DesignEvents.Add("Error: " + description);
        }

        public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
        {
            Events?.FireWarning(warningCode, subComponent ?? Name, description, helpFile, helpContext);
        }

        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            Events?.FireInformation(informationCode, subComponent ?? Name, description, helpFile, helpContext, ref fireAgain);
        }

        public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
        {
            Events?.FireProgress(progressDescription, percentComplete, progressCountLow, progressCountHigh, subComponent ?? Name, ref fireAgain);
        }

        public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain)
        {
            Events?.FireCustomEvent(eventName, eventText, ref arguments, subComponent ?? Name, ref fireAgain);
        }

        public void PostLogMessage(string eventName, string computerName, string messageText, DateTime startTime, DateTime endTime, int dataCode, ref byte[] dataBytes)
        {
            (Events as IDTSLogging100)?.Log(eventName, computerName ?? Environment.MachineName, Environment.UserName, Name, string.Empty, string.Empty, messageText, startTime, endTime, dataCode, ref dataBytes);
        }

        public bool IsDefaultLocale { get { return LocaleID == 0 || LocaleID == System.Globalization.CultureInfo.CurrentCulture.LCID; } }

        public IDTSComponentView100 GetComponentView() { return null; }

        public DTSValidationStatus Validate() { return Designer?.Validate() ?? DTSValidationStatus.VS_ISVALID; }

        public string GetErrorDescription(int hrError)
        {
            return "Error 0x" + hrError.ToString("X8") + ".";
        }

        public void IncrementPipelinePerfCounter(uint counterId, uint increment) { }

        internal long RowsRead, RowsWritten;
        public void IncrementRowsRead(long numberOfRows) { System.Threading.Interlocked.Add(ref RowsRead, numberOfRows); }
        public void IncrementRowsWritten(long numberOfRows) { System.Threading.Interlocked.Add(ref RowsWritten, numberOfRows); }

        public bool AreInputColumnsValid
        {
            get { return Inputs.Items.All(i => i.Columns.Items.All(c => i.AvailableColumns().Any(a => a.LineageID == c.LineageID))); }
        }

        public void RemoveInvalidInputColumns()
        {
            foreach (var i in Inputs.Items)
                foreach (var c in i.Columns.Items.ToList())
                    if (!i.AvailableColumns().Any(a => a.LineageID == c.LineageID))
                        i.Columns.RemoveObjectByID(c.ID);
        }
    }

    internal sealed class ComponentMetaDataCollection : MetaCollection<IDTSComponentMetaData100, ComponentMetaData>, IDTSComponentMetaDataCollection100
    {
        internal ComponentMetaDataCollection(PipeModel m) : base(m, () => new ComponentMetaData(), c => c.Init()) { }
    }

    /// <summary>The design-time face of a managed component: each call goes to the component's own method.</summary>
    internal sealed class ComponentWrapper : CManagedComponentWrapper, IDTSManagedComponent100
    {
        internal readonly ComponentMetaData MetaData;
        internal readonly PipelineComponent Component;

        public ComponentWrapper(ComponentMetaData metaData, PipelineComponent component)
        {
            MetaData = metaData;
            Component = component;
            component.Attach(metaData);
        }

        public object InnerObject { get { return Component; } }
        public void ProvideComponentProperties() { Component.ProvideComponentProperties(); }
        public DTSValidationStatus Validate() { return Component.Validate(); }
        public void ReinitializeMetaData() { Component.ReinitializeMetaData(); }
        public void AcquireConnections(object pTransaction) { Component.AcquireConnections(pTransaction); }
        public void ReleaseConnections() { Component.ReleaseConnections(); }
        public IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue) { return Component.SetComponentProperty(propertyName, propertyValue); }
        public IDTSInputColumn100 SetUsageType(int lInputID, IDTSVirtualInput100 pIDTSVirtualInputObject, int lLineageID, DTSUsageType eUsageType) { return Component.SetUsageType(lInputID, pIDTSVirtualInputObject, lLineageID, eUsageType); }
        public IDTSOutput100 InsertOutput(DTSInsertPlacement eInsertPlacement, int lOutputID) { return Component.InsertOutput(eInsertPlacement, lOutputID); }
        public IDTSInput100 InsertInput(DTSInsertPlacement eInsertPlacement, int lInputID) { return Component.InsertInput(eInsertPlacement, lInputID); }
        public void DeleteInput(int lInputID) { Component.DeleteInput(lInputID); }
        public void DeleteOutput(int lOutputID) { Component.DeleteOutput(lOutputID); }
        public IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description) { return Component.InsertOutputColumnAt(outputID, outputColumnIndex, name, description); }
        public void DeleteOutputColumn(int lOutputID, int lOutputColumnID) { Component.DeleteOutputColumn(lOutputID, lOutputColumnID); }
        public void SetOutputColumnDataTypeProperties(int lOutputID, int lOutputColumnID, DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage) { Component.SetOutputColumnDataTypeProperties(lOutputID, lOutputColumnID, eDataType, lLength, lPrecision, lScale, lCodePage); }
        public IDTSExternalMetadataColumn100 InsertExternalMetadataColumnAt(int iID, int iExternalMetadataColumnIndex, string strName, string strDescription) { return Component.InsertExternalMetadataColumnAt(iID, iExternalMetadataColumnIndex, strName, strDescription); }
        public void DeleteExternalMetadataColumn(int iID, int iExternalMetadataColumnID) { Component.DeleteExternalMetadataColumn(iID, iExternalMetadataColumnID); }
        public void MapInputColumn(int lInputID, int lInputColumnID, int lExternalMetadataColumnID) { Component.MapInputColumn(lInputID, lInputColumnID, lExternalMetadataColumnID); }
        public void MapOutputColumn(int lOutputID, int lOutputColumnID, int lExternalMetadataColumnID, bool bMatch) { Component.MapOutputColumn(lOutputID, lOutputColumnID, lExternalMetadataColumnID, bMatch); }
        public void OnInputPathAttached(int lInputID) { Component.OnInputPathAttached(lInputID); }
        public void OnOutputPathAttached(int lOutputID) { Component.OnOutputPathAttached(lOutputID); }
        public void OnInputPathDetached(int lInputID) { Component.OnInputPathDetached(lInputID); }
        public void OnOutputPathDetached(int lOutputID) { Component.OnOutputPathDetached(lOutputID); }
        public IDTSCustomProperty100 SetInputProperty(int lInputID, string propertyName, object propertyValue) { return Component.SetInputProperty(lInputID, propertyName, propertyValue); }
        public IDTSCustomProperty100 SetOutputProperty(int lOutputID, string propertyName, object propertyValue) { return Component.SetOutputProperty(lOutputID, propertyName, propertyValue); }
        public IDTSCustomProperty100 SetInputColumnProperty(int lInputID, int lInputColumnID, string propertyName, object propertyValue) { return Component.SetInputColumnProperty(lInputID, lInputColumnID, propertyName, propertyValue); }
        public IDTSCustomProperty100 SetOutputColumnProperty(int lOutputID, int lOutputColumnID, string propertyName, object propertyValue) { return Component.SetOutputColumnProperty(lOutputID, lOutputColumnID, propertyName, propertyValue); }
        public IDTSCustomProperty100 SetExternalMetadataColumnProperty(int iID, int iExternalMetadataColumnID, string propertyName, object propertyValue) { return Component.SetExternalMetadataColumnProperty(iID, iExternalMetadataColumnID, propertyName, propertyValue); }
        public void SetExternalMetadataColumnDataTypeProperties(int iOutputID, int iExternalMetadataColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage) { Component.SetExternalMetadataColumnDataTypeProperties(iOutputID, iExternalMetadataColumnID, eDataType, iLength, iPrecision, iScale, iCodePage); }
        public void OnDeletingInputColumn(int lInputID, int lInputColumnID) { Component.OnDeletingInputColumn(lInputID, lInputColumnID); }
        public void PerformUpgrade(int lPipelineVersion) { Component.PerformUpgrade(lPipelineVersion); }
    }
}
