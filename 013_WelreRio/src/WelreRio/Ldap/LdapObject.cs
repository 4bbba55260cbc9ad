/*
 * Holds one schema object class: its name, the single parent name taken from SUP, and the
 * attribute array that Connection fills with own, inherited and auxiliary attributes, which
 * GetAttributes returns as stored.
 */
using System.DirectoryServices.Protocols;

namespace WelreRio.Ldap {
    internal sealed class LdapObject : IObject {
        private string name;
        public string Parent;
        public IAttribute[] Attributes;
        private LdapConnection m_connection;

        public LdapObject(LdapConnection connection) {
            m_connection = connection;
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public IAttribute[] GetAttributes() {
            return Attributes;
        }
    }
}
