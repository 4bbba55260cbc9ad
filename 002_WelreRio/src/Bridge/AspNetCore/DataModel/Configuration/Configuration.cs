/*
 * Wraps the root Configuration XML element in a typed object, so that its Queues, Profiles and
 * Services children and its decimal XSDVersion attribute can be read and written as properties.
 * Each property reads or writes the underlying element directly. A document comes in through Load,
 * Parse or the explicit cast from XElement, and goes out through the Save overloads, which write
 * Untyped. The static constructor fills a name-to-type table once for the type. Every instance
 * hands that same table to LinqToXsd through IXMetaData, so each child name resolves to its typed
 * wrapper.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.IO;
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using System.Xml.Linq;
    using Xml.Schema.Linq;


    public class Configuration : XTypedElement, IXMetaData {

        /// <summary>
        /// Static and shared by all instances. It maps each child element name to the wrapper type
        /// created for it, and only the static constructor fills it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;


        public static explicit operator Configuration(XElement xe) {
            // Resolves a typed Configuration for an existing element through the shared type
            // manager, the same one the IXMetaData members report.
            return XTypedServices.ToXTypedElement<Configuration>(xe, LinqToXsdTypeManager.Instance);
        }


        static Configuration() {
            // The dictionary must exist before BuildElementDictionary adds to it. If these two
            // lines were swapped, the first use of the type would fail.
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
        }


        public Configuration() {
        }


        public Queues Queues {
            get {
                // Finds the Queues child by name, then the explicit Queues cast turns it into the
                // typed wrapper. Profiles and Services below follow the same pattern.
                XElement x = this.GetElement(XName.Get("Queues", ""));
                return ((Queues)(x));
            }
            set {
                // Writes under the same name the getter reads, so a value set here is what the
                // getter finds.
                this.SetElement(XName.Get("Queues", ""), value);
            }
        }


        public Profiles Profiles {
            get {
                XElement x = this.GetElement(XName.Get("Profiles", ""));
                return ((Profiles)(x));
            }
            set {
                this.SetElement(XName.Get("Profiles", ""), value);
            }
        }


        public Services Services {
            get {
                XElement x = this.GetElement(XName.Get("Services", ""));
                return ((Services)(x));
            }
            set {
                this.SetElement(XName.Get("Services", ""), value);
            }
        }


        public decimal XSDVersion {
            get {
                XAttribute x = this.Attribute(XName.Get("XSDVersion", ""));
                // Parses the attribute text with the XSD decimal datatype, so text such as 1.5
                // reads back as 1.5m.
                return XTypedServices.ParseValue<decimal>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal).Datatype);
            }
            set {
                // Written with the same decimal datatype, so a value set here round-trips through
                // the getter.
                this.SetAttribute(XName.Get("XSDVersion", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal).Datatype);
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary {
            // Returns the static table, so all instances expose one shared mapping.
            get { return localElementDictionary; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get { return XName.Get("Configuration", ""); }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            // Element marks this as a top-level schema element, while the child wrappers in this
            // namespace report Local.
            get { return SchemaOrigin.Element; }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get { return LinqToXsdTypeManager.Instance; }
        }


        public void Save(string xmlFile) {
            // Writes only the underlying XML. Configuration keeps no instance fields of its own,
            // so nothing else needs saving.
            XTypedServices.Save(xmlFile, this.Untyped);
        }


        public void Save(TextWriter tw) {
            XTypedServices.Save(tw, this.Untyped);
        }


        public void Save(XmlWriter xmlWriter) {
            XTypedServices.Save(xmlWriter, this.Untyped);
        }


        public static Configuration Load(string xmlFile) {
            // Load and Parse give back a typed root that is ready for the property accessors
            // above.
            return XTypedServices.Load<Configuration>(xmlFile);
        }


        public static Configuration Load(TextReader xmlFile) {
            return XTypedServices.Load<Configuration>(xmlFile);
        }


        public static Configuration Parse(string xml) {
            return XTypedServices.Parse<Configuration>(xml);
        }


        /// <summary>
        /// Perform a deep copy of this element and its descendants.
        /// </summary>
        /// <returns>A deep copy of the current element.</returns>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<Configuration>(this);
        }


        /// <summary>
        /// Called once, from the static constructor. Dictionary.Add throws on a repeated name, so
        /// each child name may appear here only once.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(XName.Get("Queues", ""), typeof(Queues));
            localElementDictionary.Add(XName.Get("Profiles", ""), typeof(Profiles));
            localElementDictionary.Add(XName.Get("Services", ""), typeof(Services));
        }


        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Uses the default content model, while the list containers declare an explicit
            // sequence.
            return ContentModelEntity.Default;
        }
    }
}
