// Stand-in for SSIS: event and logging interfaces of the managed runtime, and the host's sinks for them.
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public interface IDTSInfoEvents
    {
        bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext);
        void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext);
        void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain);
    }

    public interface IDTSComponentEvents : IDTSInfoEvents
    {
        void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain);
        bool FireQueryCancel();
        void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain);
        void FireBreakpointHit(BreakpointTarget breakpointTarget);
    }

    public enum DTSProgressState { Start = 0, Progress = 1, End = 2 }
    public enum DtsExecutionStatusType { None = 0, Validating = 1, Executing = 2, Completed = 3 }

    public class DTSWarningEventArgs : EventArgs
    {
        public DTSWarningEventArgs(int warningCode, string subComponent, string description)
        {
            WarningCode = warningCode;
            SubComponent = subComponent;
            Description = description;
        }

        public int WarningCode { get; private set; }
        public string SubComponent { get; private set; }
        public string Description { get; private set; }
    }

    public class DTSProgressEventArgs : EventArgs
    {
        public DTSProgressEventArgs(string description, int percentComplete, DTSProgressState state)
        {
            Description = description;
            PercentComplete = percentComplete;
            State = state;
        }

        public string Description { get; private set; }
        public int PercentComplete { get; private set; }
        public DTSProgressState State { get; private set; }
    }

    public interface IDTSLogging
    {
        bool Enabled { get; }
        bool[] GetFilterStatus(ref string[] eventFilter);
        void Log(string eventName, string computerName, string operatorName, string sourceName, string sourceGuid, string executionGuid, string messageText, DateTime startTime, DateTime endTime, int dataCode, ref byte[] dataBytes);
    }

    /// <summary>Events a host receives while it loads, validates and runs a package.</summary>
    public interface IDTSEvents
    {
        bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError);
        void OnWarning(DtsObject source, int warningCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError);
        void OnInformation(DtsObject source, int informationCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError, ref bool fireAgain);
        void OnProgress(TaskHost taskHost, string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain);
        bool OnQueryCancel();
        void OnCustomEvent(TaskHost taskHost, string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain);
        void OnPreExecute(Executable exec, ref bool fireAgain);
        void OnPostExecute(Executable exec, ref bool fireAgain);
        void OnTaskFailed(TaskHost taskHost);
        void OnPreValidate(Executable exec, ref bool fireAgain);
        void OnPostValidate(Executable exec, ref bool fireAgain);
        void OnExecutionStatusChanged(Executable exec, DTSExecStatus newStatus, ref bool fireAgain);
        void OnVariableValueChanged(DtsContainer DtsContainer, Variable variable, ref bool fireAgain);
        void OnBreakpointHit(IDTSBreakpointSite breakpointSite, BreakpointTarget breakpointTarget);
    }

    public class DefaultEvents : IDTSEvents
    {
        public virtual bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError) { return false; }
        public virtual void OnWarning(DtsObject source, int warningCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError) { }
        public virtual void OnInformation(DtsObject source, int informationCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError, ref bool fireAgain) { }
        public virtual void OnProgress(TaskHost taskHost, string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }
        public virtual bool OnQueryCancel() { return false; }
        public virtual void OnCustomEvent(TaskHost taskHost, string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }
        public virtual void OnPreExecute(Executable exec, ref bool fireAgain) { }
        public virtual void OnPostExecute(Executable exec, ref bool fireAgain) { }
        public virtual void OnTaskFailed(TaskHost taskHost) { }
        public virtual void OnPreValidate(Executable exec, ref bool fireAgain) { }
        public virtual void OnPostValidate(Executable exec, ref bool fireAgain) { }
        public virtual void OnExecutionStatusChanged(Executable exec, DTSExecStatus newStatus, ref bool fireAgain) { }
        public virtual void OnVariableValueChanged(DtsContainer DtsContainer, Variable variable, ref bool fireAgain) { }
        public virtual void OnBreakpointHit(IDTSBreakpointSite breakpointSite, BreakpointTarget breakpointTarget) { }
    }

    /// <summary>The host's sink: hands every event of one executable to the host's IDTSEvents and counts errors.</summary>
    internal sealed class HostEventSink : IDTSComponentEvents, IDTSComponentEvents100, IDTSLogging, IDTSLogging100
    {
        readonly DtsObject source;
        readonly IDTSEvents host;
        readonly Func<IEnumerable<LogProviderBase>> providers;
        public int ErrorCount;
        public bool Cancel;

        public HostEventSink(DtsObject source, IDTSEvents host, Func<IEnumerable<LogProviderBase>> providers)
        {
            this.source = source;
            this.host = host;
            this.providers = providers;
        }

        TaskHost Host { get { return source as TaskHost; } }

        public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
        {
            ErrorCount++;
            Write("OnError", description);
            return host != null && host.OnError(source, errorCode, subComponent, description, helpFile, helpContext, null);
        }

        public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
        {
            Write("OnWarning", description);
            if (host != null) host.OnWarning(source, warningCode, subComponent, description, helpFile, helpContext, null);
        }

        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            Write("OnInformation", description);
            if (host != null) host.OnInformation(source, informationCode, subComponent, description, helpFile, helpContext, null, ref fireAgain);
        }

        public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
        {
            if (host != null) host.OnProgress(Host, progressDescription, percentComplete, progressCountLow, progressCountHigh, subComponent, ref fireAgain);
        }

        public bool FireQueryCancel()
        {
            return Cancel || (host != null && host.OnQueryCancel());
        }

        public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain)
        {
            Write(eventName, eventText);
            if (host != null) host.OnCustomEvent(Host, eventName, eventText, ref arguments, subComponent, ref fireAgain);
        }

        public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }

        void IDTSComponentEvents100.FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        void IDTSInfoEvents100.FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        void IDTSComponentEvents100.FireBreakpointHit(IDTSBreakpointTarget100 breakpointTarget) { }

        public bool Enabled { get { return true; } }

        public bool[] GetFilterStatus(ref string[] eventFilter)
        {
            var all = new bool[eventFilter == null ? 0 : eventFilter.Length];
            for (int i = 0; i < all.Length; i++) all[i] = true;
            return all;
        }

        public void Log(string eventName, string computerName, string operatorName, string sourceName, string sourceGuid, string executionGuid, string messageText, DateTime startTime, DateTime endTime, int dataCode, ref byte[] dataBytes)
        {
            foreach (var p in providers())
                p.Log(eventName, computerName, operatorName, sourceName, sourceGuid, executionGuid, messageText, startTime, endTime, dataCode, dataBytes);
        }

        void Write(string eventName, string text)
        {
            byte[] none = null;
            var now = DateTime.Now;
            var name = source == null ? string.Empty : source.Name;
            Log(eventName, Environment.MachineName, Environment.UserName, name, string.Empty, string.Empty, text, now, now, 0, ref none);
        }
    }
}
