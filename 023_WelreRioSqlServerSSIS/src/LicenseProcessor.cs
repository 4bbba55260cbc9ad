using System;
using System.Collections.Generic;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The license work behind LicenseDlg, for the product picked in the dialog: SSIS+ goes to the
    /// runtime's License, the other product to WelreRio.Sas.License.
    /// </summary>
    internal class LicenseProcessor
    {
        public enum LicenseMode
        {
            ByMachineId,
            ByEmailPaid
        }

        public enum LicenseProduct
        {
            SSISPlus,
            Other
        }

        /// <summary>
        /// Product texts as the dialog's product list shows them.
        /// </summary>
        static class Consts
        {
            public const string SSISApp = "SSIS+";
            public const string OtherApp = "Other";
            public const string RuntimeAssembly = "WelreRio.SSISPlus.{0}.dll";
            public const string SqlKeyPrefix = "SQL";
        }

        private readonly AssemblyInfo _ai = new AssemblyInfo();
        private LicenseInfo _license;
        private WelreRio.Sas.LicenseInfo _otherLicense;
        private string _sqlVersion;

        public License.LogHandler Logger { get; set; }
        public LicenseMode Mode { get; set; }
        public LicenseProduct ProductId { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public double Paid { get; private set; }

        public string[] Licensee { get; private set; }
        public string LicenseeString { get; private set; }
        public string LicenseVersion { get; private set; }
        public string LicenseExpiration { get; private set; }

        public string ProductName
        {
            get { return _ai.Product; }
        }

        public string ProductVersion
        {
            get { return _ai.FileVersion; }
        }

        /// <summary>
        /// Setting the SQL Server version makes it the runtime's active registry base.
        /// </summary>
        public string SqlVersion
        {
            get { return _sqlVersion; }
            set
            {
                _sqlVersion = value;
                if (!string.IsNullOrEmpty(value))
                    License.ChangeActiveRegistryBase(value);
            }
        }

        public bool HasLicense
        {
            get { return ProductId == LicenseProduct.SSISPlus ? _license != null : _otherLicense != null; }
        }

        public string MachineId
        {
            get { return ProductId == LicenseProduct.SSISPlus ? License.GetMachineId() : WelreRio.Sas.License.GetMachineId(); }
        }

        /// <summary>
        /// The SQL Server versions whose runtime assembly (WelreRio.SSISPlus.&lt;version&gt;.dll) is
        /// installed beside this program, one for each SQL key the runtime knows.
        /// </summary>
        public static List<string> GetInstalledVersions()
        {
            var versions = new List<string>();
            string folder = Path.GetDirectoryName(typeof(LicenseProcessor).Assembly.Location);
            foreach (string key in Enum.GetNames(typeof(DigitalProductId.Key)))
            {
                if (!key.StartsWith(Consts.SqlKeyPrefix))
                    continue;
                string version = key.Substring(Consts.SqlKeyPrefix.Length);
                if (File.Exists(Path.Combine(folder, string.Format(Consts.RuntimeAssembly, version))))
                    versions.Add(version);
            }
            return versions;
        }

        /// <summary>
        /// Text that names no product leaves the product unchanged.
        /// </summary>
        public void SetProductId(string product)
        {
            if (product == Consts.SSISApp)
                ProductId = LicenseProduct.SSISPlus;
            else if (product == Consts.OtherApp)
                ProductId = LicenseProduct.Other;
        }

        /// <summary>
        /// An amount that won't parse is sent as 0.
        /// </summary>
        public void SetPaid(string paid)
        {
            double value;
            Double.TryParse(paid, out value);
            Paid = value;
        }

        /// <summary>
        /// Requests the license from the license server: by licensee id for this machine, or by email
        /// and payment.
        /// </summary>
        public void DownloadLicense()
        {
            string machineId = MachineId;
            if (ProductId == LicenseProduct.SSISPlus)
            {
                if (Mode == LicenseMode.ByMachineId)
                    License.DownloadById(Username, machineId);
                else
                    License.DownloadByEmailAndPay(Email, Paid, machineId);
            }
            else
            {
                if (Mode == LicenseMode.ByMachineId)
                    WelreRio.Sas.License.DownloadById(Username, machineId);
                else
                    WelreRio.Sas.License.DownloadByEmailAndPay(Email, Paid, machineId);
            }
        }

        /// <summary>
        /// Loads and checks the installed license; when there is none, HasLicense is false and the
        /// reason goes to Logger.
        /// </summary>
        public void LoadLicense()
        {
            if (ProductId == LicenseProduct.SSISPlus)
                _license = License.GetLicense(Logger);
            else
                _otherLicense = WelreRio.Sas.License.GetLicense(Logger == null ? null : new WelreRio.Sas.License.LogHandler(Logger));
        }

        public void DeployLicenseFile(string fileName)
        {
            if (ProductId == LicenseProduct.SSISPlus)
                License.Deploy(fileName);
            else
                WelreRio.Sas.License.Deploy(fileName);
        }

        public void RemoveLicense()
        {
            if (ProductId == LicenseProduct.SSISPlus)
            {
                License.Remove();
                _license = null;
            }
            else
            {
                WelreRio.Sas.License.Remove();
                _otherLicense = null;
            }
        }

        /// <summary>
        /// Reads the licensee (id first), version and expiration of the loaded license.
        /// </summary>
        public void SetupLicenseInfo()
        {
            UpdateLicensee();
            string version = null;
            if (ProductId == LicenseProduct.SSISPlus)
            {
                version = _license.Version;
                LicenseExpiration = License.GetExpiration(_license);
            }
            else
                LicenseExpiration = WelreRio.Sas.License.GetExpiration(_otherLicense);
            LicenseVersion = string.IsNullOrEmpty(version) ? "*.*" : version;
            // {"123", "Name"} shows "Name (123)".
            LicenseeString = string.Format("{0} ({1})", Licensee[1], Licensee[0]);
        }

        public void UpdateLicensee()
        {
            Licensee = ProductId == LicenseProduct.SSISPlus ? License.GetLicensee(_license) : WelreRio.Sas.License.GetLicensee(_otherLicense);
        }
    }
}
