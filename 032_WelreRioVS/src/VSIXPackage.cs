/*
 * Auto-loads with Visual Studio and tries to boot helper utilities for SSIS projects and their
 * designer windows. Initialize subscribes to solution events, registers four menu commands, runs
 * CheckWindows once, then starts a one-second timer. Each tick repeats CheckWindows until it
 * reports success or five minutes have passed. CheckWindows initializes the toolbox of the active
 * designer window and walks the whole solution hierarchy. Any item whose name ends in "dtproj"
 * leads to OnProjectLoaded, which calls EnsureEditor and stores DtsxEditorUtilsType for the
 * commands to read. Opening a project also reaches OnProjectLoaded through the solution event. The
 * lists cachedFiles and cachedDocuments stop repeated work across ticks.
 */
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.AsyncPackageHelpers;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Window = EnvDTE.Window;
using Timer = System.Timers.Timer;
using PackageAutoLoadFlags = Microsoft.VisualStudio.AsyncPackageHelpers.PackageAutoLoadFlags;

namespace WelreRio.VS
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </para>
    /// <para>
    /// To get loaded into VS, the package must be referred by &lt;Asset Type="Microsoft.VisualStudio.VsPackage" ...&gt; in .vsixmanifest file.
    /// </para>
    /// </remarks>

    [AsyncPackageRegistration(AllowsBackgroundLoading = false, UseManagedResourcesOnly = true)]
    [InstalledProductRegistration("#110", "#112", "2.3.4574", IconResourceID = 400)] // Info on this package for Help/About
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Microsoft.VisualStudio.AsyncPackageHelpers.ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.None)]
    [Guid(VSIXPackage.Consts.guidVSIXPkgString)]
    public sealed class VSIXPackage : Package, IVsSolutionEvents
    {
        /// <summary>
        /// DTE automation root, read for the window count and the active window.
        /// </summary>
        private DTE2 ctx;
        /// <summary>
        /// Solution service: used to subscribe to events and to map a project's unique name to its
        /// hierarchy.
        /// </summary>
        private IVsSolution ivsSolution;
        /// <summary>
        /// Stays null if the lookup throws; LogMessage then does nothing.
        /// </summary>
        private IVsActivityLog activityLog;
        /// <summary>
        /// Cookie returned by AdviseSolutionEvents, handed back to UnadviseSolutionEvents in
        /// Dispose.
        /// </summary>
        private uint cookie;
        /// <summary>
        /// Names of "dtproj" items already passed to OnProjectLoaded, so each name is booted once
        /// per package lifetime.
        /// </summary>
        private List<string> cachedFiles = new List<string>();
        /// <summary>
        /// Keys of documents whose toolbox initialization returned true. The list also serves as
        /// the lock object that serializes CheckWindows.
        /// </summary>
        private List<string> cachedDocuments = new List<string>();
        /// <summary>
        /// Null until OnProjectLoaded sees a hierarchy from the DTS project assembly.
        /// StaticColumnsCommand and OutputColumnsSfcCommand hide their menu items while it is null.
        /// </summary>
        private Type dtsxEditorUtilsType;
        private Timer timer;
        /// <summary>
        /// Start time of the polling period, checked against the five-minute limit.
        /// </summary>
        private DateTime start;
        /// <summary>
        /// LogHierarchy sets this when a walk meets a "dtproj" item; CheckWindows clears it
        /// before each walk.
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            // Any error getting the activity log is swallowed, so logging problems never stop
            // initialization.
            try
            {
                activityLog = (IVsActivityLog)GetService(typeof(SVsActivityLog));
                LogMessage("-- Start logging --");
            }
            catch (Exception) { }

            base.Initialize();

            ctx = (DTE2)GetService(typeof(DTE));
            ivsSolution = (IVsSolution)GetService(typeof(SVsSolution));

            // The HRESULT is only logged. On success the cookie is stored for Dispose.
            var hr = ivsSolution.AdviseSolutionEvents(this, out cookie);
            LogMessage($"ivsSolution.AdviseSolutionEvents: {hr}");

            // Commands are registered before any project is found. They read DtsxEditorUtilsType
            // each time their status is queried, so they pick up the type once it is set.
            StaticColumnsCommand.Initialize(this);
            OutputColumnsCommand.Initialize(this);
            OutputColumnsSfcCommand.Initialize(this);
            DeployToCloudCommand.Initialize(this);

            try
            {
                // The first check runs at once. Its errors are logged so the timer still starts.
                CheckWindows();
            }
            catch (Exception ex)
            {
                LogMessage($"error: {ex}");
            }

            LogMessage("StartTimer");
            start = DateTime.Now;
            // Elapsed runs on a thread-pool thread every 1000 ms, so a slow tick can overlap the
            // next; the lock in CheckWindows serializes them.
            timer = new Timer(1000);
            // AutoReset makes Elapsed fire every second until ShutdownTimer stops it.
            timer.AutoReset = true;
            timer.Enabled = true;
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
            LogMessage("Started Timer");
        }

        /// <summary>
        /// Unsubscribes from solution events using the cookie saved in Initialize, then lets the
        /// base class dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ivsSolution != null)
            {
                ivsSolution.UnadviseSolutionEvents(cookie);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Of the IVsSolutionEvents callbacks, only OnAfterOpenProject does work. The rest return
        /// S_OK and take no action.
        /// </summary>
        public int OnAfterCloseSolution(object pUnkReserved)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Sends each opened project to the one-argument OnProjectLoaded, which ignores hierarchies
        /// not from the DTS project assembly. This path does not consult cachedFiles.
        /// </summary>
        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            OnProjectLoaded(pHierarchy);
            return VSConstants.S_OK;
        }

        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseSolution(object pUnkReserved)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Shows an OK box saying the utility started or failed, depending on load.
        /// </summary>
        private void ShowMessageBox(IVsUIShell uiShell, bool load)
        {
            var clsid = Guid.Empty;
            uiShell.ShowMessageBox(0, ref clsid, "SSIS Plus", "Utility for component " + (load ? "started successfully" : "FAILED to start") + ".", string.Empty, 0, OLEMSGBUTTON.OLEMSGBUTTON_OK, OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST, OLEMSGICON.OLEMSGICON_INFO, 0, out int result);
        }

        /// <summary>
        /// Accepts only hierarchies whose type comes from the assembly named
        /// Microsoft.DataTransformationServices.Project. For those it calls the static public
        /// EnsureEditor on UtilsImpl by reflection and stores the DtsxEditorUtils type. Utils
        /// caches both types, so repeated calls reuse them.
        /// </summary>
        private void OnProjectLoaded(IVsHierarchy pRealHierarchy)
        {
            var pRealHierarchyType = pRealHierarchy.GetType();
            var pRealHierarchyAssembly = pRealHierarchyType.Assembly;
            var pRealHierarchyName = pRealHierarchyAssembly.GetName().Name;

            if (pRealHierarchyName != "Microsoft.DataTransformationServices.Project")
            {
                return;
            }

            // Initialize tasks
            var utilUIType = Utils.GetUtilUIType(pRealHierarchy);
            // If UtilsImpl cannot be resolved, EnsureEditor is skipped, but the DtsxEditorUtils
            // lookup is still attempted.
            if (utilUIType != null)
            {
                utilUIType.InvokeMember("EnsureEditor", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] { pRealHierarchy });
            }

            // Initialize sources
            dtsxEditorUtilsType = Utils.GetDtsxEditorUtilsType(pRealHierarchy);
        }

        public Type DtsxEditorUtilsType => dtsxEditorUtilsType;

        /// <summary>
        /// Works only for a window whose Object is an IDesignerHost and that belongs to a project.
        /// The key joins the project unique name and window caption, for example "Etl\Etl.dtproj,
        /// Load.dtsx [Design]". Only a true result is cached, so a failed window is retried on the
        /// next tick. A window already cached returns false.
        /// </summary>
        private bool InitializeComponentToolbox(Window window)
        {
            if (window != null && window.Object is System.ComponentModel.Design.IDesignerHost designerHost && window.Project != null)
            {
                var projectUniqueName = window.Project.UniqueName;
                var key = $"{projectUniqueName}, {window.Caption}";

                if (!cachedDocuments.Contains(key))
                {
                    // The project hierarchy is passed to GetUtilUIType, which uses it to pick the
                    // assembly version when no type is cached yet.
                    ivsSolution.GetProjectOfUniqueName(projectUniqueName, out var pRealHierarchy);
                    var utilUIType = Utils.GetUtilUIType(pRealHierarchy);

                    if (utilUIType != null)
                    {
                        LogMessage($"Booting document {window.Caption} of project {projectUniqueName}");

                        // InvokeMember returns object, so the static method's result is unboxed to
                        // bool.
                        var result = (bool)utilUIType.InvokeMember("InitializeComponentToolbox", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] { designerHost });
                        if (result)
                        {
                            cachedDocuments.Add(key);
                        }
                        return result;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first walk of the hierarchy. If an item is the root of a nested hierarchy, such as
        /// a project under the solution, the walk moves into that hierarchy's root. Otherwise it
        /// logs the item and visits its visible children in sibling order.
        /// </summary>
        private void OnProjectLoaded(IVsHierarchy pHierarchy, uint itemid)
        {
            int hr;

            var nestedGuid = typeof(IVsHierarchy).GUID;
            // On success the nested hierarchy comes back as a raw IUnknown pointer.
            hr = pHierarchy.GetNestedHierarchy(itemid, ref nestedGuid, out var pNestedHierarchy, out var pItemIdNested);

            if (hr == VSConstants.S_OK && pNestedHierarchy != IntPtr.Zero && pItemIdNested == unchecked((uint)(int)VSConstants.VSITEMID_ROOT))
            {
                var pNestedHierarchyObject = Marshal.GetObjectForIUnknown(pNestedHierarchy) as IVsHierarchy;
                // GetObjectForIUnknown gives a runtime wrapper holding its own reference, so the
                // reference carried by the out pointer is released here.
                Marshal.Release(pNestedHierarchy);
                if (pNestedHierarchyObject != null)
                {
                    LogHierarchy(pNestedHierarchyObject, VSConstants.VSITEMID_ROOT);
                    OnProjectLoaded(pNestedHierarchyObject, unchecked((uint)(int)VSConstants.VSITEMID_ROOT));
                }
            }
            else
            {
                LogHierarchy(pHierarchy, itemid);

                // Recursively walk all hierarchies
                // Do the same for all its children.
                hr = pHierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_FirstVisibleChild, out var pVar);

                // The sibling loop ends on a failed HRESULT, a null value or the NIL marker.
                while (hr == VSConstants.S_OK && pVar != null)
                {
                    // Check for special value. 
                    if (pVar is int && (int)pVar == unchecked((int)VSConstants.VSITEMID_NIL))
                    {
                        break;
                    }

                    // NIL must be filtered first, because Convert.ToUInt32 throws
                    // OverflowException for -1.
                    uint itemidChild = Convert.ToUInt32(pVar);
                    OnProjectLoaded(pHierarchy, itemidChild);

                    // Get next sibling item in the hierarchy.
                    hr = pHierarchy.GetProperty(itemidChild, (int)__VSHPROPID.VSHPROPID_NextVisibleSibling, out pVar);
                }
            }
        }

        /// <summary>
        /// Writes an information entry under a fixed source name. It does nothing when activityLog
        /// is null and swallows any logging error.
        /// </summary>
        private void LogMessage(string message)
        {
            try
            {
                activityLog?.LogEntry((uint)__ACTIVITYLOG_ENTRYTYPE.ALE_INFORMATION, "WelreRio.VS.VSIXPackage", message);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The canonical name is read only for items with a non-empty name and is used only in log
        /// text. Every item whose name ends in "dtproj" sets isChecked, even if it is already
        /// cached.
        /// </summary>
        private void LogHierarchy(IVsHierarchy pHierarchy, uint itemid)
        {
            var pHierarchyInName = string.Empty;

            var hr = pHierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_Name, out var pVar);
            if (hr == VSConstants.S_OK && pVar != null)
            {
                pHierarchyInName = pVar.ToString();
            }

            var pHierarchyInCan = string.Empty;
            if (!string.IsNullOrEmpty(pHierarchyInName))
            {
                pHierarchy.GetCanonicalName(itemid, out pHierarchyInCan);
            }

            // For example, an item named "Sales.dtproj" matches, while "Sales.dtsx" is logged as
            // NOT in.
            if (pHierarchyInName.EndsWith("dtproj"))
            {
                if (!cachedFiles.Contains(pHierarchyInName))
                {
                    LogMessage($"Hierarchy in {pHierarchyInName} {pHierarchyInCan}");
                    // The hierarchy holding the item is passed on, so OnProjectLoaded checks that
                    // hierarchy's assembly. The name is cached only after the call returns, so an
                    // exception leaves it to be retried on the next walk.
                    OnProjectLoaded(pHierarchy);
                    cachedFiles.Add(pHierarchyInName);
                }
                isChecked = true;
            }
            else
            {
                LogMessage($"Hierarchy NOT in {pHierarchyInName} {pHierarchyInCan}");
            }
        }

        /// <summary>
        /// Returns true only when the active window's toolbox was initialized on this call and the
        /// walk also met a "dtproj" item. A window already initialized on an earlier call therefore
        /// yields false.
        /// </summary>
        private bool CheckWindows()
        {
            var loaded = false;

            lock (cachedDocuments)
            {
                LogMessage("Total windows " + ctx.Windows.Count);

                // ActiveWindow is consulted only when at least one window exists.
                if (ctx.Windows.Count > 0)
                {
                    loaded = InitializeComponentToolbox(ctx.ActiveWindow);
                }

                LogMessage("TrackProjectDocuments");

                // The solution service is also the root IVsHierarchy of the solution, so the walk
                // starts from it.
                var pVsSolution = (IVsHierarchy)GetService(typeof(SVsSolution));
                isChecked = false;
                OnProjectLoaded(pVsSolution, VSConstants.VSITEMID_ROOT);
                // Both conditions must hold: toolbox success and at least one "dtproj" seen.
                loaded &= isChecked;
            }

            return loaded;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Exceptions are caught and logged, so a failing tick leaves
        /// the timer running.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                LogMessage($"Timer_Elapsed: {DateTime.Now}");

                // For example, with start at 10:00:00, the first tick after 10:05:00 stops the
                // timer. CheckWindows still runs once on that tick.
                if (DateTime.Now - start > TimeSpan.FromMinutes(5))
                {
                    LogMessage($"Shutdown by timeout: {DateTime.Now}");
                    ShutdownTimer();
                }

                if (CheckWindows())
                {
                    LogMessage($"Shutdown by success: {DateTime.Now}");
                    ShutdownTimer();
                }

                LogMessage($"Next cycle: {DateTime.Now}");
            }
            catch (Exception ex)
            {
                LogMessage($"Cycle failed: {ex}");
            }
        }

        /// <summary>
        /// The null-conditional calls let it run twice in one tick, after both timeout and success,
        /// without error.
        /// </summary>
        private void ShutdownTimer()
        {
            timer?.Stop();
            timer?.Dispose();
            timer = null;
        }
        
        #region Package Members

        private static class Consts
        {
            /// <summary>
            /// The same value as CommandSet in StaticColumnsCommand and OutputColumnsSfcCommand. It
            /// supplies the package Guid attribute.
            /// </summary>
            public const string guidVSIXPkgString = "691bd049-48a7-4ec5-bd4b-06b7905c6711";
        }

        #endregion
    }
}
