/*
 * Maps ASN.1 tags to the SSIS type code strings stored on decoded primitive columns.
 */
using System.Collections.Generic;
using System.Formats.Asn1;

namespace WelreRio.SqlServer.SSIS
{
    public static class Asn1TypeHelper
    {
        private static Dictionary<Asn1Tag, string> typeMap = new Dictionary<Asn1Tag, string>()
        {
            {Asn1Tag.ConstructedBitString, "N_V"}, {Asn1Tag.ConstructedOctetString, "N_V"}, {Asn1Tag.PrimitiveBitString, "N_V"}, {Asn1Tag.PrimitiveOctetString, "N_V"}, {Asn1Tag.Boolean, "B"},
            {Asn1Tag.Integer, "I4"}, {Asn1Tag.GeneralizedTime, "N_V"}, {Asn1Tag.UtcTime, "N_V"}, {Asn1Tag.Null, "N_V"}
        };

        /// <summary>
        /// Tags missing from the map, such as character strings, Enumerated and object identifiers,
        /// fall back to "N_V".
        /// </summary>
        public static string GetSSISCorrespondingType(Asn1Tag asn1Type)
        {
            if (!typeMap.ContainsKey(asn1Type))
            {
                return "N_V";
            }

            return typeMap[asn1Type];
        }
    }
}
