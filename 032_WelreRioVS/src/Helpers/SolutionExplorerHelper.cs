namespace WelreRio.VS.Helpers
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    public class SolutionExplorerHelper
    {
        #region Public methods

        /// <summary>
        /// Returns the full path of the single selected project item, or null for no selection,
        /// several items, the solution node or a non-project hierarchy.
        /// </summary>
        public static string GetSelectedItemFullPath()
        {
            IVsHierarchy hierarchy;
            uint itemId;
            if (IsSingleSelection(out hierarchy, out itemId))
            {
                if (hierarchy is IVsProject vsProject)
                {
                    vsProject.GetMkDocument(itemId, out var filename);

                    if (!string.IsNullOrEmpty(filename))
                    {
                        return filename;
                    }
                }
            }

            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// On true, hierarchy and itemId name exactly one item inside a project; on false, the out
        /// values must not be used.
        /// </summary>
        private static bool IsSingleSelection(out IVsHierarchy hierarchy, out uint itemId)
        {
            hierarchy = null;
            itemId = VSConstants.VSITEMID_NIL;
            // Both shell services are needed; if either is unavailable there is no selection to
            // report.
            if (!(Package.GetGlobalService(typeof(SVsShellMonitorSelection)) is IVsMonitorSelection monitorSelection)
                || !(Package.GetGlobalService(typeof(SVsSolution)) is IVsSolution solution))
            {
                return false;
            }

            IVsMultiItemSelect mis = null;
            var ppHier = IntPtr.Zero;
            var ppZombie = IntPtr.Zero;
            try
            {
                // Get the current project hierarchy, project item, and selection container for the current selection
                // If the selection spans multiple hierarchies, hierarchy should be 0 (null)
                if (ErrorHandler.Failed(
                        monitorSelection.GetCurrentSelection(out ppHier, out itemId, out mis, out ppZombie))
                    || ppHier == IntPtr.Zero || itemId == VSConstants.VSITEMID_NIL)
                {
                    return false;
                }

                // A multiple item selection is another special case where ppMIS is a valid Multi SelectionContainer object and itemid is VSITEMID_SELECTION
                if (mis != null)
                {
                    return false;
                }

                // This is a special case where ppHier is a valid Solution ( IVsHierarchy object ), pdwItemId is VSITEMID_ROOT
                // and ppMIS is NULL.
                if (itemId == VSConstants.VSITEMID_ROOT)
                {
                    return false;
                }

                // If we got this far, then there is a single project item selected.  Get its name and project path.
                hierarchy = Marshal.GetObjectForIUnknown(ppHier) as IVsHierarchy;
                if (hierarchy == null)
                {
                    return false;
                }

                var guid = Guid.Empty;
                // Only hierarchies the solution knows as projects count; other hierarchies return
                // false here.
                if (ErrorHandler.Failed(solution.GetGuidOfProject(hierarchy, out guid)))
                {
                    return false;
                }
                return true;
            }
            finally
            {
                // Every early return passes through here, so the COM references from
                // GetCurrentSelection are released once on every path.
                if (ppZombie != IntPtr.Zero)
                {
                    Marshal.Release(ppZombie);
                }

                if (ppHier != IntPtr.Zero)
                {
                    Marshal.Release(ppHier);
                }
            }
        }

        #endregion
    }
}
