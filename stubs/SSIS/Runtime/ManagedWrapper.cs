// Stand-in for SSIS: runs a managed Task through the wrapper interfaces, as the host does for a task inside another.
using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public class ManagedWrapper : IDTSTaskInit100, IDTSTask100
    {
        readonly EventInfos eventInfos = new EventInfos();
        readonly LogEntryInfos logEntryInfos = new LogEntryInfos();

        public Task WrappedTask { get; set; }

        public object ExecutionValue { get { return WrappedTask?.ExecutionValue; } }

        /// <summary>A managed breakpoint site gets a manager of its own; the stand-in never breaks.</summary>
        public void AcceptBreakpointManager(IDTSBreakpointManager100 breakpointManager)
        {
            (WrappedTask as IDTSBreakpointSite)?.AcceptBreakpointManager(new BreakpointManager());
        }

        static IDTSLogging Log(IDTSLogging100 log) { return log as IDTSLogging; }

        public void InitializeTask(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log, IDTSEventInfos100 eventInfos, IDTSLogEntryInfos100 logEntryInfos, IDTSObjectReferenceTracker100 refTracker)
        {
            WrappedTask.InitializeTask(DtsConvert.GetWrapper(connections), DtsConvert.GetWrapper(variableDispenser), DtsConvert.GetWrapper(events), Log(log), this.eventInfos, this.logEntryInfos, new ObjectReferenceTracker());
        }

        public Wrapper.DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log)
        {
            return (Wrapper.DTSExecResult)(int)WrappedTask.Validate(DtsConvert.GetWrapper(connections), DtsConvert.GetWrapper(variableDispenser), DtsConvert.GetWrapper(events), Log(log));
        }

        public Wrapper.DTSExecResult Execute(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, object transaction)
        {
            return (Wrapper.DTSExecResult)(int)WrappedTask.Execute(DtsConvert.GetWrapper(connections), DtsConvert.GetWrapper(variableDispenser), DtsConvert.GetWrapper(events), Log(log), transaction);
        }
    }
}
