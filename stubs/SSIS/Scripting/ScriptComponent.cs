// Stand-in for SSIS: the script component's host and the base of a script's component class; a script is an assembly stored with the component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.VSTAHosting;

namespace Microsoft.SqlServer.Dts.Pipeline
{
    /// <summary>What a script component's designer offers; nothing is called through it.</summary>
    public interface IVSTAScriptComponentUI
    {
    }

    /// <summary>The base of a script's component class: the host hands it the metadata and the rows.</summary>
    public class ScriptComponent
    {
        public IDTSComponentMetaData100 ComponentMetaData { get; set; }

        public virtual void AcquireConnections(object transaction) { }
        public virtual void ReleaseConnections() { }
        public virtual void PreExecute() { }
        public virtual void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) { }
        public virtual void ProcessInput(int inputID, PipelineBuffer buffer) { }
        public virtual void PostExecute() { }
    }

    /// <summary>
    /// The script component: the base's input and synchronous output, the script's language and project name, and the
    /// project's files kept in the SourceCode property as name/content pairs (a binary file's content
    /// is base64). The stored assembly's ScriptComponent class is created and runs the rows.
    /// </summary>
    public class ScriptComponentHost : PipelineComponent
    {
        /// <summary>Versions of the host whose script projects this host cannot open, with the product name of each.</summary>
        public static Dictionary<string, string> NonSupportedVersion = new Dictionary<string, string>();

        VSTAScriptProjectStorage m_projectStorage = new VSTAScriptProjectStorage();
        VSTAComponentScriptingEngine m_scriptingEngine;

        public ScriptComponentHost()
        {
            m_scriptingEngine = new VSTAComponentScriptingEngine(this, m_projectStorage);
        }

        /// <summary>The script's component instance, or null when the project holds no compiled script.</summary>
        ScriptComponent m_instance { get; set; }

        public VSTAComponentScriptingEngine CurrentScriptingEngine { get { return m_scriptingEngine; } }

        public string ProjectTemplatePath
        {
            get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScriptTemplates", Convert.ToString(FindProperty("ScriptLanguage")?.Value) ?? string.Empty); }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            NewProperty("ScriptLanguage", VSTAScriptLanguages.CSharp);
            NewProperty("ScriptProjectName", GetUniqueVSTAProjectName());
            NewProperty("ReadOnlyVariables", string.Empty);
            NewProperty("ReadWriteVariables", string.Empty);
            NewProperty("HostLocale", System.Globalization.CultureInfo.CurrentCulture.LCID);
            NewProperty("SourceCode", new string[0]);
        }

        public string GetUniqueVSTAProjectName() { return "SC_" + Guid.NewGuid().ToString("N"); }

        /// <summary>Fills the project storage from the SourceCode property.</summary>
        public void LoadScriptFromComponent()
        {
            m_projectStorage.ScriptFiles.Clear();
            var pairs = FindProperty("SourceCode")?.Value as string[] ?? new string[0];
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                m_projectStorage.ScriptFiles[pairs[i]] = new VSTAScriptProjectStorage.VSTAScriptFile("UTF8", pairs[i + 1]);
        }

        /// <summary>Writes the project storage back to the SourceCode property.</summary>
        public bool SaveScriptProject()
        {
            var pairs = new List<string>();
            foreach (string name in m_projectStorage.ScriptFiles.Keys.Cast<string>().OrderBy(n => n, StringComparer.Ordinal))
            {
                pairs.Add(name);
                pairs.Add(((VSTAScriptProjectStorage.VSTAScriptFile)m_projectStorage.ScriptFiles[name]).Data);
            }
            SetComponentProperty("SourceCode", pairs.ToArray());
            return true;
        }

        bool IsProjectEmpty() { return m_projectStorage.ScriptFiles.Count == 0; }

        /// <summary>The folder the host's script assemblies are in.</summary>
        static string GetSqlPath() { return AppDomain.CurrentDomain.BaseDirectory; }

        /// <summary>Creates the compiled script's component class, or gives null when the project has no compiled script.</summary>
        ScriptComponent GetInstance()
        {
            if (IsProjectEmpty())
                LoadScriptFromComponent();
            byte[] code = m_projectStorage.AssemblyCode;
            if (code == null)
                return null;
            Type type = Assembly.Load(code).GetTypes().FirstOrDefault(t => typeof(ScriptComponent).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new InvalidOperationException("The script assembly has no script component class.");
            return (ScriptComponent)Activator.CreateInstance(type);
        }

        void InitializeMetadata()
        {
            if (m_instance == null)
                m_instance = GetInstance();
            if (m_instance != null)
                m_instance.ComponentMetaData = ComponentMetaData;
        }

        public override void AcquireConnections(object transaction)
        {
            InitializeMetadata();
            m_instance?.AcquireConnections(transaction);
        }

        public override void ReleaseConnections() { m_instance?.ReleaseConnections(); }
        public override void PreExecute() { InitializeMetadata(); m_instance?.PreExecute(); }
        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) { m_instance?.PrimeOutput(outputs, outputIDs, buffers); }
        public override void ProcessInput(int inputID, PipelineBuffer buffer) { m_instance?.ProcessInput(inputID, buffer); }
        public override void PostExecute() { m_instance?.PostExecute(); }

        IDTSCustomProperty100 FindProperty(string name)
        {
            foreach (IDTSCustomProperty100 p in ComponentMetaData.CustomPropertyCollection)
                if (p.Name == name)
                    return p;
            return null;
        }

        void NewProperty(string name, object value)
        {
            var p = ComponentMetaData.CustomPropertyCollection.New();
            p.Name = name;
            p.Value = value;
        }
    }
}
