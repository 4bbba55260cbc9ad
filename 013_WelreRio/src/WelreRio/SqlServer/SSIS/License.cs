/*
 * Validates and caches the product license. Check reuses the cached LicenseInfo while its version
 * and machine ID still match the current hardware and its expiration plus the grace period has not
 * passed. Otherwise it builds a fresh result with LicenseEx, calls Throw on a machine or version
 * mismatch, and caches that result only when it has not yet expired. All state is static and
 * shared by every caller. GetMachineId serializes its directory switch under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    internal static partial class License
    {
        public static class Consts
        {
            public const string LicenseFile = "License.dat";
            public const string HardwareIDLib = "HardwareID.dll";
            public const string AppID = "WelreRio SSIS+";
            public const int ExpirationGracePeriod = 60; // in days
            public const string TrialName = "TRIAL";
            public const int TestModeLimit = 100;
            public const string ExternalIdSeparator = ":";
            public const int ExternalIdMode = 4;

            public static DateTime PerpetualTime = new DateTime(0);
        }

        public delegate string GetHardwareIDWithAppIDProc(string appId, bool useMachineName,
            bool useMacAddress, bool useSystemId, bool useHardDiskSerialId, string hardDiskDrive);
        
        public static readonly Dictionary<DigitalProductId.Key, string> AllRegistryBasePaths = new Dictionary<DigitalProductId.Key, string>
        {
            {DigitalProductId.Key.DigitalProductId, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion"},
            {DigitalProductId.Key.DigitalProductId4, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion"},
            {DigitalProductId.Key.Node32Bit, @"SOFTWARE\Wow6432Node\WelreRio"},
            {DigitalProductId.Key.SQL2014, @"HKEY_LOCAL_MACHINE\SOFTWARE\WelreRio\SQL Server 2014 Integration Services+"}
        };

        static DigitalProductId.Key registryKeyId = DigitalProductId.Key.Node32Bit;
        static object logLock = new object();
        static LicenseInfo cachedLicenseInfo;
        static bool cachedIsTrial;
        static string activeRegistryBase;

        public static DigitalProductId.Key RegistryKeyId
        {
            get { return registryKeyId; }
            set { registryKeyId = value; }
        }

        public delegate void LogHandler(Exception exc, string message);

        public static LicenseInfo Check(string licData, Action startTimer = null)
        {
            return Check(null, licData, startTimer);
        }

        public static LicenseInfo Check(LogHandler logHandler, string licData, Action startTimer = null)
        {
            // Once a trial license has been seen, every call returns whatever is cached, without
            // any further checks.
            if (cachedIsTrial)
                return cachedLicenseInfo;
            
            // License is checked with every use of every component.
            // Cache result to speed up execution.
            // Also, some environments require that license is checked
            // from other thread than the one creating COleDB source adapter.

            LicenseInfo cachedLicData = cachedLicenseInfo;
            if (cachedLicData != null)
            {
                if (cachedLicData.Version != GetHardwareIDVersion())
                    cachedLicData = null;

                if (cachedLicData != null)
                {
                    if (cachedLicData.MachineId != GetMachineId())
                        cachedLicData = null;

                    // Limit checking of expiration to beginning and end of calendar days
                    if (DateTime.Now.Day != LicenseExpiration(cachedLicData).Day)
                        cachedLicData = null;
                }
            }

            // Check for expiration
            if (cachedLicData != null)
            {
                var expire = LicenseExpiration(cachedLicData);
                var expireWarn = expire;
                // expireWarn equals expire, so the two tests below differ only by the grace
                // period. Example: with an expiration of 1 March, the cache is returned until 30
                // April, which is 60 days later.
                var expireDl = expireWarn.AddDays(Consts.ExpirationGracePeriod);

                if (DateTime.Now < expireWarn)
                    return cachedLicenseInfo;

                if (DateTime.Now < expireDl)
                {
                    return cachedLicenseInfo;
                }

                cachedLicData = null;
            }

            // Otherwise try to create a new License object.

            var result = LicenseEx(logHandler, licData);

            // The trial flag is set before the machine and version checks below, so it stays set
            // whatever those checks do.
            if (Consts.TrialName.Equals(result.Licensee)) // TRIAL
                cachedIsTrial = true;

            if (result.MachineId != GetMachineId())
                Throw("License not valid for this machine.");

            if (!GetHardwareIDVersion().Equals(result.Version))
                Throw("License not version-compatible.");

            // now is read before startTimer runs, so time spent in the callback does not move the
            // expiration test.
            var now = DateTime.Now;
            startTimer?.Invoke();

            // An already expired result is still returned but is not cached, so the next call
            // validates again.
            if (now < LicenseExpiration(result))
                cachedLicenseInfo = result;

            return result;
        }

        public static bool IsPerpetual()
        {
            var cachedLicenseInfo = License.cachedLicenseInfo;
            if (cachedLicenseInfo == null)
                return false;

            // A license counts as perpetual when its expiration equals tick 0. The result is false
            // while nothing is cached.
            return License.LicenseExpiration(cachedLicenseInfo) == Consts.PerpetualTime;
        }

        internal static void ChangeActiveRegistryBase(string newActiveRegistryBase)
        {
            activeRegistryBase = newActiveRegistryBase;
        }

        public static string GetMachineId()
        {
            // The current directory belongs to the whole process, so the lock stops concurrent
            // callers from switching it under each other. HardwareID.GetMachineId runs with this
            // assembly's folder as the current directory, and the finally block restores the
            // previous one.
            lock (logLock)
            {
                var curDir = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(License).Assembly.Location));
                try
                {
                    return HardwareID.GetMachineId();
                }
                catch (Exception ex)
                {
                    Throw("Machine ID not available", ex);
                    return null;
                }
                finally
                {
                    Directory.SetCurrentDirectory(curDir);
                }
            }
        }
    }
}
