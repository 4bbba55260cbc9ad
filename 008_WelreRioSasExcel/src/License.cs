/*
 * Loads, verifies and caches the product's license, signed with OpenPGP and stored in the install
 * folder named by the registry. _LoadLicense is the common path: it reads the file, checks its
 * signature against the embedded public key ring, may refresh it from the XML-RPC license service,
 * matches its machine id against ids computed on this machine, then applies subscription expiry
 * and grace rules. Check and GetObservations cache the result in g_license under syncRoot, while
 * GetLicense, Deploy and the Download methods read the file again each time. Most failures reach
 * callers only through the optional LogHandler.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using CookComputing.XmlRpc;
using Microsoft.Win32;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Res = WelreRio.Sas.Excel.Properties.Resources;

namespace WelreRio.Sas.Excel
{
    public static class License
    {
        public class Consts
        {
            /// <summary>
            /// File name of the license inside the install folder; _GetLicenseFile joins the two.
            /// </summary>
            public const string LicenseFile = "SasExcelLicense.dat";
            /// <summary>
            /// A zero-tick DateTime in Expiration marks a license that never expires, both in
            /// IsLicensed and in _LoadLicense.
            /// </summary>
            public static DateTime PerpetualTime = new DateTime(0);

            public const int ExpirationGracePeriod = 60; //days
            public const string TrialName = "TRIAL";
        }

        private static readonly object syncRoot = new object();
        /// <summary>
        /// Set only once, by Check or GetObservations; if loading throws it stays null so the next
        /// call retries, and Deploy, Remove and the Download methods never clear it.
        /// </summary>
        private static _LicenseInfo g_license = null;

        public delegate void LogHandler(Exception e, string message);

        public static void Check(LogHandler logHandler)
        {
            try
            {
                lock (syncRoot)
                {
                    if (g_license == null)
                        g_license = new _LicenseInfo(_LoadLicense(logHandler));
                }

                // Check reports an invalid or expired license by throwing here and passing the
                // exception to logHandler, so it never throws to its caller.
                if (!g_license.IsLicensed())
                    throw new Exception(String.Format(Res.Common.LicenseComponent_1P, "SAS EXCEL"));
            }
            catch (Exception e)
            {
                if (logHandler != null)
                    logHandler(e, null);
            }
        }

        public static int GetObservations(LogHandler logHandler)
        {
            // Returned when the license can't be loaded, so callers still get a value.
            int observations = 100;
            try
            {
                lock (syncRoot)
                {
                    if (g_license == null)
                        g_license = new _LicenseInfo(_LoadLicense(logHandler));
                }

                observations = g_license.Observations;
            }
            catch (Exception e)
            {
                if (logHandler != null)
                    logHandler(e, null);
            }

            return observations;
        }

        public static string GetMachineId()
        {
            return _GetMachineId(_GetHardwareID());
        }

        public static LicenseInfo DownloadById(string payerId, string machineId)
        {
            string licenseFile = _GetLicenseFile();

            ILicenseService service = XmlRpcProxyGen.Create<ILicenseService>();
            // The response is written over the installed license file before it is parsed;
            // _Deserialize then verifies its signature and throws if verification fails.
            byte[] licenseData = service.getByPayerId2("1.0", "SAS EXCEL", payerId, machineId);

            File.WriteAllBytes(licenseFile, licenseData);

            return _Deserialize(licenseFile);
        }

        public static LicenseInfo DownloadByEmailAndPay(string email, double paid, string machineId)
        {
            string licenseFile = _GetLicenseFile();

            ILicenseService service = XmlRpcProxyGen.Create<ILicenseService>();
            byte[] licenseData = service.getByEmailAndPayment2("1.0", "SAS EXCEL", email, paid, machineId);

            File.WriteAllBytes(licenseFile, licenseData);

            return _Deserialize(licenseFile);
        }

        public static LicenseInfo GetLicense(LogHandler logHandler)
        {
            LicenseInfo license = null;

            try
            {
                license = _LoadLicense(logHandler);
            }
            catch (Exception e)
            {
                if (logHandler != null)
                    logHandler(e, null);
            }

            return license;
        }

        /// <summary>
        /// Licensee holds "payer;licensor"; index 0 is the payer and index 1 is the licensor.
        /// "P1;TRIAL" gives ["P1","TRIAL"], while "P1" with no semicolon gives ["P1","P1"]. A null
        /// Licensee throws.
        /// </summary>
        public static string[] GetLicensee(LicenseInfo license)
        {
            string[] licensee = new string[2];

            string[] names = license.Licensee.Split(';');

            licensee[0] = licensee[1] = names[0];

            if (names.Length > 1)
                licensee[1] = names[1];

            return licensee;
        }

        public static string GetExpiration(LicenseInfo license)
        {
            string expiration = string.Empty;

            // Perpetual licenses return an empty string; otherwise the short date pattern of the
            // current culture is used.
            if (license.Expiration != Consts.PerpetualTime)
                expiration = license.Expiration.Date.ToString("d");

            return expiration;
        }

        public static void Remove()
        {
            string licenseFile = _GetLicenseFile();

            File.Delete(licenseFile);
        }

        public static LicenseInfo Deploy(string inputFile)
        {
            string licenseFile = _GetLicenseFile();

            // Overwrites any existing license, then parses and verifies the copy so a bad input
            // file throws here.
            File.Copy(inputFile, licenseFile, true);

            return _Deserialize(licenseFile);
        }

        private class _LicenseInfo : LicenseInfo
        {
            /// <summary>
            /// Copies the fields of a loaded license so the cached instance can offer IsLicensed.
            /// </summary>
            public _LicenseInfo(LicenseInfo copy)
            {
                Licensee = copy.Licensee;
                MachineId = copy.MachineId;
                Expiration = copy.Expiration;
                Observations = copy.Observations;
            }

            public bool IsLicensed()
            {
                if (Expiration == Consts.PerpetualTime)
                    return true;
                else
                    return Expiration.Date > DateTime.Now.Date;
            }
        }

        private static LicenseInfo _LoadLicense(LogHandler logHandler)
        {
            string licenseFile = _GetLicenseFile();

            if (!File.Exists(licenseFile))
                throw new Exception(String.Format(Res.Common.LicenseFile_1P, licenseFile));

            LicenseInfo license = _Deserialize(licenseFile);

            // The registry value ContactLicenseServer set to 1 makes every load try a refresh; a
            // failed download is only logged and the file's license is kept.
            if (_ContactLicenseServer() == 1)
            {
                string[] licensee = GetLicensee(license);

                try
                {
                    license = DownloadById(licensee[0], license.MachineId);
                }
                catch (Exception e)
                {
                    if (logHandler != null)
                        logHandler(null, e.Message);
                }
            }

            int hardwareID = _GetHardwareID();
            string generatedMachineId = string.Empty;

            // Tries every hardware id from the registry value down to 0. Only id 0 yields a
            // non-empty machine id, so with HardwareID 2 the checks are 2 (""), 1 (""), then 0. A
            // negative HardwareID skips the loop and leads to the throw below.
            for (int hwid = hardwareID; hwid >= 0; hwid--)
            {
                string machineId = _GetMachineId(hwid);
                if (license.MachineId.Equals(machineId, StringComparison.OrdinalIgnoreCase))
                {
                    generatedMachineId = machineId;
                    break;
                }
            }

            // An empty generatedMachineId means no id matched; the message shows the id computed
            // for this machine.
            if (string.IsNullOrEmpty(generatedMachineId))
                throw new Exception(String.Format(Res.Common.LicenseMachine_1P, _GetMachineId(hardwareID)));

            // Only dated licenses go through the subscription and grace logic.
            if (license.Expiration != Consts.PerpetualTime)
                license = _LoadSubscription(logHandler, license);

            return license;
        }

        private static LicenseInfo _Deserialize(string licenseFile)
        {
            PgpObjectFactory f = null;
            PgpOnePassSignature ops = null;

            // The file must hold a compressed packet that contains a one-pass signature list; a
            // different packet order fails the casts.
            using (Stream licenseStream = PgpUtilities.GetDecoderStream(File.OpenRead(licenseFile)))
            {
                f = new PgpObjectFactory(licenseStream);
                PgpCompressedData c1 = (PgpCompressedData)f.NextPgpObject();

                // This factory over the decompressed data is kept and later yields the literal
                // data and signature packets.
                f = new PgpObjectFactory(c1.GetDataStream());

                PgpOnePassSignatureList p1 = (PgpOnePassSignatureList)f.NextPgpObject();

                ops = p1[0];
            }

            using (Stream keyStream = PgpUtilities.GetDecoderStream(new MemoryStream(Res.Common.LicenseKey)))
            {
                PgpPublicKeyRing pgpRing = new PgpPublicKeyRing(keyStream);
                // The signing key is looked up by the one-pass signature's key id in the public
                // key ring embedded in the resources.
                PgpPublicKey key = pgpRing.GetPublicKey(ops.KeyId);
                ops.InitVerify(key);
            }

            using (MemoryStream bytes = new MemoryStream())
            {
                PgpLiteralData p2 = (PgpLiteralData)f.NextPgpObject();
                using (Stream dIn = p2.GetInputStream())
                {
                    byte[] buffer = new byte[65536];
                    int ch;
                    // Each 64 KiB chunk is both buffered for parsing and fed to the signature
                    // check, so the content is read only once.
                    while ((ch = dIn.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        bytes.Write(buffer, 0, ch);
                        ops.Update(buffer, 0, ch);
                    }

                    PgpSignatureList p3 = (PgpSignatureList)f.NextPgpObject();
                    PgpSignature sign = p3[0];
                    // Verification runs before the XML is deserialized, so content that fails the
                    // check is never parsed.
                    if (!ops.Verify(sign))
                        throw new Exception(String.Format(Res.Common.LicenseSignature_1P, licenseFile));

                    bytes.Position = 0;

                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseInfo));
                    LicenseInfo license = (LicenseInfo)serializer.Deserialize(bytes);
                    // Trimmed so surrounding whitespace in the file doesn't break the
                    // case-insensitive machine id comparison.
                    license.MachineId = license.MachineId.Trim();
                    return license;
                }
            }
        }

        private static string _GetMachineId(int hardwareID)
        {
            string machineId = string.Empty;

            switch (hardwareID)
            {
                // Only hardware id 0 has a scheme; any other value gives an empty string.
                case 0:
                    machineId = _GetHardwareIDByDigitalProductID();
                    break;
                default:
                    break;
            }

            return machineId;
        }

        private static int _GetHardwareID()
        {
            int hardwareID = 0;
            try
            {
                // A missing value or one that isn't a registry integer is swallowed and gives 0.
                hardwareID = (int)_GetRegistryValue("HardwareID");
            }
            catch (Exception)
            {
            }
            return hardwareID;
        }

        private static string _GetHardwareIDByDigitalProductID()
        {
            string machineId = string.Empty;

            byte[] seed = Encoding.Default.GetBytes("SAS EXCEL");
            byte[] key = DigitalProductId.GetKey(DigitalProductId.Key.XP);

            // The product name's bytes in the system default encoding come first, followed by the
            // key bytes, and the MD5 hash of that joined array is passed to DecodeKey.
            byte[] data = _JoinArray(seed, key);

            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(data);

            machineId = DigitalProductId.DecodeKey(hash, 0, 15);

            return machineId;
        }

        private static LicenseInfo _LoadSubscription(LogHandler logHandler, LicenseInfo info)
        {
            DateTime today = DateTime.Now.Date;
            // Subscriptions that haven't reached their expiration date are returned unchanged
            // without contacting the server.
            if (info.Expiration.Date > today)
                return info;

            string[] licensee = GetLicensee(info);
            
            string payer = licensee[0];
            string licensor = licensee[1];

            bool trial = licensor.Equals(Consts.TrialName, StringComparison.OrdinalIgnoreCase);
            
            // Expired trials are only logged and returned unchanged, so IsLicensed then reports
            // them unlicensed.
            if (trial)
            {
                if (logHandler != null)
                    logHandler(null, Res.Common.TrialExpired);

                return info;
            }

            try
            {
                // A successful download also replaces the license file; on failure the expired
                // license is kept.
                info = DownloadById(payer, info.MachineId);
            }
            catch (Exception e)
            {
                if (logHandler != null)
                    logHandler(null, e.Message);
            }

            if (info.Expiration.Date <= today)
            {
                // Grace example: expired 10 days ago gives an expiration 50 days ahead, so it is
                // still licensed; expired 60 days ago lands on today, which fails the strict test,
                // so no extension. The extension changes only the in-memory license, not the file.
                if (info.Expiration.AddDays(Consts.ExpirationGracePeriod).Date > today)
                {
                    if (logHandler != null)
                        logHandler(null, Res.Common.LicenseExpired);

                    info.Expiration = info.Expiration.AddDays(Consts.ExpirationGracePeriod);
                }
            }

            return info;
        }

        private static string _GetLicenseFile()
        {
            return Path.Combine(_GetInstallFolder(), Consts.LicenseFile);
        }

        private static int _ContactLicenseServer()
        {
            int contactLicenseServer = 0;
            try
            {
                // Defaults to 0 (no refresh) when the value is missing or not an integer.
                contactLicenseServer = (int)_GetRegistryValue("ContactLicenseServer");
            }
            catch (Exception)
            {
            }
            return contactLicenseServer;
        }

        private static object _GetRegistryValue(string setting)
        {
            string registryPath = @"HKEY_LOCAL_MACHINE\Software\WelreRio\SAS.Excel";

            object value = Registry.GetValue(registryPath, setting, null);
            // When the native view has no value, the Wow6432Node view is tried, which is where
            // values written by a 32-bit installer on 64-bit Windows are found.
            if (value == null)
                value = Registry.GetValue(_GetRegistry32(registryPath), setting, null);

            // Throws when neither view has the value; _GetHardwareID and _ContactLicenseServer
            // catch this, but _GetInstallFolder doesn't.
            if (value == null)
                throw new Exception(String.Format(Res.Common.RegistryValue_1P, String.Format("{0}\\{1}", registryPath, setting)));

            return value;
        }

        private static string _GetRegistry32(string registryPath)
        {
            registryPath = registryPath.Replace(@"HKEY_LOCAL_MACHINE\Software\", @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\");
            return registryPath;
        }

        private static string _GetInstallFolder()
        {
            // Not caught here, so every license file operation throws when InstallFolder is
            // missing.
            return (string)_GetRegistryValue("InstallFolder");
        }

        private static byte[] _JoinArray(byte[] arr1, byte[] arr2)
        {
            // The result holds arr1 followed by arr2; lengths 9 and 4 give 13 bytes, with arr2
            // starting at index 9.
            byte[] arr = new byte[arr1.Length + arr2.Length];

            Array.Copy(arr1, 0, arr, 0, arr1.Length);
            Array.Copy(arr2, 0, arr, arr1.Length, arr2.Length);

            return arr;
        }
    }
}
