// Stand-in for the Windows Live device registration helper (a sign-in service that can't be had): keeps one local device credential per issuer.
namespace WelreRio.LiveId
{
    using System;
    using System.IO;
    using System.Net;

    internal static class DeviceIdManager
    {
        /// <summary>
        /// The Live environment named in the issuer host ("login.live-int.com" gives "int"); null
        /// for the production host.
        /// </summary>
        public static string DiscoverEnvironment(string deviceFolder, Uri issuerUri)
        {
            string host = issuerUri.Host;
            int dash = host.IndexOf("live-", StringComparison.OrdinalIgnoreCase);
            if (dash < 0)
                return null;
            string rest = host.Substring(dash + 5);
            int dot = rest.IndexOf('.');
            return dot < 0 ? rest : rest.Substring(0, dot);
        }

        /// <summary>
        /// The device credential stored in the folder for this issuer, made and stored on first use.
        /// </summary>
        public static NetworkCredential LoadOrRegisterDevice(string deviceFolder, Uri issuerUri)
        {
            string file = Path.Combine(deviceFolder ?? Path.GetTempPath(), "LiveDevice_" + issuerUri.Host + ".txt");
            if (File.Exists(file))
            {
                string[] lines = File.ReadAllLines(file);
                if (lines.Length >= 2)
                    return new NetworkCredential(lines[0], lines[1]);
            }
            NetworkCredential device = new NetworkCredential(
                "11" + Guid.NewGuid().ToString("N").Substring(0, 22),
                Guid.NewGuid().ToString("N"));
            File.WriteAllLines(file, new[] { device.UserName, device.Password });
            return device;
        }
    }
}
