namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Xml.Serialization;
    using System.Xml;
    using System.Xml.Schema;
    using Xml.Schema.Linq;
    using System.Xml.Linq;
    
    
    public class XRoot {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Xml.Linq.XDocument doc;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Xml.Schema.Linq.XTypedElement rootObject;
        
        public Configuration Configuration {
            get { return (rootObject as Configuration); }
        }

        public WebBridge WebBridge {
            get { return (rootObject as WebBridge); }
        }
        
        /// <summary>
        /// Default constructor is private.
        /// </summary>
        private XRoot() {
        }

        /// <summary>
        /// Constructor creates a new XML document with the typed root object as the document element.
        /// </summary>
        public XRoot(Configuration root) {
            doc = new System.Xml.Linq.XDocument(root.Untyped);
            rootObject = root;
        }

        /// <summary>
        /// Constructor creates a new XML document with the typed root object as the document element.
        /// </summary>
        public XRoot(WebBridge root) {
            doc = new System.Xml.Linq.XDocument(root.Untyped);
            rootObject = root;
        }
        
        /// <summary>
        /// Return underlying XDocument.
        /// </summary>
        public System.Xml.Linq.XDocument XDocument {
            get {
                return doc;
            }
        }
        
        /// <summary>
        /// Loads a new XML document from the provided file path.
        /// </summary>
        public static XRoot Load(string xmlFile) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(xmlFile);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObj;
            return result;
        }
        
        /// <summary>
        /// Loads a new XML document from the provided file path.
        /// </summary>
        public static XRoot Load(string xmlFile, System.Xml.Linq.LoadOptions options) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(xmlFile, options);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObj;
            return result;
        }
        
        /// <summary>
        /// Loads a new XML document using the provided text reader.
        /// </summary>
        public static XRoot Load(System.IO.TextReader textReader) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(textReader);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObj;
            return result;
        }
        
        /// <summary>
        /// Loads a new XML document using the provided text reader.
        /// </summary>
        public static XRoot Load(System.IO.TextReader textReader, System.Xml.Linq.LoadOptions options) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(textReader, options);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObj;
            return result;
        }
        
        /// <summary>
        /// Loads a new XML document using the provided xml reader.
        /// </summary>
        public static XRoot Load(System.Xml.XmlReader xmlReader) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Load(xmlReader);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObj;
            return result;
        }
        
        /// <summary>
        /// Loads a new XML document from the provided string.
        /// </summary>
        public static XRoot Parse(string text) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Parse(text);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObj;
            return result;
        }
        
        /// <summary>
        /// Loads a new XML document from the provided string.
        /// </summary>
        public static XRoot Parse(string text, System.Xml.Linq.LoadOptions options) {
            XRoot result = new XRoot();
            result.doc = System.Xml.Linq.XDocument.Parse(text, options);
            XTypedElement rootObj = XTypedServices.ToXTypedElement(result.doc.Root, LinqToXsdTypeManager.Instance);
            if ((rootObj == null)) {
                throw new LinqToXsdException("Invalid root element in xml document.");
            }
            result.rootObject = rootObj;
            return result;
        }
        
        /// <summary>
        /// Saves underlying XML document into the file at the provided file path.
        /// </summary>
        public virtual void Save(string fileName) {
            doc.Save(fileName);
        }
        
        /// <summary>
        /// Saves underlying XML document using the provided text writer.
        /// </summary>
        public virtual void Save(System.IO.TextWriter textWriter) {
            doc.Save(textWriter);
        }
        
        /// <summary>
        /// Saves underlying XML document using the provided xml writer.
        /// </summary>
        public virtual void Save(System.Xml.XmlWriter writer) {
            doc.Save(writer);
        }
        
        /// <summary>
        /// Saves underlying XML document using the provided text writer.
        /// </summary>
        public virtual void Save(System.IO.TextWriter textWriter, System.Xml.Linq.SaveOptions options) {
            doc.Save(textWriter, options);
        }
        
        /// <summary>
        /// Saves underlying XML document into the file at the provided file path.
        /// </summary>
        public virtual void Save(string fileName, System.Xml.Linq.SaveOptions options) {
            doc.Save(fileName, options);
        }
    }
}
