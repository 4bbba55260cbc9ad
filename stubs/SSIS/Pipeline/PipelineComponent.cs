// Stand-in for SSIS: the base class of managed data flow components, with its design-time defaults.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline
{
    public enum ComponentType { SourceAdapter = 0, Transform = 1, DestinationAdapter = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DtsPipelineComponentAttribute : DtsLocalizableAttribute
    {
        public ComponentType ComponentType { get; set; }
        public int CurrentVersion { get; set; }
        public bool NoEditor { get; set; }
        public string RequiredProductLevel { get; set; }
    }

    public class PipelineComponentHResultException : COMException
    {
        public PipelineComponentHResultException(int hr) : base("Error 0x" + hr.ToString("X8") + ".", hr) { }
        public PipelineComponentHResultException(string message, int hr) : base(message, hr) { }
    }

    public class PipelineComponent
    {
        ComponentMetaData metaData;

        public IDTSComponentMetaData100 ComponentMetaData { get { return metaData; } set { metaData = (ComponentMetaData)value; } }
        public IDTSBufferManager100 BufferManager { get; internal set; }
        public IDTSVariableDispenser100 VariableDispenser { get { return metaData?.Model.VariableDispenser; } }
        public Microsoft.SqlServer.Dts.ManagedMsg.ErrorSupport ErrorSupport { get { return new Microsoft.SqlServer.Dts.ManagedMsg.ErrorSupport(metaData); } }

        internal void Attach(ComponentMetaData md)
        {
            metaData = md;
            Initialize();
        }

        /// <summary>Called once the component is created for its metadata.</summary>
        public virtual void Initialize() { }

        // Design time.

        /// <summary>Gives the component one input and one output synchronous to it.</summary>
        public virtual void ProvideComponentProperties()
        {
            RemoveAllInputsOutputsAndCustomProperties();
            var input = ComponentMetaData.InputCollection.New();
            input.Name = "Input";
            var output = ComponentMetaData.OutputCollection.New();
            output.Name = "Output";
            output.SynchronousInputID = input.ID;
        }

        public virtual DTSValidationStatus Validate()
        {
            foreach (Input i in metaData.Inputs.Items)
                foreach (var c in i.Columns.Items)
                    if (!i.AvailableColumns().Any(a => a.LineageID == c.LineageID))
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            return DTSValidationStatus.VS_ISVALID;
        }

        public virtual void ReinitializeMetaData()
        {
            metaData.RemoveInvalidInputColumns();
        }

        public virtual void AcquireConnections(object transaction) { }
        public virtual void ReleaseConnections() { }
        public virtual void PerformUpgrade(int pipelineVersion) { }

        /// <summary>Adds an error output, synchronous to the input (0: none), with the ErrorCode and ErrorColumn columns.</summary>
        protected void AddErrorOutput(string errorOutputName, int synchronousInputID, int exclusionGroup)
        {
            var output = ComponentMetaData.OutputCollection.New();
            output.Name = errorOutputName;
            output.IsErrorOut = true;
            output.SynchronousInputID = synchronousInputID;
            output.ExclusionGroup = exclusionGroup;
            var code = output.OutputColumnCollection.New();
            code.Name = "ErrorCode";
            code.SpecialFlags = 1;
            code.SetDataTypeProperties(DataType.DT_I4, 0, 0, 0, 0);
            var column = output.OutputColumnCollection.New();
            column.Name = "ErrorColumn";
            column.SpecialFlags = 2;
            column.SetDataTypeProperties(DataType.DT_I4, 0, 0, 0, 0);
        }

        /// <summary>Gives the ID and index of the error output; false when the component has none.</summary>
        protected bool GetErrorOutputInfo(ref int errorOutputID, ref int errorOutputIndex)
        {
            var outputs = ComponentMetaData.OutputCollection;
            for (int i = 0; i < outputs.Count; i++)
                if (outputs[i].IsErrorOut)
                {
                    errorOutputID = outputs[i].ID;
                    errorOutputIndex = i;
                    return true;
                }
            return false;
        }

        protected void RemoveAllInputsOutputsAndCustomProperties()
        {
            ComponentMetaData.InputCollection.RemoveAll();
            ComponentMetaData.OutputCollection.RemoveAll();
            ComponentMetaData.CustomPropertyCollection.RemoveAll();
        }

        static IDTSCustomProperty100 Find(IDTSCustomPropertyCollection100 props, string name)
        {
            foreach (IDTSCustomProperty100 p in props)
                if (p.Name == name) return p;
            throw new COMException("The property " + name + " was not found.", HResults.DTS_E_PROPERTYERROR);
        }

        static IDTSCustomProperty100 Set(IDTSCustomPropertyCollection100 props, string name, object value)
        {
            var p = Find(props, name);
            p.Value = value;
            return p;
        }

        public virtual IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
        {
            return Set(ComponentMetaData.CustomPropertyCollection, propertyName, propertyValue);
        }

        public virtual IDTSCustomProperty100 SetInputProperty(int inputID, string propertyName, object propertyValue)
        {
            return Set(ComponentMetaData.InputCollection.GetObjectByID(inputID).CustomPropertyCollection, propertyName, propertyValue);
        }

        public virtual IDTSCustomProperty100 SetOutputProperty(int outputID, string propertyName, object propertyValue)
        {
            return Set(ComponentMetaData.OutputCollection.GetObjectByID(outputID).CustomPropertyCollection, propertyName, propertyValue);
        }

        public virtual IDTSCustomProperty100 SetInputColumnProperty(int inputID, int inputColumnID, string propertyName, object propertyValue)
        {
            return Set(ComponentMetaData.InputCollection.GetObjectByID(inputID).InputColumnCollection.GetObjectByID(inputColumnID).CustomPropertyCollection, propertyName, propertyValue);
        }

        public virtual IDTSCustomProperty100 SetOutputColumnProperty(int outputID, int outputColumnID, string propertyName, object propertyValue)
        {
            return Set(ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).CustomPropertyCollection, propertyName, propertyValue);
        }

        IDTSExternalMetadataColumnCollection100 ExternalColumns(int id)
        {
            var o = metaData.Model.Find(id);
            if (o is Input i) return i.ExternalMetadataColumnCollection;
            if (o is Output op) return op.ExternalMetadataColumnCollection;
            throw new COMException("No input or output has ID " + id + ".", HResults.DTS_E_OBJECTNOTFOUND);
        }

        public virtual IDTSCustomProperty100 SetExternalMetadataColumnProperty(int iID, int iExternalMetadataColumnID, string propertyName, object propertyValue)
        {
            return Set(ExternalColumns(iID).GetObjectByID(iExternalMetadataColumnID).CustomPropertyCollection, propertyName, propertyValue);
        }

        public virtual IDTSExternalMetadataColumn100 InsertExternalMetadataColumnAt(int iID, int iExternalMetadataColumnIndex, string strName, string strDescription)
        {
            var c = ExternalColumns(iID).NewAt(iExternalMetadataColumnIndex);
            c.Name = strName;
            c.Description = strDescription;
            return c;
        }

        public virtual void DeleteExternalMetadataColumn(int iID, int iExternalMetadataColumnID)
        {
            ExternalColumns(iID).RemoveObjectByID(iExternalMetadataColumnID);
        }

        public virtual void SetExternalMetadataColumnDataTypeProperties(int iOutputID, int iExternalMetadataColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            ((TypedColumn)ExternalColumns(iOutputID).GetObjectByID(iExternalMetadataColumnID)).SetDataTypeProperties(eDataType, iLength, iPrecision, iScale, iCodePage);
        }

        public virtual IDTSInputColumn100 SetUsageType(int inputID, IDTSVirtualInput100 virtualInput, int lineageID, DTSUsageType usageType)
        {
            var input = ComponentMetaData.InputCollection.GetObjectByID(inputID);
            int index = virtualInput.SetUsageType(lineageID, usageType);
            return index < 0 ? null : input.InputColumnCollection[index];
        }

        public virtual IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            var outputs = ComponentMetaData.OutputCollection;
            int at = outputs.FindObjectIndexByID(outputID);
            return outputs.NewAt(insertPlacement == DTSInsertPlacement.IP_AFTER ? at + 1 : Math.Max(at, 0));
        }

        public virtual IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            var inputs = ComponentMetaData.InputCollection;
            int at = inputs.FindObjectIndexByID(inputID);
            return inputs.NewAt(insertPlacement == DTSInsertPlacement.IP_AFTER ? at + 1 : Math.Max(at, 0));
        }

        public virtual void DeleteInput(int inputID) { ComponentMetaData.InputCollection.RemoveObjectByID(inputID); }
        public virtual void DeleteOutput(int outputID) { ComponentMetaData.OutputCollection.RemoveObjectByID(outputID); }

        public virtual IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            var c = ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.NewAt(outputColumnIndex);
            c.Name = name;
            c.Description = description;
            return c;
        }

        public virtual void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.RemoveObjectByID(outputColumnID);
        }

        public virtual void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(iOutputID).OutputColumnCollection.GetObjectByID(iOutputColumnID)
                .SetDataTypeProperties(eDataType, iLength, iPrecision, iScale, iCodePage);
        }

        public virtual void MapInputColumn(int iInputID, int iInputColumnID, int iExternalMetadataColumnID)
        {
            ComponentMetaData.InputCollection.GetObjectByID(iInputID).InputColumnCollection.GetObjectByID(iInputColumnID).ExternalMetadataColumnID = iExternalMetadataColumnID;
        }

        public virtual void MapOutputColumn(int iOutputID, int iOutputColumnID, int iExternalMetadataColumnID, bool bMatch)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(iOutputID).OutputColumnCollection.GetObjectByID(iOutputColumnID).ExternalMetadataColumnID = iExternalMetadataColumnID;
        }

        public virtual void OnInputPathAttached(int inputID) { }
        public virtual void OnOutputPathAttached(int outputID) { }
        public virtual void OnInputPathDetached(int inputID) { }
        public virtual void OnOutputPathDetached(int outputID) { }
        public virtual void OnDeletingInputColumn(int inputID, int inputColumnID) { }

        // Run time.

        public virtual void PrepareForExecute() { }
        public virtual void PreExecute() { }
        public virtual void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) { }
        public virtual void ProcessInput(int inputID, PipelineBuffer buffer) { }
        public virtual void PostExecute() { }
        public virtual void Cleanup() { }

        public virtual bool IsInputReady(int[] inputIDs, ref bool[] canProcess)
        {
            for (int i = 0; i < canProcess.Length; i++) canProcess[i] = true;
            return true;
        }

        public virtual string DescribeRedirectedErrorCode(int iErrorCode) { return ComponentMetaData.GetErrorDescription(iErrorCode); }

        // Type helpers.

        public static DataType ConvertBufferDataTypeToFitManaged(DataType dt)
        {
            bool isLong = false;
            return ConvertBufferDataTypeToFitManaged(dt, ref isLong);
        }

        public static DataType ConvertBufferDataTypeToFitManaged(DataType dt, ref bool isLong)
        {
            isLong = false;
            switch (dt)
            {
                case DataType.DT_DECIMAL: case DataType.DT_CY: return DataType.DT_NUMERIC;
                case DataType.DT_DATE: case DataType.DT_FILETIME: return DataType.DT_DBTIMESTAMP;
                case DataType.DT_STR: return DataType.DT_WSTR;
                case DataType.DT_TEXT: isLong = true; return DataType.DT_NTEXT;
                case DataType.DT_IMAGE: case DataType.DT_NTEXT: isLong = true; return dt;
                default: return dt;
            }
        }

        public static Type BufferTypeToDataRecordType(DataType type)
        {
            var t = PipelineBuffer.ClrType(type);
            if (type == DataType.DT_TEXT || type == DataType.DT_NTEXT) return typeof(string);
            return t ?? typeof(object);
        }

        static DataType ConvertTypeToDataType(Type type) { return DataRecordTypeToBufferType(type); }
        static DataType BestMatchingType(Type type) { return DataRecordTypeToBufferType(type); }
        static DataType BindingTypeEnumFromManaged(Type type) { return DataRecordTypeToBufferType(type); }

        public static DataType DataRecordTypeToBufferType(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return DataType.DT_BOOL;
                case TypeCode.SByte: return DataType.DT_I1;
                case TypeCode.Byte: return DataType.DT_UI1;
                case TypeCode.Int16: return DataType.DT_I2;
                case TypeCode.UInt16: return DataType.DT_UI2;
                case TypeCode.Int32: return DataType.DT_I4;
                case TypeCode.UInt32: return DataType.DT_UI4;
                case TypeCode.Int64: return DataType.DT_I8;
                case TypeCode.UInt64: return DataType.DT_UI8;
                case TypeCode.Single: return DataType.DT_R4;
                case TypeCode.Double: return DataType.DT_R8;
                case TypeCode.Decimal: return DataType.DT_NUMERIC;
                case TypeCode.DateTime: return DataType.DT_DBTIMESTAMP;
                case TypeCode.String: case TypeCode.Char: return DataType.DT_WSTR;
            }
            if (type == typeof(Guid)) return DataType.DT_GUID;
            if (type == typeof(byte[])) return DataType.DT_BYTES;
            if (type == typeof(TimeSpan)) return DataType.DT_DBTIME2;
            if (type == typeof(DateTimeOffset)) return DataType.DT_DBTIMESTAMPOFFSET;
            return DataType.DT_WSTR;
        }
    }
}
