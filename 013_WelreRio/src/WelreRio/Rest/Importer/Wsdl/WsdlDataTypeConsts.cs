/*
 * Holds the lowercase names of XML Schema built-in types used when importing a WSDL. Four
 * hand-built sets group those names into string, integer, real-number and binary kinds, and a
 * fifth set is filled by reflection from every const in the class. The names not placed in any
 * kind set are anytype, boolean, date, time and datetime. All the sets use the default
 * case-sensitive comparer, so a lookup matches only the all-lowercase spelling.
 */
using System.Collections.Generic;
using System.Linq;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Rest.Importer.Wsdl
{
    public static class WsdlDataTypeConsts
    {
        /// <summary>
        /// The XML Schema name is anyType; it is stored lowercased like the other names.
        /// </summary>
        public const string TypeAny = "anytype";
        public const string TypeString = "string";
        /// <summary>The template given to an element without a type.</summary>
        public const string WsdlStringDataType = TypeString;
        public const string TypeNormalizedString = "normalizedstring";
        public const string TypeToken = "token";
        public const string TypeLanguage = "language";
        public const string TypeName = "name";
        public const string TypeID = "id";
        public const string TypeIDRef = "idref";
        public const string TypeEntity = "entity";
        public const string TypeNCName = "ncname";
        public const string TypeNMToken = "nmtoken";
        public const string TypeAnyUri = "anyuri";
        public const string TypeQName = "qname";
        public const string TypeNotation = "notation";
        public const string TypeBoolean = "boolean";
        public const string TypeBase64Binary = "base64binary";
        public const string TypeHexBinary = "hexbinary";
        public const string TypeFloat = "float";
        public const string TypeDecimal = "decimal";
        public const string TypeDouble = "double";
        public const string TypeInteger = "integer";
        public const string TypeInt = "int";
        public const string TypeUnsignedInt = "unsignedint";
        public const string TypeShort = "short";
        public const string TypeUnsignedShort = "unsignedshort";
        public const string TypeByte = "byte";
        public const string TypeUnsignedByte = "unsignedbyte";
        public const string TypeLong = "long";
        public const string TypeUnsignedLong = "unsignedlong";
        public const string TypeNonPositiveInteger = "nonpositiveinteger";
        public const string TypePositiveInteger = "positiveinteger";
        public const string TypeNonNegativeInteger = "nonnegativeinteger";
        public const string TypeNegativeInteger = "negativeinteger";
        public const string TypeDate = "date";
        public const string TypeTime = "time";
        public const string TypeDateTime = "datetime";

        /// <summary>
        /// Contains every built-in string-derived name, from the plain string type through
        /// notation.
        /// </summary>
        public static HashSet<string> StringTypes { get; }
            = new HashSet<string>
            {
                TypeString,
                TypeNormalizedString,
                TypeToken,
                TypeLanguage,
                TypeName,
                TypeID,
                TypeIDRef,
                TypeEntity,
                TypeNCName,
                TypeNMToken,
                TypeAnyUri,
                TypeQName,
                TypeNotation
            };

        /// <summary>
        /// Contains both signed and unsigned widths and the sign-restricted integer kinds; there is
        /// no separate set for unsigned types.
        /// </summary>
        public static HashSet<string> IntegerTypes { get; }
            = new HashSet<string>
            {
                TypeInteger,
                TypeInt,
                TypeUnsignedInt,
                TypeShort,
                TypeUnsignedShort,
                TypeByte,
                TypeUnsignedByte,
                TypeLong,
                TypeUnsignedLong,
                TypeNonPositiveInteger,
                TypePositiveInteger,
                TypeNonNegativeInteger,
                TypeNegativeInteger
            };

        /// <summary>
        /// Contains float, double and decimal; decimal is not treated as an integer kind.
        /// </summary>
        public static HashSet<string> RealNumberTypes { get; }
            = new HashSet<string>
            {
                TypeFloat,
                TypeDouble,
                TypeDecimal
            };

        public static HashSet<string> BinaryTypes { get; }
            = new HashSet<string>
            {
                TypeBase64Binary,
                TypeHexBinary
            };

        /// <summary>
        /// Reflection keeps only fields that are literal and not init-only, which selects the const
        /// strings and skips the HashSet properties and their backing fields. WsdlStringDataType
        /// has the same value as TypeString, so the two collapse to one entry and the set holds one
        /// fewer name than there are consts. A new const added to this class joins this set without
        /// further code.
        /// </summary>
        public static HashSet<string> WsdlDataTypeList { get; }
            = typeof(WsdlDataTypeConsts).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy).Where(a => a.IsLiteral && !a.IsInitOnly).Select(a => a.GetValue(null) as string).ToHashSet();
    }
}
