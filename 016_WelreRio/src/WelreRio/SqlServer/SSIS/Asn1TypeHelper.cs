/*
 * Maps ASN.1 tags to the SSIS column type names that the decoder stores on each primitive; Boolean
 * and Integer are the only tags given a type other than String.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Formats.Asn1;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This class contains methods for mapping ASN.1 data types to corresponding SSIS types.
    /// </summary>
    public static class Asn1TypeHelper
    {
        #region Fields
        /// <summary>
        /// Keys compare as whole Asn1Tag values, so class and constructed flag must both match; a
        /// variant not listed here is not found.
        /// </summary>
        private static Dictionary<Asn1Tag, String> asn1TypesToSSISTypes = new Dictionary<Asn1Tag, String>
        {
            { Asn1Tag.ConstructedBitString, "String" },
            { Asn1Tag.ConstructedOctetString, "String" },
            { Asn1Tag.PrimitiveBitString, "String" },
            { Asn1Tag.PrimitiveOctetString, "String" },
            { Asn1Tag.Boolean, "Boolean" },
            { Asn1Tag.Integer, "Int32" },
            { Asn1Tag.GeneralizedTime, "String" },
            { Asn1Tag.UtcTime, "String" },
            { Asn1Tag.Null, "String" }
        };
        #endregion Fields

        #region Methods
        public static String GetSSISCorrespondingType(Asn1Tag asn1Type)
        {
            // Unlisted tags, such as character strings, enumerated values and object identifiers,
            // fall back to "String".
            if(!Asn1TypeHelper.asn1TypesToSSISTypes.ContainsKey(asn1Type))
            {
                return "String";
            }

            return Asn1TypeHelper.asn1TypesToSSISTypes[asn1Type];
        }
        #endregion Methods
    }
}
