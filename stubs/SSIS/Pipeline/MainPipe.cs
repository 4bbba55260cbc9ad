// Stand-in for SSIS: the data flow task and its small engine (validate, pre-execute, prime outputs, process inputs, post-execute).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ExecResult = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult;

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
    public class MainPipeClass : MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSTaskInit100, IDTSTask100, IDTSComponentPersist100, IDTSHasInternalProperties100
    {
        readonly PipeModel model = new PipeModel();
        readonly ComponentMetaDataCollection components;
        internal readonly PathCollection Paths;
        internal readonly List<string> DesignEvents = new List<string>();
        readonly PipelineBufferManager bufferManager = new PipelineBufferManager();
        int pasteId;

        public MainPipeClass()
        {
            model.Pipe = this;
            components = new ComponentMetaDataCollection(model);
            Paths = new PathCollection(model);
        }

        public string BLOBTempStoragePath { get; set; }
        public IDTSBufferManager100 BufferManager { get { return bufferManager; } }
        public string BufferTempStoragePath { get; set; }
        public int DefaultBufferMaxRows { get; set; } = 10000;
        public int DefaultBufferSize { get; set; } = 10485760;
        public int EngineThreads { get; set; } = 1;
        public IDTSComponentEvents100 Events { set { model.Events = value; } }
        public bool RunInOptimizedMode { get; set; }
        public IDTSVariableDispenser100 VariableDispenser { set { model.VariableDispenser = value; } }
        public bool AutoGenerateIDForNewObjects { get; set; } = true;
        public IDTSComponentMetaDataCollection100 ComponentMetaDataCollection { get { return components; } }
        public IDTSPathCollection100 PathCollection { get { return Paths; } }
        public bool EnableCacheUpdate { get; set; }
        public bool EnableDisconnectedColumns { get; set; }
        public bool IsSavingXml { get; set; }
        public object ExecutionValue { get { return null; } }

        public int GetNextPasteID() { return ++pasteId; }
        public IDTSCustomPropertyCollection100 get_PersistenceCustomPropertyCollection(DTSPersistenceFormat Format) { return new CustomPropertyCollection(model); }
        public IDTSObject100 GetObjectByID(int lID) { return model.Find(lID); }

        public void New()
        {
            components.RemoveAll();
            Paths.RemoveAll();
        }

        public void UpdateCacheOnInputColumns() { }
        public void GetInternalProperties(IDTSProperties100 props) { }
        public int GetInternalPropertiesVersion() { return 0; }

        // The stand-in keeps a data flow in its package file, not in the task's own XML.
        public void SaveToXML(object pDoc, IDTSInfoEvents100 pEvents) { }
        public void LoadFromXML(object pRootElement, IDTSInfoEvents100 pEvents) { }

        public void InitializeTask(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log, IDTSEventInfos100 eventInfos, IDTSLogEntryInfos100 logEntryInfos, IDTSObjectReferenceTracker100 refTracker)
        {
            model.Connections = connections;
            model.VariableDispenser = variableDispenser;
        }

        void Bind(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events)
        {
            model.Connections = connections ?? model.Connections;
            model.VariableDispenser = variableDispenser ?? model.VariableDispenser;
            model.Events = events;
        }

        bool Fail(int code, ComponentMetaData md, Exception ex)
        {
            ex = TaskHost.Unwrap(ex);
            md.FireError(code, md.Name, ex.Message, string.Empty, 0, out bool _);
            return false;
        }

        public ExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log)
        {
            Bind(connections, variableDispenser, events);
            bool ok = true;
            foreach (var md in components.Items)
            {
                try
                {
                    var w = (ComponentWrapper)md.Instantiate();
                    w.AcquireConnections(null);
                    try
                    {
                        var status = w.Validate();
                        if (status != DTSValidationStatus.VS_ISVALID)
                        {
                            md.FireError(HResults.DTS_E_VALIDATIONFAILED, md.Name, md.Name + " failed validation and returned validation status \"" + status + "\".", string.Empty, 0, out bool _);
                            ok = false;
                        }
                    }
                    finally { w.ReleaseConnections(); }
                }
                catch (Exception ex) { ok = Fail(HResults.DTS_E_VALIDATIONFAILED, md, ex); }
            }
            return ok ? ExecResult.Success : ExecResult.Failure;
        }

        /// <summary>
        /// Runs the flow once, on one thread: every component is validated and pre-executed; components with
        /// asynchronous outputs get their buffers in PrimeOutput; a source's rows, once primed, go along the
        /// paths through ProcessInput of each downstream component and on through its synchronous outputs;
        /// an asynchronous output's rows go on when all inputs of its component are done.
        /// </summary>
        public ExecResult Execute(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, object transaction)
        {
            Bind(connections, variableDispenser, events);
            var wrappers = new List<ComponentWrapper>();
            bool ok = true;
            foreach (var md in components.Items)
            {
                try
                {
                    var w = (ComponentWrapper)md.Instantiate();
                    wrappers.Add(w);
                    w.Component.BufferManager = bufferManager;
                    w.AcquireConnections(transaction);
                    var status = w.Validate();
                    if (status != DTSValidationStatus.VS_ISVALID)
                    {
                        md.FireError(HResults.DTS_E_VALIDATIONFAILED, md.Name, md.Name + " failed validation and returned validation status \"" + status + "\".", string.Empty, 0, out bool _);
                        ok = false;
                    }
                }
                catch (Exception ex) { ok = Fail(HResults.DTS_E_VALIDATIONFAILED, md, ex); }
            }

            var run = new Run(this, bufferManager);
            if (ok)
            {
                // The buffer layouts exist before PreExecute, where components look their columns up by lineage ID.
                foreach (var w in wrappers)
                    foreach (var o in w.MetaData.Outputs.Items.Where(o => o.SynchronousInputID == 0))
                        run.NewSet(o);
                foreach (var w in wrappers)
                {
                    try { w.Component.PrepareForExecute(); w.Component.PreExecute(); }
                    catch (Exception ex) { ok = Fail(HResults.DTS_E_PROCESSINPUTFAILED, w.MetaData, ex); break; }
                }
            }
            if (ok)
                ok = run.Go(wrappers);

            foreach (var w in wrappers)
            {
                try { w.Component.PostExecute(); } catch (Exception ex) { ok = Fail(HResults.DTS_E_PROCESSINPUTFAILED, w.MetaData, ex); }
                try { w.ReleaseConnections(); w.Component.Cleanup(); } catch (Exception ex) { ok = Fail(HResults.DTS_E_PROCESSINPUTFAILED, w.MetaData, ex); }
            }
            return ok ? ExecResult.Success : ExecResult.Failure;
        }

        sealed class Run
        {
            readonly MainPipeClass pipe;
            readonly PipelineBufferManager manager;
            readonly Dictionary<int, PipelineBuffer> asyncBuffers = new Dictionary<int, PipelineBuffer>();
            readonly Dictionary<ComponentMetaData, int> pending = new Dictionary<ComponentMetaData, int>();
            Dictionary<ComponentMetaData, ComponentWrapper> byMeta;

            public Run(MainPipeClass pipe, PipelineBufferManager manager)
            {
                this.pipe = pipe;
                this.manager = manager;
            }

            static void Collect(MainPipeClass pipe, Output o, List<OutputColumn> acc)
            {
                acc.AddRange(o.Columns.Items);
                foreach (var p in pipe.Paths.Items.Where(p => p.Start == o))
                    foreach (var s in p.End.Owner.Outputs.Items.Where(s => s.SynchronousInputID == p.End.ID))
                        Collect(pipe, s, acc);
            }

            public StoredRowSet NewSet(Output o)
            {
                var cols = new List<OutputColumn>();
                Collect(pipe, o, cols);
                var set = new StoredRowSet { BufferId = o.ID, Columns = cols.ToArray() };
                manager.Sets[o.ID] = set;
                return set;
            }

            public bool Go(List<ComponentWrapper> wrappers)
            {
                byMeta = wrappers.ToDictionary(w => w.MetaData);
                var sources = new List<ComponentWrapper>();
                foreach (var w in wrappers)
                {
                    int attached = w.MetaData.Inputs.Items.Count(i => i.IsAttached);
                    pending[w.MetaData] = attached;
                    var asyncOutputs = w.MetaData.Outputs.Items.Where(o => o.SynchronousInputID == 0).ToList();
                    if (attached == 0)
                        sources.Add(w);
                    else if (asyncOutputs.Count > 0 && !Prime(w, asyncOutputs))
                        return false;
                }
                foreach (var w in sources)
                {
                    var asyncOutputs = w.MetaData.Outputs.Items.Where(o => o.SynchronousInputID == 0).ToList();
                    if (asyncOutputs.Count > 0 && !(Prime(w, asyncOutputs) && Finish(w.MetaData)))
                        return false;
                }
                return true;
            }

            bool Prime(ComponentWrapper w, List<Output> outputs)
            {
                var buffers = outputs.Select(o => new PipelineBuffer(NewSet(o), PipelineBufferMode.Output, o.ID)).ToArray();
                for (int i = 0; i < outputs.Count; i++) asyncBuffers[outputs[i].ID] = buffers[i];
                try
                {
                    w.Component.PrimeOutput(outputs.Count, outputs.Select(o => o.ID).ToArray(), buffers);
                    return true;
                }
                catch (Exception ex) { return pipe.Fail(HResults.DTS_E_PRIMEOUTPUTFAILED, w.MetaData, ex); }
            }

            /// <summary>Sends the rows of each asynchronous output of a component that has finished.</summary>
            bool Finish(ComponentMetaData md)
            {
                foreach (var o in md.Outputs.Items.Where(o => o.SynchronousInputID == 0))
                {
                    if (!asyncBuffers.TryGetValue(o.ID, out var b)) continue;
                    var rows = b.Set.Rows.Where(r => !r.Removed && (r.Targets == null || r.Targets.Contains(o.ID))).ToList();
                    if (!Deliver(o, b.Set, rows)) return false;
                }
                return true;
            }

            bool Deliver(Output o, StoredRowSet set, List<StoredRow> rows)
            {
                var path = pipe.Paths.Items.FirstOrDefault(p => p.Start == o);
                if (path == null) return true;
                var input = path.End;
                var md = input.Owner;
                var w = byMeta[md];
                foreach (var r in rows) r.Targets = null;
                // As SSIS does, the rows come in their buffer and the end of the rowset in a last, empty one.
                var buffer = new PipelineBuffer(set, PipelineBufferMode.Input, o.ID, rows);
                var last = new PipelineBuffer(set, PipelineBufferMode.Input, o.ID, new List<StoredRow>());
                try
                {
                    if (rows.Count > 0)
                        w.Component.ProcessInput(input.ID, buffer);
                    last.SetEndOfRowset();
                    w.Component.ProcessInput(input.ID, last);
                    buffer.Dispose();
                    last.Dispose();
                }
                catch (Exception ex) { return pipe.Fail(HResults.DTS_E_PROCESSINPUTFAILED, md, ex); }

                bool first = true;
                foreach (var s in md.Outputs.Items.Where(s => s.SynchronousInputID == input.ID))
                {
                    var mine = rows.Where(r => !r.Removed && (r.Targets != null ? r.Targets.Contains(s.ID) : !s.IsErrorOut && s.ExclusionGroup == 0)).ToList();
                    if (!first)
                        mine = mine.Select(r => new StoredRow(r.Values.Length) { Values = (object[])r.Values.Clone() }).ToList();
                    first = false;
                    if (!Deliver(s, set, mine)) return false;
                }
                if (--pending[md] == 0)
                    return Finish(md);
                return true;
            }
        }
    }
}
