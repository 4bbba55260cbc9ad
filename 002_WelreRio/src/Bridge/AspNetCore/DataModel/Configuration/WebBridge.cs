/*
 * Maps parts of an XML configuration document onto typed .NET objects with the Xml.Schema.Linq
 * (LINQ to XSD) runtime. CsvPresentationType and FilePresentationType read and write single
 * attributes. The sealed simple-type classes hold validators that restrict strings or decimals to
 * fixed values or ranges. WebBridge wraps a WebBridgeConfiguration content object and forwards its
 * properties to it. LinqToXsdTypeManager is a static registry of XML names to CLR types, and every
 * conversion, load and parse here passes it in. XRootNamespace loads or parses a whole XDocument,
 * turns its root into a typed element through that registry, and saves the same document back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.CSharp;
using System.Xml.Resolvers;
using System.Diagnostics;
using System.Threading;
using Xml.Schema.Linq;
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    #region Schema Global Complex Type Declarations
    /// <summary>
    /// Creates a new XML element type CsvPresentationType
    /// </summary>
    public class CsvPresentationType: Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData{
        /// <summary>
        /// Wraps an existing XElement in this typed class by handing it to the shared type manager,
        /// so the XML tree itself is what gets read and edited afterwards.
        /// </summary>
        public static explicit operator CsvPresentationType(XElement xe) {
            return Xml.Schema.Linq.XTypedServices.ToXTypedElement<CsvPresentationType>(xe, LinqToXsdTypeManager.Instance); }
        /// <summary>
        /// Creates an empty element of this type; Separator stays null until it is set.
        /// </summary>
        public CsvPresentationType() {
            }
        /// <summary>
        /// Gets or sets the 'Separator' attribute.
        ///</summary>
        public sbyte? Separator {
            // A missing attribute yields null instead of a parse, so callers can tell "not given"
            // apart from a real value.
            get {
                XAttribute xa = Attribute(XName.Get("Separator", @""));
                if (xa == null) return null;
                // The value is checked against the XML Schema byte type, which is signed (-128 to
                // 127), which is why the CLR side is sbyte rather than byte.
                return new sbyte?(Xml.Schema.Linq.XTypedServices.ParseValue<sbyte>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Byte).Datatype));
            }
            set {
                // Writes the attribute with the same byte datatype the getter reads with, so a
                // value that is written parses back the same way.
                SetAttribute(XName.Get("Separator", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Byte).Datatype);
            }
        }

        /// <summary>
        /// Gives the schema name the runtime uses to identify this type; it must match the key
        /// "CsvPresentationType" registered in LinqToXsdTypeManager.BuildTypeDictionary.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        XName Xml.Schema.Linq.IXMetaData.SchemaName {
            get {
                return XName.Get("CsvPresentationType", "");
            }
        }
        
        /// <summary>
        /// Fragment marks this as a named complex type rather than a top-level element; WebBridge
        /// reports Element instead.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
            get {
                return Xml.Schema.Linq.SchemaOrigin.Fragment;
            }
        }

        /// <summary>
        /// Points the runtime at the same singleton registry that the explicit conversion uses.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        /// <summary>
        /// Copies this element through the runtime so that changes to the copy leave the original
        /// tree untouched.
        /// </summary>
        public override Xml.Schema.Linq.XTypedElement Clone() {
            return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<CsvPresentationType>(this);
        }
        /// <summary>
        /// Default content model: the type has only the one attribute and no child element sequence
        /// to describe.
        /// </summary>
        Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel()
        {return Xml.Schema.Linq.ContentModelEntity.Default;}
    }
    /// <summary>
    /// Creates a new XML element type FilePresentationType
    /// </summary>
    public class FilePresentationType: Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData{
        /// <summary>
        /// Same wrapping as the CsvPresentationType conversion, for an element that carries a Name
        /// attribute.
        /// </summary>
        public static explicit operator FilePresentationType(XElement xe) {
            return Xml.Schema.Linq.XTypedServices.ToXTypedElement<FilePresentationType>(xe, LinqToXsdTypeManager.Instance); }
        public FilePresentationType() {
            }
        /// <summary>
        /// Gets or sets the 'Name' attribute.
        ///</summary>
        public string Name {
            // Unlike Separator there is no explicit null check here, so a missing Name attribute
            // is handled by whatever ParseValue does with a null attribute.
            get {
                XAttribute xa = Attribute(XName.Get("Name", @""));
                return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                // Stores the name as an XML Schema string with the same datatype the getter parses
                // with.
                SetAttribute(XName.Get("Name", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// Must equal the "FilePresentationType" key in the type dictionary so lookups by name find
        /// this class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        XName Xml.Schema.Linq.IXMetaData.SchemaName {
            get {
                return XName.Get("FilePresentationType", "");
            }
        }
        
        /// <summary>
        /// Like CsvPresentationType, this is a named type, not a root element.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
            get {
                return Xml.Schema.Linq.SchemaOrigin.Fragment;
            }
        }

        /// <summary>
        /// Shares the single registry instance with every other type in this namespace.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        /// <summary>
        /// Copies through the runtime, typed as FilePresentationType.
        /// </summary>
        public override Xml.Schema.Linq.XTypedElement Clone() {
            return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<FilePresentationType>(this);
        }
        /// <summary>
        /// No child elements are modelled, only the Name attribute.
        /// </summary>
        Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel()
        {return Xml.Schema.Linq.ContentModelEntity.Default;}
    }
    #endregion


    #region Schema Global Simple Type Declarations

    /// <summary>
    /// BridgeConfigXSDVersion - http://tempuri.org/Configuration.xsd
    /// </summary>
    public sealed class BridgeConfigXSDVersion {
        /// <summary>
        /// The private constructor means the class exists only to hold its static validator.
        /// </summary>
        private BridgeConfigXSDVersion() {
        }

        /// <summary>
        /// Limits the value to a decimal with MinInclusive 1.0, MaxExclusive 1.01 and at most 2
        /// fraction digits. Worked through: 1.0 or 1.00 passes, 1.01 fails the exclusive maximum,
        /// and 1.005 has 3 fraction digits, so in effect only the value 1 is accepted.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal), new RestrictionFacets(RestrictionFlags.MaxExclusive | RestrictionFlags.MinInclusive | RestrictionFlags.FractionDigits, null, 2, 0, (decimal)((decimal)1.01), null, 0, null, (decimal)((decimal)1.0), 0, null, 0, XmlSchemaWhiteSpace.Collapse));
    }
    /// <summary>
    /// RequestMethod - http://tempuri.org/Configuration.xsd
    /// </summary>
    public sealed class RequestMethod {
        private RequestMethod() {
        }

        /// <summary>
        /// Accepts exactly one of eight lowercase HTTP method names; whitespace is preserved, so "
        /// get" or "GET" is not a match.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {@"get", @"post", @"head", @"put", @"delete", @"connect", @"options", @"trace"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
    }
    /// <summary>
    /// OutputFormat - http://tempuri.org/Configuration.xsd
    /// </summary>
    public sealed class OutputFormat {
        private OutputFormat() {
        }

        /// <summary>
        /// Only the strings "xml" and "json" pass; with whitespace preserved, "json " would fail.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {@"xml", @"json"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
    }
    /// <summary>
    /// ParameterSource - http://tempuri.org/Configuration.xsd
    /// </summary>
    public sealed class ParameterSource {
        private ParameterSource() {
        }

        /// <summary>
        /// Lists the six places a parameter may be read from, "anywhere" included as its own value;
        /// the comparison is exact, with no trimming.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {@"querystring", @"form-data", @"url-path", @"http-header", @"cookies", @"anywhere"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
    }
    /// <summary>
    /// BodyParameterType - http://tempuri.org/Configuration.xsd
    /// </summary>
    public sealed class BodyParameterType {
        private BodyParameterType() {
        }

        /// <summary>
        /// A body parameter is either "text" or "stream"; any other string fails validation.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {@"text", @"stream"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
    }
    #endregion


    #region Global Schema Element Declarations
    /// <summary>
    /// Creates a new XElement instance of type WebBridge.
    /// </summary>
    public class WebBridge: Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData{
        /// <summary>
        /// Holds the typed content whose XML is the same element as this wrapper's, so the
        /// forwarding properties below read and write one shared tree.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private WebBridgeConfiguration ContentField;
        /// <summary>
        /// Converts with two type arguments so the runtime builds both the WebBridge wrapper and
        /// its WebBridgeConfiguration content over the given element.
        /// </summary>
        public static explicit operator  WebBridge(XElement xe) {
            return Xml.Schema.Linq.XTypedServices.ToXTypedElement<WebBridge, WebBridgeConfiguration>(xe, LinqToXsdTypeManager.Instance); }
        /// <summary>
        /// Starts from a new empty configuration, which SetInnerType then names as a WebBridge
        /// element.
        /// </summary>
        public  WebBridge() {
            SetInnerType(new WebBridgeConfiguration());}
        /// <summary>
        /// Takes given content; if that content already sits inside another tree, SetInnerType
        /// works on a clone, so the caller's object is not moved.
        /// </summary>
        public  WebBridge(WebBridgeConfiguration content) {
            SetInnerType(content);}
        /// <summary>
        /// Overridden so the wrapper and its content never point at different XML elements.
        /// </summary>
        public override XElement Untyped {
            get { return base.Untyped; }
            // Setting the base first and then the content keeps both on the same new element;
            // setting only one would leave reads through the forwarding properties looking at the
            // old tree.
            set {
                base.Untyped = value;
                this.ContentField.Untyped = value;
            }
        }
        /// <summary>
        /// Read-only access to the inner object; the forwarding properties below all go through
        /// this same field.
        /// </summary>
        public WebBridgeConfiguration Content {
            get { return ContentField; }
        }
        /// <summary>
        /// Each forwarding property reads and writes ContentField, so changes through WebBridge and
        /// through Content are the same change.
        /// </summary>
        public Queues Queues {
            get {return ContentField.Queues;}
            set {ContentField.Queues = value;}
        }
        public Profiles Profiles {
            get {return ContentField.Profiles;}
            set {ContentField.Profiles = value;}
        }
        public Services Services {
            get {return ContentField.Services;}
            set {ContentField.Services = value;}
        }
        public Authentication Authentication {
            get {return ContentField.Authentication;}
            set {ContentField.Authentication = value;}
        }
        public Routing Routing {
            get {return ContentField.Routing;}
            set {ContentField.Routing = value;}
        }
        public SalesforceStreaming SalesforceStreaming {
            get {return ContentField.SalesforceStreaming;}
            set {ContentField.SalesforceStreaming = value;}
        }
        /// <summary>
        /// Its allowed range is set by the BridgeConfigXSDVersion validator, which admits only 1.
        /// </summary>
        public decimal XSDVersion {
            get {return ContentField.XSDVersion;}
            set {ContentField.XSDVersion = value;}
        }
        /// <summary>
        /// Nullable, so it can be left unset rather than being forced to true or false.
        /// </summary>
        public Nullable<bool> AutoChallengeOnAuthFailure {
            get {return ContentField.AutoChallengeOnAuthFailure;}
            set {ContentField.AutoChallengeOnAuthFailure = value;}
        }
        /// <summary>
        /// Gets the local element map from the content, because the child elements are defined by
        /// WebBridgeConfiguration, not by the wrapper.
        /// </summary>
        Dictionary<XName, Type> Xml.Schema.Linq.IXMetaData.LocalElementsDictionary {
            get {
              // Casts to the interface because LocalElementsDictionary is implemented explicitly
              // and cannot be reached through the class type.
              Xml.Schema.Linq.IXMetaData im = this.Content; 
              return im.LocalElementsDictionary;
            }
        }
        /// <summary>
        /// Lets the runtime reach the inner content through the interface.
        /// </summary>
        Xml.Schema.Linq.XTypedElement Xml.Schema.Linq.IXMetaData.Content {
            get {return Content;}
        }
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        XName Xml.Schema.Linq.IXMetaData.SchemaName {
            get {
                return XName.Get("WebBridge", "");
            }
        }
        
        /// <summary>
        /// Element, unlike the Fragment types above, because WebBridge is registered as a top-level
        /// element in BuildElementDictionary.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
            get {
                return Xml.Schema.Linq.SchemaOrigin.Element;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        // Save methods
        public void Save(string xmlFile) {
            // Writes the shared untyped element; the three Save overloads differ only in where the
            // XML goes.
            Xml.Schema.Linq.XTypedServices.Save(xmlFile, this.Untyped);
        }
        public void Save(System.IO.TextWriter tw) {
            Xml.Schema.Linq.XTypedServices.Save(tw, this.Untyped);
        }
        public void Save(XmlWriter xmlWriter) {
            Xml.Schema.Linq.XTypedServices.Save(xmlWriter, this.Untyped);
        }
        // Load methods
        public static WebBridge Load(string xmlFile) {
            // Loads with the content type as a second type argument, matching the WebBridge to
            // WebBridgeConfiguration pair in BuildWrapperDictionary.
            return Xml.Schema.Linq.XTypedServices.Load<WebBridge, WebBridgeConfiguration>(xmlFile, WelreRio.Bridge.AspNetCore.DataModel.Configuration.LinqToXsdTypeManager.Instance);
        }
        public static WebBridge Load(System.IO.TextReader xmlFile) {
            return Xml.Schema.Linq.XTypedServices.Load<WebBridge, WebBridgeConfiguration>(xmlFile, WelreRio.Bridge.AspNetCore.DataModel.Configuration.LinqToXsdTypeManager.Instance);
        }
        
        // Parse method
        public static  WebBridge Parse(string xml) {
            // Parses XML text into the same wrapper and content pair that Load produces.
            return Xml.Schema.Linq.XTypedServices.Parse<WebBridge, WebBridgeConfiguration>(xml, LinqToXsdTypeManager.Instance);
        }
        
        
        /// <summary>
        /// Clones the content and wraps it in a new WebBridge, whose constructor gives the copy the
        /// WebBridge element name.
        /// </summary>
        public override Xml.Schema.Linq.XTypedElement Clone() {
            return new WebBridge(((WebBridgeConfiguration)(this.Content.Clone()))); }
        /// <summary>
        /// Shared by both constructors; it fixes which content object this wrapper owns.
        /// </summary>
        private void SetInnerType(WebBridgeConfiguration ContentField) {
            // Takes a clone only when the content already has a parent, so one element is never
            // attached to two trees.
            this.ContentField = ((WebBridgeConfiguration)(Xml.Schema.Linq.XTypedServices.GetCloneIfRooted(ContentField)));
            // Renames the content's element to this wrapper's schema name, so the XML reads as
            // WebBridge rather than WebBridgeConfiguration.
            Xml.Schema.Linq.XTypedServices.SetName(this, this.ContentField);
        }
        /// <summary>
        /// The default content model applies; the child structure comes through the content's local
        /// element map.
        /// </summary>
        Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel()
        {return Xml.Schema.Linq.ContentModelEntity.Default;}
    }


    #endregion


    #region LINQ to XSD Type Manager
    /// <summary>
    /// Holds the process-wide maps from XML names to CLR types that every conversion, Load and
    /// Parse in this namespace passes to the runtime.
    /// </summary>
    public class LinqToXsdTypeManager : ILinqToXsdTypeManager {
        /// <summary>
        /// Named complex types, keyed by their name in the empty namespace.
        /// </summary>
        static Dictionary<XName, Type> typeDictionary = new Dictionary<XName, Type>();
        /// <summary>
        /// Top-level elements that a document root may be turned into.
        /// </summary>
        static Dictionary<XName, Type> elementDictionary = new Dictionary<XName, Type>();
        /// <summary>
        /// Maps a wrapper element type to the content type it wraps.
        /// </summary>
        static Dictionary<Type, Type> wrapperDictionary = new Dictionary<Type, Type>();
        /// <summary>
        /// Created lazily by the Schemas getter unless a caller sets it first.
        /// </summary>
        static  XmlSchemaSet schemaSet;
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private static LinqToXsdTypeManager typeManagerSingleton;

        /// <summary>
        /// The setter replaces the set outright; the getter creates an empty one on first use.
        /// </summary>
        XmlSchemaSet ILinqToXsdTypeManager.Schemas {
            set {
                schemaSet = value; 
            }
            get {
                // Several threads can get past this check together; each builds a candidate set.
                if (schemaSet == null) {
                    XmlSchemaSet xss = new XmlSchemaSet();
                    // Only the first candidate is stored, and later ones are dropped, so all
                    // callers get back the same instance.
                    Interlocked.CompareExchange(ref schemaSet, xss, null);
                }
                return schemaSet;
            }
        }

        /// <summary>
        /// Returns the live static dictionary, not a copy, so every caller sees the same entries.
        /// </summary>
        Dictionary<XName, Type> ILinqToXsdTypeManager.GlobalTypeDictionary {
            get {
                return typeDictionary;
            }
        }

        Dictionary<XName, Type> ILinqToXsdTypeManager.GlobalElementDictionary {
            get {
                return elementDictionary;
            }
        }
        
        /// <summary>
        /// The runtime uses this to learn which content type sits inside a wrapper such as
        /// WebBridge.
        /// </summary>
        Dictionary<Type, Type> ILinqToXsdTypeManager.RootContentTypeMapping {
            get { return wrapperDictionary;}
        }

        /// <summary>
        /// Runs once per process before any static member is used, so the dictionaries are full
        /// before Instance can be read; a second Add of a key would throw, and running once is what
        /// prevents that.
        /// </summary>
        static LinqToXsdTypeManager() {
            // The instance holds no state of its own; it only exposes the static dictionaries
            // through the interface.
            typeManagerSingleton = new LinqToXsdTypeManager();
            BuildTypeDictionary(); 
            BuildElementDictionary(); 
            BuildWrapperDictionary();
        }
        
        /// <summary>
        /// The single registry passed to every conversion, Load and Parse in this namespace.
        /// </summary>
        public static LinqToXsdTypeManager Instance {
            get{ return typeManagerSingleton;} 
        } 
         
        /// <summary>
        /// Every name here must match the SchemaName its class reports; a mismatch would leave
        /// lookup by name without a type.
        /// </summary>
        private static void BuildTypeDictionary() {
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
            typeDictionary.Add(XName.Get("WebBridgeConfiguration", ""), typeof(WebBridgeConfiguration));
            typeDictionary.Add(XName.Get("SalesforceStreaming", ""), typeof(SalesforceStreaming));
            typeDictionary.Add(XName.Get("SalesforceStreamingSettings", ""), typeof(SalesforceStreamingSettings));
            typeDictionary.Add(XName.Get("SalesforceStreamingChannels", ""), typeof(SalesforceStreamingChannels));
            typeDictionary.Add(XName.Get("SalesforceStreamingChannel", ""), typeof(SalesforceStreamingChannel));
            typeDictionary.Add(XName.Get("SalesforceStreamingEventBody", ""), typeof(SalesforceStreamingEventBody));
            typeDictionary.Add(XName.Get("Authentication", ""), typeof(Authentication));
            typeDictionary.Add(XName.Get("ApiKeyAuthentication", ""), typeof(ApiKeyAuthentication));
            typeDictionary.Add(XName.Get("SecretKey", ""), typeof(SecretKey));
            typeDictionary.Add(XName.Get("OAuth2BridgeAuthService", ""), typeof(OAuth2BridgeAuthService));
            typeDictionary.Add(XName.Get("Login", ""), typeof(Login));
            typeDictionary.Add(XName.Get("ExternalValidationRequest", ""), typeof(ExternalValidationRequest));
            typeDictionary.Add(XName.Get("ExternalAuthResponse", ""), typeof(ExternalAuthResponse));
            typeDictionary.Add(XName.Get("AuthRequestParameter", ""), typeof(AuthRequestParameter));
            typeDictionary.Add(XName.Get("AuthResponseProperty", ""), typeof(AuthResponseProperty));
            typeDictionary.Add(XName.Get("AccessToken", ""), typeof(AccessToken));
            typeDictionary.Add(XName.Get("CustomBridgeAuthService", ""), typeof(CustomBridgeAuthService));
            typeDictionary.Add(XName.Get("CustomSetting", ""), typeof(CustomSetting));
            typeDictionary.Add(XName.Get("AspNetCoreIdentity", ""), typeof(AspNetCoreIdentity));
            typeDictionary.Add(XName.Get("AuthCookiesOptions", ""), typeof(AuthCookiesOptions));
            typeDictionary.Add(XName.Get("UserOptions", ""), typeof(UserOptions));
            typeDictionary.Add(XName.Get("PasswordOptions", ""), typeof(PasswordOptions));
            typeDictionary.Add(XName.Get("LockoutOptions", ""), typeof(LockoutOptions));
            typeDictionary.Add(XName.Get("SignInOptions", ""), typeof(SignInOptions));
            typeDictionary.Add(XName.Get("TokensOptions", ""), typeof(TokensOptions));
            typeDictionary.Add(XName.Get("StoresOptions", ""), typeof(StoresOptions));
            typeDictionary.Add(XName.Get("Routing", ""), typeof(Routing));
            typeDictionary.Add(XName.Get("Route", ""), typeof(Route));
            typeDictionary.Add(XName.Get("Parameters", ""), typeof(Parameters));
            typeDictionary.Add(XName.Get("RequestBody", ""), typeof(RequestBody));
            typeDictionary.Add(XName.Get("StreamOutput", ""), typeof(StreamOutput));
            typeDictionary.Add(XName.Get("Response", ""), typeof(Response));
            typeDictionary.Add(XName.Get("CustomResponse", ""), typeof(CustomResponse));
            typeDictionary.Add(XName.Get("Headers", ""), typeof(Headers));
            typeDictionary.Add(XName.Get("Header", ""), typeof(Header));
            typeDictionary.Add(XName.Get("Body", ""), typeof(Body));
            typeDictionary.Add(XName.Get("Properties", ""), typeof(Properties));
            typeDictionary.Add(XName.Get("Property", ""), typeof(Property));
            typeDictionary.Add(XName.Get("Parameter", ""), typeof(Parameter));
            // The two presentation types defined earlier in this namespace are registered next to
            // the other named types.
            typeDictionary.Add(XName.Get("CsvPresentationType", ""), typeof(CsvPresentationType));
            typeDictionary.Add(XName.Get("FilePresentationType", ""), typeof(FilePresentationType));
        }  

        /// <summary>
        /// Only the names registered here can be turned into typed document roots by
        /// XRootNamespace.
        /// </summary>
        private static void BuildElementDictionary() {
            elementDictionary.Add(XName.Get("Configuration", ""), typeof(WelreRio.Bridge.AspNetCore.DataModel.Configuration.Configuration));
            elementDictionary.Add(XName.Get("WebBridge", ""), typeof(WebBridge));
        }        
        
        /// <summary>
        /// WebBridge is the one wrapper registered, with WebBridgeConfiguration as its content.
        /// </summary>
        private static void BuildWrapperDictionary() {
            wrapperDictionary.Add(typeof(WebBridge), typeof(WebBridgeConfiguration));        }

        /// <summary>
        /// Merges this manager's stored schema set into the caller's set.
        /// </summary>
        protected internal static void AddSchemas(XmlSchemaSet schemas) {
            schemas.Add(schemaSet);
        }
    
    // add a static method to return the root Type for a given root
    public static Type GetRootType() {
        // Reads the entry for the "Configuration" element, which BuildElementDictionary always
        // adds, so the lookup finds a key once the static constructor has run.
        return elementDictionary[XName.Get("Configuration", "")];
    }}
    #endregion
    #region Root Namespace Class

    /// <summary>
    /// Holds a loaded or built XDocument together with the typed object for its root, so edits made
    /// through the typed object show up when the document is saved.
    /// </summary>
    public class XRootNamespace {
        /// <summary>
        /// Saved by every Save overload; Load and Parse fill it directly.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private XDocument doc;
        /// <summary>
        /// Either a Configuration or a WebBridge, depending on the document's root element.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private XTypedElement rootObject;
        /// <summary>
        /// Uses "as", so this is null when the root is a WebBridge; WebBridge below behaves the
        /// same way the other way round.
        /// </summary>
        public WelreRio.Bridge.AspNetCore.DataModel.Configuration.Configuration Configuration {
            get {
                return rootObject as WelreRio.Bridge.AspNetCore.DataModel.Configuration.Configuration;
            }
        }
        public WebBridge WebBridge {
            get {
                return rootObject as WebBridge;
            }
        }
    /// <summary>
    /// Used only by Load and Parse, which set both fields before returning.
    /// </summary>
    private XRootNamespace() {
        }
        /// <summary>
        /// Puts the root's element into a new document; if that element already has a parent, LINQ
        /// to XML adds a copy, and the typed root then no longer refers to the saved tree.
        /// </summary>
        public XRootNamespace(WelreRio.Bridge.AspNetCore.DataModel.Configuration.Configuration root) {
            this.doc = new XDocument(new object[] {
                    root.Untyped});
            rootObject = root;
        }
        public XRootNamespace(WebBridge root) {
            this.doc = new XDocument(new object[] {
                    root.Untyped});
            rootObject = root;
        }
        public XDocument XDocument {
            get {
                return this.doc;
            }
        }
        /// <summary>
        /// Each Load and Parse overload follows the same steps: read the XDocument, convert its
        /// root through the registry, reject a null result, then store it.
        /// </summary>
        public static XRootNamespace Load(string xmlFile) {
            XRootNamespace xns = new XRootNamespace(); 
            xns.doc = XDocument.Load(xmlFile);
            // The registry decides which typed class the root element becomes, based on its name.
            XTypedElement root = XTypedServices.ToXTypedElement(xns.doc.Root, LinqToXsdTypeManager.Instance);
            // Throws when no typed element results, so a returned instance always has a non-null
            // root object.
            if (root == null) throw new LinqToXsdException("Invalid root element in xml document."); 
            xns.rootObject =  root;
            return xns;
        }
        /// <summary>
        /// Same as the plain file load, but the options (for example, keeping whitespace) are
        /// passed on to XDocument.Load.
        /// </summary>
        public static XRootNamespace Load(string xmlFile, LoadOptions options) {
            XRootNamespace xns = new XRootNamespace(); 
            xns.doc = XDocument.Load(xmlFile, options);
            XTypedElement root = XTypedServices.ToXTypedElement(xns.doc.Root, LinqToXsdTypeManager.Instance);
            if (root == null) throw new LinqToXsdException("Invalid root element in xml document."); 
            xns.rootObject = root;
            return xns;
        }
        
        /// <summary>
        /// Reads from any TextReader; the caller still owns the reader and is responsible for
        /// disposing it.
        /// </summary>
        public static XRootNamespace Load(System.IO.TextReader textReader) {
            XRootNamespace xns = new XRootNamespace(); 
            xns.doc = XDocument.Load(textReader);
            XTypedElement root = XTypedServices.ToXTypedElement(xns.doc.Root, LinqToXsdTypeManager.Instance);
            if (root == null) throw new LinqToXsdException("Invalid root element in xml document."); 
            xns.rootObject = root;
            return xns;
        }
        public static XRootNamespace Load(System.IO.TextReader textReader, LoadOptions options) {
            XRootNamespace xns = new XRootNamespace(); 
            xns.doc = XDocument.Load(textReader, options);
            XTypedElement root = XTypedServices.ToXTypedElement(xns.doc.Root, LinqToXsdTypeManager.Instance);
            if (root == null) throw new LinqToXsdException("Invalid root element in xml document."); 
            xns.rootObject = root;
            return xns;
        }
        
        /// <summary>
        /// Takes an XmlReader, so reader settings such as validation or DTD handling come from the
        /// caller.
        /// </summary>
        public static XRootNamespace Load(System.Xml.XmlReader xmlReader) {
            XRootNamespace xns = new XRootNamespace(); 
            xns.doc = XDocument.Load(xmlReader);
            XTypedElement root = XTypedServices.ToXTypedElement(xns.doc.Root, LinqToXsdTypeManager.Instance);
            if (root == null) throw new LinqToXsdException("Invalid root element in xml document."); 
            xns.rootObject = root;
            return xns;
        }
        
        /// <summary>
        /// Parses a string in memory instead of reading a file or a stream.
        /// </summary>
        public static XRootNamespace Parse(string text) {
            XRootNamespace xns = new XRootNamespace(); 
            xns.doc = XDocument.Parse(text);
            XTypedElement root = XTypedServices.ToXTypedElement(xns.doc.Root, LinqToXsdTypeManager.Instance);
            if (root == null) throw new LinqToXsdException("Invalid root element in xml document."); 
            xns.rootObject = root;
            return xns;
        }
        
        /// <summary>
        /// The LoadOptions argument is passed straight to XDocument.Parse.
        /// </summary>
        public static XRootNamespace Parse(string text, LoadOptions options) {
            XRootNamespace xns = new XRootNamespace(); 
            xns.doc = XDocument.Parse(text, options);
            XTypedElement root = XTypedServices.ToXTypedElement(xns.doc.Root, LinqToXsdTypeManager.Instance);
            if (root == null) throw new LinqToXsdException("Invalid root element in xml document."); 
            xns.rootObject = root;
            return xns;
        }
        

        /// <summary>
        /// Saves the whole document, so edits made through the typed root, which shares its
        /// element, are included.
        /// </summary>
        public virtual void Save(string fileName) {
            this.doc.Save(fileName);
        }
        public virtual void Save(System.IO.TextWriter textWriter) {
            this.doc.Save(textWriter);
        }
        public virtual void Save(System.Xml.XmlWriter writer) {
            this.doc.Save(writer);
        }
        public virtual void Save(System.IO.TextWriter textWriter, SaveOptions options) {
            this.doc.Save(textWriter, options);
        }
        public virtual void Save(string fileName, SaveOptions options) {
            this.doc.Save(fileName, options);
        }
        
    }
    #endregion

}
