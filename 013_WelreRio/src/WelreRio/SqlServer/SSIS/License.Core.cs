using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using CookComputing.XmlRpc;
using Org.BouncyCastle.Bcpg.OpenPgp;

namespace WelreRio.SqlServer.SSIS
{
    internal static partial class License
    {
        /// <summary>
        /// Version of the machine ID scheme (HardwareID); a license names the version it was issued for.
        /// </summary>
        public static string GetHardwareIDVersion()
        {
            return HardwareID.Version;
        }

        /// <summary>
        /// Expiration of the license for this product; a license without an entry for the product
        /// has expired.
        /// </summary>
        public static DateTime LicenseExpiration(LicenseInfo licenseInfo)
        {
            DateTime expiration;
            if (licenseInfo.Components.TryGetValue(Consts.AppID, out expiration))
                return expiration;
            return DateTime.MinValue;
        }

        public static void Throw(string message)
        {
            throw new LicenseException(message);
        }

        public static void Throw(string message, Exception lowLevelException)
        {
            throw new LicenseException(message, lowLevelException);
        }

        public static void DefaultLogHandler(Exception ex, string message)
        {
            lock (logLock)
            {
                if (ex != null)
                    Trace.WriteLine(ex.ToString(), Consts.AppID);
                if (!string.IsNullOrEmpty(message))
                    Trace.WriteLine(message, Consts.AppID);
            }
        }

        static string GetLicensePath()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(License).Assembly.Location), Consts.LicenseFile);
        }

        /// <summary>
        /// Loads the license file next to the assembly and verifies its signature. An expired license
        /// (not a trial) is renewed from the license server when it can be reached. Refuses with
        /// LicenseException when there is no valid license.
        /// </summary>
        static LicenseInfo LicenseEx(LogHandler logHandler, string product)
        {
            string licenseFile = GetLicensePath();
            if (!File.Exists(licenseFile))
                Throw(string.Format(Res.License.LicenseFile_2P, licenseFile, new FileNotFoundException(null, licenseFile).Message));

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

            var expiration = LicenseExpiration(result);
            if (expiration != Consts.PerpetualTime && expiration <= DateTime.Now)
            {
                if (Consts.TrialName.Equals(result.Licensee))
                    Throw(Res.License.TrialExpired);

                try
                {
                    var client = XmlRpcProxyGen.Create<ILicenseService>();
                    byte[] data = client.getByPayerId2(GetHardwareIDVersion(), Consts.AppID, result.Licensee, result.MachineId);
                    File.WriteAllBytes(licenseFile, data);
                    result = ReadLicense(licenseFile);
                }
                catch (Exception ex)
                {
                    (logHandler ?? DefaultLogHandler)(ex, Res.License.LicenseExpired);
                }

                if (LicenseExpiration(result).AddDays(Consts.ExpirationGracePeriod) <= DateTime.Now)
                    Throw(Res.License.LicenseExpired);
            }

            return result;
        }

        static LicenseInfo ReadLicense(string licenseFile)
        {
            byte[] licenseKey = Res.License.LicenseKey;
            if (licenseKey == null || licenseKey.Length == 0)
                Throw(string.Format(Res.License.LicenseSignature_1P, licenseFile));

            PgpObjectFactory factory;
            PgpOnePassSignature signature;
            using (Stream input = PgpUtilities.GetDecoderStream(File.OpenRead(licenseFile)))
            {
                factory = new PgpObjectFactory(input);
                var compressed = (PgpCompressedData)factory.NextPgpObject();
                factory = new PgpObjectFactory(compressed.GetDataStream());
                signature = ((PgpOnePassSignatureList)factory.NextPgpObject())[0];
            }

            using (Stream keyInput = PgpUtilities.GetDecoderStream(new MemoryStream(licenseKey)))
            {
                PgpPublicKey key = new PgpPublicKeyRing(keyInput).GetPublicKey(signature.KeyId);
                if (key == null)
                    Throw(string.Format(Res.License.LicenseSignature_1P, licenseFile));
                signature.InitVerify(key);
            }

            var content = new MemoryStream();
            Stream data = ((PgpLiteralData)factory.NextPgpObject()).GetInputStream();
            byte[] buffer = new byte[65536];
            int read;
            while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
            {
                content.Write(buffer, 0, read);
                signature.Update(buffer, 0, read);
            }

            var signatures = (PgpSignatureList)factory.NextPgpObject();
            if (!signature.Verify(signatures[0]))
                Throw(string.Format(Res.License.LicenseSignature_1P, licenseFile));

            content.Position = 0;
            var license = (LicenseInfo)new XmlSerializer(typeof(LicenseInfo)).Deserialize(content);
            license.MachineId = license.MachineId?.Trim();
            return license;
        }
    }
}
