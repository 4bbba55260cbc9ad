/*
 * Opens and holds one LDAP session and describes the server's schema as a table of object classes,
 * each with its attributes. Settings live in properties that round-trip through a Key=Value;
 * string. Connect binds with those settings. It then reads the RootDSE, the subschema entry and
 * its attribute types and object classes, adds inherited attributes and, when the server reports
 * the global catalog value, merges auxiliary classes. m_connection, m_objectList and namingContext
 * are set by Connect and cleared together by Dispose, both under lock(this), and GetObjectList and
 * GetObject need a successful Connect first. SearchPaged streams search results page by page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.Ldap {
    internal sealed class Connection : WelreRio.SqlServer.SSIS.BaseConnection, IConnection {
        /// <summary>
        /// Holds either the text last assigned through ConnectionString or the text the
        /// ConnectionString getter last built. SetInternalConnectionProperties reads every setting
        /// from it whenever it is not empty.
        /// </summary>
        internal string m_connectionString = string.Empty;
        private string serverHost = string.Empty;
        private int serverPort = Consts.DefaultServerPort;
        private string serverUser = string.Empty;
        private string serverPassword = string.Empty;
        /// <summary>
        /// Measured in seconds: CreateConnection turns it into TimeSpan.FromSeconds, so the default
        /// of 100 gives the connection a 100-second timeout.
        /// </summary>
        private int serverTimeout = Consts.DefaultServerTimeout;
        private LdapConnectionManager.AuthenticationTypes authenticationType = LdapConnectionManager.AuthenticationTypes.Negotiate;
        private int protocolVersion = Consts.DefaultProtocolVersion;
        private bool useSSL = false;
        private bool kerberosSealing = true;
        private bool kerberosSigning = true;

        /// <summary>
        /// Null while disconnected. IsConnected, Connect and Dispose treat a non-null value as the
        /// only sign of an open session.
        /// </summary>
        private LdapConnection m_connection;
        /// <summary>
        /// Maps each schema object class name to its LdapObject. Connect fills it after binding and
        /// Dispose sets it back to null.
        /// </summary>
        private Hashtable m_objectList;

        /// <summary>
        /// Set from defaultNamingContext only when GetObjectList finds no global catalog value, and
        /// empty otherwise. SearchPaged uses it as the base for requests that carry no base DN.
        /// </summary>
        private string namingContext = string.Empty;

        private static readonly string[] WhiteSpaceSeparator = new string[] { " " };

        public static class Consts {
            public const int DefaultServerTimeout = 100;
            public const int DefaultServerPort = 389;
            public const int DefaultProtocolVersion = 3;

            public const string KeyColumn = "distinguishedName";
            public const string COMMA_DELIMETER = ",";
        }

        public Connection() {
        }

        /// <summary>
        /// Connect and Dispose are serialized through lock(this). A call made while already
        /// connected binds nothing and returns the existing LdapConnection as object.
        /// </summary>
        public override object Connect() {
            lock (this) {
                if (!IsConnected()) {
                    // m_connection must be assigned before the schema read, because the later
                    // schema searches go through SearchPaged, which uses m_connection rather than
                    // the parameter passed to GetObjectList.
                    m_connection = CreateConnection();
                    // The object list is read right after binding, so a schema failure makes
                    // Connect throw. In that case the connection is released by Dispose, so the
                    // next Connect retries.
                    try {
                        m_objectList = GetObjectList(m_connection);
                    }
                    catch {
                        Dispose();
                        throw;
                    }
                }
                return m_connection;
            }
        }

        /// <summary>
        /// Does nothing when not connected. Clearing namingContext and m_objectList along with the
        /// connection makes the next Connect read the RootDSE and the schema again.
        /// </summary>
        public override void Dispose() {
            lock (this) {
                if (IsConnected()) {
                    m_connection.Dispose();
                    m_connection = null;
                    namingContext = string.Empty;
                    m_objectList = null;
                }
            }
        }

        /// <summary>
        /// Reflects only whether a bound LdapConnection object is held; nothing is sent to the
        /// server.
        /// </summary>
        public bool IsConnected() {
            return m_connection != null;
        }

        /// <summary>
        /// Throws when Connect has not succeeded. The names come from the keys of a Hashtable, so
        /// their order is not defined.
        /// </summary>
        public string[] GetObjectList() {
            ValidateConnection();
            ArrayList arrayList = new ArrayList(m_objectList.Keys);
            return (string[])arrayList.ToArray(typeof(string));
        }

        /// <summary>
        /// Throws when not connected. A name that is not in the table yields null, because the
        /// Hashtable indexer returns null for a missing key.
        /// </summary>
        public IObject GetObject(string objectName) {
            ValidateConnection();
            return (IObject)m_objectList[objectName];
        }

        /// <summary>
        /// The request must be a SearchRequest, or the cast throws. The search is lazy, so nothing
        /// is sent and no connection check is made until the result is enumerated.
        /// </summary>
        public System.Collections.IEnumerable SearchPaged(object request, int pageSize) {
            return SearchPaged((SearchRequest)request, pageSize);
        }

        public string ServerHost {
            get {
                return serverHost;
            }
            set {
                serverHost = value;
            }
        }

        public int ServerPort {
            get {
                return serverPort;
            }
            set {
                serverPort = value;
            }
        }

        public string ServerUser {
            get {
                return serverUser;
            }
            set {
                serverUser = value;
            }
        }

        public string ServerPassword {
            get {
                return serverPassword;
            }
            set {
                serverPassword = value;
            }
        }

        public int ServerTimeout {
            get {
                return serverTimeout;
            }
            set {
                serverTimeout = value;
            }
        }

        /// <summary>
        /// Explicit interface form that exposes the enum as an int. The setter casts any int
        /// without a range check.
        /// </summary>
        int IConnection.AuthenticationType {
            get {
                return (int)authenticationType;
            }
            set {
                authenticationType = (LdapConnectionManager.AuthenticationTypes)value;
            }
        }

        public int ProtocolVersion {
            get {
                return protocolVersion;
            }
            set {
                protocolVersion = value;
            }
        }

        public bool UseSSL {
            get {
                return useSSL;
            }
            set {
                useSSL = value;
            }
        }

        public bool KerberosSealing {
            get {
                return kerberosSealing;
            }
            set {
                kerberosSealing = value;
            }
        }

        public bool KerberosSigning {
            get {
                return kerberosSigning;
            }
            set {
                kerberosSigning = value;
            }
        }

        /// <summary>
        /// Rebuilt from the current properties on every read as Key=Value; pairs. The returned text
        /// leaves out ServerPassword, while m_connectionString receives the same text with
        /// ServerPassword appended.
        /// </summary>
        public string ConnectionString {
            get {
                string connectionString = "ServerHost=" + ServerHost + ";";
                connectionString += "ServerPort=" + ServerPort + ";";
                connectionString += "ServerUser=" + ServerUser + ";";
                connectionString += "AuthenticationType=" + AuthenticationType + ";";
                connectionString += "RetainSameConnection=" + RetainSameConnection.ToString() + ";";
                connectionString += "ProtocolVersion=" + ProtocolVersion + ";";
                connectionString += "UseSSL=" + UseSSL.ToString() + ";";
                connectionString += "KerberosSealing=" + KerberosSealing.ToString() + ";";
                connectionString += "KerberosSigning=" + KerberosSigning.ToString() + ";";
                m_connectionString = connectionString + "ServerPassword=" + ServerPassword + ";";
                return connectionString;
            }
            set {
                m_connectionString = value;
                if (m_connectionString == null) {
                    m_connectionString = string.Empty;
                }
                // Every argument here is a default value. With a non-empty string, all settings
                // are read from it. With an empty or null string, each default argument keeps the
                // current property value, so the settings stay as they were.
                SetInternalConnectionProperties(string.Empty, Consts.DefaultServerPort, string.Empty, string.Empty, Consts.DefaultServerTimeout, true, LdapConnectionManager.AuthenticationTypes.Negotiate, Consts.DefaultProtocolVersion, false, true, true);
            }
        }

        public LdapConnectionManager.AuthenticationTypes AuthenticationType {
            get {
                return authenticationType;
            }
            set {
                authenticationType = value;
            }
        }

        private void SetInternalConnectionProperties(string serverHost, int serverPort, string serverUser, string serverPassword, int serverTimeout, bool retainSameConnection, LdapConnectionManager.AuthenticationTypes authenticationType, int protocolVersion, bool useSSL, bool kerberosSealing, bool kerberosSigning) {
            // Each setting is looked up by key through Utils.GetParameter, with the current
            // property value as the third argument, and then converted. A value that Convert or
            // Enum.Parse cannot read throws.
            if (!string.IsNullOrEmpty(m_connectionString)) {
                ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", ServerPort));
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                // The getter writes the enum member name, which Enum.Parse reads back here.
                AuthenticationType = (LdapConnectionManager.AuthenticationTypes)Enum.Parse(typeof(LdapConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, "AuthenticationType", AuthenticationType));
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                ProtocolVersion = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProtocolVersion", ProtocolVersion));
                UseSSL = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "UseSSL", UseSSL));
                KerberosSealing = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "KerberosSealing", KerberosSealing));
                KerberosSigning = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "KerberosSigning", KerberosSigning));
            } else {
                // An argument replaces its property only when it differs from its default.
                // Example: serverPort 389 equals DefaultServerPort, so ServerPort is kept, while
                // 636 would replace it. The same rule applies to the flags: retainSameConnection,
                // kerberosSealing and kerberosSigning apply only when false, and useSSL only when
                // true.
                ServerHost = ((string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost));
                ServerPort = ((serverPort == Consts.DefaultServerPort) ? ServerPort : serverPort);
                ServerUser = ((string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser));
                ServerPassword = ((string.IsNullOrEmpty(serverPassword) ? ServerPassword : serverPassword));
                ServerTimeout = ((serverTimeout == Consts.DefaultServerTimeout) ? ServerTimeout : serverTimeout);
                AuthenticationType = ((authenticationType == LdapConnectionManager.AuthenticationTypes.Negotiate) ? AuthenticationType : authenticationType);
                RetainSameConnection = (retainSameConnection ? RetainSameConnection : retainSameConnection);
                ProtocolVersion = ((protocolVersion == Consts.DefaultProtocolVersion) ? ProtocolVersion : protocolVersion);
                UseSSL = (!useSSL ? UseSSL : useSSL);
                KerberosSealing = (kerberosSealing ? KerberosSealing : kerberosSealing);
                KerberosSigning = (kerberosSigning ? KerberosSigning : kerberosSigning);
            }
        }

        private bool ValidateBindServer(ref string serverHost) {
            return true;
        }

        /// <summary>
        /// Builds a new LdapConnection from the current properties and binds it. Bind throws on
        /// failure, so a connection is returned only after a successful bind.
        /// </summary>
        private LdapConnection CreateConnection() {
            string host = ServerHost;
            // An empty host is passed to LdapDirectoryIdentifier as null rather than as an empty
            // string.
            if (string.IsNullOrEmpty(host)) {
                host = null;
            }
            System.Net.NetworkCredential networkCredential = null;
            // Credentials are supplied only when a user name is set; otherwise the connection gets
            // null credentials. GetDomainFromUser may rewrite userName through ref, and it returns
            // the domain given to NetworkCredential.
            if (!string.IsNullOrEmpty(ServerUser)) {
                string userName = ServerUser;
                string domainFromUser = SqlServer.SSIS.Utils.GetDomainFromUser(ref userName);
                networkCredential = new System.Net.NetworkCredential(userName, ServerPassword, domainFromUser);
            }
            // AuthenticationType is cast straight to AuthType, so the LdapConnectionManager enum
            // values must match AuthType numerically.
            LdapConnection ldapConnection = new LdapConnection(new LdapDirectoryIdentifier(host, ServerPort), networkCredential, (AuthType)AuthenticationType) {
                Timeout = TimeSpan.FromSeconds(ServerTimeout),
                SessionOptions = {
                    VerifyServerCertificate = ValidateServerCertificate,
                    ProtocolVersion = ProtocolVersion,
                    SecureSocketLayer = UseSSL,
                    Sealing = KerberosSealing,
                    Signing = KerberosSigning
                }
            };
            ldapConnection.Bind();
            return ldapConnection;
        }

        /// <summary>
        /// Guards the schema accessors by throwing a plain Exception with the resource message when
        /// Connect has not succeeded.
        /// </summary>
        private void ValidateConnection() {
            if (!IsConnected()) {
                throw new Exception(Res.Connections.ErrNotConnected);
            }
        }

        /// <summary>
        /// Certificate callback set in CreateConnection; it returns true or throws, and never
        /// returns false. When the first Verify fails, the certificate dialog is shown and Verify
        /// is checked once more before the SecurityException is thrown.
        /// </summary>
        private bool ValidateServerCertificate(LdapConnection connection, X509Certificate certificate) {
            X509Certificate2 X509Certificate = new X509Certificate2(certificate);
            if (!X509Certificate.Verify()) {
                X509Certificate2UI.DisplayCertificate(X509Certificate);
                if (!X509Certificate.Verify()) {
                    throw new System.Security.SecurityException("Error validating the server certificate.");
                }
            }
            return true;
        }

        /// <summary>
        /// Streams entries across pages with the paged results control. The request is changed in
        /// place: a base DN or a PhantomRoot control may be set, and each call adds another page
        /// control to it.
        /// </summary>
        private IEnumerable<SearchResultEntry> SearchPaged(SearchRequest request, int pageSize) {
            // A request without a base DN searches from namingContext. When namingContext is
            // empty, the PhantomRoot search option is added so the search spans all naming
            // contexts on the server.
            if (string.IsNullOrEmpty(request.DistinguishedName)) {
                if (string.IsNullOrEmpty(namingContext)) {
                    SearchOptionsControl searchOptionsControl = new SearchOptionsControl(SearchOption.PhantomRoot);
                    request.Controls.Add(searchOptionsControl);
                }
                else {
                    request.DistinguishedName = namingContext;
                }
            }
            PageResultRequestControl pageResultRequestControl = new PageResultRequestControl(pageSize);
            request.Controls.Add(pageResultRequestControl);
            // Each round sends the request with the current cookie, yields that page's entries,
            // then copies the cookie from the response page control. An empty cookie from the
            // server ends the loop. Entries are yielded before the next page is fetched, so a
            // caller that stops early sends no further requests.
            do {
                SearchResponse searchResponse = (SearchResponse)m_connection.SendRequest(request);
                SearchResultEntryCollection entries = searchResponse.Entries;
                foreach (SearchResultEntry item in entries) {
                    yield return item;
                }
                DirectoryControl[] controls = searchResponse.Controls;
                foreach (DirectoryControl directoryControl in controls) {
                    PageResultResponseControl pageResultResponseControl = directoryControl as PageResultResponseControl;
                    if (pageResultResponseControl != null) {
                        pageResultRequestControl.Cookie = pageResultResponseControl.Cookie;
                        break;
                    }
                }
            } while (pageResultRequestControl.Cookie.Length != 0);
        }

        /// <summary>
        /// Default page size of 500 entries, used by the schema searches.
        /// </summary>
        private IEnumerable<SearchResultEntry> SearchPaged(SearchRequest request) {
            return SearchPaged(request, 500);
        }

        /// <summary>
        /// Reads the RootDSE with a base search from a null DN, then reads the subschema entry it
        /// points to. Attribute types are parsed before object classes. Entries[0] throws when the
        /// RootDSE search returns nothing.
        /// </summary>
        private Hashtable GetObjectList(LdapConnection connection) {
            SearchRequest request = null;
            request = new SearchRequest(null, LdapSchema.Rootdse.ObjectClass, SearchScope.Base, LdapSchema.Rootdse.SubschemaSubentry, LdapSchema.Rootdse.DefaultNamingContext, LdapSchema.Rootdse.IsGlobalCatalogReady);
            SearchResultEntry searchResultEntry = ((SearchResponse)connection.SendRequest(request)).Entries[0];
            string subschemaDn = Convert.ToString(searchResultEntry.Attributes[LdapSchema.Rootdse.SubschemaSubentry][0]);
            // The server is treated as Active Directory when any isGlobalCatalogReady value equals
            // the LdapSchema value. Only in that case are auxiliary classes looked up, and only
            // otherwise is namingContext set.
            bool activeDirectory = Array.Exists(searchResultEntry.Attributes[LdapSchema.Rootdse.IsGlobalCatalogReady].GetValues(typeof(string)), (object a) => a.Equals(LdapSchema.Rootdse.Value.IsGlobalCatalogReady));
            if (!activeDirectory) {
                namingContext = Convert.ToString(searchResultEntry.Attributes[LdapSchema.Rootdse.DefaultNamingContext][0]);
            }
            NameValueCollection nameValueCollection = new NameValueCollection();
            if (activeDirectory) {
                try {
                    nameValueCollection = GetAuxiliaryClasses(subschemaDn);
                } catch (Exception) {
                    nameValueCollection.Add(LdapSchema.User.ObjectClass, LdapSchema.User.Value.ObjectClass);
                    nameValueCollection.Add(LdapSchema.Computer.ObjectClass, LdapSchema.User.Value.ObjectClass);
                }
            }
            // This request carries a base DN, so SearchPaged does not apply namingContext to it.
            request = new SearchRequest(subschemaDn, LdapSchema.Schema.ObjectClass, SearchScope.Base, LdapSchema.Schema.ObjectClasses, LdapSchema.Schema.AttributeTypes);
            SearchResultEntry subschemaEntry = SearchPaged(request).FirstOrDefault();
            if (subschemaEntry == null) {
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, LdapSchema.Schema.Subschema));
            }
            DirectoryAttribute attributeTypesAttribute = subschemaEntry.Attributes[LdapSchema.Schema.AttributeTypes];
            if (attributeTypesAttribute == null) {
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, LdapSchema.Schema.AttributeTypes));
            }
            // Parsed first because ReadObjectClasses looks up each MUST and MAY name in this
            // table.
            Hashtable attributeTypes = ReadAttributeTypes(attributeTypesAttribute);
            DirectoryAttribute objectClassesAttribute = subschemaEntry.Attributes[LdapSchema.Schema.ObjectClasses];
            if (objectClassesAttribute == null) {
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, LdapSchema.Schema.ObjectClasses));
            }
            return ReadObjectClasses(objectClassesAttribute, attributeTypes, nameValueCollection);
        }

        /// <summary>
        /// Searches one level under the DN formed from LdapSchema.Schema.Prefix and the part of the
        /// subschema DN that starts at the DC marker. For each entry, every subClassOf and
        /// auxiliaryClass value is added under the entry's first possibleInferiors value. Without a
        /// DC marker, IndexOf gives -1 and Substring throws, and GetObjectList catches that.
        /// </summary>
        private NameValueCollection GetAuxiliaryClasses(string schemaNamingContext) {
            NameValueCollection auxiliaryClasses = new NameValueCollection();
            string domainPart = schemaNamingContext.Substring(schemaNamingContext.IndexOf(LdapSchema.Schema.DC));
            SearchRequest request = new SearchRequest(LdapSchema.Schema.Prefix + domainPart, LdapSchema.Schema.FilterAll, SearchScope.OneLevel, LdapSchema.Schema.PossibleInferiors, LdapSchema.Schema.SubClassOf, LdapSchema.Schema.AuxiliaryClass);
            foreach (SearchResultEntry item in SearchPaged(request)) {
                DirectoryAttribute possibleInferiorsAttribute = item.Attributes[LdapSchema.Schema.PossibleInferiors];
                DirectoryAttribute subClassOfAttribute = item.Attributes[LdapSchema.Schema.SubClassOf];
                DirectoryAttribute auxiliaryClassAttribute = item.Attributes[LdapSchema.Schema.AuxiliaryClass];
                ReadAuxiliaryClasses(possibleInferiorsAttribute, subClassOfAttribute, ref auxiliaryClasses);
                ReadAuxiliaryClasses(possibleInferiorsAttribute, auxiliaryClassAttribute, ref auxiliaryClasses);
            }
            return auxiliaryClasses;
        }

        /// <summary>
        /// Parses each object class description into an LdapObject, then adds inherited attributes
        /// through DependencyDescend, then merges auxiliary class attributes.
        /// </summary>
        private Hashtable ReadObjectClasses(DirectoryAttribute values, Hashtable AttributeTypes, NameValueCollection AuxiliaryClasses) {
            Hashtable hashtable = Utils.CreateCaseInsensitiveHashtable(true);
            Hashtable classAttributes = new Hashtable();
            int count = values.Count;

            for (int i = 0; i < count; i++) {
                // Quoted descriptions are removed before splitting on spaces, so text inside them
                // is not read as keywords. Quoted names hold no spaces and stay for ReadQuotedString.
                string[] tokens = RemoveQuotedText(Convert.ToString(values[i])).Split(WhiteSpaceSeparator, StringSplitOptions.RemoveEmptyEntries);
                LdapObject ldapObject = new LdapObject(m_connection);
                Hashtable attributes = new Hashtable();

                // Start parsing attributes
                for (int j = tokens.Length, k = 0; k < j; k++) {
                    string a = tokens[k].ToUpper();
                    if (a == "SUP") {
                        k++;
                        ldapObject.Parent = tokens[k];
                    } else if (a == "NAME") {
                        k++;
                        ldapObject.Name = ReadQuotedString(tokens, ref k);
                    } else if (a == "MUST") {
                        k++;
                        k = ListObjectAttributes(attributes, tokens, k, AttributeTypes);
                    } else if (a == "MAY") {
                        k++;
                        k = ListObjectAttributes(attributes, tokens, k, AttributeTypes);
                    }
                }

                // Create the new object
                if (attributes.Count != 0) {
                    hashtable[ldapObject.Name] = ldapObject;
                    classAttributes[ldapObject.Name] = attributes;
                }
            }

            // Include attributes from Parent
            foreach (DictionaryEntry item in hashtable) {
                DependencyDescend((LdapObject)item.Value, hashtable, classAttributes);
            }

            // Include attributes from the auxiliary classes
            foreach (string className in AuxiliaryClasses.Keys) {
                string[] auxiliaryNames = AuxiliaryClasses.GetValues(className);
                foreach (string auxiliaryName in auxiliaryNames) {
                    if (hashtable.ContainsKey(className) && hashtable.ContainsKey(auxiliaryName)) {
                        LdapObject ldapClass = hashtable[className] as LdapObject;
                        LdapObject auxiliaryClass = hashtable[auxiliaryName] as LdapObject;
                        var list = ldapClass.Attributes.ToDictionary(p => p.Name);
                        foreach (IAttribute attribute in auxiliaryClass.Attributes) {
                            if (!list.ContainsKey(attribute.Name)) {
                                list[attribute.Name] = attribute;
                            }
                        }
                        ldapClass.Attributes = list.Values.ToArray();
                    }
                }
            }

            return hashtable;
        }

        private Hashtable ReadAttributeTypes(DirectoryAttribute values) {
            Hashtable hashtable = new Hashtable();
            int count = values.Count;
            for (int i = 0; i < count; i++) {
                string[] tokens = RemoveQuotedText(Convert.ToString(values[i])).Split(WhiteSpaceSeparator, StringSplitOptions.RemoveEmptyEntries);
                LdapAttribute ldapAttribute = new LdapAttribute();
                int j = tokens.Length;
                for (int k = 0; k < j; k++) {
                    string a = tokens[k].ToUpper();
                    if (a == "NAME") {
                        // Only the first NAME is used; a later NAME token is passed over without
                        // advancing k.
                        if (!string.IsNullOrEmpty(ldapAttribute.Name)) {
                            continue;
                        }
                        k++;
                        ldapAttribute.Name = ReadQuotedString(tokens, ref k);
                    } else if (a == "SYNTAX") {
                        ldapAttribute.Length = 250;
                    } else if (a == "NO-USER-MODIFICATION") {
                        ldapAttribute.ReadOnly = true;
                    }
                }
                // The table is a plain Hashtable, so lookups by name are case-sensitive. A later
                // type with the same name replaces the earlier one.
                hashtable[ldapAttribute.Name] = ldapAttribute;
            }
            return hashtable;
        }

        /// <summary>
        /// Reads either one name or a parenthesized list that starts at index. Example: the tokens
        /// ( cn $ sn ) give cn and sn, the lone ( and $ trim to empty and are skipped, and the
        /// returned index points at the closing ). A name missing from AttributeTypes gets a new
        /// LdapAttribute with default settings. Entries are keyed by the attribute's Name, so a
        /// found type keeps the schema's spelling.
        /// </summary>
        private int ListObjectAttributes(Hashtable Attributes, string[] values, int index, Hashtable AttributeTypes) {
            int position = index;
            ArrayList arrayList = new ArrayList();
            if (values[position].StartsWith("(")) {
                while (values[position] != ")") {
                    string name = values[position].Trim('(', '$');
                    if (!string.IsNullOrEmpty(name)) {
                        arrayList.Add(name);
                    }
                    position++;
                }
            } else {
                arrayList.Add(values[position]);
            }
            foreach (string item in arrayList) {
                LdapAttribute ldapAttribute = (LdapAttribute)AttributeTypes[item];
                if (ldapAttribute == null) {
                    ldapAttribute = new LdapAttribute();
                    ldapAttribute.Name = item;
                }
                Attributes[ldapAttribute.Name] = ldapAttribute;
            }
            return position;
        }

        /// <summary>
        /// Handles the parent first through recursion, so the inherited list includes every
        /// ancestor. Removing the class from attributes at the end marks it done, and any later
        /// call for that class returns at once. A Parent equal to the class's own name is ignored.
        /// When names clash, the parent's attribute replaces the child's.
        /// </summary>
        private void DependencyDescend(LdapObject @object, Hashtable objects, Hashtable attributes) {
            Hashtable hashtable = (Hashtable)attributes[@object.Name];
            if (hashtable == null) {
                return;
            }
            if (!string.IsNullOrEmpty(@object.Parent) && objects.Contains(@object.Parent)
                && !string.Equals(@object.Parent, @object.Name, StringComparison.OrdinalIgnoreCase)) {
                LdapObject ldapObject = (LdapObject)objects[@object.Parent];
                DependencyDescend(ldapObject, objects, attributes);
                foreach (LdapAttribute value in ldapObject.Attributes) {
                    hashtable[value.Name] = value;
                }
            }
            @object.Attributes = (LdapAttribute[])new ArrayList(hashtable.Values).ToArray(typeof(LdapAttribute));
            attributes.Remove(@object.Name);
        }

        /// <summary>
        /// Returns the token at i with its first and last character removed. For a list such as (
        /// 'cn' 'commonName' ), it returns the first name and leaves i on the closing ), so the
        /// caller continues after the list.
        /// </summary>
        private string ReadQuotedString(string[] values, ref int i) {
            string token = values[i];
            if (token == "(") {
                i++;
                token = values[i];
                while (values[i] != ")") {
                    i++;
                }
            }
            return token.Substring(1, token.Length - 2);
        }

        /// <summary>
        /// Drops single-quoted text that contains a space and keeps quoted text without one.
        /// Example: NAME 'cn' DESC 'Common Name' becomes NAME 'cn' DESC followed by nothing.
        /// </summary>
        private string RemoveQuotedText(string text) {
            return Regex.Replace(text, "'([^']+)'", m => m.Value.Contains(" ") ? string.Empty : m.Value);
        }

        /// <summary>
        /// Each value is read as bytes, decoded as ASCII and added under the first value of
        /// objectClass. NameValueCollection.Add appends, so one key can collect many values. A null
        /// Additional_Classes adds nothing.
        /// </summary>
        private static void ReadAuxiliaryClasses(DirectoryAttribute objectClass, DirectoryAttribute Additional_Classes, ref NameValueCollection AuxiliaryClasses) {
            if (Additional_Classes == null) {
                return;
            }
            foreach (object item in Additional_Classes) {
                AuxiliaryClasses.Add((string)objectClass[0], Encoding.ASCII.GetString((byte[])item));
            }
        }
    }
}
