using System.Globalization;
using System.Resources;

namespace WelreRio.Sas.Excel.Properties.Resources
{
    /// <summary>
    /// The licence messages (Common.resx).
    /// </summary>
    internal static class Common
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("WelreRio.Sas.Excel.Properties.Resources.Common", typeof(Common).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string LicenseComponent_1P { get { return ResourceManager.GetString("LicenseComponent_1P", Culture); } }
        internal static string LicenseExpired { get { return ResourceManager.GetString("LicenseExpired", Culture); } }
        internal static string LicenseFile_1P { get { return ResourceManager.GetString("LicenseFile_1P", Culture); } }
        internal static string LicenseMachine_1P { get { return ResourceManager.GetString("LicenseMachine_1P", Culture); } }
        internal static string LicenseSignature_1P { get { return ResourceManager.GetString("LicenseSignature_1P", Culture); } }
        internal static string RegistryValue_1P { get { return ResourceManager.GetString("RegistryValue_1P", Culture); } }
        internal static string TrialExpired { get { return ResourceManager.GetString("TrialExpired", Culture); } }

        /// <summary>
        /// The key ring that signs licence files; not shipped, so no licence file can be verified.
        /// </summary>
        internal static byte[] LicenseKey { get { return (byte[])ResourceManager.GetObject("LicenseKey", Culture); } }
    }
}
