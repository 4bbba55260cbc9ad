using System;
using System.IO;
using System.Runtime.CompilerServices;
using CookComputing.XmlRpc;

// The licence manager program (parts 023/025) calls the members below.
[assembly: InternalsVisibleTo("WelreRio.SSISPlus.LicenseManager")]
[assembly: InternalsVisibleTo("WelreRio.SSISPlus.LicenseManager.Tests")]

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// What the licence manager does with the license file: request it from the license server, deploy
    /// it from disk, read it and remove it. The license file is the one LicenseEx checks.
    /// </summary>
    internal static partial class License
    {
        public const string UrlTrial = "http://www.vendor.example/ssis/license";

        /// <summary>
        /// Returns the checked license, or null when there is none; the reason goes to the log handler.
        /// </summary>
        public static LicenseInfo GetLicense(LogHandler logHandler)
        {
            try
            {
                return Check(logHandler, null);
            }
            catch (Exception ex)
            {
                if (logHandler != null)
                    logHandler(ex, null);
                return null;
            }
        }

        /// <summary>
        /// The stored license as written, without the machine and expiration checks; null when there is
        /// no license file.
        /// </summary>
        public static LicenseInfo GetLicenseInfo()
        {
            string licenseFile = GetLicensePath();
            if (!File.Exists(licenseFile))
                return null;
            return ReadLicense(licenseFile);
        }

        /// <summary>
        /// Installs a license file from disk. A file that is no valid license is refused and the
        /// installed license stays.
        /// </summary>
        public static LicenseInfo Deploy(string licenseFile)
        {
            LicenseInfo result;
            try
            {
                result = ReadLicense(licenseFile);
            }
            catch (LicenseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Throw(string.Format(Res.License.LicenseFile_2P, licenseFile, ex.Message), ex);
                return null;
            }
            File.Copy(licenseFile, GetLicensePath(), true);
            cachedLicenseInfo = null;
            return result;
        }

        public static void Remove()
        {
            File.Delete(GetLicensePath());
            cachedLicenseInfo = null;
            cachedIsTrial = false;
        }

        public static LicenseInfo DownloadById(string userId, string machineId)
        {
            var client = XmlRpcProxyGen.Create<ILicenseService>();
            byte[] data = client.getByPayerId2(GetHardwareIDVersion(), Consts.AppID, userId, machineId);
            return SaveDownloaded(data);
        }

        public static LicenseInfo DownloadByEmailAndPay(string email, double paid, string machineId)
        {
            var client = XmlRpcProxyGen.Create<ILicenseService>();
            byte[] data = client.getByEmailAndPayment2(GetHardwareIDVersion(), Consts.AppID, email, paid, machineId);
            return SaveDownloaded(data);
        }

        static LicenseInfo SaveDownloaded(byte[] data)
        {
            string licenseFile = GetLicensePath();
            File.WriteAllBytes(licenseFile, data);
            cachedLicenseInfo = null;
            return ReadLicense(licenseFile);
        }

        // GetLicensee and GetExpiration come from part 021's License.cs (that file stays out: its
        // LicenseInfo and LicenseException are built from 013).
        public static string[] GetLicensee(LicenseInfo licenseInfo)
        {
            if (licenseInfo == null)
                return null;
            // Order is licensee first, then licensor.
            return new string[] { licenseInfo.Licensee, licenseInfo.Licensor };
        }

        public static string GetExpiration(LicenseInfo licenseInfo)
        {
            if (licenseInfo == null)
                return null;
            // Throws when the license has no entry for this application ID.
            DateTime expiration = licenseInfo.Components[Consts.AppID];
            if (expiration == DateTime.MinValue)
                return Consts.TrialName;
            // A perpetual license shows "N/A"; any other date is shown in the short date format of the
            // current culture.
            return expiration == Consts.PerpetualTime ? "N/A" : expiration.ToShortDateString();
        }
    }
}
