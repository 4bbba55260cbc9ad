// Stand-in for SSIS: the data flow's metadata interfaces and enumerations (Microsoft.SqlServer.Dts.Pipeline.Wrapper).
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
    public enum DTSValidationStatus { VS_ISVALID = 0, VS_ISBROKEN = 1, VS_NEEDSNEWMETADATA = 2, VS_ISCORRUPT = 3, VS_NEEDSCANCEL = 4 }
    public enum DTSUsageType { UT_READONLY = 0, UT_READWRITE = 1, UT_IGNORED = 2 }
    public enum DTSRowDisposition { RD_NotUsed = 0, RD_IgnoreFailure = 1, RD_RedirectRow = 2, RD_FailComponent = 3, RD_NotificationOnly = 4 }
    public enum DTSInsertPlacement { IP_BEFORE = 0, IP_AFTER = 1 }
    public enum DTSCustomPropertyExpressionType { CPET_NONE = 0, CPET_NOTIFY = 1, CPET_DEFAULT = CPET_NONE, CPET_OTHER = 2, DCPET_CPET_EXPRESSION_PLACEHOLDER = CPET_NOTIFY }
    public enum DTSPersistState { PS_DEFAULT = 0, PS_PERSISTASHEX = 1, PS_PERSISTASCDATA = 2, PS_PERSISTASTEXT = 3 }
    public enum DTSPersistenceFormat { PF_XML = 0, PF_BINARY = 1 }
    public enum DTSErrorOrTruncationOperation { }

    [Flags]
    public enum DTSObjectType
    {
        OT_NOOBJECT = 0, OT_INPUT = 1, OT_OUTPUT = 2, OT_INPUTCOLUMN = 4, OT_OUTPUTCOLUMN = 8, OT_EXTERNALMETADATACOLUMN = 16,
        OT_CUSTOMPROPERTY = 32, OT_RUNTIMECONNECTION = 64, OT_PATH = 128, OT_VIRTUALINPUT = 256,
        OT_VIRTUALINPUTCOLUMN = 512, OT_COMPONENT = 1024,
        OT_SOURCE_ADAPTER = 0x10000 | OT_COMPONENT, OT_TRANSFORM_ADAPTER = 0x20000 | OT_COMPONENT,
        OT_DESTINATION_ADAPTER = 0x40000 | OT_COMPONENT,
        OT_DATAFLOW_COMPONENT = OT_SOURCE_ADAPTER | OT_TRANSFORM_ADAPTER | OT_DESTINATION_ADAPTER,
    }

    public interface IDTSObject100
    {
        int ID { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string IdentificationString { get; }
        DTSObjectType ObjectType { get; }
    }

    public interface IDTSCustomProperty100 : IDTSObject100
    {
        object Value { get; set; }
        string TypeConverter { get; set; }
        string UITypeEditor { get; set; }
        DTSCustomPropertyExpressionType ExpressionType { get; set; }
        DTSPersistState State { get; set; }
        bool ContainsID { get; set; }
        bool EncryptionRequired { get; set; }
    }

    public interface IDTSCustomPropertyCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSCustomProperty100 this[object index] { get; }
        IDTSCustomProperty100 New();
        IDTSCustomProperty100 NewAt(int lIndex);
        void RemoveObjectByID(int lID);
        void RemoveObjectByIndex(object index);
        void RemoveAll();
        IDTSCustomProperty100 GetObjectByID(int lID);
        int FindObjectIndexByID(int lID);
        IDTSCustomProperty100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSColumnDataType100
    {
        DataType DataType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        int CodePage { get; }
    }

    public interface IDTSExternalMetadataColumn100 : IDTSObject100
    {
        DataType DataType { get; set; }
        int Length { get; set; }
        int Precision { get; set; }
        int Scale { get; set; }
        int CodePage { get; set; }
        int MappedColumnID { get; set; }
        IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }
    }

    public interface IDTSExternalMetadataColumnCollection100 : IEnumerable
    {
        int Count { get; }
        bool IsUsed { get; set; }
        IDTSExternalMetadataColumn100 this[object index] { get; }
        IDTSExternalMetadataColumn100 New();
        IDTSExternalMetadataColumn100 NewAt(int lIndex);
        void RemoveObjectByID(int lID);
        void RemoveObjectByIndex(object index);
        void RemoveAll();
        IDTSExternalMetadataColumn100 GetObjectByID(int lID);
        int FindObjectIndexByID(int lID);
        IDTSExternalMetadataColumn100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSOutputColumn100 : IDTSObject100
    {
        int LineageID { get; set; }
        DataType DataType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        int CodePage { get; }
        void SetDataTypeProperties(DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage);
        int ExternalMetadataColumnID { get; set; }
        int MappedColumnID { get; set; }
        int SortKeyPosition { get; set; }
        int ComparisonFlags { get; set; }
        int SpecialFlags { get; set; }
        DTSRowDisposition ErrorRowDisposition { get; set; }
        DTSRowDisposition TruncationRowDisposition { get; set; }
        string ErrorOrTruncationOperation { get; set; }
        IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }
    }

    public interface IDTSOutputColumnCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSOutputColumn100 this[object index] { get; }
        IDTSOutputColumn100 New();
        IDTSOutputColumn100 NewAt(int lIndex);
        void RemoveObjectByID(int lID);
        void RemoveObjectByIndex(object index);
        void RemoveAll();
        IDTSOutputColumn100 GetObjectByID(int lID);
        IDTSOutputColumn100 GetOutputColumnByLineageID(int lineageID);
        int FindObjectIndexByID(int lID);
        IDTSOutputColumn100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSInputColumn100 : IDTSObject100
    {
        int LineageID { get; set; }
        DataType DataType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        int CodePage { get; }
        DTSUsageType UsageType { get; set; }
        int ExternalMetadataColumnID { get; set; }
        int MappedColumnID { get; set; }
        int SortKeyPosition { get; }
        int ComparisonFlags { get; }
        string UpstreamComponentName { get; }
        bool IsValid { get; }
        bool IsAssociatedWithOutputColumn { get; }
        string DescribeRedirectedErrorCode(int hrErrorCode);
        DTSRowDisposition ErrorRowDisposition { get; set; }
        DTSRowDisposition TruncationRowDisposition { get; set; }
        string ErrorOrTruncationOperation { get; set; }
        IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }
    }

    public interface IDTSInputColumnCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSInputColumn100 this[object index] { get; }
        IDTSInputColumn100 New();
        IDTSInputColumn100 NewAt(int lIndex);
        void RemoveObjectByID(int lID);
        void RemoveObjectByIndex(object index);
        void RemoveAll();
        IDTSInputColumn100 GetObjectByID(int lID);
        int FindObjectIndexByID(int lID);
        IDTSInputColumn100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
        IDTSInputColumn100 GetInputColumnByLineageID(int lineageID);
        IDTSInputColumn100 GetInputColumnByName(string virtualInputName, string name);
    }

    public interface IDTSVirtualInputColumn100 : IDTSObject100
    {
        int LineageID { get; }
        DataType DataType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        int CodePage { get; }
        DTSUsageType UsageType { get; }
        int SortKeyPosition { get; }
        int ComparisonFlags { get; }
        int SpecialFlags { get; }
        string UpstreamComponentName { get; }
        int UpstreamComponentID { get; }
        int ExternalMetadataColumnID { get; }
        int MappedColumnID { get; }
        string NewName { get; set; }
        string NewDescription { get; set; }
        string SourceComponent { get; }
        bool IsAssociatedWithOutputColumn { get; }
        string DescribeRedirectedErrorCode(int hrErrorCode);
    }

    public interface IDTSVirtualInputColumnCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSVirtualInputColumn100 this[object index] { get; }
        IDTSVirtualInputColumn100 GetObjectByID(int lID);
        IDTSVirtualInputColumn100 GetVirtualInputColumnByLineageID(int lineageID);
        IDTSVirtualInputColumn100 GetVirtualInputColumnByName(string componentName, string columnName);
        int FindObjectIndexByID(int lID);
        IDTSVirtualInputColumn100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSVirtualInput100 : IDTSObject100
    {
        IDTSVirtualInputColumnCollection100 VirtualInputColumnCollection { get; }
        int SetUsageType(int lLineageID, DTSUsageType eUsageType);
        bool IsSorted { get; }
        int SourceLocale { get; }
    }

    public interface IDTSInput100 : IDTSObject100
    {
        IDTSInputColumnCollection100 InputColumnCollection { get; }
        IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get; }
        IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }
        IDTSVirtualInput100 GetVirtualInput();
        IDTSComponentMetaData100 Component { get; }
        bool IsAttached { get; }
        bool IsSorted { get; }
        bool HasSideEffects { get; set; }
        bool Dangling { get; set; }
        int Buffer { get; }
        int BufferBase { get; }
        int SourceLocale { get; }
        bool AreInputColumnsAssociatedWithOutputColumns { get; }
        void SuggestNameBasedLineageIDMappings(ref int[] inputCols, ref int[] outputCols);
        DTSRowDisposition ErrorRowDisposition { get; set; }
        DTSRowDisposition TruncationRowDisposition { get; set; }
        string ErrorOrTruncationOperation { get; set; }
    }

    public interface IDTSInputCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSInput100 this[object index] { get; }
        IDTSInput100 New();
        IDTSInput100 NewAt(int lIndex);
        void RemoveObjectByID(int lID);
        void RemoveObjectByIndex(object index);
        void RemoveAll();
        IDTSInput100 GetObjectByID(int lID);
        IDTSInput100 FindObjectByID(int lID);
        int FindObjectIndexByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSOutput100 : IDTSObject100
    {
        IDTSOutputColumnCollection100 OutputColumnCollection { get; }
        IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get; }
        IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }
        IDTSComponentMetaData100 Component { get; }
        int SynchronousInputID { get; set; }
        int ExclusionGroup { get; set; }
        bool IsErrorOut { get; set; }
        bool IsSorted { get; set; }
        bool IsAttached { get; }
        bool HasSideEffects { get; set; }
        bool Dangling { get; set; }
        bool DeleteOutputOnPathDetached { get; set; }
        int Buffer { get; }
        DTSRowDisposition ErrorRowDisposition { get; set; }
        DTSRowDisposition TruncationRowDisposition { get; set; }
        string ErrorOrTruncationOperation { get; set; }
    }

    public interface IDTSOutputCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSOutput100 this[object index] { get; }
        IDTSOutput100 New();
        IDTSOutput100 NewAt(int lIndex);
        void RemoveObjectByID(int lID);
        void RemoveObjectByIndex(object index);
        void RemoveAll();
        IDTSOutput100 GetObjectByID(int lID);
        IDTSOutput100 FindObjectByID(int lID);
        int FindObjectIndexByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSRuntimeConnection100 : IDTSObject100
    {
        string ConnectionManagerID { get; set; }
        IDTSConnectionManager100 ConnectionManager { get; set; }
        void ReleaseConnectionManager();
    }

    public interface IDTSRuntimeConnectionCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSRuntimeConnection100 this[object index] { get; }
        IDTSRuntimeConnection100 New();
        IDTSRuntimeConnection100 NewAt(int lIndex);
        void RemoveObjectByID(int lID);
        void RemoveObjectByIndex(object index);
        void RemoveAll();
        IDTSRuntimeConnection100 GetObjectByID(int lID);
        IDTSRuntimeConnection100 GetRuntimeConnectionByName(string name);
        int FindObjectIndexByID(int lID);
        IDTSRuntimeConnection100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSComponentMetaData100 : IDTSObject100
    {
        string ComponentClassID { get; set; }
        string ContactInfo { get; set; }
        int Version { get; set; }
        int LocaleID { get; set; }
        int PipelineVersion { get; set; }
        bool UsesDispositions { get; set; }
        bool ValidateExternalMetadata { get; set; }
        IDTSInputCollection100 InputCollection { get; }
        IDTSOutputCollection100 OutputCollection { get; }
        IDTSCustomPropertyCollection100 CustomPropertyCollection { get; }
        IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection { get; }
        CManagedComponentWrapper Instantiate();
        void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel);
        void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext);
        void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain);
        void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain);
        void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain);
        void PostLogMessage(string logEntryName, string computerName, string executionID, DateTime startTime, DateTime endTime, int dataCode, ref byte[] dataBytes);
        string GetErrorDescription(int hrError);
        bool IsDefaultLocale { get; }
        IDTSComponentView100 GetComponentView();
        DTSValidationStatus Validate();
        void IncrementPipelinePerfCounter(uint counterId, uint increment);
        void IncrementRowsRead(long numberOfRows);
        void IncrementRowsWritten(long numberOfRows);
        bool AreInputColumnsValid { get; }
        void RemoveInvalidInputColumns();
    }

    public interface IDTSComponentMetaDataCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSComponentMetaData100 this[object index] { get; }
        IDTSComponentMetaData100 New();
        void RemoveObjectByID(int lID);
        void RemoveAll();
        IDTSComponentMetaData100 GetObjectByID(int lID);
        int FindObjectIndexByID(int lID);
        IDTSComponentMetaData100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSComponentView100 { }

    public interface IDTSPath100 : IDTSObject100
    {
        IDTSOutput100 StartPoint { get; }
        IDTSInput100 EndPoint { get; }
        void AttachPathAndPropagateNotifications(IDTSOutput100 pIDTSOutput, IDTSInput100 pIDTSInput);
    }

    public interface IDTSPathCollection100 : IEnumerable
    {
        int Count { get; }
        IDTSPath100 this[object index] { get; }
        IDTSPath100 New();
        void RemoveObjectByID(int lID);
        void RemoveAll();
        IDTSPath100 GetObjectByID(int lID);
        int FindObjectIndexByID(int lID);
        IDTSPath100 FindObjectByID(int lID);
        int GetObjectIndexByID(int lID);
        void SetIndex(int index, int value);
    }

    public interface IDTSDesigntimeComponent100
    {
        void ProvideComponentProperties();
        DTSValidationStatus Validate();
        void ReinitializeMetaData();
        void AcquireConnections(object pTransaction);
        void ReleaseConnections();
        IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue);
        IDTSInputColumn100 SetUsageType(int lInputID, IDTSVirtualInput100 pIDTSVirtualInputObject, int lLineageID, DTSUsageType eUsageType);
        IDTSOutput100 InsertOutput(DTSInsertPlacement eInsertPlacement, int lOutputID);
        IDTSInput100 InsertInput(DTSInsertPlacement eInsertPlacement, int lInputID);
        void DeleteInput(int lInputID);
        void DeleteOutput(int lOutputID);
        IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description);
        void DeleteOutputColumn(int lOutputID, int lOutputColumnID);
        void SetOutputColumnDataTypeProperties(int lOutputID, int lOutputColumnID, DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage);
        IDTSExternalMetadataColumn100 InsertExternalMetadataColumnAt(int iID, int iExternalMetadataColumnIndex, string strName, string strDescription);
        void DeleteExternalMetadataColumn(int iID, int iExternalMetadataColumnID);
        void MapInputColumn(int lInputID, int lInputColumnID, int lExternalMetadataColumnID);
        void MapOutputColumn(int lOutputID, int lOutputColumnID, int lExternalMetadataColumnID, bool bMatch);
        void OnInputPathAttached(int lInputID);
        void OnOutputPathAttached(int lOutputID);
        void OnInputPathDetached(int lInputID);
        void OnOutputPathDetached(int lOutputID);
        IDTSCustomProperty100 SetInputProperty(int lInputID, string propertyName, object propertyValue);
        IDTSCustomProperty100 SetOutputProperty(int lOutputID, string propertyName, object propertyValue);
        IDTSCustomProperty100 SetInputColumnProperty(int lInputID, int lInputColumnID, string propertyName, object propertyValue);
        IDTSCustomProperty100 SetOutputColumnProperty(int lOutputID, int lOutputColumnID, string propertyName, object propertyValue);
        IDTSCustomProperty100 SetExternalMetadataColumnProperty(int iID, int iExternalMetadataColumnID, string propertyName, object propertyValue);
        void SetExternalMetadataColumnDataTypeProperties(int iOutputID, int iExternalMetadataColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage);
        void OnDeletingInputColumn(int lInputID, int lInputColumnID);
        void PerformUpgrade(int lPipelineVersion);
        /// <summary>The component object itself.</summary>
        object InnerObject { get; }
    }

    /// <summary>A design-time component that is managed code: the component object behind it.</summary>
    public interface IDTSManagedComponent100
    {
        object InnerObject { get; }
    }

    public interface CManagedComponentWrapper : IDTSDesigntimeComponent100 { }

    /// <summary>The class that hosts a managed component for the pipeline; its Guid forms the class ID of every managed component.</summary>
    [System.Runtime.InteropServices.Guid("6B1F3C0E-5A27-4E7D-9C41-2D8E0F7A1B35")]
    public abstract class CManagedComponentWrapperClass { }

    public static class CZConstMgd
    {
        /// <summary>The custom property that names a managed component's type.</summary>
        public const string Key_AppSCombClsID = "UserComponentTypeName";
    }

    public interface IDTSBufferManager100
    {
        int FindColumnByLineageID(int hBufferType, int nLineageID);
        int GetColumnCount(int hBufferType);
    }

    /// <summary>The host's native buffer, a COM object to the components that import it (013's IDTSBufferR, by this Guid):
    /// they call it by vtable slot, so its members stand in their order; those no caller reaches hold their slot only.</summary>
    [System.Runtime.InteropServices.Guid("C52D4833-C82E-4853-B88B-6B523AEE7735"), System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), System.Runtime.InteropServices.ComImport]
    public interface IDTSBuffer100
    {
        void DirectRow();
        void MoveRow();
        void SwapRows();
        new void GetType();
        void LockData();
        void UnlockData();
        uint GetRowCount();
        uint GetColumnCount();
        void GetColumnInfo(int hCol, ref DTP_BUFFCOL pBufferCol);
        void GetBoundaryInfo();
        int AddRow(IntPtr phRow);
        void RemoveRow();
        void GetID();
        void GetManager();
        unsafe void GetData(int hRow, int hCol, void* pvSource);
        void GetDataByRef();
        unsafe void SetData(int hRow, int hCol, void* var);
        void GetBLOBLength(int hRow, int hCol, out uint pulNumBytes);
        void AddBLOBData(int hRow, int hCol, ref byte pDataBuffer, uint ulData);
        unsafe void GetBLOBData(int hRow, int hCol, uint ulBlobOffset, byte* pbDest, uint ulBytesToRead, out uint ulActualBytesRead);
        void GetBLOBStream();
        void SetBLOBFromStream();
        void ResetBLOBData();
        void SetBLOBFromObject(int hRow, int hCol, IDTSBLOBObject100 pBlobObject);
        IDTSBLOBObject100 GetBLOBObject(int hRow, int hCol);
        void IsNull();
        void SetStatus();
        void GetStatus();
        void PrepareDataStatusForInsert();
        void SetEndOfRowset();
        bool IsEndOfRowset();
        IDTSBuffer100 Clone(IDTSComponentMetaData100 pOwner);
        void GetRowDataBytes();
        void GetRowStarts(uint cFlatRows, IntPtr pulFirstRowAddress);
    }

    public interface IDTSManagedComponentWrapper100
    {
        byte[] GetBLOBData(IDTSBuffer100 pBuffer, int hRow, int hCol, uint lOffset, uint lCount);
        void AddBLOBData(IDTSBuffer100 pBuffer, int hRow, int hCol, ref byte[] data);
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct BUFFER_WIRE_PACKET
    {
        public uint dwColCount;
        public uint dwRowCount;
        public IntPtr ppvRowStarts;
        public IntPtr pColInfo;
        public short vbIsEndOfRowset;
    }

    public interface ISequentialStream { }
    public interface IStream : ISequentialStream { }

    public interface IDTSBLOBObject100
    {
        void ResetData();
    }

    public interface IDTSPipeline100
    {
        IDTSComponentMetaDataCollection100 ComponentMetaDataCollection { get; }
        IDTSPathCollection100 PathCollection { get; }
        bool AutoGenerateIDForNewObjects { get; set; }
        bool EnableCacheUpdate { get; set; }
        bool EnableDisconnectedColumns { get; set; }
        bool IsSavingXml { get; set; }
        IDTSObject100 GetObjectByID(int lID);
        void New();
        void UpdateCacheOnInputColumns();
    }

    public interface IDTSObjectModel100
    {
        IDTSPathCollection100 PathCollection { get; }
    }


    public interface MainPipe
    {
        string BLOBTempStoragePath { get; set; }
        IDTSBufferManager100 BufferManager { get; }
        string BufferTempStoragePath { get; set; }
        int DefaultBufferMaxRows { get; set; }
        int DefaultBufferSize { get; set; }
        int EngineThreads { get; set; }
        IDTSComponentEvents100 Events { set; }
        int GetNextPasteID();
        bool RunInOptimizedMode { get; set; }
        IDTSVariableDispenser100 VariableDispenser { set; }
        IDTSCustomPropertyCollection100 get_PersistenceCustomPropertyCollection(DTSPersistenceFormat Format);
        bool AutoGenerateIDForNewObjects { get; set; }
        IDTSComponentMetaDataCollection100 ComponentMetaDataCollection { get; }
        IDTSObject100 GetObjectByID(int lID);
        void New();
        IDTSPathCollection100 PathCollection { get; }
        bool EnableCacheUpdate { get; set; }
        bool EnableDisconnectedColumns { get; set; }
        bool IsSavingXml { get; set; }
        void UpdateCacheOnInputColumns();
    }
}
