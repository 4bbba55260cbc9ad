/*
 * Defines typed XML wrappers and value validators for a service configuration schema. Channel
 * wraps an element whose text content, Name attribute and ChannelType attribute are read and
 * written as XSD strings through XTypedServices. Output reuses all of Channel's members under its
 * own schema name. The sealed classes with private constructors cannot be instantiated; each only
 * publishes a static TypeDefinition validator built from XSD restriction facets, holding either a
 * fixed list of allowed strings or a decimal with digit and range limits. Every wrapper reports
 * LinqToXsdTypeManager.Instance as its type manager, so casts and clones all go through that one
 * manager.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System;
    using Xml.Schema.Linq;
    
    
    /// <summary>
    /// Inherits every property of Channel unchanged. Only the schema name Output and the concrete
    /// type produced by casts and Clone differ, so an Output element is read exactly like a
    /// Channel.
    /// </summary>
    public class Output : Channel, IXMetaData {
        
        /// <summary>
        /// Wraps an existing XElement as an Output through the shared type manager. The cast is
        /// explicit, so code holding a bare XElement has to ask for it.
        /// </summary>
        public static explicit operator Output(System.Xml.Linq.XElement xe) {
            return XTypedServices.ToXTypedElement<Output>(xe, LinqToXsdTypeManager.Instance);
        }
        
        public Output() {
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Xml.Linq.XName IXMetaData.SchemaName {
            get {
                // The name is in the empty namespace, so it names an unqualified Output element.
                return System.Xml.Linq.XName.Get("Output", "");
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.Xsd;
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        /// <summary>
        /// Clones as Output rather than Channel, so the copy keeps the derived type and its schema
        /// name.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<Output>(this);
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    public class Channel : XTypedElement, IXMetaData {
        
        public static explicit operator Channel(System.Xml.Linq.XElement xe) {
            return XTypedServices.ToXTypedElement<Channel>(xe, LinqToXsdTypeManager.Instance);
        }
        
        public Channel() {
        }
        
        /// <summary>
        /// Reads and writes the element's own text content rather than an attribute, parsed and
        /// stored as the built-in XSD string type.
        /// </summary>
        public string TypedValue {
            get {
                System.Xml.Linq.XElement e = this.Untyped;
                return XTypedServices.ParseValue<string>(e, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetValue(value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Backed by the unqualified Name attribute; the getter and the setter both convert through
        /// the XSD string datatype.
        /// </summary>
        public string Name {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("Name", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Backed by the unqualified ChannelType attribute and converted the same way as Name.
        /// </summary>
        public string ChannelType {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("ChannelType", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("ChannelType", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Xml.Linq.XName IXMetaData.SchemaName {
            get {
                return System.Xml.Linq.XName.Get("Channel", "");
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.Xsd;
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<Channel>(this);
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    /// <summary>
    /// Holds only a validator for strings restricted to four enumerated values. XSD enumeration
    /// compares exact values, so "SQL" passes while "Sql" or an empty string fails.
    /// </summary>
    public sealed class ConnectionTypeEnum {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static global::Xml.Schema.Linq.SimpleTypeValidator TypeDefinition = new global::Xml.Schema.Linq.AtomicSimpleTypeValidator(global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String), new global::Xml.Schema.Linq.RestrictionFacets(global::Xml.Schema.Linq.RestrictionFlags.Enumeration, new object[] {
                    "File",
                    "SQL",
                    "DTS",
                    "Catalog"}, 0, 0, null, null, 0, null, null, 0, null, 0, 0));
        
        /// <summary>
        /// The private constructor leaves the class as a mere holder for TypeDefinition; the other
        /// enum classes below do the same.
        /// </summary>
        private ConnectionTypeEnum() {
        }
    }
    
    /// <summary>
    /// Validator for a three-value string enumeration: "Passive" is accepted, and any value outside
    /// Default, Normal and Passive is rejected.
    /// </summary>
    public sealed class StreamingModeEnum {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static global::Xml.Schema.Linq.SimpleTypeValidator TypeDefinition = new global::Xml.Schema.Linq.AtomicSimpleTypeValidator(global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String), new global::Xml.Schema.Linq.RestrictionFacets(global::Xml.Schema.Linq.RestrictionFlags.Enumeration, new object[] {
                    "Default",
                    "Normal",
                    "Passive"}, 0, 0, null, null, 0, null, null, 0, null, 0, 0));
        
        private StreamingModeEnum() {
        }
    }
    
    /// <summary>
    /// Validator for a five-value string enumeration. Matching is exact, so "Stream" passes and
    /// "stream" fails.
    /// </summary>
    public sealed class ChannelTypeEnum {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static global::Xml.Schema.Linq.SimpleTypeValidator TypeDefinition = new global::Xml.Schema.Linq.AtomicSimpleTypeValidator(global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String), new global::Xml.Schema.Linq.RestrictionFacets(global::Xml.Schema.Linq.RestrictionFlags.Enumeration, new object[] {
                    "Parameter",
                    "Property",
                    "Variable",
                    "Connection",
                    "Stream"}, 0, 0, null, null, 0, null, null, 0, null, 0, 0));
        
        private ChannelTypeEnum() {
        }
    }
    
    /// <summary>
    /// Decimal facets with a minimum inclusive of 1.00, a maximum exclusive of 1.01 and at most two
    /// fraction digits; together they leave only the value 1. For example, " 1.00 " passes once
    /// whitespace is collapsed, 1.005 fails the two-digit limit, and 1.01 fails the exclusive
    /// maximum.
    /// </summary>
    public sealed class ServiceConfigXSDVersion {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static global::Xml.Schema.Linq.SimpleTypeValidator TypeDefinition = new global::Xml.Schema.Linq.AtomicSimpleTypeValidator(global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.Decimal), new global::Xml.Schema.Linq.RestrictionFacets(global::Xml.Schema.Linq.RestrictionFlags.MinInclusive | global::Xml.Schema.Linq.RestrictionFlags.MaxExclusive | global::Xml.Schema.Linq.RestrictionFlags.FractionDigits, null, 2, 0, 1.01M, null, 0, null, 1.00M, 0, null, 0, global::Xml.Schema.Linq.XmlSchemaWhiteSpace.Collapse));
        
        private ServiceConfigXSDVersion() {
        }
    }
    
    /// <summary>
    /// Decimal with at most two fraction digits and no range limit. For example, 2.5 and 10.25 pass
    /// and 1.125 fails; surrounding whitespace is collapsed before the check.
    /// </summary>
    public sealed class ConfigVersion {
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static global::Xml.Schema.Linq.SimpleTypeValidator TypeDefinition = new global::Xml.Schema.Linq.AtomicSimpleTypeValidator(global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.Decimal), new global::Xml.Schema.Linq.RestrictionFacets(global::Xml.Schema.Linq.RestrictionFlags.FractionDigits, null, 2, 0, null, null, 0, null, null, 0, null, 0, global::Xml.Schema.Linq.XmlSchemaWhiteSpace.Collapse));
        
        private ConfigVersion() {
        }
    }
}
