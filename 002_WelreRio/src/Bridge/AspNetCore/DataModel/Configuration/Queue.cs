/*
 * Types a single Queue element whose data lives only in three string attributes: Name, Id and
 * ConnectionString. Each accessor reads or writes its attribute on the underlying element at the
 * moment it is called, so nothing is cached in the object. Queue declares no child elements, so it
 * builds no static name table or sequence model and reports the default content model.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Collections;
    using System.Xml.Schema;
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using System.Xml.Linq;
    using Xml.Schema.Linq;


    public class Queue : XTypedElement, IXMetaData {

        public static explicit operator Queue(XElement xe) {
            // Turns a raw XElement into a typed Queue through the shared LinqToXsd type manager.
            return XTypedServices.ToXTypedElement<Queue>(xe, LinqToXsdTypeManager.Instance);
        }


        public Queue() {
        }


        public string Name {
            get {
                // Looks up the attribute by name and parses it with the XSD string datatype. The
                // setter uses that same datatype, so values round-trip.
                XAttribute x = this.Attribute(XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("Name", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }


        public string Id {
            get {
                XAttribute x = this.Attribute(XName.Get("Id", ""));
                // Id is handled the same way as Name. This class does not check it for uniqueness
                // among sibling queues.
                return XTypedServices.ParseValue<string>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("Id", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }


        public string ConnectionString {
            get {
                XAttribute x = this.Attribute(XName.Get("ConnectionString", ""));
                // The connection string is kept as plain attribute text. This class does not parse
                // or validate its format.
                return XTypedServices.ParseValue<string>(x, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("ConnectionString", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get { return XName.Get("Queue", ""); }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            // Local, because Queue is declared inside Queues rather than as a top-level element.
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
            // The returned XTypedElement must be cast back to Queue by callers that need the typed
            // properties.
            return XTypedServices.CloneXTypedElement<Queue>(this);
        }


        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Default content model, since Queue carries attributes only.
            return ContentModelEntity.Default;
        }
    }
}
