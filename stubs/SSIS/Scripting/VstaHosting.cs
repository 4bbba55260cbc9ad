// Stand-in for SSIS: the script host's project storage and engine. No VSTA is here: no helper, no debugger; a stored script assembly still runs.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Microsoft.SqlServer.VSTAHosting
{
    public static class VSTAScriptLanguages
    {
        public const string CSharp = "CSharp";
        public const string VisualBasic = "VisualBasic";

        public static string GetDisplayName(string language) { return language; }

        /// <summary>The script languages this host knows; a language's display name is its internal name.</summary>
        public static VSTAScriptLanguageInfoBasic GetLanguageInfoByInternalName(string internalName)
        {
            switch (internalName)
            {
                case CSharp: return new VSTAScriptLanguageInfoBasic(CSharp, GetDisplayName(CSharp), ".cs");
                case VisualBasic: return new VSTAScriptLanguageInfoBasic(VisualBasic, GetDisplayName(VisualBasic), ".vb");
                default: throw new UnrecognizedScriptLanguageException(internalName);
            }
        }

        public static VSTAScriptLanguageInfoBasic GetLanguageInfoByDisplayName(string displayName)
        {
            foreach (string name in new[] { CSharp, VisualBasic })
                if (GetDisplayName(name) == displayName) return GetLanguageInfoByInternalName(name);
            throw new UnrecognizedScriptLanguageException(displayName);
        }
    }

    public class VSTAScriptLanguageInfoBasic
    {
        public VSTAScriptLanguageInfoBasic(string internalName, string displayName, string sourceFileExtension)
        {
            InternalName = internalName; DisplayName = displayName; SourceFileExtension = sourceFileExtension;
        }
        public string InternalName { get; private set; }
        public string DisplayName { get; private set; }
        public string SourceFileExtension { get; private set; }
    }

    public class UnrecognizedScriptLanguageException : Exception
    {
        public UnrecognizedScriptLanguageException(string language) : base("Unrecognized script language: " + language) { }
    }

    /// <summary>The files of a script project, by name; a file's data is text, a binary file's is base64.</summary>
    public class VSTAScriptProjectStorage
    {
        public static class Encoding { public const string UTF8 = "UTF8"; }
        public class VSTAScriptFile
        {
            public VSTAScriptFile() { }
            public VSTAScriptFile(string encoding, string data) { Encoding = encoding; Data = data; }
            public string Encoding { get; set; }
            public string Data { get; set; }
        }

        public Hashtable ScriptFiles { get; } = new Hashtable();

        /// <summary>True when no file is stored.</summary>
        public bool IsEmpty { get { return ScriptFiles.Count == 0; } }

        /// <summary>The compiled script: the stored file whose name ends in .dll (base64), or null when there is none.</summary>
        public byte[] AssemblyCode
        {
            get
            {
                foreach (DictionaryEntry e in ScriptFiles)
                    if (((string)e.Key).EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                        return Convert.FromBase64String(((VSTAScriptFile)e.Value).Data);
                return null;
            }
        }

        void Dispose() { }
    }

    public interface IVstaHelper
    {
        bool LoadNewProject(string templatePath, string templateName, string projectName);
        bool AddFileToProject(string fileName, string content);
        bool SaveProjectToStorage(VSTAScriptProjectStorage storage);
        bool LoadProjectFromStorage(VSTAScriptProjectStorage storage);
        Assembly Build(string logFile);
        void StartDebugging();
        void StopDebugging();
        bool WaitForDebuggerAttached();
        void ShowIde(string activeItem);
    }

    public abstract class VSTAScriptingEngine
    {
        protected VSTAScriptingEngine(VSTAScriptProjectStorage projectStorage) { ProjectStorage = projectStorage; }

        public VSTAScriptProjectStorage ProjectStorage { get; private set; }

        /// <summary>VSTA is not available to the stand-in, so there is no helper.</summary>
        public IVstaHelper VstaHelper { get { return null; } }
        public IVstaHelper DebuggerVstaHelper { get { return null; } }
        public Exception ExecutionException { get; set; }

        public static bool Is32BitProcess() { return IntPtr.Size == 4; }
        public bool CheckDebuggerInUsed(bool showMessage) { return false; }
        public void DisposeVstaHelper() { }

        /// <summary>No helper is ever created here.</summary>
        public bool IsVstaHelperCreated { get { return false; } }

        /// <summary>Saves the open project through the helper; with none there is nothing to save.</summary>
        public bool SaveProjectToStorage() { return VstaHelper != null && VstaHelper.SaveProjectToStorage(ProjectStorage); }

        /// <summary>Opens the stored project in the helper; with none there is nothing to open it in.</summary>
        public bool LoadProjectFromStorage() { return VstaHelper != null && VstaHelper.LoadProjectFromStorage(ProjectStorage); }
    }
}

namespace Microsoft.SqlServer.Dts.Pipeline
{
    /// <summary>The script component's engine; like the task's, it has no VSTA helper here.</summary>
    public class VSTAComponentScriptingEngine : Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine
    {
        public VSTAComponentScriptingEngine(object componentHost, Microsoft.SqlServer.VSTAHosting.VSTAScriptProjectStorage projectStorage) : base(projectStorage) { }

        // The script types the engine has looked up; the parameters view resets it through reflection.
        private static Hashtable globalTypeTable = new Hashtable();
    }
}
