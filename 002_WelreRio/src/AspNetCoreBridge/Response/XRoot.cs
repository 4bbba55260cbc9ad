namespace WelreRio.AspNetCoreBridge.Response {
    using Xml.Schema.Linq;
    using System;
    using System.Xml.Linq;
    
    /// <summary>
    /// A namespace mapping dictionary between .NET types and XSD types for 
    /// all globally defined elements.
    /// </summary>
    public class LinqToXsdTypeManager : ILinqToXsdTypeManager {
        
        /// <summary>
        /// Maps unqualified XSD type names to the generated classes; filled once in the static
        /// constructor and never changed afterwards.
        /// </summary>
        private static System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> typeDictionary;
        
        /// <summary>
        /// Holds only global elements; Configuration is the single entry, so it is the only element
        /// accepted as a document root.
        /// </summary>
        private static System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> elementDictionary;
        
        /// <summary>
        /// Stays null until the Schemas getter first runs, unless a caller assigns it through the
        /// setter.
        /// </summary>
        private static System.Xml.Schema.XmlSchemaSet schemaSet;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static LinqToXsdTypeManager typeManagerSingleton;
        
        /// <summary>
        /// The singleton is created before the dictionaries are filled, but nothing reads them
        /// until this constructor returns, so the order is harmless here.
        /// </summary>
        static LinqToXsdTypeManager() {
            typeDictionary = new System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type>();
            elementDictionary = new System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type>();
            typeManagerSingleton = new LinqToXsdTypeManager();
            // Adding a duplicate XName throws ArgumentException here, which makes the whole type
            // unusable, so every name must be unique.
            BuildTypeDictionary();
            BuildElementDictionary();
        }
        
        System.Xml.Schema.XmlSchemaSet ILinqToXsdTypeManager.Schemas {
            get {
                // Two threads can both see null and each build a set; CompareExchange keeps only
                // the first one published, and both callers then return that same instance.
                if ((schemaSet == null)) {
                    System.Xml.Schema.XmlSchemaSet schemas = new System.Xml.Schema.XmlSchemaSet();
                    System.Threading.Interlocked.CompareExchange(ref schemaSet, schemas, null);
                }
                return schemaSet;
            }
            // The setter replaces the set without any synchronisation, and a later null assignment
            // makes the getter build a fresh empty set again.
            set {
                schemaSet = value;
            }
        }
        
        /// <summary>
        /// Callers receive the live dictionary itself, so anything they add or remove affects every
        /// caller of the shared instance.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> ILinqToXsdTypeManager.GlobalTypeDictionary {
            get {
                return typeDictionary;
            }
        }
        
        System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> ILinqToXsdTypeManager.GlobalElementDictionary {
            get {
                return elementDictionary;
            }
        }
        
        /// <summary>
        /// No root content type mappings exist, so the library's shared empty dictionary is
        /// returned.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Type, System.Type> ILinqToXsdTypeManager.RootContentTypeMapping {
            get {
                return XTypedServices.EmptyTypeMappingDictionary;
            }
        }
        
        /// <summary>
        ///Avoid new LinqToXsdTypeManager allocation per innermost content model element.
        ///LinqToXsWrapperTypeManager is stateless.
        ///If necessary for a particular usage, you can allocate a new instance.
        /// </summary>
        public static LinqToXsdTypeManager Instance {
            // One shared instance, created in the static constructor; the class keeps no
            // per-instance state.
            get {
                return typeManagerSingleton;
            }
        }
        
        private static void BuildTypeDictionary () {
            // Every key lives in the empty namespace, so XML whose elements carry a namespace will
            // not match any of these entries.
            typeDictionary.Add(XName.Get("Queues", ""), typeof(Queues));
            typeDictionary.Add(XName.Get("Profiles", ""), typeof(Profiles));
            typeDictionary.Add(XName.Get("Services", ""), typeof(Services));
            typeDictionary.Add(XName.Get("Queue", ""), typeof(Queue));
            typeDictionary.Add(XName.Get("Inputs", ""), typeof(Inputs));
            typeDictionary.Add(XName.Get("Outputs", ""), typeof(Outputs));
            typeDictionary.Add(XName.Get("Profile", ""), typeof(Profile));
            typeDictionary.Add(XName.Get("Service", ""), typeof(Service));
            typeDictionary.Add(XName.Get("Unit", ""), typeof(Unit));
            typeDictionary.Add(XName.Get("Package", ""), typeof(Package));
            typeDictionary.Add(XName.Get("Input", ""), typeof(Input));
            typeDictionary.Add(XName.Get("Output", ""), typeof(Output));
            typeDictionary.Add(XName.Get("Channel", ""), typeof(Channel));
            typeDictionary.Add(XName.Get("JobXmlData", ""), typeof(JobXmlData));
            typeDictionary.Add(XName.Get("PropertyResponse", ""), typeof(PropertyResponse));
            typeDictionary.Add(XName.Get("Log", ""), typeof(Log));
            typeDictionary.Add(XName.Get("LogEntry", ""), typeof(LogEntry));
        }
        
        private static void BuildElementDictionary () {
            // Registering another global element here lets it become a document root too, but the
            // Configuration properties below only cast to Configuration.
            elementDictionary.Add(XName.Get("Configuration", ""), typeof(Configuration));
        }
        
        /// <summary>
        /// If the Schemas getter has never run, schemaSet is still null at this point.
        /// </summary>
        protected internal static void AddSchemas (System.Xml.Schema.XmlSchemaSet schemas) {
            schemas.Add(schemaSet);
        }
        
        /// <summary>
        /// Gets the .NET root type for the specified .NET type.
        /// </summary>
        public static System.Type GetRootType () {
            // Throws KeyNotFoundException if the Configuration entry is ever taken out of
            // BuildElementDictionary.
            return elementDictionary[XName.Get("Configuration", "")];
        }
    }
    
    /// <summary>
    /// A class representing the schema root object.
    /// </summary>
    public class XRootNamespace {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Xml.Linq.XDocument doc;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Xml.Schema.Linq.XTypedElement rootObject;
        
        /// <summary>
        /// A .NET property representing the 'Configuration' root element.
        /// </summary>
        public Configuration Configuration {
            get {
                // Returns null, rather than throwing, when the loaded root is some other
                // registered typed element.
                return (this.rootObject as Configuration);
            }
        }
        
        /// <summary>
        /// Used only by the Load and Parse factories, which set doc and rootObject before returning
        /// the result.
        /// </summary>
        private XRootNamespace () {
        }
        
        /// <summary>
        /// A constructor with an argument representing the 'Configuration' root element.
        /// </summary>
        public XRootNamespace (Configuration root) {
            // Wraps the untyped element of the given root, so changes made through either the
            // document or the typed object appear in both.
            this.doc = new System.Xml.Linq.XDocument(new object[] {
                        root.Untyped});
            this.rootObject = root;
        }
        
        /// <summary>
        /// Gets the XML document object.
        /// </summary>
        public System.Xml.Linq.XDocument XDocument {
            get {
                return this.doc;
            }
        }
        
        /// <summary>
        /// Loads the content from a file. The root element must be a global element.
        /// </summary>
        public static XRootNamespace Load (string xmlFile) {
            XRootNamespace result = new XRootNamespace();
            result.doc = System.Xml.Linq.XDocument.Load(xmlFile);
            // ToXTypedElement looks the root element name up in the global element dictionary; an
            // unregistered name gives null, and that case is turned into an exception below.
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a file with specified load options. The root element 
        /// must be a global element.
        /// </summary>
        public static XRootNamespace Load (string xmlFile, System.Xml.Linq.LoadOptions options) {
            XRootNamespace result = new XRootNamespace();
            // The options, for example keeping whitespace or line information, take effect only on
            // parsing; they are not stored for a later Save.
            result.doc = System.Xml.Linq.XDocument.Load(xmlFile, options);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a TextReader. The root element must be a global element.
        /// </summary>
        public static XRootNamespace Load (System.IO.TextReader textReader) {
            XRootNamespace result = new XRootNamespace();
            result.doc = System.Xml.Linq.XDocument.Load(textReader);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a TextReader with specified load options.
        /// The root element must be a global element.
        /// </summary>
        public static XRootNamespace Load (System.IO.TextReader textReader, System.Xml.Linq.LoadOptions options) {
            XRootNamespace result = new XRootNamespace();
            result.doc = System.Xml.Linq.XDocument.Load(textReader, options);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a XmlReader. The root element must be a global element.
        /// </summary>
        public static XRootNamespace Load (System.Xml.XmlReader xmlReader) {
            XRootNamespace result = new XRootNamespace();
            result.doc = System.Xml.Linq.XDocument.Load(xmlReader);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a string. The root element must be a global element.
        /// </summary>
        public static XRootNamespace Parse (string text) {
            XRootNamespace result = new XRootNamespace();
            // Malformed text throws XmlException from Parse before the root check below is ever
            // reached.
            result.doc = System.Xml.Linq.XDocument.Parse(text);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a string with specified load options. The root element 
        /// must be a global element.
        /// </summary>
        public static XRootNamespace Parse (string text, System.Xml.Linq.LoadOptions options) {
            XRootNamespace result = new XRootNamespace();
            result.doc = System.Xml.Linq.XDocument.Parse(text, options);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Serializes the root object to the specified file.
        /// </summary>
        public virtual void Save (string fileName) {
            // Writes the current state of doc, including any edits made through the typed root
            // object.
            this.doc.Save(fileName);
        }
        
        /// <summary>
        /// Serializes the root object to the specified TextWriter.
        /// </summary>
        public virtual void Save (System.IO.TextWriter textWriter) {
            this.doc.Save(textWriter);
        }
        
        /// <summary>
        /// Serializes the root object to the specified XmlWriter.
        /// </summary>
        public virtual void Save (System.Xml.XmlWriter writer) {
            this.doc.Save(writer);
        }
        
        /// <summary>
        /// Serializes the root object with the specified save options to the specified 
        /// TextWriter.
        /// </summary>
        public virtual void Save (System.IO.TextWriter textWriter, System.Xml.Linq.SaveOptions options) {
            this.doc.Save(textWriter, options);
        }
        
        /// <summary>
        /// Serializes the root object with the specified save options to the specified 
        /// TextWriter.
        /// </summary>
        public virtual void Save (string fileName, System.Xml.Linq.SaveOptions options) {
            this.doc.Save(fileName, options);
        }
    }
    
    /// <summary>
    /// A class representing the root element 'Configuration'.
    /// </summary>
    public class XRoot {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Xml.Linq.XDocument doc;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Xml.Schema.Linq.XTypedElement rootObject;
        
        /// <summary>
        /// The .NET property for the root element.
        /// </summary>
        public Configuration Configuration {
            get {
                return (this.rootObject as Configuration);
            }
        }
        
        private XRoot () {
        }
        
        /// <summary>
        /// The .NET property for the default constructor.
        /// </summary>
        public XRoot (Configuration root) {
            // Both objects share a single XElement, so edits made through either one are visible
            // in the other.
            this.doc = new System.Xml.Linq.XDocument(new object[] {
                        root.Untyped});
            this.rootObject = root;
        }
        
        /// <summary>
        /// Gets the XML document object.
        /// </summary>
        public System.Xml.Linq.XDocument XDocument {
            get {
                return this.doc;
            }
        }
        
        /// <summary>
        /// Loads the content from a file. The root element must be a global element.
        /// </summary>
        public static XRoot Load (string xmlFile) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(xmlFile);
            // Returns null for an unrecognised root element name; that case is thrown below as
            // LinqToXsdException.
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a file with specified load options. The root element 
        /// must be a global element.
        /// </summary>
        public static XRoot Load (string xmlFile, System.Xml.Linq.LoadOptions options) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(xmlFile, options);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a TextReader. The root element must be a global element.
        /// </summary>
        public static XRoot Load (System.IO.TextReader textReader) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(textReader);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a TextReader with specified load options.
        /// The root element must be a global element.
        /// </summary>
        public static XRoot Load (System.IO.TextReader textReader, System.Xml.Linq.LoadOptions options) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(textReader, options);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a XmlReader. The root element must be a global element.
        /// </summary>
        public static XRoot Load (System.Xml.XmlReader xmlReader) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(xmlReader);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a string. The root element must be a global element.
        /// </summary>
        public static XRoot Parse (string text) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Parse(text);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Loads the content from a string with specified load options. The root element 
        /// must be a global element.
        /// </summary>
        public static XRoot Parse (string text, System.Xml.Linq.LoadOptions options) {
            XRoot result = new XRoot();
            // Options such as keeping whitespace or line information apply only while this text is
            // being parsed.
            result.doc = System.Xml.Linq.XDocument.Parse(text, options);
            Xml.Schema.Linq.XTypedElement rootObjectCandidate = Xml.Schema.Linq.XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObjectCandidate == null)) {
                throw new Xml.Schema.Linq.LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObjectCandidate;
            return result;
        }
        
        /// <summary>
        /// Serializes the root object to the specified file.
        /// </summary>
        public virtual void Save (string fileName) {
            this.doc.Save(fileName);
        }
        
        /// <summary>
        /// Serializes the root object to the specified TextWriter.
        /// </summary>
        public virtual void Save (System.IO.TextWriter textWriter) {
            this.doc.Save(textWriter);
        }
        
        /// <summary>
        /// Serializes the root object to the specified XmlWriter.
        /// </summary>
        public virtual void Save (System.Xml.XmlWriter writer) {
            this.doc.Save(writer);
        }
        
        /// <summary>
        /// Serializes the root object with the specified save options to the specified 
        /// TextWriter.
        /// </summary>
        public virtual void Save (System.IO.TextWriter textWriter, System.Xml.Linq.SaveOptions options) {
            this.doc.Save(textWriter, options);
        }
        
        /// <summary>
        /// Serializes the root object with the specified save options to the specified 
        /// TextWriter.
        /// </summary>
        public virtual void Save (string fileName, System.Xml.Linq.SaveOptions options) {
            this.doc.Save(fileName, options);
        }
    }
}
