using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Reads the Windows product ID from the registry and renders bytes in the product-key alphabet.
    /// </summary>
    internal static class DigitalProductId
    {
        public enum Key
        {
            DigitalProductId,
            DigitalProductId4,
            Node32Bit,
            SQL2014,
            SQL2016
        }

        const string Digits = "BCDFGHJKMPQRTVWXY2346789";
        const string MachineIdFile = "/etc/machine-id";

        public static byte[] GetKey(Key key)
        {
            var value = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + License.AllRegistryBasePaths[key], key.ToString(), null) as byte[];
            // Without Windows' product ID (Mono on Linux) the machine's own id stands for it.
            if (value == null && File.Exists(MachineIdFile))
                value = Encoding.ASCII.GetBytes(File.ReadAllText(MachineIdFile).Trim());
            if (value == null)
                throw new InvalidOperationException(key + " not found in the registry.");
            return value;
        }

        /// <summary>
        /// Renders the bytes from start..start+length (little-endian) in base 24, five characters a group.
        /// </summary>
        public static string DecodeKey(byte[] data, int start, int length)
        {
            var bytes = new byte[length];
            Array.Copy(data, start, bytes, 0, length);
            int chars = (int)Math.Ceiling(length * 8 / Math.Log(24, 2));
            var sb = new StringBuilder();
            for (int i = chars - 1; i >= 0; i--)
            {
                int current = 0;
                for (int j = length - 1; j >= 0; j--)
                {
                    current = (current << 8) | bytes[j];
                    bytes[j] = (byte)(current / 24);
                    current %= 24;
                }
                sb.Insert(0, Digits[current]);
                if (i % 5 == 0 && i != 0)
                    sb.Insert(0, '-');
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// The machine ID a license is issued for: a hash of the application ID and the Windows product ID.
    /// </summary>
    internal static class HardwareID
    {
        public const string Version = "2";

        public static string GetMachineId()
        {
            byte[] name = Encoding.UTF8.GetBytes(License.Consts.AppID);
            byte[] key = DigitalProductId.GetKey(DigitalProductId.Key.DigitalProductId);
            byte[] data = new byte[name.Length + key.Length];
            Array.Copy(name, data, name.Length);
            Array.Copy(key, 0, data, name.Length, key.Length);
            using (var md5 = MD5.Create())
                return DigitalProductId.DecodeKey(md5.ComputeHash(data), 0, 15);
        }
    }
}
