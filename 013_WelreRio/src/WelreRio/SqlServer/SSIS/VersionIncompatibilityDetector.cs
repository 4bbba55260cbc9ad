/*
 * Warns once, through a caller-supplied callback, when a package's saved version string is newer
 * than this assembly's file version. It returns silently when Utils.IsRunningInDesignMode reports
 * true, when the saved string is blank, when a warning was already shown, or when either version
 * fails to parse.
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
        /// Static, so at most one warning is raised for the lifetime of the loaded type.
        /// </summary>
        private static bool warningShown;

        public static void WarnIfUsingOldVersion(string customDataVersion, Action<string> warn)
        {
            if (Utils.IsRunningInDesignMode())
                return;

            if (string.IsNullOrWhiteSpace(customDataVersion))
                return;

            if (warningShown)
                return;

            if (!TryParseVersion(customDataVersion, out Version customDataVersionNumber))
                return;

            if (!TryParseVersion(CurrentVersion, out Version currentVersionNumber))
                return;

            if (customDataVersionNumber <= currentVersionNumber)
                return;

            warn(
                $@"WELRERIO SSIS+ VERSION MISMATCH: This package (originally saved with an earlier SSIS+ version) is being opened with a newer SSIS+ version ({CurrentVersion}).
WARNING: If you intentionally upgraded the design environment first, saving one of these affected packages will permanently migrate its SSISPlusVersion to {CurrentVersion}. This action is irreversible and restricts future use of this package to {CurrentVersion} or newer, potentially disrupting legacy runtime or other developer environments."
            );
            warningShown = true;
        }

        private static bool TryParseVersion(string version, out Version parsedVersion)
        {
            parsedVersion = null;

            var rawVersion = version?.Trim();
            if (string.IsNullOrEmpty(rawVersion))
                return false;

            // Pulls the first two- to four-part dotted number, for example "3.4.12" out of "v
            // 3.4.12 (beta)". The lookarounds stop it from starting or ending inside a longer
            // digit run. A bare "7" fails, and so does a component too large for Int32, because
            // Version.TryParse returns false for it.
            var versionMatch = Regex.Match(rawVersion, @"(?<!\d)\d+\.\d+(?:\.\d+){0,2}(?!\d)");
            if (!versionMatch.Success)
                return false;

            return Version.TryParse(versionMatch.Value, out parsedVersion);
        }
    }
}
