/*
 * Maps a streaming configuration tree onto typed XML wrappers. SalesforceStreaming holds one
 * Settings child and one Channels child. Channels holds a repeating list of Channel elements, and
 * each Channel carries an EventBody child, a Parameters child and three attributes. Settings keeps
 * all of its values as attributes, converted through the XSD string and int datatypes. Classes
 * with child elements build a static map from child element name to wrapper type once, in their
 * static constructor, and hand it to the type manager through IXMetaData.LocalElementsDictionary.
 * Numeric attributes have static fallbacks, so an absent Retry reads as 0 and an absent ReplayId
 * reads as -1.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System;
    using System.Collections.Generic;
    using Xml.Schema.Linq;
    
    
    /// <summary>
    /// Root wrapper. Its children are reached through typed properties that convert the raw child
    /// XElement into the matching wrapper class.
    /// </summary>
    public class SalesforceStreaming : XTypedElement, IXMetaData {
        
        /// <summary>
        /// Shared by all instances and filled once. It records which wrapper type belongs to each
        /// child element name.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static global::System.Collections.Generic.Dictionary<System.Xml.Linq.XName, global::System.Type> localElementDictionary;
        
        /// <summary>
        /// Explicit conversion from a raw XElement, done through the shared type manager.
        /// </summary>
        public static explicit operator SalesforceStreaming(System.Xml.Linq.XElement xe) {
            return XTypedServices.ToXTypedElement<SalesforceStreaming>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// The dictionary has to be created before BuildElementDictionary adds to it; with the two
        /// steps reversed, Add would run on a null field and throw. Because this runs in the static
        /// constructor, the entries exist before any instance or cast uses the class.
        /// </summary>
        static SalesforceStreaming() {
            localElementDictionary = new global::System.Collections.Generic.Dictionary<global::System.Xml.Linq.XName, global::System.Type>();
            BuildElementDictionary();
        }
        
        public SalesforceStreaming() {
        }
        
        /// <summary>
        /// Fetches the unqualified Settings child and converts it with the
        /// SalesforceStreamingSettings explicit operator, so callers receive the typed wrapper
        /// instead of the raw element.
        /// </summary>
        public SalesforceStreamingSettings Settings {
            get {
                System.Xml.Linq.XElement e = this.GetElement(System.Xml.Linq.XName.Get("Settings", ""));
                return ((SalesforceStreamingSettings)(e));
            }
            set {
                // Writes the wrapper back under the same unqualified Settings name that the getter
                // reads.
                this.SetElement(System.Xml.Linq.XName.Get("Settings", ""), value);
            }
        }
        
        /// <summary>
        /// Same get and set pattern as Settings, applied to the Channels container whose entries
        /// are exposed as a list.
        /// </summary>
        public SalesforceStreamingChannels Channels {
            get {
                System.Xml.Linq.XElement e = this.GetElement(System.Xml.Linq.XName.Get("Channels", ""));
                return ((SalesforceStreamingChannels)(e));
            }
            set {
                this.SetElement(System.Xml.Linq.XName.Get("Channels", ""), value);
            }
        }
        
        /// <summary>
        /// Returns the static map, so every instance hands out the same dictionary object.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        global::System.Collections.Generic.Dictionary<System.Xml.Linq.XName, global::System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        /// <summary>
        /// Unqualified name in the empty namespace, like every schema name in these wrappers.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Xml.Linq.XName IXMetaData.SchemaName {
            get {
                return System.Xml.Linq.XName.Get("SalesforceStreaming", "");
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
        /// Clones to the concrete SalesforceStreaming type, so the copy keeps its typed Settings
        /// and Channels accessors.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<SalesforceStreaming>(this);
        }
        
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each name can be registered only once. The
        /// two entries mirror the Settings and Channels properties.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(System.Xml.Linq.XName.Get("Settings", ""), typeof(SalesforceStreamingSettings));
            localElementDictionary.Add(System.Xml.Linq.XName.Get("Channels", ""), typeof(SalesforceStreamingChannels));
        }
        
        /// <summary>
        /// Each class here returns the library's default content model entity.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    /// <summary>
    /// Flat wrapper with no child elements and therefore no element dictionary; every setting is an
    /// unqualified attribute.
    /// </summary>
    public class SalesforceStreamingSettings : XTypedElement, IXMetaData {
        
        public static explicit operator SalesforceStreamingSettings(System.Xml.Linq.XElement xe) {
            return XTypedServices.ToXTypedElement<SalesforceStreamingSettings>(xe, LinqToXsdTypeManager.Instance);
        }
        
        public SalesforceStreamingSettings() {
        }
        
        /// <summary>
        /// This and the string properties that follow each read one unqualified attribute and write
        /// it back through the XSD string datatype.
        /// </summary>
        public string ClientId {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("ClientId", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("ClientId", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        public string ClientSecret {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("ClientSecret", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("ClientSecret", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        public string RefreshToken {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("RefreshToken", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("RefreshToken", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        public string LoginUrl {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("LoginUrl", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("LoginUrl", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        public string OAuthUri {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("OAuthUri", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("OAuthUri", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        public string CometDUri {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("CometDUri", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("CometDUri", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// Parsed once at type load from the string "0", and used by Retry when the attribute is
        /// absent.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static int RetryDefaultValue = global::System.Xml.XmlConvert.ToInt32("0");
        
        /// <summary>
        /// The getter passes RetryDefaultValue to ParseValue, so a missing Retry attribute gives 0.
        /// A present attribute is parsed as an XSD int, so "3" reads as 3. The setter writes
        /// through the same int datatype.
        /// </summary>
        public int Retry {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("Retry", ""));
                return XTypedServices.ParseValue<int>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.Int).Datatype, RetryDefaultValue);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("Retry", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.Int).Datatype);
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Xml.Linq.XName IXMetaData.SchemaName {
            get {
                return System.Xml.Linq.XName.Get("SalesforceStreamingSettings", "");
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
        /// Clones to the concrete settings type, so all attribute accessors stay available on the
        /// copy.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<SalesforceStreamingSettings>(this);
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    /// <summary>
    /// Container whose only registered child is the repeating Channel element, which is exposed as
    /// a list.
    /// </summary>
    public class SalesforceStreamingChannels : XTypedElement, IXMetaData {
        
        /// <summary>
        /// Cached list view over the Channel children. It stays null until the first read or a
        /// non-null assignment.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::Xml.Schema.Linq.XTypedList<SalesforceStreamingChannel> ChannelField;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static global::System.Collections.Generic.Dictionary<System.Xml.Linq.XName, global::System.Type> localElementDictionary;
        
        public static explicit operator SalesforceStreamingChannels(System.Xml.Linq.XElement xe) {
            return XTypedServices.ToXTypedElement<SalesforceStreamingChannels>(xe, LinqToXsdTypeManager.Instance);
        }
        
        static SalesforceStreamingChannels() {
            localElementDictionary = new global::System.Collections.Generic.Dictionary<global::System.Xml.Linq.XName, global::System.Type>();
            BuildElementDictionary();
        }
        
        public SalesforceStreamingChannels() {
        }
        
        /// <summary>
        /// On first read, builds an XTypedList bound to this element, the shared type manager and
        /// the Channel name, then returns that same object on later reads.
        /// </summary>
        public global::System.Collections.Generic.IList<SalesforceStreamingChannel> Channel {
            get {
                if ((this.ChannelField == null)) {
                    this.ChannelField = new XTypedList<SalesforceStreamingChannel>(this, LinqToXsdTypeManager.Instance, System.Xml.Linq.XName.Get("Channel", ""));
                }
                return this.ChannelField;
            }
            set {
                // Assigning null only clears the cached list object; the next read builds a fresh
                // view.
                if ((value == null)) {
                    this.ChannelField = null;
                }
                else {
                    // With no cached list, Initialize creates one from the supplied items. With a
                    // cached list, SetList puts the supplied items into it, so the same list
                    // object stays in the field.
                    if ((this.ChannelField == null)) {
                        this.ChannelField = XTypedList<SalesforceStreamingChannel>.Initialize(this, LinqToXsdTypeManager.Instance, value, System.Xml.Linq.XName.Get("Channel", ""));
                    }
                    else {
                        XTypedServices.SetList<SalesforceStreamingChannel>(this.ChannelField, value);
                    }
                }
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        global::System.Collections.Generic.Dictionary<System.Xml.Linq.XName, global::System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Xml.Linq.XName IXMetaData.SchemaName {
            get {
                return System.Xml.Linq.XName.Get("SalesforceStreamingChannels", "");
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
        /// Clones to the concrete container type, so the copy again exposes a typed Channel list.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<SalesforceStreamingChannels>(this);
        }
        
        /// <summary>
        /// Registers only Channel, mapping it to SalesforceStreamingChannel so that list items come
        /// back typed.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(System.Xml.Linq.XName.Get("Channel", ""), typeof(SalesforceStreamingChannel));
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
    
    /// <summary>
    /// One channel entry made of two child elements plus Name, Service and ReplayId attributes.
    /// </summary>
    public class SalesforceStreamingChannel : XTypedElement, IXMetaData {
        
        /// <summary>
        /// Assigned in the static constructor rather than at declaration, and used as the ReplayId
        /// fallback.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static int ReplayIdDefaultValue;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static global::System.Collections.Generic.Dictionary<System.Xml.Linq.XName, global::System.Type> localElementDictionary;
        
        public static explicit operator SalesforceStreamingChannel(System.Xml.Linq.XElement xe) {
            return XTypedServices.ToXTypedElement<SalesforceStreamingChannel>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// The fallback is parsed from "-1" before the dictionary is built. Both steps run once,
        /// before the type is first used.
        /// </summary>
        static SalesforceStreamingChannel() {
            ReplayIdDefaultValue = global::System.Xml.XmlConvert.ToInt32("-1");
            localElementDictionary = new global::System.Collections.Generic.Dictionary<global::System.Xml.Linq.XName, global::System.Type>();
            BuildElementDictionary();
        }
        
        public SalesforceStreamingChannel() {
        }
        
        /// <summary>
        /// Converted through the SalesforceStreamingEventBody explicit operator, the same type that
        /// the dictionary records for EventBody.
        /// </summary>
        public SalesforceStreamingEventBody EventBody {
            get {
                System.Xml.Linq.XElement e = this.GetElement(System.Xml.Linq.XName.Get("EventBody", ""));
                return ((SalesforceStreamingEventBody)(e));
            }
            set {
                this.SetElement(System.Xml.Linq.XName.Get("EventBody", ""), value);
            }
        }
        
        /// <summary>
        /// The property and its type share the name Parameters; inside the getter, the cast refers
        /// to the type.
        /// </summary>
        public Parameters Parameters {
            get {
                System.Xml.Linq.XElement e = this.GetElement(System.Xml.Linq.XName.Get("Parameters", ""));
                return ((Parameters)(e));
            }
            set {
                this.SetElement(System.Xml.Linq.XName.Get("Parameters", ""), value);
            }
        }
        
        public string Name {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("Name", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        public string Service {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("Service", ""));
                return XTypedServices.ParseValue<string>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("Service", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// A missing ReplayId reads as -1 through ReplayIdDefaultValue. A present value such as
        /// "42" is parsed as an XSD int and returned as 42.
        /// </summary>
        public int ReplayId {
            get {
                System.Xml.Linq.XAttribute a = this.Attribute(System.Xml.Linq.XName.Get("ReplayId", ""));
                return XTypedServices.ParseValue<int>(a, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.Int).Datatype, ReplayIdDefaultValue);
            }
            set {
                this.SetAttribute(System.Xml.Linq.XName.Get("ReplayId", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(System.Xml.Schema.XmlTypeCode.Int).Datatype);
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        global::System.Collections.Generic.Dictionary<System.Xml.Linq.XName, global::System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        System.Xml.Linq.XName IXMetaData.SchemaName {
            get {
                return System.Xml.Linq.XName.Get("SalesforceStreamingChannel", "");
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
        /// Clones to the concrete channel type, so EventBody, Parameters and the attribute
        /// accessors remain typed on the copy.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<SalesforceStreamingChannel>(this);
        }
        
        /// <summary>
        /// Registers the two child names that the EventBody and Parameters properties use; a
        /// repeated Add here would throw during type initialization.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(System.Xml.Linq.XName.Get("EventBody", ""), typeof(SalesforceStreamingEventBody));
            localElementDictionary.Add(System.Xml.Linq.XName.Get("Parameters", ""), typeof(Parameters));
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
}
