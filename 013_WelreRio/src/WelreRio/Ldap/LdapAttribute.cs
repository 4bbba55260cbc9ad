/*
 * Describes one schema attribute as reported through IAttribute: a name and a read-only flag set
 * by the schema parser, plus a length, while the type code, precision and scale are fixed values.
 */
namespace WelreRio.Ldap {
    internal sealed class LdapAttribute : IAttribute {
        private string name;
        private bool readOnly;
        private int length;

        public LdapAttribute() {
            // Connection lowers this to 250 for attribute types with a SYNTAX keyword, and
            // attributes not found in the schema keep 1000.
            Length = 1000;
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public bool ReadOnly {
            get {
                return readOnly;
            }
            set {
                readOnly = value;
            }
        }

        public int AttributeType {
            get {
                return 130;
            }
        }

        public int Length {
            get {
                return length;
            }
            set {
                length = value;
            }
        }

        public int Precision {
            get {
                return 0;
            }
        }

        public int Scale {
            get {
                return 0;
            }
        }
    }
}
