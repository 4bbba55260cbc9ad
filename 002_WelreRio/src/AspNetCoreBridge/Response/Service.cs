/*
 * Typed wrapper for one Service element. It has three single children, Package, Inputs and
 * Outputs, which are read and replaced by name through GetElement and SetElement. It also has
 * string attributes Name, Tags and StreamingMode and optional integer attributes Timeout,
 * BatchSize and Concurrency. The integer getters return null when their attribute is absent and
 * otherwise parse it as an XSD int. An implicit conversion accepts a Service from the
 * DataModel.Configuration namespace by rewrapping its untyped element with this type. The static
 * constructor registers the child types once in the static dictionary for the runtime.
 */
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Collections.Generic;
using Xml.Schema.Linq;
using System;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
namespace WelreRio.AspNetCoreBridge.Response
{
    public class Service : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        /// <summary>
        /// Takes the other object's Untyped XElement and passes it through the explicit XElement
        /// operator below, so the result is built by ToXTypedElement. A null argument throws
        /// NullReferenceException at the Untyped access.
        /// </summary>
        public static implicit operator Service(WelreRio.Bridge.AspNetCore.DataModel.Configuration.Service service)
        {
            return ((Service)(service.Untyped));
        }

        public static explicit operator Service(XElement xe)
        {
            // Gives a Service XElement a typed view through the shared type manager.
            return XTypedServices.ToXTypedElement<Service>(xe, LinqToXsdTypeManager.Instance);
        }

        static Service()
        {
            BuildElementDictionary();
        }

        public Service()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get
            {
                return localElementDictionary;
            }
        }

        /// <summary>
        /// Fully qualified so the property binds to the Package type in the Response namespace,
        /// whatever the imported DataModel namespace declares.
        /// </summary>
        public WelreRio.AspNetCoreBridge.Response.Package Package
        {
            get
            {
                XElement e = GetElement(XName.Get("Package", ""));
                return (WelreRio.AspNetCoreBridge.Response.Package)e;
            }
            set
            {
                // Stores the given wrapper's element as this Service's Package child.
                SetElement(XName.Get("Package", ""), value);
            }
        }

        public Inputs Inputs
        {
            get
            {
                XElement e = GetElement(XName.Get("Inputs", ""));
                // Inputs and Outputs follow the same get-by-name and cast pattern as Package.
                return (Inputs)e;
            }
            set
            {
                SetElement(XName.Get("Inputs", ""), value);
            }
        }

        public Outputs Outputs
        {
            get
            {
                XElement e = GetElement(XName.Get("Outputs", ""));
                return (Outputs)e;
            }
            set
            {
                SetElement(XName.Get("Outputs", ""), value);
            }
        }

        public string Name
        {
            get
            {
                XAttribute a = Attribute(XName.Get("Name", ""));
                // Name, Tags and StreamingMode are all read as XSD strings, with no further
                // parsing or splitting done in this class.
                return XTypedServices.ParseValue<string>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string Tags
        {
            get
            {
                XAttribute a = Attribute(XName.Get("Tags", ""));
                return XTypedServices.ParseValue<string>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Tags", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public System.Nullable<int> Timeout
        {
            get
            {
                XAttribute a = Attribute(XName.Get("Timeout", ""));
                // An absent attribute gives null without any parsing, which lets callers tell an
                // attribute that is not set apart from one set to 0.
                if ((a == null))
                {
                    return default(System.Nullable<int>);
                }
                // A present value is parsed with the XSD int datatype, so Timeout="30" reads back
                // as 30.
                return XTypedServices.ParseValue<int>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                // Writes through the same int datatype the getter uses; the nullable is passed
                // straight on to SetAttribute.
                SetAttribute(XName.Get("Timeout", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public System.Nullable<int> BatchSize
        {
            get
            {
                XAttribute a = Attribute(XName.Get("BatchSize", ""));
                // Same rule as Timeout: no BatchSize attribute means null, and any other value is
                // parsed as an int.
                if ((a == null))
                {
                    return default(System.Nullable<int>);
                }
                return XTypedServices.ParseValue<int>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("BatchSize", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public System.Nullable<int> Concurrency
        {
            get
            {
                // Concurrency follows the same pattern: null when the attribute is absent, an int
                // otherwise.
                XAttribute a = Attribute(XName.Get("Concurrency", ""));
                if ((a == null))
                {
                    return default(System.Nullable<int>);
                }
                return XTypedServices.ParseValue<int>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Concurrency", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public string StreamingMode
        {
            get
            {
                XAttribute a = Attribute(XName.Get("StreamingMode", ""));
                // StreamingMode is taken as a free string, and this class does not check it
                // against any set of allowed values.
                return XTypedServices.ParseValue<string>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("StreamingMode", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Service", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                // GlobalElement, so Service instances come from Services.Service or from the
                // conversions above rather than from a Load of their own.
                return SchemaOrigin.GlobalElement;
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
            return XTypedServices.CloneXTypedElement<Service>(this);
        }

        private static void BuildElementDictionary()
        {
            // Uses the same fully qualified Package type that the Package property casts to, so
            // the runtime and the property agree on the wrapper for that child.
            localElementDictionary.Add(XName.Get("Package", ""), typeof(WelreRio.AspNetCoreBridge.Response.Package));
            localElementDictionary.Add(XName.Get("Inputs", ""), typeof(Inputs));
            localElementDictionary.Add(XName.Get("Outputs", ""), typeof(Outputs));
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Default content model, because no sequence is built for the Package, Inputs and
            // Outputs children.
            return ContentModelEntity.Default;
        }
    }
}
