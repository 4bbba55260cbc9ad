/*
 * Maps dotted object identifier strings, each written with a leading dot, to fixed display names
 * through a static dictionary that is filled once and only read afterwards.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    public static class OidHelper
    {
        private static Dictionary<string, string> objectIdentifierReferences = new Dictionary<string, string>
        {
            {".1.2.2.1", "RELIABLE-SEQUENCE"},
            {".1.2.2.1.1", "OFTP" },
            {".1.2.2.1.1.2", "OFTP-Line-SNAIPX-1" },
            {".1.2.2.1.1.3", "OFTP-Line-BSC" },
            {".1.2.2.1.1.4", "OFTP-Line-X.PC-1" },
            {".1.2.2.1.1.5", "OFTP-Line-X.PC-2" },
            {".1.2.2.1.1.6", "OFTP-Line-IP-1" },
            {".1.2.2.1.2", "RELIABLE-SEQUENCE-1" },
            {".1.2.2.1.2.2", "RELIABLE-SEQUENCE-1-AN7499" },
            {".1.2.2.1.3", "RELIABLE-SEQUENCE-2" },
            {".1.2.2.1.3.2", "RELIABLE-SEQUENCE-2-AN7499" },
            {".1.2.2.2", "SECURE-RELIABLE-SEQUENCE"},
            {".1.2.2.2.1", "OFTPS" },
            {".1.2.2.2.1.6", "OFTPS-Line-IP-1" },
            {".1.2.2.2.1.8", "OFTPS-Line-IP-3" },
            {".1.2.2.2.2", "SECURE-RELIABLE-SEQUENCE-1" },
            {".1.2.2.2.3", "SECURE-RELIABLE-SEQUENCE-2" },
            {".1.2.2.3", "ENVELOPED-SEQUENCE"},
            {".1.2.2.3.1", "OFTP-S-MIME-Ed1" },
            {".1.2.2.3.1.1", "OFTP-S-MIME-Ed1-Line-SNAIPX-1" },
            {".1.2.2.3.1.2", "OFTP-S-MIME-Ed1-Line-BSC" },
            {".1.2.2.3.1.3", "OFTP-S-MIME-Ed1-Line-X.PC-1" },
            {".1.2.2.3.1.4", "OFTP-S-MIME-Ed1-Line-X.PC-2" },
            {".1.2.2.3.1.5", "OFTP-S-MIME-Ed1-Line-IP-1" },
            {".1.2.2.3.1.6", "OFTP-S-MIME-Ed1-Line-IP-3" },
            {".1.2.2.3.2", "ENVELOPED-RELIABLE-SEQUENCE-1" },
            {".1.2.2.3.2.1", "ENVELOPED-RELIABLE-SEQUENCE-1-AN7499" },
            {".1.2.2.4", "SECURE-ENVELOPED-SEQUENCE"},
            {".1.2.2.5", "SECURED-ENVELOPED-SEQUENCE" },
            {".1.2.2.5.1", "SECURED-ENVELOPED-RELIABLE-SEQUENCE-1" }
        };

        /// <summary>
        /// Helper for the OID object
        /// </summary>
        public static string GetObjectIdentifierName(string oid)
        {
            // Unknown identifiers return null instead of throwing, so callers must check the
            // result; a null oid still throws ArgumentNullException from ContainsKey.
            if (!objectIdentifierReferences.ContainsKey(oid))
            {
                return null;
            }
            return objectIdentifierReferences[oid];
        }
    }
}
