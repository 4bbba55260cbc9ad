#pragma warning disable 1591

namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Schema;
    using System.Xml;
    using System.Xml.Linq;
    using Xml.Schema.Linq;
    #region XClasses

    /// <summary>
    /// Corresponds to the XML schema item '{urn:web-bridge-service-definition}WebBridgeConfiguration'.
    /// </summary>
    public class WebBridgeConfiguration : XTypedElement, IXMetaData
    {
        #region PrivateMembers
        /// <summary>
        /// Logger named after the declaring type. It receives every schema validation message as an
        /// error and each missing-service warning.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        #endregion

        /// <summary>
        /// Throws InvalidOperationException when the file is missing or any validation event has
        /// Error severity; XDocument.Load can still throw on XML that isn't well formed. Validation
        /// runs before the cast so the typed wrapper only sees schema-valid content.
        /// </summary>
        public static WebBridgeConfiguration ValidateAndLoad(string path)
        {
            // Checking first gives a message that names the configuration file, instead of the
            // FileNotFoundException that XDocument.Load would raise.
            if (!System.IO.File.Exists(path))
                throw new InvalidOperationException("Missing configuration file: " + path + ".");

            XDocument doc = XDocument.Load(path);
            // Every validation message is logged at error level, warnings included, before the
            // overall result decides whether to throw.
            if (!_ValidateConfigurationXML(doc, msg => Log.Error(msg)))
                throw new InvalidOperationException("Configuration file '" + path + "' is invalid.");

            // The cast goes through the explicit operator declared at the end of this class, which
            // wraps the document's root element in the typed configuration object.
            WebBridgeConfiguration config = (WebBridgeConfiguration)doc.Root;
            // Missing services only produce warnings; the configuration is still returned and
            // loading succeeds.
            _WarnForMissingServiceDefinitions(config);
            return config;
        }

        private static void _WarnForMissingServiceDefinitions(WebBridgeConfiguration xTypedData)
        {
            // Service and route names are lowercased on both sides, so the comparison ignores
            // case: a service "Orders" and a route "orders" match and nothing is logged.
            IEnumerable<string> definedServices = xTypedData.Services.Service.Select(svc => svc.Name.ToLower());
            IEnumerable<string> referencedServices = xTypedData.Routing.Route.Select(r => r.Service.ToLower());
            // Except yields distinct names, so two routes naming the same undefined "billing"
            // produce one warning. ToArray runs the lazy query once, instead of once for Length
            // and again for the loop.
            string[] missing = referencedServices.Except(definedServices).ToArray();
            if (missing.Length == 0)
                return;

            foreach (string name in missing)
                Log.Warn("Missing definition for service '" + name + "' referenced in a route!");
        }

        /// <summary>
        /// Returns false as soon as any event has Error severity; warning-level events are reported
        /// through log but leave the result true. A null log makes validation silent.
        /// </summary>
        private static bool _ValidateConfigurationXML(XDocument doc, Action<string> log = null)
        {
            bool isValid = true;
            // Both schemas are looked up as manifest resources of the entry assembly, so the
            // running program's entry assembly must embed them under exactly these two resource
            // names. If a name doesn't match, no stream is found and creating the reader fails.
            Assembly assembly = Assembly.GetEntryAssembly();
            using (XmlReader configSchema = XmlReader.Create(assembly.GetManifestResourceStream("WelreRio.Bridge.AspNetCore.Configuration.Xsd.web-bridge-configuration.xsd")))
            using (XmlReader serviceSchema = XmlReader.Create(assembly.GetManifestResourceStream("WelreRio.Bridge.AspNetCore.DataModel.Configuration.Xsd.service-configuration.xsd")))
            {
                // Passing null as the target namespace makes each schema register under its own
                // declared targetNamespace.
                XmlSchemaSet schemas = new XmlSchemaSet();
                schemas.Add(null, configSchema);
                schemas.Add(null, serviceSchema);
                // Because a handler is supplied, schema errors are reported to it instead of being
                // thrown, so all problems in the document get logged in one pass.
                doc.Validate(schemas, (o, e) =>
                {
                    log?.Invoke(e.Message);
                    // Once false the flag stays false. Example: an error followed by a warning
                    // gives false, and a warning followed by an error also gives false.
                    isValid = isValid && e.Severity != XmlSeverityType.Error;
                });
                // Returning inside the using blocks disposes both schema readers after validation
                // has finished with them.
                return isValid;
            }
        }

        #region PublicMembers

        /// <summary>
        /// Each element property reads the first child with this local name in no namespace and
        /// converts it through the child type's explicit operator; the setter writes the child
        /// through SetElement. The five properties that follow use the same pattern.
        /// </summary>
        public Queues Queues
        {
            get
            {
                XElement xe = GetElement(XName.Get("Queues", ""));
                return ((Queues)(xe));
            }
            set
            {
                SetElement(XName.Get("Queues", ""), value);
            }
        }

        public Profiles Profiles
        {
            get
            {
                XElement xe = GetElement(XName.Get("Profiles", ""));
                return ((Profiles)(xe));
            }
            set
            {
                SetElement(XName.Get("Profiles", ""), value);
            }
        }

        public Services Services
        {
            get
            {
                XElement xe = GetElement(XName.Get("Services", ""));
                return ((Services)(xe));
            }
            set
            {
                SetElement(XName.Get("Services", ""), value);
            }
        }

        public Authentication Authentication
        {
            get
            {
                XElement xe = GetElement(XName.Get("Authentication", ""));
                return ((Authentication)(xe));
            }
            set
            {
                SetElement(XName.Get("Authentication", ""), value);
            }
        }

        public Routing Routing
        {
            get
            {
                XElement xe = GetElement(XName.Get("Routing", ""));
                return ((Routing)(xe));
            }
            set
            {
                SetElement(XName.Get("Routing", ""), value);
            }
        }

        public SalesforceStreaming SalesforceStreaming
        {
            get
            {
                XElement xe = GetElement(XName.Get("SalesforceStreaming", ""));
                return ((SalesforceStreaming)(xe));
            }
            set
            {
                SetElement(XName.Get("SalesforceStreaming", ""), value);
            }
        }

        /// <summary>
        /// Parsed as xs:decimal on every read. No fallback value is supplied, unlike ReadFrom in
        /// Parameter.
        /// </summary>
        public decimal XSDVersion
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("XSDVersion", ""));
                return XTypedServices.ParseValue<decimal>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("XSDVersion", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal).Datatype);
            }
        }

        /// <summary>
        /// Returns null when the attribute is absent, so callers can tell "not set" from false. A
        /// present value is parsed with the XSD boolean rules, which accept true, false, 1 and 0.
        /// </summary>
        public bool? AutoChallengeOnAuthFailure
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("AutoChallengeOnAuthFailure", ""));
                if (null == xa)
                    return null;
                return ((bool?)(XTypedServices.ParseValue<bool>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype)
                            ));
            }
            set
            {
                SetAttribute(XName.Get("AutoChallengeOnAuthFailure", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
            }
        }
        #region IXMetaData Members

        /// <summary>
        /// The explicit IXMetaData members are read by the LINQ to XSD runtime. This one hands it
        /// the shared map from child element names to wrapper types.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get
            {
                return localElementDictionary;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                // The element name this type binds to, in no namespace.
                return XName.Get("WebBridgeConfiguration", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                return SchemaOrigin.LoadedFromSchema;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get
            {
                return LinqToXsdTypeManager.Instance;
            }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
        #endregion
        #region StaticResources
        /// <summary>
        /// Static and shared by every instance, and filled once by the static constructor.
        /// Dictionary.Add throws on a repeated key, so each child name can appear only once.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        /// <summary>
        /// The static constructor runs before the first use of the type, so the dictionary is
        /// complete before the runtime asks for it.
        /// </summary>
        static WebBridgeConfiguration()
        {
            BuildElementDictionary();
        }
        #endregion
        public WebBridgeConfiguration()
        {
        }
        private static void BuildElementDictionary()
        {
            // One entry for each of the six element properties above. A new child element property
            // needs a matching entry here so the runtime maps it to the right wrapper type.
            localElementDictionary.Add(XName.Get("Queues", ""), typeof(Queues));
            localElementDictionary.Add(XName.Get("Profiles", ""), typeof(Profiles));
            localElementDictionary.Add(XName.Get("Services", ""), typeof(Services));
            localElementDictionary.Add(XName.Get("Authentication", ""), typeof(Authentication));
            localElementDictionary.Add(XName.Get("Routing", ""), typeof(Routing));
            localElementDictionary.Add(XName.Get("SalesforceStreaming", ""), typeof(SalesforceStreaming));
        }
        /// <summary>
        /// Returns the library default model, whereas Parameter declares a choice and Parameters a
        /// sequence.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return ContentModelEntity.Default;
        }

        /// <summary>
        /// Wraps an existing XElement in this type through the shared type manager. ValidateAndLoad
        /// uses it on the document root.
        /// </summary>
        public static explicit operator WebBridgeConfiguration(XElement xe) => XTypedServices.ToXTypedElement<WebBridgeConfiguration>(xe, LinqToXsdTypeManager.Instance);
        #endregion
    }

    /// <summary>
    /// Corresponds to the XML schema item '{urn:web-bridge-service-definition}ParameterDefinitionType'.
    /// </summary>
    public class Parameter : XTypedElement, IXMetaData
    {
        /// <summary>
        /// String values for the ReadFrom attribute; ReadFromAnywhere has the same text as the
        /// fallback that the static constructor assigns.
        /// </summary>
        public static class Consts
        {

          public const string ReadFromUrlPath = "url-path";

          public const string ReadFromQueryString = "querystring";

          public const string ReadFromHttpHeader = "http-header";

          public const string ReadFromFormData = "form-data";

          public const string ReadFromCookie = "cookie";

          public const string ReadFromAnywhere = "anywhere";
        }
        #region PrivateMembers
        /// <summary>
        /// Fallback for ReadFrom, assigned "anywhere" in the static constructor and passed to
        /// ParseValue when the attribute is absent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static string ReadFromDefaultValue;
        #endregion
        #region PublicMembers

        /// <summary>
        /// Optional File child, typed as FilePresentationType. It is the only option in this type's
        /// choice content model.
        /// </summary>
        public FilePresentationType File
        {
            get
            {
                XElement xe = GetElement(XName.Get("File", ""));
                return ((FilePresentationType)(xe));
            }
            set
            {
                SetElement(XName.Get("File", ""), value);
            }
        }

        public string Name
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string ReadFrom
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("ReadFrom", ""));
                // With the fallback supplied, a parameter written as <Parameter Name="id"/>
                // reports ReadFrom as "anywhere".
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype, ReadFromDefaultValue);
            }
            set
            {
                SetAttribute(XName.Get("ReadFrom", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// No fallback is supplied here, unlike ReadFrom.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("DefaultValue", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("DefaultValue", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string ServiceParameterName
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("ServiceParameterName", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("ServiceParameterName", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        #region IXMetaData Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get
            {
                return localElementDictionary;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Parameter", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                return SchemaOrigin.LoadedFromSchema;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get
            {
                return LinqToXsdTypeManager.Instance;
            }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
        #endregion
        #region StaticResources
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        /// <summary>
        /// Order inside the static constructor: the ReadFrom fallback is assigned, the element
        /// dictionary is built, then the content model is created.
        /// </summary>
        static Parameter()
        {
            ReadFromDefaultValue = "anywhere";
            BuildElementDictionary();
            // A choice with a single named option, File, so File is the only child element this
            // content model describes.
            contentModel = new ChoiceContentModelEntity(
                new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("File", ""))});
        }
        #endregion
        public Parameter()
        {
        }
        /// <summary>
        /// Assigning through the File property adds the child element to the new instance.
        /// </summary>
        public Parameter(FilePresentationType File)
        {
            this.File = File;
        }
        private static void BuildElementDictionary()
        {
            localElementDictionary.Add(XName.Get("File", ""), typeof(FilePresentationType));
        }
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }

        public static explicit operator Parameter(XElement xe) => XTypedServices.ToXTypedElement<Parameter>(xe, LinqToXsdTypeManager.Instance);
        #endregion
    }

    /// <summary>
    /// Corresponds to the XML schema item '{urn:web-bridge-service-definition}ParametersType'.
    /// </summary>
    public class Parameters : XTypedElement, IXMetaData
    {
        public static class Consts
        {

          public const string XmlPropertyResponseType = "xml";
          public const string JsonPropertyResponseType = "json";
        }
        #region PrivateMembers
        /// <summary>
        /// Cached list view over this element's Parameter children, created on first access of the
        /// property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<Parameter> ParameterField;
        #endregion
        #region PublicMembers
        /// <summary>
        /// The getter builds the XTypedList on first use, bound to this element and the child name
        /// "Parameter", and then reuses it. Setting null drops the cached list so the next get
        /// builds a new one. Any other value initializes the list on the first set and replaces its
        /// contents through SetList after that.
        /// </summary>
        public IList<Parameter> Parameter
        {
            get
            {
                if ((null == ParameterField)) {
                    ParameterField = new XTypedList<Parameter>(this, LinqToXsdTypeManager.Instance, XName.Get("Parameter", ""));
                }
                return ParameterField;
            }
            set
            {
                if ((value == null)) {
                    ParameterField = null;
                }
                else {
                    if ((null == ParameterField)) {
                        ParameterField = XTypedList<Parameter>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Parameter", ""));
                    }
                    else {
                        XTypedServices.SetList(this.ParameterField, value);
                    }
                }
            }
        }
        #region IXMetaData Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get
            {
                return localElementDictionary;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Parameters", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                return SchemaOrigin.LoadedFromSchema;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get
            {
                return LinqToXsdTypeManager.Instance;
            }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
        #endregion
        #region StaticResources
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        static Parameters()
        {
            BuildElementDictionary();
            // A sequence whose only named child is Parameter.
            contentModel = new SequenceContentModelEntity(
                new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get("Parameter", ""))});
        }
        #endregion
        public Parameters()
        {
        }
        private static void BuildElementDictionary()
        {
            localElementDictionary.Add(XName.Get("Parameter", ""), typeof(Parameter));
        }
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }

        public static explicit operator Parameters(XElement xe) => XTypedServices.ToXTypedElement<Parameters>(xe, LinqToXsdTypeManager.Instance);
        #endregion
    }

    /// <summary>
    /// Corresponds to the XML schema item '{urn:web-bridge-service-definition}RequestBodyType'.
    /// </summary>
    public class RequestBody : XTypedElement, IXMetaData
    {
        /// <summary>
        /// Internal string constants, visible only within this assembly.
        /// </summary>
        internal static class Consts
        {

          public const string Text = "text";

          public const string Stream = "stream";
        }
        #region PublicMembers

        /// <summary>
        /// RequestBody has no child element properties, only these two string attributes. Neither
        /// attribute has a fallback value.
        /// </summary>
        public string ServiceParameterName
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("ServiceParameterName", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("ServiceParameterName", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string ParameterType
        {
            get
            {
                XAttribute xa = Attribute(XName.Get("ParameterType", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("ParameterType", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        #region IXMetaData Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("RequestBody", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                return SchemaOrigin.LoadedFromSchema;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get
            {
                return LinqToXsdTypeManager.Instance;
            }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
        #endregion
        #region StaticResources
        #endregion
        public RequestBody()
        {
        }
        /// <summary>
        /// Returns the library default model, since this type declares no child elements.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return ContentModelEntity.Default;
        }

        /// <summary>
        /// Wraps an existing XElement as a RequestBody through the shared type manager, in the same
        /// way as the other wrapper types.
        /// </summary>
        public static explicit operator RequestBody(XElement xe) => XTypedServices.ToXTypedElement<RequestBody>(xe, LinqToXsdTypeManager.Instance);
        #endregion
    }
    #endregion
}
#pragma warning restore 1591
