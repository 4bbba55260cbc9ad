/*
 * Starts Hyper processes with usage telemetry turned off and with logs written to a per-user
 * application data folder. It also supplies an assembly-resolve handler that loads the
 * Tableau.HyperAPI DLL from the SDK folder under the install folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tableau.HyperAPI;

namespace WelreRio.SqlServer.SSIS
{
    internal static class HyperApiHelper
    {
        internal static HyperProcess SpawnProcess()
        {
            return new HyperProcess(Telemetry.DoNotSendUsageDataToTableau, "example", GetLogSettingsOverride());
        }

        private static Dictionary<string, string> GetLogSettingsOverride()
        {
            // The result is ApplicationData\WelreRio\logs. CreateDirectory also creates any missing
            // parent folders.
            var hyperLogDir =
                Path.Combine(new[]
                    { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\WelreRio\logs" });

            if (!Directory.Exists(hyperLogDir))
            {
                Directory.CreateDirectory(hyperLogDir);
            }

            return new Dictionary<string, string>
            {
                { "log_dir", hyperLogDir },
                { "log_config", "" }
            };
        }

        /// <summary>
        /// Matches the AppDomain.AssemblyResolve handler signature. Returning null for any other
        /// name lets normal resolution continue; the SDK path is still computed on every call.
        /// </summary>
        internal static Assembly ResolveHyperApiDll(object sender, ResolveEventArgs args)
        {
            var sdkPath = GetSdkBaseFolder();
            if (args.Name.StartsWith("Tableau.HyperAPI"))
            {
                return Assembly.LoadFrom(Path.Combine(sdkPath, @"lib\Tableau.HyperAPI.dll"));
            }

            return null;
        }

        internal static string GetSdkBaseFolder()
        {
            return Path.Combine(Utils.GetInstallFolder(), @"Components\CZDAAS2016");
        }
    }
}
