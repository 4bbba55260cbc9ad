/*
 * Hooks the current AppDomain's AssemblyResolve event so that assemblies the runtime fails to find
 * are loaded from fixed folders under the install folder or, once PowerShell tasks have started,
 * from module folders. Nothing happens until InitLoadingFromInstallFolder runs, and calling it
 * again does not register the handler a second time. On each failed load the handler tries four
 * resolvers in a fixed order and returns the first assembly found, or null to leave the request
 * unresolved. The state shared across calls is the init flag and a concurrent cache of
 * script-project lookups, which also records misses.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Reflection;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    internal static class AssemblyResolver
    {
        /// <summary>
        /// Read and set only under resolverInitLock, so two threads calling
        /// InitLoadingFromInstallFolder at once still subscribe the handler only once.
        /// </summary>
        private static bool resolverInitialized;
        private static readonly object resolverInitLock = new object();
        /// <summary>
        /// Maps the full requested assembly name to the file it was loaded from, or to null when a
        /// full search found nothing, so repeated requests skip the folder scan. Nothing in this
        /// class removes entries, so a file added later is not picked up for a name already
        /// recorded as missing.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> scriptProjectAssemblies = new ConcurrentDictionary<string, string>();

        internal static void InitLoadingFromInstallFolder()
        {
            lock (resolverInitLock)
            {
                // Only initialize once.
                if (resolverInitialized)
                    return;

                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                resolverInitialized = true;
            }
        }

        /// <summary>
        /// Order matters: the version-checked redirect runs before the BDS list, and that list also
        /// names both redirected dependencies, so the BDS copy is used only when the redirect
        /// declines. The script-project search runs only after PowerShellTask.PSTasksStarted is
        /// true.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly asm = AssemblyResolver_OldCosmosRedirect(args);
            if (asm != null)
                return asm;

            asm = AssemblyResolver_WelreRioBDS(args.Name);
            if (asm != null)
                return asm;

            asm = AssemblyResolver_WelreRioRuntime(args.Name);
            if (asm != null)
                return asm;

            // Dynamically import referenced assemblies for the PowerShell task.
            if (PowerShellTask.PSTasksStarted)
                return AssemblyResolver_ScriptProjectAssemblies(args);

            return null;
        }

        private static Assembly AssemblyResolver_OldCosmosRedirect(ResolveEventArgs args)
        {
            // Parsing the display name can throw on malformed input; such a request is declined
            // here and passed on to the later resolvers.
            AssemblyName requestAssembly;
            try
            {
                requestAssembly = new AssemblyName(args.Name);
            }
            catch
            {
                return null;
            }

            Version expectedVersion;

            // Only load our assemblies.
            switch (requestAssembly.Name)
            {
                case "WelreRio.Wrappers":
                    expectedVersion = new Version(2, 15, 0, 0);
                    break;
                // The two redirected dependencies come from the install folder only for callers
                // that live there; for any other caller this resolver declines, and the BDS list
                // further down loads them instead.
                case "RedirectedDependency1":
                case "RedirectedDependency2":
                    if (!IsRequestedFromInstallFolder(args.RequestingAssembly))
                        return null;

                    expectedVersion = new Version(4, 0, 2, 0);
                    break;
                default:
                    return null;
            }

            // A name-only request, such as "WelreRio.Wrappers" with no Version part, has a null
            // Version and is accepted. A different explicit version is left to the other
            // resolvers.
            if (requestAssembly.Version != null && requestAssembly.Version != expectedVersion)
                return null;

            // Loads <install folder>\<simple name>.dll; if that file is missing or can't be
            // loaded, LoadFrom throws and nothing in this class catches it.
            return Assembly.LoadFrom(Path.Combine(GetWelreRioInstallFolder(), requestAssembly.Name + ".dll"));
        }

        private static bool IsRequestedFromInstallFolder(Assembly requestingAssembly)
        {
            // A null requesting assembly is treated as coming from outside the install folder.
            if (requestingAssembly == null)
                return false;

            // The wrappers assembly counts as inside the folder by its name alone, whatever its
            // actual location.
            if (requestingAssembly.GetName().Name == "WelreRio.Wrappers")
                return true;

            // Otherwise the caller's directory must equal the install folder, ignoring case;
            // subfolders don't match, and any exception while reading the location counts as
            // outside.
            try
            {
                return string.Equals(Path.GetDirectoryName(requestingAssembly.Location), GetWelreRioInstallFolder(), StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private static Assembly AssemblyResolver_WelreRioBDS(string assemblyToLoad)
        {
            // Load known assemblies from the BDS folder.
            string[] knownAssemblies = new string[]
                {
                    "BdsDependency01",
                    "RedirectedDependency2",
                    "RedirectedDependency1",
                    "BdsDependency02",
                    "BdsDependency03",
                    "BdsDependency04",
                    "BdsDependency05",
                    "BdsDependency06",
                    "BdsDependency07",
                    "BdsDependency08",
                    "BdsDependency09",
                    "BdsDependency10",
                    "BdsDependency11",
                    "BdsDependency12",
                    "BdsDependency13",
                    "SharedDependency1",
                    "BdsDependency14",
                    "SharedDependency2",
                };

            foreach (string knownAssembly in knownAssemblies)
            {
                if (assemblyToLoad.StartsWith(knownAssembly))
                    return Assembly.LoadFrom(Path.Combine(GetWelreRioBDSFolder(), knownAssembly + ".dll"));
            }

            return null;
        }

        private static Assembly AssemblyResolver_WelreRioRuntime(string assemblyToLoad)
        {
            // Load known assemblies from the advanced folder.
            string[] knownAssemblies = new string[]
                {
                    "Intuit.DalvoVel.2014\\Advanced",
                    "RuntimeDependency1",
                    "RuntimeDependency2",
                    "RuntimeDependency3",
                    "SharedDependency2",
                    "RuntimeDependency4",
                    "SharedDependency1",
                    "RuntimeDependency5",
                };

            // Same prefix rule and first-match order as the BDS list, but files come from the
            // Advanced subfolder.
            foreach (string knownAssembly in knownAssemblies)
            {
                if (assemblyToLoad.StartsWith(knownAssembly))
                    return Assembly.LoadFrom(Path.Combine(GetWelreRioAdvancedFolder(), knownAssembly + ".dll"));
            }

            return null;
        }

        private static Assembly AssemblyResolver_ScriptProjectAssemblies(ResolveEventArgs args)
        {
            // Names containing ".WelreRio." or a backslash are never searched for in module
            // folders and are never cached.
            if (args.Name.Contains(".WelreRio.") || args.Name.Contains(@"\"))
                return null;

            // A cached path is loaded again directly; a cached null means an earlier full search
            // found nothing, so null is returned without touching the disk.
            if (scriptProjectAssemblies.TryGetValue(args.Name, out string scriptProjectAssembly))
            {
                if (scriptProjectAssembly == null)
                    return null;

                return Assembly.LoadFrom(scriptProjectAssembly);
            }
            else
            {
                // Search roots are the PSModulePath entries split on ';', followed by
                // %SCRIPT_HOME%\Modules and %BI_ENV%\Modules when those variables are set. A
                // missing PSModulePath starts the list empty.
                string allPSFolderString = Environment.GetEnvironmentVariable("PSModulePath");

                List<string> allPSFolders = allPSFolderString == null ? new List<string>() : new List<string>(allPSFolderString.Split(';'));

                string scriptHome = Environment.GetEnvironmentVariable("SCRIPT_HOME");
                if (scriptHome != null)
                    allPSFolders.Add(String.Format(@"{0}\Modules", scriptHome));

                string biEnv = Environment.GetEnvironmentVariable("BI_ENV");
                if (biEnv != null)
                    allPSFolders.Add(String.Format(@"{0}\Modules", biEnv));

                string requestedSimpleName = args.Name.Split(',')[0].Trim();
                string assemblyToLoad = String.Format("{0}.dll", requestedSimpleName);
                string assemblyToLoadLower = String.Format("{0}.dll", requestedSimpleName.ToLower());
                List<string> searchedFolders = new List<string>();

                foreach (string psFolder in allPSFolders)
                {
                    string psFolderTrimmed = psFolder.Trim();
                    string psFolderTrimLower = psFolderTrimmed.ToLower();

                    // Roots are compared trimmed and lower-cased, so "C:\M" and " c:\m" are
                    // scanned only once.
                    if (searchedFolders.Contains(psFolderTrimLower))
                        continue;

                    searchedFolders.Add(psFolderTrimLower);

                    string[] foundFiles = new string[0];

                    try
                    {
                        // Subfolders are searched recursively. A missing, inaccessible or
                        // malformed root throws; the exception is swallowed, the result stays
                        // empty, and the loop moves on to the next root.
                        foundFiles = Directory.GetFiles(psFolderTrimmed, assemblyToLoad, SearchOption.AllDirectories);
                    }
                    catch { }

                    if (foundFiles.Length > 0)
                    {
                        foreach (string file in foundFiles)
                        {
                            // Search is returning also part assemblies - only find exact match
                            if (file.Substring(file.LastIndexOf(@"\") + 1).ToLower() == assemblyToLoadLower)
                            {
                                // The first exact file-name match ends the whole search. If its
                                // architecture doesn't suit this process, or reading or loading it
                                // throws, asm stays null and null is returned without trying other
                                // matches or roots. No miss is cached in that case, so the next
                                // request for the same name searches again.
                                Assembly asm = null;

                                try
                                {
                                    AssemblyName asmName = AssemblyName.GetAssemblyName(file);

                                    bool isValidForProcess = false;
                                    // A 64-bit process accepts IA64, Amd64 and MSIL images, and a
                                    // 32-bit one accepts X86, Arm and MSIL; any other value, such
                                    // as None, is rejected.
                                    if (Environment.Is64BitProcess)
                                    {
                                        isValidForProcess = asmName.ProcessorArchitecture == ProcessorArchitecture.IA64 ||
                                                            asmName.ProcessorArchitecture == ProcessorArchitecture.Amd64 ||
                                                            asmName.ProcessorArchitecture == ProcessorArchitecture.MSIL;
                                    }
                                    else
                                    {
                                        isValidForProcess = asmName.ProcessorArchitecture == ProcessorArchitecture.X86 ||
                                                            asmName.ProcessorArchitecture == ProcessorArchitecture.Arm ||
                                                            asmName.ProcessorArchitecture == ProcessorArchitecture.MSIL;
                                    }

                                    if (isValidForProcess)
                                    {
                                        asm = Assembly.LoadFrom(file);
                                        // Only successful loads are cached. TryAdd leaves an entry
                                        // that another thread added first in place.
                                        scriptProjectAssemblies.TryAdd(args.Name, file);
                                    }
                                }
                                catch { }

                                return asm;
                            }
                        }
                    }
                }

                // Mark this dll as not found.
                scriptProjectAssemblies.TryAdd(args.Name, null);
            }

            return null;
        }


        /// <summary>
        /// All three folder getters rebuild their paths from Utils.GetInstallFolder() on every
        /// call.
        /// </summary>
        private static string GetWelreRioBDSFolder()
        {
            return Path.Combine(Utils.GetInstallFolder(), "LibBDS");
        }

        /// <summary>
        /// &lt;install&gt;\Intuit.DalvoVel.2014; also the folder IsRequestedFromInstallFolder
        /// compares against.
        /// </summary>
        private static string GetWelreRioInstallFolder()
        {
            return Path.Combine(Utils.GetInstallFolder(), "Intuit.DalvoVel.2014");
        }

        private static string GetWelreRioAdvancedFolder()
        {
            // This is a subfolder of the GetWelreRioInstallFolder path, so
            // IsRequestedFromInstallFolder does not count assemblies loaded from here as inside
            // the install folder.
            return Path.Combine(Utils.GetInstallFolder(), "Intuit.DalvoVel.2014\\Advanced");
        }
    }
}
