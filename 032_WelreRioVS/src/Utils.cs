/*
 * Finds two helper types by reflection and caches them in static fields. The helpers live in the
 * Microsoft.DataTransformationServices.Design.Adapters assembly, and the code picks the version of
 * that assembly from the major version of whichever assembly defines the hierarchy object passed
 * in. A lookup that finds nothing is not cached, so later calls search again. GetUtilUIType also
 * shows a one-time warning and opens a web page when the lookup fails on a host major version
 * above 17.
 */
using WelreRio.VS.API;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using RestSharp;
using System;
using System.Diagnostics;
using System.IO.Compression;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace WelreRio.VS
{
    sealed class Utils
    {
        /// <summary>
        /// Each cached type stays null until a lookup succeeds. From then on it is shared by every
        /// caller in the process.
        /// </summary>
        private static Type utilUIType = null;
        private static Type dtsxEditorUtilsType = null;
        /// <summary>
        /// Set the first time the outdated warning is shown, so the message box and browser appear
        /// at most once per process.
        /// </summary>
        private static bool updateIsRequired = false;

        /// <summary>
        /// Returns the cached type when there is one. Otherwise it resolves UtilsImpl again on
        /// every call until that succeeds.
        /// </summary>
        public static Type GetUtilUIType(object hierarchy)
        {
            if (utilUIType != null)
            {
                return utilUIType;
            }

            utilUIType = GetUtilType(hierarchy, "WelreRio.SSISPlus.UtilsImpl");

            var version = hierarchy.GetType().Assembly.GetName().Version;
            // For example, a host major version of 21 with no matching type shows the warning
            // once. A major version of 16 with no type returns null silently.
            if(utilUIType == null && version.Major > 17 && !updateIsRequired)
            {
                updateIsRequired = true;
                MessageBox.Show("SSIS Plus bits are outdated. Please download updated SSIS Plus to continue using it with current Data Tools version.", "SSIS Plus", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Process.Start("https://www.vendor.example/ssis/data-flow-component");
            }
            
            return utilUIType;
        }

        /// <summary>
        /// Same caching pattern as GetUtilUIType, but a failed lookup gives no warning.
        /// </summary>
        public static Type GetDtsxEditorUtilsType(object hierarchy)
        {
            if (dtsxEditorUtilsType != null)
            {
                return dtsxEditorUtilsType;
            }

            dtsxEditorUtilsType = GetUtilType(hierarchy, "WelreRio.SSISPlus.DtsxEditorUtils");

            return dtsxEditorUtilsType;
        }

        private static Type GetUtilType(object hierarchy, string name)
        {
            var version = hierarchy.GetType().Assembly.GetName().Version;
            var versionPostfix = GetVersionPostfix(version.Major);
            var assemblyQualifiedName = "Microsoft.DataTransformationServices.Design.Adapters" + versionPostfix;
            return Type.GetType(string.Format("{0}, {1}", name, assemblyQualifiedName));
        }

        /// <summary>
        /// Maps a host major version to the assembly version text. Majors 10 through 16 map to the
        /// same number.
        /// </summary>
        private static string GetVersionPostfix(int major)
        {
            switch (major)
            {
                case 10:
                    return ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                case 11:
                    return ", Version=11.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                case 12:
                    return ", Version=12.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                case 13:
                    return ", Version=13.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                case 14:
                    return ", Version=14.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                case 15:
                    return ", Version=15.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                case 16:
                    return ", Version=16.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                // Major 21 is the one case whose assembly version differs from its input: it maps
                // to 17.0.0.0.
                case 21:
                    return ", Version=17.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
                // Every other major, including 17 through 20, falls back to 9.0.0.0.
                default:
                    return ", Version=9.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";
            }
        }
    }
}
