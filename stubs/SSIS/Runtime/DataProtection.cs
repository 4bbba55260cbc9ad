// Stand-in for SSIS: the user-key protection of a package's sensitive values (DPAPI over base64 text).
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public static class DataProtection
    {
        /// <summary>Encrypts a value with the current user's key (EncryptSensitiveWithUserKey), as base64.</summary>
        public static string ProtectData(string value)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(value), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>Decrypts a value that ProtectData encrypted.</summary>
        public static string UnprotectData(string content)
        {
            return Encoding.Unicode.GetString(ProtectedData.Unprotect(Convert.FromBase64String(content), null, DataProtectionScope.CurrentUser));
        }
    }
}
