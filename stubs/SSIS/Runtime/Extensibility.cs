// Stand-in for SSIS: the bases that tasks, connection managers, enumerators and log providers derive from.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public abstract class DtsObject
    {
        public virtual string Name { get; set; }
    }

    public interface IDTSComponentPersist
    {
        void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents);
        void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents);
    }

    public interface IDTSSuspend
    {
        bool DebugMode { get; set; }
        bool SuspendRequired { get; set; }
        void SuspendExecution();
        void ResumeExecution();
    }

    public interface IDTSBreakpointSite : IDTSSuspend
    {
        void AcceptBreakpointManager(BreakpointManager breakpointManager);
    }

    public abstract class Task : DtsObject
    {
        public virtual void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker) { }

        public virtual DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log)
        {
            return DTSExecResult.Success;
        }

        public virtual DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log, object transaction)
        {
            return DTSExecResult.Success;
        }

        public virtual object ExecutionValue { get { return null; } }
        public virtual int Version { get { return 0; } }
        public DTSTargetServerVersion TargetServerVersion { get; internal set; } = DTSTargetServerVersion.SQLServer2014;
        public virtual bool WaitForMe { get { return true; } }
        public virtual bool CanUpdate(string CreationName) { return false; }
        public virtual void Update(ref string ObjectXml) { }

        public virtual string GetConnectionID(Connections connections, string connectionName)
        {
            return connections != null && connections.Contains(connectionName) ? connections[connectionName].ID : connectionName;
        }

        public virtual string GetConnectionName(Connections connections, string connectionID)
        {
            return connections != null && connections.Contains(connectionID) ? connections[connectionID].Name : connectionID;
        }
    }

    public abstract class ConnectionManagerBase : DtsObject
    {
        public virtual string ConnectionString { get; set; }
        public virtual string ConnectionDescription { get { return string.Empty; } }
        public virtual int Version { get { return 0; } }
        public virtual bool SupportsDTCTransactions { get { return false; } }

        public virtual void InitializeConnectionManager(IServiceProvider serviceProvider) { }
        public virtual object AcquireConnection(object txn) { return null; }
        public virtual void ReleaseConnection(object connection) { }
        public virtual DTSExecResult Validate(IDTSInfoEvents infoEvents) { return DTSExecResult.Success; }
        public virtual bool CanUpdate(string CreationName) { return false; }
        public virtual void Update(ref string ObjectXml) { }
    }

    public abstract class LogProviderBase : DtsObject
    {
        public virtual string ConfigString { get; set; }

        public virtual void InitializeLogProvider(Connections connections, IDTSInfoEvents events, ObjectReferenceTracker refTracker) { }
        public virtual DTSExecResult Validate(IDTSInfoEvents infoEvents) { return DTSExecResult.Success; }
        public virtual void OpenLog() { }
        public virtual void Log(string logEntryName, string computerName, string operatorName, string sourceName, string sourceID, string executionID, string messageText, DateTime startTime, DateTime endTime, int dataCode, byte[] dataBytes) { }
        public virtual void CloseLog() { }
    }

    public abstract class ForEachEnumerator : DtsObject
    {
        public virtual void InitializeForEachEnumerator(Connections connections, IDTSInfoEvents events, ObjectReferenceTracker refTracker) { }

        public virtual DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents infoEvents, IDTSLogging log)
        {
            return DTSExecResult.Success;
        }

        public virtual object GetEnumerator(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log)
        {
            return null;
        }

        public virtual int Version { get { return 0; } }
        public virtual bool CollectionEnumerator { get; set; }
        public virtual bool CanUpdate(string CreationName) { return false; }
        public virtual void Update(ref string ObjectXml) { }
    }

    internal sealed class EventInfo
    {
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public bool AllowEventHandlers { get; internal set; }
        public string[] ParameterNames { get; internal set; }
    }

    public sealed class EventInfos
    {
        readonly List<EventInfo> items = new List<EventInfo>();

        public int Count { get { return items.Count; } }

        public void Add(string eventName, string description, bool allowEventHandlers, string[] parameterNames, TypeCode[] parameterTypes, string[] parameterDescriptions)
        {
            items.Add(new EventInfo { Name = eventName, Description = description, AllowEventHandlers = allowEventHandlers, ParameterNames = parameterNames });
        }

        public bool Contains(string name) { return items.Exists(e => e.Name == name); }
    }

    public sealed class LogEntryInfo
    {
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public DTSLogEntryFrequency Frequency { get; internal set; }
    }

    public sealed class LogEntryInfos : List<LogEntryInfo>
    {
        public void Add(string name, string description, DTSLogEntryFrequency logEntryFrequency)
        {
            Add(new LogEntryInfo { Name = name, Description = description, Frequency = logEntryFrequency });
        }

        public bool Contains(string name) { return Exists(e => e.Name == name); }
    }

    public sealed class ObjectReferenceTracker : Wrapper.IDTSObjectReferenceTracker100
    {
        /// <summary>The wrapper-level tracker this one hands on (enumerators read it by reflection); here the same object.</summary>
        internal readonly Wrapper.IDTSObjectReferenceTracker100 Tracker;
        public ObjectReferenceTracker() { Tracker = this; }
        readonly List<object> references = new List<object>();
        public void AddReference(object obj) { references.Add(obj); }
        public void RemoveReference(object obj) { references.Remove(obj); }
    }

    public interface IDTSBreakpointTarget
    {
        string Description { get; }
        int ID { get; }
        bool Enabled { get; set; }
    }

    public sealed class BreakpointTarget : IDTSBreakpointTarget, Wrapper.IDTSBreakpointTarget100
    {
        public string Description { get; internal set; }
        public int ID { get; internal set; }
        public bool Enabled { get; set; }
        public DTSBreakpointHitTest HitTest { get; set; }
        public int HitCount { get; set; }
        public int HitTarget { get; set; }
    }

    /// <summary>The stand-in runs without a debugger: targets are kept, none is ever enabled.</summary>
    public class BreakpointManager
    {
        readonly Dictionary<int, BreakpointTarget> targets = new Dictionary<int, BreakpointTarget>();

        public BreakpointTarget CreateBreakpointTarget(int breakpointID, string description)
        {
            var t = new BreakpointTarget { ID = breakpointID, Description = description };
            targets[breakpointID] = t;
            return t;
        }

        public void RemoveBreakpointTarget(BreakpointTarget breakpointTarget) { targets.Remove(breakpointTarget.ID); }
        public BreakpointTarget GetBreakpointTarget(int breakpointID) { return targets.TryGetValue(breakpointID, out var t) ? t : null; }
        public bool IsBreakpointTargetEnabled(int breakpointID) { return targets.TryGetValue(breakpointID, out var t) && t.Enabled; }
        public void ClearBreakpointTargets() { targets.Clear(); }
    }
}
