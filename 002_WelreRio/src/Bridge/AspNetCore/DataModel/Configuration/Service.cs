/*
 * Types one Service element. Its children are Package, Inputs and Outputs, held as typed wrappers,
 * and its attributes cover name, tags, streaming mode and three optional integers. Child
 * properties go through GetElement and SetElement, backed by a shared name-to-type table that the
 * static constructor fills. Attributes are parsed with the XSD string or int datatype each time
 * they are read. An implicit conversion lets a WelreRio.AspNetCoreBridge.Response.Service stand
 * where this type is expected: its Untyped element is passed through the explicit XElement cast.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using System.Xml.Linq;
    using Xml.Schema.Linq;


    public class Service : XTypedElement, IXMetaData {

        /// <summary>
        /// Static table shared by all Service instances. It maps the three child names to their
        /// wrapper types and is filled only by the static constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;

        public static implicit operator Service(WelreRio.AspNetCoreBridge.Response.Service service)
        {
            // Reads the other object's Untyped element and runs it through the explicit XElement
            // cast below, so both conversions end in the same type-manager lookup.
            return (Service)service.Untyped;
        }


        public static explicit operator Service(XElement xe) {
            // Resolves the typed Service for an existing XElement through the shared type manager.
            return XTypedServices.ToXTypedElement<Service>(xe, LinqToXsdTypeManager.Instance);
        }


        static Service() {
            // The dictionary has to exist before BuildElementDictionary adds to it, or the type
            // fails when first used.
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
        }


        public Service() {
        }


        public Package Package {
            get {
                // Fetches the Package child by name, and the explicit cast yields the typed
                // Package. Inputs and Outputs below follow the same pattern.
                XElement x = this.GetElement(XName.Get("Package", ""));
                return ((Package)(x));
            }
            set {
                // Writes under the same name the getter reads, keeping the pair consistent.
                this.SetElement(XName.Get("Package", ""), value);
            }
        }


        public Inputs Inputs {
            get {
                XElement x = this.GetElement(XName.Get("Inputs", ""));
                return ((Inputs)(x));
            }
            set {
                this.SetElement(XName.Get("Inputs", ""), value);
            }
        }


        public Outputs Outputs {
            get {
                XElement x = this.GetElement(XName.Get("Outputs", ""));
                return ((Outputs)(x));
            }
            set {
                this.SetElement(XName.Get("Outputs", ""), value);
            }
        }


        public string Name {
            get {
                XAttribute x = this.Attribute(XName.Get("Name", ""));
                // Parsed with the XSD string datatype. The setter uses the same datatype so the
                // value round-trips.
                return XTypedServices.ParseValue<string>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("Name", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }


        public string Tags {
            get {
                XAttribute x = this.Attribute(XName.Get("Tags", ""));
                // Tags is a single string attribute. This class does no splitting, so any list
                // format inside it is left to callers.
                return XTypedServices.ParseValue<string>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("Tags", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }


        public Nullable<int> Timeout {
            get {
                XAttribute x = this.Attribute(XName.Get("Timeout", ""));
                // An absent attribute yields null, so "not set" stays distinct from 0. A present
                // attribute is parsed as xs:int, so Timeout="30" gives 30.
                if ((x == null))
                    return null;
                return XTypedServices.ParseValue<int>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set {
                // The nullable value goes straight to SetAttribute with the int datatype.
                this.SetAttribute(XName.Get("Timeout", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }


        public Nullable<int> BatchSize {
            get {
                XAttribute x = this.Attribute(XName.Get("BatchSize", ""));
                // BatchSize follows the same rule as Timeout: an absent attribute gives null, and
                // otherwise the value is parsed as xs:int.
                if ((x == null))
                    return null;
                return XTypedServices.ParseValue<int>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("BatchSize", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }


        public Nullable<int> Concurrency {
            get {
                XAttribute x = this.Attribute(XName.Get("Concurrency", ""));
                // Concurrency follows the same absent-means-null rule, so BatchSize="10" with no
                // Concurrency attribute gives 10 and null.
                if ((x == null))
                    return null;
                return XTypedServices.ParseValue<int>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("Concurrency", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }


        public string StreamingMode {
            get {
                XAttribute x = this.Attribute(XName.Get("StreamingMode", ""));
                // Kept as free text. This class checks it against no fixed set of modes.
                return XTypedServices.ParseValue<string>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("StreamingMode", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary {
            get { return localElementDictionary; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get { return XName.Get("Service", ""); }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            // Local, because Service is declared inside Services rather than as a top-level
            // element.
            get { return SchemaOrigin.Local; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get { return LinqToXsdTypeManager.Instance; }
        }


        /// <summary>
        /// Perform a deep copy of this element and its descendants.
        /// </summary>
        /// <returns>A deep copy of the current element.</returns>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<Service>(this);
        }


        private static void BuildElementDictionary() {
            // Called once, from the static constructor. Each of the three names may appear only
            // once, since Dictionary.Add throws on a repeat.
            localElementDictionary.Add(XName.Get("Package", ""), typeof(Package));
            localElementDictionary.Add(XName.Get("Inputs", ""), typeof(Inputs));
            localElementDictionary.Add(XName.Get("Outputs", ""), typeof(Outputs));
        }


        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Default content model, while the Services container declares a sequence.
            return ContentModelEntity.Default;
        }
    }
}
