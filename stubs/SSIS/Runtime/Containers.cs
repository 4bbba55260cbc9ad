// Stand-in for SSIS: executables and containers (package, task host, loops) and how the host runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ExecResult = Microsoft.SqlServer.Dts.Runtime.DTSExecResult;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public abstract class Executable : DtsObject
    {
        public virtual ExecResult Validate(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log) { return ExecResult.Success; }
        public virtual ExecResult Execute(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log, object transaction) { return ExecResult.Success; }
    }

    public abstract class DtsContainer : Executable, System.ComponentModel.IComponent, IDTSName
    {
        public const string Delimiter = "\\";

        protected DtsContainer(IDTSContainer100 innerObject) : this() { }

        protected DtsContainer()
        {
            ID = Guid.NewGuid().ToString("B").ToUpperInvariant();
            Variables = new Variables(this);
            VariableDispenser = new VariableDispenser(this);
        }

        public override string Name { get; set; }
        public string ID { get; internal set; }
        public string Description { get; set; }
        public string CreationName { get; internal set; }
        public Variables Variables { get; private set; }
        public VariableDispenser VariableDispenser { get; private set; }
        public DtsContainer Parent { get; internal set; }
        public bool Disable { get; set; }
        public bool DelayValidation { get; set; }
        public int MaximumErrorCount { get; set; } = 1;
        public ExecResult ExecutionResult { get; protected set; }
        public System.ComponentModel.ISite Site { get; set; }
        public event EventHandler Disposed;
        public void Dispose() { Disposed?.Invoke(this, EventArgs.Empty); }
        public DTSExecStatus ExecutionStatus { get; protected set; }
        public DTSTransactionOption TransactionOption { get; set; }

        internal Package OwnerPackage
        {
            get
            {
                DtsContainer c = this;
                while (c.Parent != null) c = c.Parent;
                return c as Package;
            }
        }

        internal HostEventSink Sink(IDTSEvents events)
        {
            var pkg = OwnerPackage;
            return new HostEventSink(this, events, () => pkg == null ? Enumerable.Empty<LogProviderBase>() : pkg.LogProviders.Select(l => l.InnerObject));
        }

        public ExecResult Execute()
        {
            var pkg = OwnerPackage;
            return Execute(pkg == null ? new Connections() : pkg.Connections, Variables, null, null, null);
        }
    }

    /// <summary>What hosts an inner object (a task, connection manager, ...) for the designer.</summary>
    public interface IDTSObjectHost { }

    /// <summary>The host object a task host keeps; editors reach its inner host through the private field.</summary>
    internal sealed class ObjectHost : IDTSObjectHost
    {
        IDTSObjectHost100 m_innerObjectHost;
        IDTSObjectHost100 m_host;

        internal ObjectHost(IDTSObjectHost100 inner)
        {
            m_innerObjectHost = inner;
            m_host = inner;
        }

        internal IDTSObjectHost100 Inner { get { return m_innerObjectHost ?? m_host; } }
    }

    /// <summary>Holds one task: a managed Task, or a native-style IDTSTask100 such as a data flow.</summary>
    public sealed class TaskHost : DtsContainer, IServiceProvider, IDTSPropertiesProvider, IDTSObjectHost100
    {
        bool initialized;
        internal readonly EventInfos EventInfos = new EventInfos();
        internal readonly LogEntryInfos LogEntryInfos = new LogEntryInfos();

        readonly ObjectHost m_objectHost;
        readonly ObjectHost m_hostImpl;

        internal TaskHost(string creationName, object innerObject)
        {
            m_objectHost = m_hostImpl = new ObjectHost(this);
            CreationName = creationName;
            InnerObject = innerObject;
            Properties = new DtsProperties(this);
            Variables.Add("TaskName", true, "System", string.Empty);
            Variables.Add("TaskID", true, "System", ID);
        }

        public object InnerObject { get; private set; }
        /// <summary>The name of the task's type, as the designer names it in messages.</summary>
        public string TypeName { get { return InnerObject == null ? CreationName : InnerObject.GetType().Name; } }
        public DtsProperties Properties { get; private set; }
        public object ExecutionValue { get; private set; }

        public object GetService(Type serviceType) { return null; }
        public DTSObjectHostType HostType { get { return DTSObjectHostType.Task; } }
        public string GetExpression(string propertyName) { return Properties[propertyName].GetExpression(this); }
        public void SetExpression(string propertyName, string expression) { Properties[propertyName].SetExpression(this, expression); }

        internal void Initialize(Connections connections, HostEventSink sink)
        {
            if (initialized) return;
            initialized = true;
            if (InnerObject is Task t)
                t.InitializeTask(connections, VariableDispenser, sink, sink, EventInfos, LogEntryInfos, new ObjectReferenceTracker());
            else if (InnerObject is IDTSTaskInit100 ti)
                ti.InitializeTask(connections, VariableDispenser, sink, sink, null, null, null);
            if (InnerObject is IDTSBreakpointSite bs)
                bs.AcceptBreakpointManager(new BreakpointManager());
        }

        public override ExecResult Validate(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log)
        {
            var sink = Sink(events);
            return Run(connections, sink, false);
        }

        public override ExecResult Execute(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log, object transaction)
        {
            var sink = Sink(events);
            bool fireAgain = true;
            events?.OnPreExecute(this, ref fireAgain);
            ExecutionStatus = DTSExecStatus.Executing;
            var result = Run(connections, sink, true);
            ExecutionResult = result;
            ExecutionStatus = DTSExecStatus.Completed;
            if (result == ExecResult.Failure)
                events?.OnTaskFailed(this);
            events?.OnPostExecute(this, ref fireAgain);
            return result;
        }

        ExecResult Run(Connections connections, HostEventSink sink, bool execute)
        {
            ExecResult result;
            Variables.Find("System::TaskName").SetValueNoCheck(Name);
            try
            {
                Initialize(connections, sink);
                result = ValidateInner(connections, sink);
                if (execute && result == ExecResult.Success)
                {
                    if (InnerObject is Task t)
                    {
                        result = t.Execute(connections, VariableDispenser, sink, sink, null);
                        ExecutionValue = t.ExecutionValue;
                    }
                    else if (InnerObject is IDTSTask100 nt)
                    {
                        result = (ExecResult)(int)nt.Execute(connections, VariableDispenser, sink, sink, null);
                        ExecutionValue = nt.ExecutionValue;
                    }
                }
            }
            catch (Exception ex)
            {
                sink.FireError(ex is COMException ce ? ce.ErrorCode : 0, Name, Unwrap(ex).Message, string.Empty, 0);
                result = ExecResult.Failure;
            }
            if (result == ExecResult.Success && sink.ErrorCount >= MaximumErrorCount)
                result = ExecResult.Failure;
            return result;
        }

        ExecResult ValidateInner(Connections connections, HostEventSink sink)
        {
            if (InnerObject is Task t)
                return t.Validate(connections, VariableDispenser, sink, sink);
            if (InnerObject is IDTSTask100 nt)
                return (ExecResult)(int)nt.Validate(connections, VariableDispenser, sink, sink);
            return ExecResult.Failure;
        }

        internal static Exception Unwrap(Exception ex)
        {
            while (ex is System.Reflection.TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            return ex;
        }
    }

    /// <summary>A container of executables that run one after another; the first failure stops the rest.</summary>
    public interface IDTSSequence
    {
        string Name { get; set; }
        Executables Executables { get; }
    }

    public sealed class ExecutableEnumerator : IEnumerator<Executable>
    {
        readonly IEnumerator<Executable> inner;
        internal ExecutableEnumerator(IEnumerator<Executable> inner) { this.inner = inner; }
        public Executable Current { get { return inner.Current; } }
        object IEnumerator.Current { get { return inner.Current; } }
        public bool MoveNext() { return inner.MoveNext(); }
        public void Reset() { inner.Reset(); }
        public void Dispose() { inner.Dispose(); }
    }

    public abstract class Sequence : DtsContainer, IDTSSequence
    {
        protected Sequence() { Executables = new Executables(this); }

        public Executables Executables { get; private set; }

        internal ExecResult RunChildren(Connections connections, IDTSEvents events, bool execute)
        {
            foreach (var e in Executables)
            {
                if (e is DtsContainer c && c.Disable) continue;
                var r = execute ? e.Execute(connections, Variables, events, null, null) : e.Validate(connections, Variables, events, null);
                if (r == ExecResult.Failure || r == ExecResult.Canceled)
                    return r;
            }
            return ExecResult.Success;
        }

        public override ExecResult Validate(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log)
        {
            return RunChildren(connections, events, false);
        }

        public override ExecResult Execute(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log, object transaction)
        {
            bool fireAgain = true;
            events?.OnPreExecute(this, ref fireAgain);
            ExecutionStatus = DTSExecStatus.Executing;
            ExecutionResult = RunChildren(connections, events, true);
            ExecutionStatus = DTSExecStatus.Completed;
            events?.OnPostExecute(this, ref fireAgain);
            return ExecutionResult;
        }
    }

    internal sealed class SequenceContainer : Sequence { }

    public sealed class Executables : IEnumerable<Executable>
    {
        readonly List<Executable> items = new List<Executable>();
        readonly DtsContainer owner;

        internal Executables(DtsContainer owner) { this.owner = owner; }

        public int Count { get { return items.Count; } }

        public Executable this[object index]
        {
            get
            {
                if (index is int i) return items[i];
                var key = Convert.ToString(index);
                return items.FirstOrDefault(e => e.Name == key || (e as DtsContainer)?.ID == key)
                    ?? throw new COMException("The executable " + key + " was not found.", HResults.DTS_E_OBJECTNOTFOUND);
            }
        }

        public bool Contains(object index) { return items.Any(e => e.Name == Convert.ToString(index) || (e as DtsContainer)?.ID == Convert.ToString(index)); }

        /// <summary>Adds an executable: "STOCK:SEQUENCE", "STOCK:FOREACHLOOP", "STOCK:PipelineTask", or a task's assembly-qualified name.</summary>
        public Executable Add(string moniker)
        {
            DtsContainer e;
            if (string.Equals(moniker, "STOCK:SEQUENCE", StringComparison.OrdinalIgnoreCase))
                e = new SequenceContainer();
            else if (string.Equals(moniker, "STOCK:FOREACHLOOP", StringComparison.OrdinalIgnoreCase))
                e = new ForEachLoop();
            else
            {
                var type = Application.ResolveType(moniker);
                if (type == null)
                    throw new COMException("The task with the name \"" + moniker + "\" cannot be created.", HResults.DTS_E_OBJECTNOTFOUND);
                e = new TaskHost(moniker, Activator.CreateInstance(type));
            }
            e.CreationName = moniker;
            e.Name = moniker;
            e.Parent = owner;
            items.Add(e);
            return e;
        }

        public void Remove(object index) { items.Remove(this[index]); }

        internal void Adopt(Executable e)
        {
            if (e is DtsContainer c) c.Parent = owner;
            items.Add(e);
        }

        public ExecutableEnumerator GetEnumerator() { return new ExecutableEnumerator(items.GetEnumerator()); }
        IEnumerator<Executable> IEnumerable<Executable>.GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public sealed class ForEachEnumeratorHost : DtsObject
    {
        internal ForEachEnumeratorHost(ForEachEnumerator inner) { InnerObject = inner; CreationName = inner?.GetType().AssemblyQualifiedName; Host = new EnumeratorAdapter(inner); }

        /// <summary>The enumerator as the wrapper interface, and its wrapper-level properties (none here); code reaches them by reflection.</summary>
        internal readonly IDTSForEachEnumerator100 Host;
        internal readonly IDTSPropertiesProvider100 Provider;

        /// <summary>Hands the wrapper interface's calls on to the managed enumerator.</summary>
        sealed class EnumeratorAdapter : IDTSForEachEnumerator100
        {
            readonly ForEachEnumerator inner;
            public EnumeratorAdapter(ForEachEnumerator inner) { this.inner = inner; }

            public bool CollectionEnumerator { get { return inner.CollectionEnumerator; } set { inner.CollectionEnumerator = value; } }

            public void InitializeForEachEnumerator(IDTSConnections100 connections, IDTSInfoEvents100 events, IDTSObjectReferenceTracker100 refTracker)
            {
                inner.InitializeForEachEnumerator(DtsConvert.GetWrapper(connections), DtsConvert.GetWrapper(events), refTracker as ObjectReferenceTracker ?? new ObjectReferenceTracker());
            }

            public Wrapper.DTSExecResult Validate(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log)
            {
                return (Wrapper.DTSExecResult)inner.Validate(DtsConvert.GetWrapper(connections), DtsConvert.GetWrapper(variableDispenser), DtsConvert.GetWrapper(events), DtsConvert.GetWrapper(log));
            }

            /// <summary>The items as an enumerator (a collection's own).</summary>
            public object GetEnumerator(IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSInfoEvents100 events, IDTSLogging100 log)
            {
                var items = inner.GetEnumerator(DtsConvert.GetWrapper(connections), DtsConvert.GetWrapper(variableDispenser), DtsConvert.GetWrapper(events), DtsConvert.GetWrapper(log));
                return items as IEnumerator ?? (items as IEnumerable)?.GetEnumerator();
            }
        }
        public object InnerObject { get; private set; }
        public string CreationName { get; private set; }
        public DtsProperties Properties { get { return new DtsProperties(InnerObject); } }
    }

    public sealed class ForEachVariableMapping
    {
        public int ValueIndex { get; set; }
        public string VariableName { get; set; }
    }

    /// <summary>Runs its executables once for each item the enumerator gives, mapping item values to variables.</summary>
    public sealed class ForEachLoop : Sequence
    {
        public ForEachEnumeratorHost ForEachEnumerator { get; set; }
        public List<ForEachVariableMapping> VariableMappings { get; } = new List<ForEachVariableMapping>();

        const string Dts = "www.microsoft.com/SqlServer/Dts";

        /// <summary>The element of the stand-in's package file that the loop was read from (its enumerator's settings, mappings and executables).</summary>
        internal System.Xml.XmlElement Source { get; set; }

        /// <summary>
        /// Saves the loop in SSIS's executable form: &lt;DTS:Executable&gt; with DTS:ObjectData/DTS:ForEachLoop holding the
        /// DTS:ForEachEnumerator (DTS:ObjectName, its type) and the loop's element of the package file. Appended to node, or to the document.
        /// </summary>
        public void SaveToXML(ref System.Xml.XmlDocument doc, System.Xml.XmlNode node, IDTSEvents events)
        {
            if (Source == null)
                throw new NotSupportedException("The SSIS stand-in saves only a loop read from a package file.");
            var root = doc.CreateElement("DTS", "Executable", Dts);
            root.SetAttribute("ObjectName", Dts, Name);
            root.SetAttribute("CreationName", Dts, CreationName);
            var loop = root.AppendChild(doc.CreateElement("DTS", "ObjectData", Dts)).AppendChild(doc.CreateElement("DTS", "ForEachLoop", Dts));
            var enumerator = (System.Xml.XmlElement)loop.AppendChild(doc.CreateElement("DTS", "ForEachEnumerator", Dts));
            enumerator.SetAttribute("ObjectName", Dts, ForEachEnumerator?.CreationName ?? string.Empty);
            loop.AppendChild(doc.ImportNode(Source, true));
            (node ?? doc).AppendChild(root);
        }

        /// <summary>Loads what SaveToXML wrote; the enumerator is of the type DTS:ObjectName names, and takes the saved settings only when it is of the saved type.</summary>
        public void LoadFromXML(System.Xml.XmlNode node, IDTSEvents events)
        {
            var ns = new System.Xml.XmlNamespaceManager(node.OwnerDocument.NameTable);
            ns.AddNamespace("DTS", Dts);
            var enumerator = (System.Xml.XmlElement)node.SelectSingleNode("DTS:ObjectData/DTS:ForEachLoop/DTS:ForEachEnumerator", ns);
            var source = (System.Xml.XmlElement)node.SelectSingleNode("DTS:ObjectData/DTS:ForEachLoop/ForEachLoop", ns);
            if (enumerator == null || source == null)
                throw new COMException("The loop's XML holds no enumerator or no loop element.", HResults.DTS_E_OBJECTNOTFOUND);
            Name = ((System.Xml.XmlElement)node).GetAttribute("ObjectName", Dts);
            PackageFile.LoadLoop(OwnerPackage, this, source, enumerator.GetAttribute("ObjectName", Dts), events);
        }

        public override ExecResult Execute(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log, object transaction)
        {
            bool fireAgain = true;
            events?.OnPreExecute(this, ref fireAgain);
            var sink = Sink(events);
            ExecutionResult = ExecResult.Success;
            var en = ForEachEnumerator?.InnerObject as ForEachEnumerator;
            IEnumerator items = null;
            try
            {
                if (en != null)
                {
                    en.InitializeForEachEnumerator(connections, sink, new ObjectReferenceTracker());
                    var found = en.GetEnumerator(connections, VariableDispenser, sink, sink);
                    items = found as IEnumerator ?? (found as IEnumerable)?.GetEnumerator();
                }
            }
            catch (Exception ex)
            {
                // As SSIS does, an enumerator that throws fails the loop with its message.
                sink.FireError(ex.HResult, Name, ex.Message, string.Empty, 0);
                ExecutionResult = ExecResult.Failure;
            }
            if (items != null)
            {
                while (items.MoveNext())
                {
                    var item = items.Current;
                    var values = item as object[] ?? (item is IEnumerable ie && !(item is string) ? ie.Cast<object>().ToArray() : new[] { item });
                    foreach (var m in VariableMappings)
                        VariableDispenser.Resolve(m.VariableName)?.SetValueNoCheck(values[m.ValueIndex]);
                    ExecutionResult = RunChildren(connections, events, true);
                    if (ExecutionResult != ExecResult.Success) break;
                }
            }
            events?.OnPostExecute(this, ref fireAgain);
            return ExecutionResult;
        }
    }

    public sealed class LogProvider : DtsObject
    {
        internal LogProvider(LogProviderBase inner) { InnerObject = inner; }
        public LogProviderBase InnerObject { get; private set; }
        public string ConfigString { get { return InnerObject.ConfigString; } set { InnerObject.ConfigString = value; } }
    }

    public sealed class Package : Sequence, IDTSPackage100, IDTSProjectPackage100
    {
        public Package()
        {
            Connections = new Connections();
            LogProviders = new List<LogProvider>();
            Name = "Package";
            CreationName = "Package";
            foreach (var sv in new[] { "PackageName", "PackageID", "MachineName", "UserName", "StartTime", "TaskName", "ExecutionInstanceGUID" })
                Variables.Add(sv, true, "System", string.Empty);
            Variables.Add("LocaleID", true, "System", System.Globalization.CultureInfo.CurrentCulture.LCID);
            Variables.Add("InteractiveMode", true, "System", false);
            Variables.Add("PackageProtectionLevel", true, "System", (int)DTSProtectionLevel.DontSaveSensitive);
        }

        public Connections Connections { get; private set; }
        IDTSConnections100 IDTSPackage100.Connections { get { return Connections; } }
        public List<LogProvider> LogProviders { get; private set; }
        public int MaxConcurrentExecutables { get; set; } = -1;
        public DTSPriorityClass PackagePriorityClass { get; set; }
        public DTSLoggingMode LoggingMode { get; set; }
        public Parameters Parameters { get; } = new Parameters();
        public Project Project { get; private set; }

        void IDTSProjectPackage100.SetProject(object project, string streamName) { Project = project as Project; }

        /// <summary>
        /// Resolves "\Package.Variables[name]", "\Package.Connections[name]" and "\Package\Executable", each optionally
        /// followed by ".Properties[name]", which is handed back as the property.
        /// </summary>
        public object GetObjectFromPackagePath(string path, out DtsProperty property)
        {
            property = null;
            string prop = null;
            int p = path.LastIndexOf(".Properties[", StringComparison.Ordinal);
            if (p >= 0)
            {
                prop = path.Substring(p + 12).TrimEnd(']');
                path = path.Substring(0, p);
            }
            object target;
            if (path.StartsWith("\\Package.Variables[", StringComparison.Ordinal))
                target = Variables[path.Substring(19).TrimEnd(']')];
            else if (path.StartsWith("\\Package.Connections[", StringComparison.Ordinal))
                target = Connections[path.Substring(21).TrimEnd(']')];
            else
            {
                DtsContainer c = this;
                foreach (var part in path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Skip(1))
                    c = (DtsContainer)((Sequence)c).Executables[part];
                target = c;
            }
            if (prop != null)
            {
                property = target is TaskHost th ? th.Properties[prop] : target is ConnectionManager cm ? cm.Properties[prop] : new DtsProperties(target)[prop];
            }
            return target;
        }
        public string CreatorName { get; set; }
        public DTSProtectionLevel ProtectionLevel { get; set; }
        public DTSPackageType PackageType { get; set; }
        public string PackagePassword { private get; set; }
        public int VersionMajor { get; set; }
        public int VersionMinor { get; set; }

        /// <summary>Loads the package from text in the stand-in's package format.</summary>
        public void LoadFromXML(string packageXml, IDTSEvents events)
        {
            var loaded = PackageFile.Load(packageXml, true, events);
            Name = loaded.Name;
            foreach (var v in loaded.Variables.Where(v => !v.SystemVariable)) { v.Parent = this; Variables.AddLocked(v); }
            foreach (var c in loaded.Connections) Connections.Add(c);
            foreach (var l in loaded.LogProviders) LogProviders.Add(l);
            foreach (var e in loaded.Executables.ToList()) Executables.Adopt(e);
        }

        public LogProvider AddLogProvider(LogProviderBase provider)
        {
            var lp = new LogProvider(provider);
            LogProviders.Add(lp);
            return lp;
        }

        void SetSystem(string name, object value) { Variables.Find("System::" + name)?.SetValueNoCheck(value); }

        public ExecResult Execute(IDTSEvents events)
        {
            return Execute(Connections, Variables, events, null, null);
        }

        public override ExecResult Execute(Connections connections, Variables variables, IDTSEvents events, IDTSLogging log, object transaction)
        {
            SetSystem("PackageName", Name);
            SetSystem("PackageID", ID);
            SetSystem("MachineName", Environment.MachineName);
            SetSystem("UserName", Environment.UserName);
            SetSystem("StartTime", DateTime.Now);
            SetSystem("ExecutionInstanceGUID", Guid.NewGuid().ToString("B").ToUpperInvariant());
            // The logs are not open yet: what their checks report goes to the host alone.
            var sink = new HostEventSink(this, events, Enumerable.Empty<LogProviderBase>);
            foreach (var lp in LogProviders)
            {
                lp.InnerObject.InitializeLogProvider(Connections, sink, new ObjectReferenceTracker());
                if (lp.InnerObject.Validate(sink) != ExecResult.Success)
                    return ExecResult.Failure;
            }
            foreach (var lp in LogProviders)
                lp.InnerObject.OpenLog();
            try
            {
                return base.Execute(Connections, Variables, events, log, transaction);
            }
            finally
            {
                foreach (var lp in LogProviders)
                    lp.InnerObject.CloseLog();
            }
        }
    }
}
