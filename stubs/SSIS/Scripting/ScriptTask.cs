// Stand-in for SSIS: the script task and its object model; a script is an assembly stored with the task, run through its entry point.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.VSTAHosting;

namespace Microsoft.SqlServer.Dts.Tasks.ScriptTask
{
    public enum ScriptResults { Success = 0, Failure = 1 }

    /// <summary>The base of a script's main class.</summary>
    public abstract class VSTARTScriptObjectModelBase
    {
        public ScriptObjectModel Dts { get; set; }
    }

    public class ScriptObjectModel
    {
        VariableDispenser _variableDispenser;
        Variables locked;

        internal ScriptObjectModel(Connections connections, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            Connections = connections;
            Events = events;
            Logging = log;
            Transaction = transaction;
        }

        public Connections Connections { get; private set; }
        public IDTSComponentEvents Events { get; private set; }
        internal IDTSLogging Logging;
        public object Transaction { get; private set; }
        public int TaskResult { get; set; }
        public object ExecutionValue { get; set; }
        public VariableDispenser VariableDispenser { get { return _variableDispenser; } }
        public Variables Variables { get { return locked; } }

        public void Log(string messageText, int dataCode, byte[] dataBytes)
        {
            var now = DateTime.Now;
            Logging?.Log("ScriptTaskLogEntry", Environment.MachineName, Environment.UserName, string.Empty, string.Empty, string.Empty, messageText, now, now, dataCode, ref dataBytes);
        }

        void LockVariables(VariableDispenser variableDispenser, string readOnly, string readWrite)
        {
            if (!string.IsNullOrEmpty(readOnly)) variableDispenser.LockForRead(readOnly);
            if (!string.IsNullOrEmpty(readWrite)) variableDispenser.LockForWrite(readWrite);
            Variables v = null;
            variableDispenser.GetVariables(ref v);
            locked = v;
        }

        void UnlockVariables()
        {
            locked?.Unlock();
            locked = null;
        }
    }

    public class VSTATaskScriptingEngine : VSTAScriptingEngine
    {
        string m_verGUIDSuffix;
        ScriptObjectModel m_dts;
        VSTARTScriptObjectModelBase m_STScriptObjectModel;
        Assembly module;

        public VSTATaskScriptingEngine(VSTAScriptProjectStorage projectStorage) : base(projectStorage) { }

        string EntryPoint { get; set; }

        static object CreateScriptObjectHelper(Assembly userAssembly)
        {
            var type = userAssembly.GetTypes().FirstOrDefault(t => typeof(VSTARTScriptObjectModelBase).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new InvalidOperationException("The script assembly " + userAssembly.GetName().Name + " has no script main class.");
            return Activator.CreateInstance(type);
        }

        void ModuleAssembly(Assembly assembly) { module = assembly; }

        /// <summary>Loads the binary stored with the project (a file whose name ends in .dll, base64) and creates its main class.</summary>
        void LoadScriptFromInternalStorage()
        {
            if (module == null)
            {
                var binary = ProjectStorage.ScriptFiles.Keys.Cast<string>().FirstOrDefault(k => k.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException("The script has no compiled binary in its storage.");
                module = Assembly.Load(Convert.FromBase64String(((VSTAScriptProjectStorage.VSTAScriptFile)ProjectStorage.ScriptFiles[binary]).Data));
            }
            m_STScriptObjectModel = (VSTARTScriptObjectModelBase)CreateScriptObjectHelper(module);
            m_STScriptObjectModel.Dts = m_dts;
        }

        void ExecuteScript()
        {
            try
            {
                m_STScriptObjectModel.Dts = m_dts;
                var method = m_STScriptObjectModel.GetType().GetMethod(string.IsNullOrEmpty(EntryPoint) ? "Main" : EntryPoint, Type.EmptyTypes)
                    ?? throw new MissingMethodException(m_STScriptObjectModel.GetType().Name, EntryPoint);
                method.Invoke(m_STScriptObjectModel, null);
            }
            catch (TargetInvocationException ex)
            {
                ExecutionException = ex.InnerException;
            }
            catch (Exception ex)
            {
                ExecutionException = ex;
            }
        }
    }

    /// <summary>
    /// The script task: names the variables a script reads and writes, its entry point, and keeps the
    /// script project. Saved as attributes and &lt;ScriptFile Name Encoding&gt; children of one element.
    /// </summary>
    public class ScriptTask : Task, IDTSComponentPersist, IDTSBreakpointSite
    {
        VSTATaskScriptingEngine taskHost;
        int vstaMajorVersion;
        int vstaMinorVersion;
        object executionValue;

        public ScriptTask()
        {
            ScriptStorage = new VSTAScriptProjectStorage();
            taskHost = new VSTATaskScriptingEngine(ScriptStorage);
            ResetObjectData();
        }

        public VSTAScriptProjectStorage ScriptStorage { get; private set; }
        /// <summary>The engine that holds the task's script project.</summary>
        public VSTAScriptingEngine ScriptingEngine { get { return taskHost; } }
        public string ReadOnlyVariables { get; set; }
        public string ReadWriteVariables { get; set; }
        public string EntryPoint { get; set; }
        public string ScriptProjectName { get; set; }
        public string ScriptLanguage { get; set; }
        public string ProjectTemplatePath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScriptTemplates", ScriptLanguage ?? string.Empty); } }
        public bool ScriptLoaded { get { return ScriptStorage.ScriptFiles.Count > 0; } }
        public bool DebugMode { get; set; }
        public bool SuspendRequired { get; set; }
        public List<BreakpointTarget> Breakpoints { get; } = new List<BreakpointTarget>();
        public override object ExecutionValue { get { return executionValue; } }

        void ResetObjectData()
        {
            ScriptStorage.ScriptFiles.Clear();
            ReadOnlyVariables = string.Empty;
            ReadWriteVariables = string.Empty;
            EntryPoint = "Main";
            ScriptProjectName = string.Empty;
        }

        /// <summary>The project item the script editor opens first: the file of the entry point's class.</summary>
        public string DefaultActiveItem { get { return ScriptLanguage == VSTAScriptLanguages.VisualBasic ? "ScriptMain.vb" : "ScriptMain.cs"; } }

        /// <summary>Gives a copied task a project name of its own.</summary>
        public void SetUniqueScriptProjectName() { ScriptProjectName = "ST_" + Guid.NewGuid().ToString("N"); }

        /// <summary>The breakpoints are kept in Breakpoints; there is no debugger here to tell of a change.</summary>
        public void ReportBreakpointChanges() { }

        public void AcceptBreakpointManager(BreakpointManager breakpointManager) { }
        public void SuspendExecution() { }
        public void ResumeExecution() { }

        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log)
        {
            foreach (var name in new[] { ReadOnlyVariables, ReadWriteVariables }.SelectMany(l => (l ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)))
                if (!variableDispenser.Contains(name.Trim()))
                {
                    componentEvents?.FireError(0, ScriptProjectName, "The variable " + name.Trim() + " was not found.", string.Empty, 0);
                    return DTSExecResult.Failure;
                }
            return DTSExecResult.Success;
        }

        public void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents)
        {
            ResetObjectData();
            ReadOnlyVariables = node.GetAttribute("ReadOnlyVariables");
            ReadWriteVariables = node.GetAttribute("ReadWriteVariables");
            if (node.HasAttribute("EntryPoint")) EntryPoint = node.GetAttribute("EntryPoint");
            ScriptProjectName = node.GetAttribute("ScriptProjectName");
            ScriptLanguage = node.GetAttribute("ScriptLanguage");
            foreach (XmlElement f in node.SelectNodes("ScriptFile"))
                ScriptStorage.ScriptFiles[f.GetAttribute("Name")] = new VSTAScriptProjectStorage.VSTAScriptFile(f.GetAttribute("Encoding"), f.InnerText);
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            var e = doc.CreateElement("ScriptProject");
            e.SetAttribute("ReadOnlyVariables", ReadOnlyVariables);
            e.SetAttribute("ReadWriteVariables", ReadWriteVariables);
            e.SetAttribute("EntryPoint", EntryPoint);
            e.SetAttribute("ScriptProjectName", ScriptProjectName);
            e.SetAttribute("ScriptLanguage", ScriptLanguage ?? string.Empty);
            foreach (string name in ScriptStorage.ScriptFiles.Keys)
            {
                var file = (VSTAScriptProjectStorage.VSTAScriptFile)ScriptStorage.ScriptFiles[name];
                var fe = doc.CreateElement("ScriptFile");
                fe.SetAttribute("Name", name);
                fe.SetAttribute("Encoding", file.Encoding ?? string.Empty);
                fe.InnerText = file.Data ?? string.Empty;
                e.AppendChild(fe);
            }
            doc.AppendChild(e);
        }
    }
}
