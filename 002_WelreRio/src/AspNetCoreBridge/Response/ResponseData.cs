/*
 * Typed wrappers over XML response documents, built on LINQ to XSD. Each element class keeps an
 * underlying XElement and reads or writes its attributes and children through XTypedServices and
 * the XTypedElement base, converting text with built-in XML Schema datatypes. A PropertyResponse
 * holds a Job (JobXmlData, with Service and Error children) and a Log made of LogEntry children.
 * Output reuses Channel's attributes and text value under its own element name. Classes with
 * element children build a static name-to-type dictionary and a sequence content model once, in
 * their static constructor, and hand both to the library through IXMetaData. The sealed enum and
 * version classes hold only a static validator that restricts string or decimal values.
 */
using System;
using System.Xml.Schema;
using System.Xml.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using Xml.Schema.Linq;
namespace WelreRio.AspNetCoreBridge.Response {
    /// <summary>
    /// Generated from schema element Output.
    /// </summary>
    public class Output : Channel, IXMetaData {
        
        /// <summary>
        /// Explicit cast from a raw XElement to an Output wrapper. It goes through XTypedServices
        /// with the same LinqToXsdTypeManager.Instance that IXMetaData.TypeManager returns, so
        /// casting and metadata lookups share one manager.
        /// </summary>
        public static explicit operator Output(XElement xe) {
            return XTypedServices.ToXTypedElement<Output>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Initializes a new instance of Output.
        /// </summary>
        public Output() {
        }
        
        /// <summary>
        /// Output lists IXMetaData again after Channel, so it re-implements the interface and
        /// reports "Output" in the empty namespace here. Channel's own implementation reports
        /// "Channel", so the two classes share Name, ChannelType and TypedValue but identify as
        /// different elements.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get(@"Output", @"");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.LocalDeclaration;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        /// <summary>
        /// The return type is the base XTypedElement, so a caller that needs an Output must cast
        /// the copy back.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement(this);
        }
        
        /// <summary>
        /// Output declares no child elements of its own; its content is the text exposed by the
        /// inherited TypedValue. It therefore returns the shared default model instead of building
        /// a sequence as JobXmlData does.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    /// <summary>
    /// Generated from schema element Channel.
    /// </summary>
    public class Channel : XTypedElement, IXMetaData {
        
        public static explicit operator Channel(XElement xe) {
            return XTypedServices.ToXTypedElement<Channel>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Initializes a new instance of Channel.
        /// </summary>
        public Channel() {
        }
        
        /// <summary>
        /// The getter reads the element's own text from Untyped, the underlying XElement, and
        /// parses it as xs:string. The setter writes through SetValue with the same datatype, so a
        /// string set here reads back unchanged.
        /// </summary>
        public string TypedValue {
            get {
                XElement child = Untyped;
                return XTypedServices.ParseValue<System.String>(child, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetValue(value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Name
        /// </summary>
        public System.String Name {
            get {
                // The lookup uses XName.Get with an empty namespace, so only an unqualified Name
                // attribute is matched. An attribute carrying a namespace prefix is a different
                // XName and is ignored.
                XAttribute attribute = Attribute(XName.Get(@"Name", @""));
                return XTypedServices.ParseValue<System.String>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"Name", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// ChannelType
        /// </summary>
        public System.String ChannelType {
            get {
                // Same pattern as Name: an unqualified attribute, stored and parsed as xs:string.
                XAttribute attribute = Attribute(XName.Get(@"ChannelType", @""));
                return XTypedServices.ParseValue<System.String>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"ChannelType", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Channel's schema name. Output, which derives from Channel, supplies its own value
        /// through its re-implementation of IXMetaData.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get(@"Channel", @"");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.LocalDeclaration;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        /// <summary>
        /// Clone copies through XTypedServices and returns the base type. Calling it on an Output
        /// instance dispatches to Output's override, not this one.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement(this);
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    /// <summary>
    /// Generated from schema type ConnectionTypeEnum.
    /// </summary>
    public sealed class ConnectionTypeEnum {
        
        #region Type Definition
        /// <summary>
        /// A string is valid only if it equals one of the four listed literals exactly. Whitespace
        /// is preserved before comparison, so "SQL" passes while "sql" and " SQL" both fail.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {
                    @"File",
                    @"SQL",
                    @"DTS",
                    @"Catalog"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
        #endregion
        
        /// <summary>
        /// The class only carries its static TypeDefinition. The private constructor prevents
        /// instances from being created.
        /// </summary>
        private ConnectionTypeEnum() {
        }
    }
    
    /// <summary>
    /// Generated from schema type StreamingModeEnum.
    /// </summary>
    public sealed class StreamingModeEnum {
        
        #region Type Definition
        /// <summary>
        /// Three allowed literals, checked with the same exact, case-sensitive and
        /// whitespace-preserving comparison as ConnectionTypeEnum.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {
                    @"Default",
                    @"Normal",
                    @"Passive"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
        #endregion
        
        private StreamingModeEnum() {
        }
    }
    
    /// <summary>
    /// Generated from schema type ChannelTypeEnum.
    /// </summary>
    public sealed class ChannelTypeEnum {
        
        #region Type Definition
        /// <summary>
        /// Five allowed literals, checked with the same exact comparison. "Stream" passes, but
        /// "stream" and "Stream " fail.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {
                    @"Parameter",
                    @"Property",
                    @"Variable",
                    @"Connection",
                    @"Stream"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
        #endregion
        
        private ChannelTypeEnum() {
        }
    }
    
    /// <summary>
    /// Generated from schema type ServiceConfigXSDVersion.
    /// </summary>
    public sealed class ServiceConfigXSDVersion {
        
        #region Type Definition
        /// <summary>
        /// A decimal with at most 2 fraction digits, at least 1.00 (inclusive) and below 1.01
        /// (exclusive). Together these leave the numeric value 1 as the only valid value: "1.00"
        /// and "1.0" pass, "1.01" fails the upper bound, and "1.005" fails the digit limit.
        /// Collapse strips surrounding spaces first, so " 1.00 " also passes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal), new RestrictionFacets(RestrictionFlags.FractionDigits | RestrictionFlags.MinInclusive | RestrictionFlags.MaxExclusive, null, 2, 0, 1.01M, null, 0, null, 1.00M, 0, null, 0, 
                XmlSchemaWhiteSpace.Collapse));
        #endregion
        
        private ServiceConfigXSDVersion() {
        }
    }
    
    /// <summary>
    /// Generated from schema type ConfigVersion.
    /// </summary>
    public sealed class ConfigVersion {
        
        #region Type Definition
        /// <summary>
        /// Only the fraction-digit limit applies, with no range. "2.5" and "12.75" pass, while
        /// "1.234" fails for having three fraction digits.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal), new RestrictionFacets(RestrictionFlags.FractionDigits, null, 2, 0, null, null, 0, null, null, 0, null, 0, 
                XmlSchemaWhiteSpace.Collapse));
        #endregion
        
        private ConfigVersion() {
        }
    }
    
    /// <summary>
    /// Generated from schema element JobXmlData.
    /// </summary>
    public class JobXmlData : XTypedElement, IXMetaData {
        
        /// <summary>
        /// This dictionary is shared by every JobXmlData instance. It maps each child element name
        /// to the class used to wrap it, is filled once by the static constructor, and is exposed
        /// through IXMetaData.LocalElementsDictionary.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static System.Collections.Generic.Dictionary<XName, System.Type> localElementDictionary;
        
        /// <summary>
        /// This static model describes the Service-then-Error child sequence and is returned by
        /// GetContentModel for every instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;
        
        public static explicit operator JobXmlData(XElement xe) {
            return XTypedServices.ToXTypedElement<JobXmlData>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Initializes a new instance of JobXmlData.
        /// </summary>
        public JobXmlData() {
        }
        
        /// <summary>
        /// Gets or sets Service.
        /// </summary>
        public Service Service {
            get {
                // The child is looked up by unqualified name and cast to Service. The setter
                // stores it through SetElement under the same name the getter reads.
                XElement child = GetElement(XName.Get(@"Service", @""));
                return ((Service)(child));
            }
            set {
                SetElement(XName.Get(@"Service", @""), value);
            }
        }
        
        /// <summary>
        /// Gets or sets Error.
        /// </summary>
        public XTypedElement Error {
            get {
                // Error is exposed as the base XTypedElement, matching the typeof(XTypedElement)
                // entry in BuildElementDictionary. Callers therefore receive a base-typed wrapper
                // and must inspect or cast it themselves.
                XElement child = GetElement(XName.Get(@"Error", @""));
                return ((XTypedElement)(child));
            }
            set {
                SetElement(XName.Get(@"Error", @""), value);
            }
        }
        
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        public System.String Id {
            // Id, like Status below, is an unqualified attribute handled as a plain xs:string,
            // with no further restriction applied by this property.
            get {
                XAttribute attribute = Attribute(XName.Get(@"Id", @""));
                return XTypedServices.ParseValue<System.String>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"Id", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        public System.String Status {
            get {
                XAttribute attribute = Attribute(XName.Get(@"Status", @""));
                return XTypedServices.ParseValue<System.String>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"Status", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Gets or sets StartTime.
        /// </summary>
        public System.Nullable<System.DateTime> StartTime {
            // The explicit null check means an absent StartTime attribute reads as null rather
            // than reaching ParseValue. A present attribute is parsed as xs:dateTime.
            get {
                XAttribute attribute = Attribute(XName.Get(@"StartTime", @""));
                if ((attribute == null)) {
                    return default(Nullable<System.DateTime>);
                }
                return XTypedServices.ParseValue<System.DateTime>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.DateTime).Datatype);
            }
            set {
                // The setter hands the nullable value to SetAttribute with the xs:dateTime
                // datatype, the same datatype the getter parses with.
                SetAttribute(XName.Get(@"StartTime", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.DateTime).Datatype);
            }
        }
        
        /// <summary>
        /// Gets or sets EndTime.
        /// </summary>
        public System.Nullable<System.DateTime> EndTime {
            // EndTime follows the same null-when-absent rule independently. A job element with
            // StartTime but no EndTime reads as a value paired with null.
            get {
                XAttribute attribute = Attribute(XName.Get(@"EndTime", @""));
                if ((attribute == null)) {
                    return default(Nullable<System.DateTime>);
                }
                return XTypedServices.ParseValue<System.DateTime>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.DateTime).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"EndTime", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.DateTime).Datatype);
            }
        }
        
        /// <summary>
        /// Returns the static dictionary, so every instance hands the library the same map of
        /// Service and Error.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        System.Collections.Generic.Dictionary<XName, System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get(@"JobXmlData", @"");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.LocalDeclaration;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement(this);
        }
        
        /// <summary>
        /// This must run after localElementDictionary has been created, because it calls Add on
        /// that field. Dictionary.Add throws on a duplicate key, so each child name can be
        /// registered only once.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(XName.Get(@"Service", @""), typeof(Service));
            localElementDictionary.Add(XName.Get(@"Error", @""), typeof(XTypedElement));
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return contentModel;
        }
        
        /// <summary>
        /// Runs once, before the class is first used. It creates the dictionary, fills it, and then
        /// builds the Service-then-Error sequence. Reordering the first two steps would make
        /// BuildElementDictionary call Add on a null field.
        /// </summary>
        static JobXmlData() {
            localElementDictionary = new Dictionary<XName, System.Type>();
            BuildElementDictionary();
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get(@"Service", @"")),
                        new NamedContentModelEntity(XName.Get(@"Error", @""))});
        }
    }
    
    /// <summary>
    /// Generated from schema type JobStatusEnum.
    /// </summary>
    public sealed class JobStatusEnum {
        
        #region Type Definition
        /// <summary>
        /// Ten capitalized literals, compared exactly with whitespace preserved. "Completed"
        /// passes, while "completed" fails.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {
                    @"Invalid",
                    @"Queued",
                    @"Running",
                    @"Completed",
                    @"Failed",
                    @"Interrupted",
                    @"Active",
                    @"Success",
                    @"Error",
                    @"Abort"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
        #endregion
        
        private JobStatusEnum() {
        }
    }
    
    /// <summary>
    /// Generated from schema element PropertyResponse.
    /// </summary>
    public class PropertyResponse : XTypedElement, IXMetaData {
        
        /// <summary>
        /// This static map is shared by all PropertyResponse instances and filled once with the Job
        /// and Log wrapper types.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static System.Collections.Generic.Dictionary<XName, System.Type> localElementDictionary;
        
        /// <summary>
        /// This static model holds the Job-then-Log sequence and is built once in the static
        /// constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;
        
        public static explicit operator PropertyResponse(XElement xe) {
            return XTypedServices.ToXTypedElement<PropertyResponse>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Initializes a new instance of PropertyResponse.
        /// </summary>
        public PropertyResponse() {
        }
        
        /// <summary>
        /// Gets or sets Job.
        /// </summary>
        public JobXmlData Job {
            get {
                // The Job child is cast to JobXmlData, giving access to its Service and Error
                // children and to its Id, Status, StartTime and EndTime attributes.
                XElement child = GetElement(XName.Get(@"Job", @""));
                return ((JobXmlData)(child));
            }
            set {
                SetElement(XName.Get(@"Job", @""), value);
            }
        }
        
        /// <summary>
        /// Gets or sets Log.
        /// </summary>
        public Log Log {
            get {
                XElement child = GetElement(XName.Get(@"Log", @""));
                return ((Log)(child));
            }
            set {
                SetElement(XName.Get(@"Log", @""), value);
            }
        }
        
        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        public System.String Status {
            get {
                // The response's Status attribute is handled as a plain xs:string. It is separate
                // from JobXmlData.Status, which is read from the nested Job element.
                XAttribute attribute = Attribute(XName.Get(@"Status", @""));
                return XTypedServices.ParseValue<System.String>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"Status", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        System.Collections.Generic.Dictionary<XName, System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get(@"PropertyResponse", @"");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.LocalDeclaration;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement(this);
        }
        
        /// <summary>
        /// Registers Job as JobXmlData and Log as Log. These names must match the ones the Job and
        /// Log getters look up, and Add throws if either is registered twice.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(XName.Get(@"Job", @""), typeof(JobXmlData));
            localElementDictionary.Add(XName.Get(@"Log", @""), typeof(Log));
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return contentModel;
        }
        
        /// <summary>
        /// This has the same one-time order as JobXmlData: create the dictionary, fill it, then
        /// build the Job-then-Log sequence.
        /// </summary>
        static PropertyResponse() {
            localElementDictionary = new Dictionary<XName, System.Type>();
            BuildElementDictionary();
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get(@"Job", @"")),
                        new NamedContentModelEntity(XName.Get(@"Log", @""))});
        }
    }
    
    /// <summary>
    /// Generated from schema element Log.
    /// </summary>
    public class Log : XTypedElement, IXMetaData {
        
        /// <summary>
        /// A per-instance cache of the list view over the Entry children. It stays null until Entry
        /// is first read or assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<LogEntry> EntryField;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static System.Collections.Generic.Dictionary<XName, System.Type> localElementDictionary;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;
        
        public static explicit operator Log(XElement xe) {
            return XTypedServices.ToXTypedElement<Log>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Initializes a new instance of Log.
        /// </summary>
        public Log() {
        }
        
        /// <summary>
        /// Gets or sets Entry.
        /// </summary>
        public System.Collections.Generic.IList<LogEntry> Entry {
            // On the first read, the list is created bound to this element and the unqualified
            // name "Entry". Later reads return the same list object, so additions through it reach
            // the same wrapper.
            get {
                if ((this.EntryField == null)) {
                    this.EntryField = new XTypedList<LogEntry>(this, LinqToXsdTypeManager.Instance, XName.Get(@"Entry", @""));
                }
                return this.EntryField;
            }
            set {
                // Assigning null only drops the cached list reference. The next read builds a
                // fresh list bound to this element and the "Entry" name again.
                if ((value == null)) {
                    this.EntryField = null;
                    return;
                }
                // With no cached list yet, Initialize builds one from the given items. Otherwise
                // SetList updates the existing list, so a list obtained earlier from the getter
                // remains the same object as EntryField.
                if ((this.EntryField == null)) {
                    this.EntryField = XTypedList<LogEntry>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get(@"Entry", @""));
                    return;
                }
                XTypedServices.SetList<LogEntry>(this.EntryField, value);
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        System.Collections.Generic.Dictionary<XName, System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get(@"Log", @"");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.LocalDeclaration;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement(this);
        }
        
        private static void BuildElementDictionary() {
            // Entry is the only child name and is mapped to LogEntry. This name must match the one
            // the Entry list is bound to.
            localElementDictionary.Add(XName.Get(@"Entry", @""), typeof(LogEntry));
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return contentModel;
        }
        
        /// <summary>
        /// Runs once: create the dictionary, register Entry, then build a sequence holding the
        /// single Entry name.
        /// </summary>
        static Log() {
            localElementDictionary = new Dictionary<XName, System.Type>();
            BuildElementDictionary();
            contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {
                        new NamedContentModelEntity(XName.Get(@"Entry", @""))});
        }
    }
    
    /// <summary>
    /// Generated from schema element LogEntry.
    /// </summary>
    public class LogEntry : XTypedElement, IXMetaData {
        
        public static explicit operator LogEntry(XElement xe) {
            return XTypedServices.ToXTypedElement<LogEntry>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Initializes a new instance of LogEntry.
        /// </summary>
        public LogEntry() {
        }
        
        /// <summary>
        /// Gets or sets Time.
        /// </summary>
        public System.DateTime Time {
            // Time is a non-nullable DateTime. Unlike StartTime and EndTime, it has no
            // absent-attribute branch, so every read goes straight to ParseValue.
            get {
                XAttribute attribute = Attribute(XName.Get(@"Time", @""));
                return XTypedServices.ParseValue<System.DateTime>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.DateTime).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"Time", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.DateTime).Datatype);
            }
        }
        
        /// <summary>
        /// Gets or sets Message.
        /// </summary>
        public System.String Message {
            get {
                // Message is an unqualified attribute parsed as xs:string, with no enumeration or
                // length restriction applied by this property.
                XAttribute attribute = Attribute(XName.Get(@"Message", @""));
                return XTypedServices.ParseValue<System.String>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"Message", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Gets or sets Severity.
        /// </summary>
        public System.String Severity {
            get {
                // Severity is handled as a plain xs:string by this property. The lowercase values
                // listed in LogSeverityEnum below are not checked here.
                XAttribute attribute = Attribute(XName.Get(@"Severity", @""));
                return XTypedServices.ParseValue<System.String>(attribute, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                SetAttribute(XName.Get(@"Severity", @""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get(@"LogEntry", @"");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return SchemaOrigin.LocalDeclaration;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement(this);
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    /// <summary>
    /// Generated from schema type ResponseStatusEnum.
    /// </summary>
    public sealed class ResponseStatusEnum {
        
        #region Type Definition
        /// <summary>
        /// Two lowercase literals, compared exactly. "success" passes, while "Success", which
        /// JobStatusEnum accepts, fails here because case matters.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {
                    @"success",
                    @"failed"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
        #endregion
        
        /// <summary>
        /// This is a holder class for the validator only. The private constructor prevents
        /// instances from being created.
        /// </summary>
        private ResponseStatusEnum() {
        }
    }
    
    /// <summary>
    /// Generated from schema type LogSeverityEnum.
    /// </summary>
    public sealed class LogSeverityEnum {
        
        #region Type Definition
        /// <summary>
        /// Three lowercase literals. "error" passes, but "Error", which is valid in JobStatusEnum,
        /// fails here because the comparison is exact and case-sensitive.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String), new RestrictionFacets(RestrictionFlags.Enumeration, new object[] {
                    @"warning",
                    @"error",
                    @"info"}, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve));
        #endregion
        
        private LogSeverityEnum() {
        }
    }
}
