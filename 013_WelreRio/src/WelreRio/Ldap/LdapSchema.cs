namespace WelreRio.Ldap {
    // Names of the LDAP root DSE and subschema entries that Connection reads (RFC 4512; AD schema container).
    internal static class LdapSchema {
        public static class Rootdse {
            public const string ObjectClass = "(objectClass=*)";
            public const string SubschemaSubentry = "subschemaSubentry";
            public const string DefaultNamingContext = "defaultNamingContext";
            public const string IsGlobalCatalogReady = "isGlobalCatalogReady";
            public static class Value {
                public const string IsGlobalCatalogReady = "TRUE";
            }
        }

        public static class Schema {
            public const string ObjectClass = "(objectClass=subschema)";
            public const string Subschema = "subschema";
            public const string ObjectClasses = "objectClasses";
            public const string AttributeTypes = "attributeTypes";
            public const string DC = "DC=";
            public const string Prefix = "CN=Schema,CN=Configuration,";
            public const string FilterAll = "(objectClass=classSchema)";
            public const string PossibleInferiors = "possibleInferiors";
            public const string SubClassOf = "subClassOf";
            public const string AuxiliaryClass = "auxiliaryClass";
        }

        public static class User {
            public const string ObjectClass = "user";
            public static class Value {
                public const string ObjectClass = "securityPrincipal";
            }
        }

        public static class Computer {
            public const string ObjectClass = "computer";
        }
    }
}
