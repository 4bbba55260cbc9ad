/*
 * Loads a license file from an install folder found in the registry, checks its PGP signature
 * against an embedded public key, and deserializes the XML payload. It then matches the stored
 * machine id against one computed for this machine and applies expiration rules. Check caches the
 * result in a lock-guarded static ActiveLicense. Refreshed copies are fetched from an XML-RPC
 * service and written over the license file before they are re-read. Most failures are reported
 * through the LogHandler callback instead of being thrown to the caller.
 */
namespace WelreRio.Sas
{
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;
	using System.Xml.Serialization;
	using CookComputing.XmlRpc;
	using Org.BouncyCastle.Bcpg.OpenPgp;
	using Microsoft.Win32;
	using App.Formats;

	public static class License
	{
		/// <summary>
		/// Callers get either an exception with a null message (Check, GetLicense) or a null
		/// exception with a message (download failures, expiry notices).
		/// </summary>
		public delegate void LogHandler(Exception ex, string message);

		public class Consts
		{

			public const string LicenseFile = "SasLicense.dat";
			/// <summary>
			/// A DateTime of zero ticks marks a license that never expires, and the code tests for
			/// it by equality only.
			/// </summary>
			public static DateTime PerpetualTime = new DateTime(0);
			/// <summary>
			/// Number of days CheckExpiration adds to an expiration date that has already passed.
			/// </summary>
			public const int ExpirationGracePeriod = 60;
			public const string TrialName = "TRIAL";
		}

		private class ActiveLicense : LicenseInfo
		{
			public ActiveLicense(LicenseInfo license)
			{
				Licensee = license.Licensee;
				MachineId = license.MachineId;
				Expiration = license.Expiration;
			}

			/// <summary>
			/// Compares calendar dates only, so a license expiring on day D is already unlicensed
			/// on day D itself.
			/// </summary>
			public bool IsLicensed()
			{
				if (Expiration == Consts.PerpetualTime)
					return true;

				return Expiration.Date > DateTime.Now.Date;
			}
		}

		private static object _sync = new object();
		private static ActiveLicense _license = null;

		/// <summary>
		/// The license is loaded only once and cached. If LoadLicense throws, _license stays null
		/// and the next call tries again. Errors go to log and are never rethrown.
		/// </summary>
		public static void Check(LogHandler log)
		{
			try
			{
				// The lock covers only creating the cached license, and the date test below runs
				// outside it.
				lock (_sync)
				{
					if (_license == null)
						_license = new ActiveLicense(LoadLicense(log));
				}

				if (!_license.IsLicensed())
					throw new Exception(string.Format(Properties.Resources2.LicenseComponent_1P, Resources2.ww("PŃɒ")));
			}
			catch (Exception e)
			{
				if (log != null)
					log(e, null);
			}
		}

		public static string GetMachineId()
		{
			return GetMachineId(GetMachineIdLevel());
		}

		public static LicenseInfo DownloadById(string userId, string machineId)
		{
			string licenseFile = GetLicensePath();
			var client = XmlRpcProxyGen.Create<ILicenseService>();
			// The returned bytes replace the license file, and the result is whatever ReadLicense
			// verifies and parses from that file.
			byte[] data = client.getByPayerId2(Resources2.ww("2Ĭȱ"), Resources2.ww("PŃɒ"), userId, machineId);
			File.WriteAllBytes(licenseFile, data);
			return ReadLicense(licenseFile);
		}

		public static LicenseInfo DownloadByEmailAndPay(string email, double payment, string orderId)
		{
			string licenseFile = GetLicensePath();
			var client = XmlRpcProxyGen.Create<ILicenseService>();
			byte[] data = client.getByEmailAndPayment2(Resources2.ww("2Ĭȱ"), Resources2.ww("PŃɒ"), email, payment, orderId);
			File.WriteAllBytes(licenseFile, data);
			return ReadLicense(licenseFile);
		}

		public static LicenseInfo GetLicense(LogHandler log)
		{
			LicenseInfo license = null;

			try
			{
				license = LoadLicense(log);
			}
			catch (Exception ex)
			{
				if (log != null)
					log(ex, null);
			}

			return license;
		}

		/// <summary>
		/// Splits Licensee on ';' into user id and name. "42;Ann" gives ["42","Ann"], and "42"
		/// gives ["42","42"]. Any parts after the second are ignored.
		/// </summary>
		public static string[] GetLicensee(LicenseInfo license)
		{
			string[] array = new string[2];
			string[] licensee = license.Licensee.Split(new char[] { ';' });

			array[0] = array[1] = licensee[0];

			if (licensee.Length > 1)
				array[1] = licensee[1];

			return array;
		}

		public static string GetExpiration(LicenseInfo license)
		{
			string expiration = string.Empty;

			// A perpetual license yields an empty string.
			if (license.Expiration != Consts.PerpetualTime)
				expiration = license.Expiration.Date.ToString(Resources2.ww("e"));

			return expiration;
		}

		public static void Remove()
		{
			string license = GetLicensePath();

			File.Delete(license);
		}

		public static LicenseInfo Deploy(string licenseFile)
		{
			string license = GetLicensePath();

			// The copy overwrites any existing license file. Reading it back afterwards means a
			// file with a bad signature throws only once it is in place.
			File.Copy(licenseFile, license, true);

			return ReadLicense(license);
		}

		private static LicenseInfo LoadLicense(LogHandler log)
		{
			string licenseFile = GetLicensePath();

			if (!File.Exists(licenseFile))
				throw new Exception(string.Format(Properties.Resources2.LicenseFile_1P, licenseFile));

			LicenseInfo license = ReadLicense(licenseFile);

			// In update mode 1 the license is refreshed from the service first. On failure the
			// message is logged and the local copy is used.
			if (GetUpdateMode() == 1)
			{
				string[] licensee = GetLicensee(license);

				try
				{
					license = DownloadById(licensee[0], license.MachineId);
				}
				catch (Exception ex)
				{
					if (log != null)
						log(null, ex.Message);
				}
			}

			int level = GetMachineIdLevel();
			string machineId = string.Empty;

			// Tries levels from the configured one down to 0. GetMachineId is non-empty only for
			// level 0, so any non-empty stored id can only match the computed one.
			for (int i = level; i >= 0; i--)
			{
				string id = GetMachineId(i);

				if (license.MachineId.Equals(id, StringComparison.OrdinalIgnoreCase))
				{
					machineId = id;
					break;
				}
			}

			if (string.IsNullOrEmpty(machineId))
				throw new Exception(string.Format(Properties.Resources2.LicenseMachine_1P, GetMachineId(level)));

			// CheckExpiration may replace the license with a downloaded one or extend its date.
			if (license.Expiration != Consts.PerpetualTime)
				license = CheckExpiration(log, license);

			return license;
		}

		/// <summary>
		/// Expects a compressed packet holding a one-pass signature, then literal data, then the
		/// signature. If the packets come in another order, a cast throws InvalidCastException.
		/// </summary>
		private static LicenseInfo ReadLicense(string licenseFile)
		{
			PgpObjectFactory factory = null;
			PgpOnePassSignature signature = null;

			using (Stream input = PgpUtilities.GetDecoderStream(File.OpenRead(licenseFile)))
			{
				factory = new PgpObjectFactory(input);
				PgpCompressedData compressed = (PgpCompressedData)factory.NextPgpObject();
				factory = new PgpObjectFactory(compressed.GetDataStream());
				PgpOnePassSignatureList signatures = (PgpOnePassSignatureList)factory.NextPgpObject();
				signature = signatures[0];
			}

			using (Stream keyInput = PgpUtilities.GetDecoderStream(new MemoryStream(Properties.Resources2.LicenseKey)))
			{
				PgpPublicKeyRing keyRing = new PgpPublicKeyRing(keyInput);
				// The verification key is chosen from the embedded key ring by the key id the
				// signature names.
				PgpPublicKey key = keyRing.GetPublicKey(signature.KeyId);
				signature.InitVerify(key);
			}

			MemoryStream content = new MemoryStream();
			PgpLiteralData literal = (PgpLiteralData)factory.NextPgpObject();
			Stream data = literal.GetInputStream();
			byte[] buffer = new byte[65536];
			int read;

			// Each chunk goes both into the buffer and into the signature, so the bytes that are
			// verified are exactly the bytes that get deserialized.
			while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
			{
				content.Write(buffer, 0, read);
				signature.Update(buffer, 0, read);
			}

			PgpSignatureList signatureList = (PgpSignatureList)factory.NextPgpObject();

			if (!signature.Verify(signatureList[0]))
				throw new Exception(string.Format(Properties.Resources2.LicenseSignature_1P, licenseFile));

			content.Position = 0;

			XmlSerializer serializer = new XmlSerializer(typeof(LicenseInfo));
			LicenseInfo license = (LicenseInfo)serializer.Deserialize(content);
			// Trimming means surrounding whitespace does not affect the comparison in LoadLicense.
			license.MachineId = license.MachineId.Trim();

			return license;
		}

		private static string GetMachineId(int level)
		{
			string machineId = string.Empty;

			if (level == 0)
				machineId = ComputeMachineId();

			return machineId;
		}

		private static int GetMachineIdLevel()
		{
			int level = 0;

			try
			{
				// A missing or non-integer registry value falls back to level 0 through the empty
				// catch.
				level = (int)GetRegistryValue(Resources2.ww(""));
			}
			catch (Exception)
			{
			}

			return level;
		}

		private static string ComputeMachineId()
		{
			// The id is an MD5 hash of a fixed name's bytes followed by the key bytes, passed to
			// DecodeKey with 0 and 15.
			byte[] name = Encoding.Default.GetBytes(Resources2.ww("PŃɒ"));
			byte[] key = ProductKeyTools.GetKey(ProductKeyTools.Key.XP);
			byte[] data = Concat(name, key);
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] hash = md5.ComputeHash(data);

			return ProductKeyTools.DecodeKey(hash, 0, 15);
		}

		private static LicenseInfo CheckExpiration(LogHandler log, LicenseInfo license)
		{
			DateTime today = DateTime.Now.Date;

			if (license.Expiration.Date > today)
				return license;

			string[] licensee = GetLicensee(license);
			string userId = licensee[0];
			string name = licensee[1];

			// When the name part matches a fixed trial name, the expired license is returned
			// unchanged after TrialExpired is logged, and no download is attempted.
			if (name.Equals(Resources2.ww("QŖɊ̓э"), StringComparison.OrdinalIgnoreCase))
			{
				if (log != null)
					log(null, Properties.Resources2.TrialExpired);

				return license;
			}

			try
			{
				license = DownloadById(userId, license.MachineId);
			}
			catch (Exception ex)
			{
				if (log != null)
					log(null, ex.Message);
			}

			// Applies if the license is still expired after the download attempt, but by fewer
			// than 60 days. Example: expired 20 days ago, so the new expiration is 40 days ahead
			// and IsLicensed passes. At 60 days or more it is left unchanged and Check fails.
			if (license.Expiration.Date <= today && license.Expiration.AddDays(Consts.ExpirationGracePeriod).Date > today)
			{
				if (log != null)
					log(null, Properties.Resources2.LicenseExpired);

				license.Expiration = license.Expiration.AddDays(Consts.ExpirationGracePeriod);
			}

			return license;
		}

		private static string GetLicensePath()
		{
			return Path.Combine(GetInstallFolder(), Resources2.ww(""));
		}

		/// <summary>
		/// Any missing or non-integer value gives mode 0, so no refresh happens.
		/// </summary>
		private static int GetUpdateMode()
		{
			int mode = 0;

			try
			{
				mode = (int)GetRegistryValue(Resources2.ww(""));
			}
			catch (Exception)
			{
			}

			return mode;
		}

		/// <summary>
		/// Looks in the primary key first, then the alternate key, and throws if neither holds the
		/// value.
		/// </summary>
		private static object GetRegistryValue(string name)
		{
			string key = Resources2.ww("");
			object value = Registry.GetValue(key, name, null);

			if (value == null)
				value = Registry.GetValue(GetAlternateKey(key), name, null);

			if (value == null)
				throw new Exception(string.Format(Properties.Resources2.RegistryValue_1P, string.Format(Resources2.ww(""), key, name)));

			return value;
		}

		private static string GetAlternateKey(string key)
		{
			return key.Replace(Resources2.ww(""), Resources2.ww(""));
		}

		private static string GetInstallFolder()
		{
			return (string)GetRegistryValue(Resources2.ww(""));
		}

		/// <summary>
		/// Returns a new array with first's bytes followed by second's.
		/// </summary>
		private static byte[] Concat(byte[] first, byte[] second)
		{
			byte[] result = new byte[first.Length + second.Length];

			Array.Copy(first, 0, result, 0, first.Length);
			Array.Copy(second, 0, result, first.Length, second.Length);

			return result;
		}
	}
}
