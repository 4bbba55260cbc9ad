/*
 * Compares the product version recorded at design time with the running client's file version and,
 * outside design mode, warns once through a callback when the design-time version is newer. Both
 * strings are cut to a leading numeric prefix before parsing, so trailing text is ignored.
 */
using System;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    internal static class VersionIncompatibilityDetector
    {
        public const string SsisPlusVersionProperty = "SSISPlusVersion";
        public const string SsisPlusVersionPropertyDescription = "Design-time WELRERIO SSIS+ Version";

        public static readonly string CurrentVersion = Utils.GetProductFileVersionInfo().FileVersion;

        /// <summary>
        /// Static, so after one warning no later call in the process warns again.
        /// </summary>
        private static bool warningWasDisplayed = false;

        public static void WarnIfUsingOldVersion(string designTimeVersion, Action<string> warningCallback)
        {
            if (Utils.IsRunningInDesignMode() || string.IsNullOrWhiteSpace(designTimeVersion) || warningWasDisplayed)
                return;

            if (TryParse(designTimeVersion, out Version oldVersion) &&
                TryParse(CurrentVersion, out Version newVersion) &&
                oldVersion > newVersion)
            {
                warningCallback($"This work contains components built with a version number ({designTimeVersion}), greater than that of this client ({CurrentVersion}). You should use this version of MSBI Tools Installer Client to load seamlessly all of the tools within this task.");
                warningWasDisplayed = true;
            }
        }

        private static bool TryParse(string version, out Version result)
        {
            result = null;
            string versionTextNoSpaces = version?.Trim();

            if (string.IsNullOrEmpty(versionTextNoSpaces))
                return false;

            // Keeps one to four dot-separated numbers from the start. A lone "7" matches the
            // pattern, but Version.TryParse needs at least two parts, so it returns false.
            Match m = Regex.Match(versionTextNoSpaces, @"^\d+(?:\.\d+(?:\.\d+(?:\.\d+)?)?)?");
            if (!m.Success)
                return false;

            return Version.TryParse(m.Value, out result);
        }
    }
}
