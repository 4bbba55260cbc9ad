// Stand-in for SSIS: the runtime's COM-side interfaces (Microsoft.SqlServer.Dts.Runtime.Wrapper).
using System;
using System.Collections;
using HResults = Microsoft.SqlServer.Dts.Runtime.HResults;

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
    public enum DataType
    {
        DT_EMPTY = 0, DT_NULL = 1, DT_I2 = 2, DT_I4 = 3, DT_R4 = 4, DT_R8 = 5, DT_CY = 6, DT_DATE = 7,
        DT_BOOL = 11, DT_DECIMAL = 14, DT_I1 = 16, DT_UI1 = 17, DT_UI2 = 18, DT_UI4 = 19, DT_I8 = 20,
        DT_UI8 = 21, DT_FILETIME = 64, DT_GUID = 72, DT_BYTES = 128, DT_STR = 129, DT_WSTR = 130,
        DT_NUMERIC = 131, DT_DBDATE = 133, DT_DBTIME = 134, DT_DBTIMESTAMP = 135, DT_DBTIME2 = 145,
        DT_DBTIMESTAMPOFFSET = 146, DT_IMAGE = 301, DT_TEXT = 302, DT_NTEXT = 303, DT_DBTIMESTAMP2 = 304,
    }

    public interface IDTSVariable100
    {
        object Parent { get; }
        string Name { get; }
        string Namespace { get; }
        string QualifiedName { get; }
        object Value { get; set; }
        uint DataType { get; }
        bool ReadOnly { get; }
    }

    public interface IDTSVariables100 : IEnumerable
    {
        IDTSVariable100 this[object index] { get; }
        int Count { get; }
        bool Locked { get; }
        void Unlock();
    }

    public interface IDTSVariableDispenser100
    {
        void LockForRead(string variable);
        void LockForWrite(string variable);
        void GetVariables(out IDTSVariables100 variables);
        void LockOneForRead(string variable, ref IDTSVariables100 variables);
        void LockOneForWrite(string variable, ref IDTSVariables100 variables);
        bool Contains(string variable);
        void Reset();
    }

    public interface IDTSInfoEvents100
    {
        void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel);
        void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext);
        void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain);
    }

    public interface IDTSComponentEvents100 : IDTSInfoEvents100
    {
        new void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel);
        void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain);
        bool FireQueryCancel();
        void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain);
        void FireBreakpointHit(IDTSBreakpointTarget100 breakpointTarget);
    }

    public interface IDTSLogging100
    {
        bool Enabled { get; }
        bool[] GetFilterStatus(ref string[] eventFilter);
        void Log(string eventName, string computerName, string operatorName, string sourceName, string sourceGuid, string executionGuid, string messageText, DateTime startTime, DateTime endTime, int dataCode, ref byte[] dataBytes);
    }

    public interface IDTSBreakpointTarget100
    {
        string Description { get; }
        int ID { get; }
        bool Enabled { get; set; }
    }

    public interface IDTSConnectionManager100
    {
        string Name { get; set; }
        string ID { get; }
        string Description { get; set; }
        string ConnectionString { get; set; }
        string CreationName { get; }
        object InnerObject { get; }
        object AcquireConnection(object transaction);
        void ReleaseConnection(object connection);
    }

    public interface IDTSConnections100 : IEnumerable
    {
        IDTSConnectionManager100 this[object index] { get; }
        int Count { get; }
        bool Contains(object index);
        IDTSConnectionManager100 Add(string clsid);
        void Remove(object index);
    }
}

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
    public enum DTSExecResult
    {
        DTSER_SUCCESS = 0, DTSER_FAILURE = 1, DTSER_COMPLETION = 2, DTSER_CANCELED = 3,
        Success = 0, Failure = 1, Completion = 2, Canceled = 3,
    }

    public interface IDTSEventInfos100 { }
    public interface IDTSLogEntryInfos100 { }
    public interface IDTSObjectReferenceTracker100 { }

    public interface IDTSBreakpointManager100
    {
        void ClearBreakpointTargets();
        IDTSBreakpointTarget100 CreateBreakpointTarget(int breakCondition, string breakConditionParameter);
        IDTSBreakpointTarget100 GetBreakpointTarget(int breakCondition);
        bool IsBreakpointTargetEnabled(int breakCondition);
        void RemoveBreakpointTarget(int breakCondition);
    }

    public interface IDTSTaskInit100
    {
        void InitializeTask(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log, IDTSEventInfos100 eventInfos, IDTSLogEntryInfos100 logEntryInfos, IDTSObjectReferenceTracker100 refTracker);
    }

    public interface IDTSTask100
    {
        DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log);
        DTSExecResult Execute(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, object transaction);
        object ExecutionValue { get; }
    }

    public interface IDTSComponentPersist100
    {
        void SaveToXML(object pDoc, IDTSInfoEvents100 pEvents);
        void LoadFromXML(object pRootElement, IDTSInfoEvents100 pEvents);
    }

    public interface IDTSProperty100
    {
        string Name { get; }
        object GetValue(object pObject);
        void SetValue(object pObject, object value);
    }

    public interface IDTSProperties100 : IEnumerable
    {
        IDTSProperty100 this[object index] { get; }
        int Count { get; }
        void Add(IDTSProperty100 pProperty);
    }

    public interface IDTSPropertiesProvider100
    {
        IDTSProperties100 Properties { get; }
    }

    public interface IDTSForEachEnumerator100
    {
        bool CollectionEnumerator { get; set; }
        void InitializeForEachEnumerator(IDTSConnections100 connections, IDTSInfoEvents100 events, IDTSObjectReferenceTracker100 refTracker);
        DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log);
        object GetEnumerator(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log);
    }

    public interface IDTSPackage100
    {
        IDTSConnections100 Connections { get; }
    }

    public enum DTSObjectHostType { Task = 0, ConnectionManager = 1, LogProvider = 2, ForEachEnumerator = 3 }

    public interface IDTSObjectHost100
    {
        object InnerObject { get; }
        bool DelayValidation { get; set; }
        DTSObjectHostType HostType { get; }
    }

    public interface IDTSContainer100 { }

    public interface IDTSHelpInfo100
    {
        string HelpCollection { get; }
        string HelpKeyword { get; }
        string SamplesTag { get; }
    }

    public interface IDTSTaskInfo100 : IDTSHelpInfo100
    {
        string FileName { get; }
        string FileNameVersionString { get; }
        string IconFile { get; }
        string IconResource { get; }
        string TaskContact { get; }
        string TaskType { get; }
        string UITypeName { get; }
    }

    public interface IDTSProjectPackage100
    {
        void SetProject(object project, string streamName);
    }

    public interface IDTSODBCHandles100
    {
        string cstr { get; }
    }

    public interface IDTSEvaluatorContext100
    {
        bool AllowSensitiveValues { get; }
        int Option { get; }
    }

    public interface IDTSConnectionManagerDatabaseParameters100
    {
        object GetConnectionForSchema();
    }

    public interface IDTSConnectionManagerFlatFile100
    {
        string Format { get; set; }
        IDTSConnectionManagerFlatFileColumns100 Columns { get; }
    }

    /// <summary>Registry names under which a host finds its tasks; the stand-in registers nothing.</summary>
    public static class DtsRuntimeRegistry
    {
        public const string ClsidTaskMoniker = "DTS.Task";
        public const string ManagedAppDomainVersionValue = "AppDomainVersion";
        public const string ManagedAppDomainCultureValue = "AppDomainCulture";
        public static string ClsidFormat(string clsid) { return "CLSID\\" + clsid; }
        public static string DllKeyString(string dll) { return "InprocServer32\\" + dll; }
    }

    public static class DtsRuntimeServerCategories
    {
        public const string Guid = "DTS.Tasks";
        public const string TaskSubKeyFormat = "Implemented Categories\\{0}";
    }

    public static class DtsRuntimeRegKeyNames
    {
        public const string Description = "Description";
    }

    public static class DtsHostEntryPoint
    {
        public const string s_DtsRuntimeEntryPointHost = "DtsRun.exe";
    }

    public interface IDTSExpressionEvaluator100
    {
        int LocaleID { get; set; }
        IDTSInfoEvents100 Events { get; set; }
        string Expression { get; set; }
        void Evaluate(IDTSVariableDispenser100 variableDispenser, out object result, bool evaluate);
    }

    /// <summary>
    /// Evaluates an expression that names one variable or parameter (as "$Package::Name", "@[User::Name]"),
    /// the only form the stand-in reads; anything else is reported as an error.
    /// </summary>
    public class ExpressionEvaluatorClass : IDTSExpressionEvaluator100
    {
        public int LocaleID { get; set; }
        public IDTSInfoEvents100 Events { get; set; }
        public string Expression { get; set; }

        public void Evaluate(IDTSVariableDispenser100 variableDispenser, out object result, bool evaluate)
        {
            var name = (Expression ?? string.Empty).Trim();
            if (name.StartsWith("@[", StringComparison.Ordinal) && name.EndsWith("]", StringComparison.Ordinal))
                name = name.Substring(2, name.Length - 3);
            if (variableDispenser == null || !variableDispenser.Contains(name))
            {
                bool cancel;
                Events?.FireError(HResults.DTS_E_VARIABLENOTFOUND, "Expression Evaluator", "The expression \"" + Expression + "\" names no variable or parameter the stand-in can read.", string.Empty, 0, out cancel);
                throw new System.Runtime.InteropServices.COMException("Expression evaluation failed.", HResults.DTS_E_VARIABLENOTFOUND);
            }
            IDTSVariables100 vars = null;
            variableDispenser.LockOneForRead(name, ref vars);
            try { result = vars[0].Value; }
            finally { vars.Unlock(); }
        }
    }

    public interface IDTSConnectionManagerFlatFileColumn100
    {
        string Name { get; set; }
        DataType DataType { get; set; }
        int MaximumWidth { get; set; }
        int DataPrecision { get; set; }
        int DataScale { get; set; }
        string ColumnDelimiter { get; set; }
        string ColumnType { get; set; }
        int ColumnWidth { get; set; }
        bool TextQualified { get; set; }
    }

    public interface IDTSConnectionManagerFlatFileColumns100 : IEnumerable
    {
        int Count { get; }
        IDTSConnectionManagerFlatFileColumn100 this[object index] { get; }
        IDTSConnectionManagerFlatFileColumn100 Add();
        void Remove(object index);
    }

    public interface IDTSHasInternalProperties100
    {
        void GetInternalProperties(IDTSProperties100 props);
        int GetInternalPropertiesVersion();
    }

    public interface IDTSName100
    {
        string Name { get; set; }
        string Description { get; set; }
        string ID { get; }
        string CreationName { get; }
    }
}
