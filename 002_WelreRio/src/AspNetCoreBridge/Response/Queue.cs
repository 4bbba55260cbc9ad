/*
 * Typed wrapper for one Queue element that holds only attributes: Name, Id and ConnectionString.
 * Each is read through the base element's Attribute and parsed with the XSD string datatype, and
 * written back through SetAttribute with that same datatype. There are no child elements, so the
 * type builds no element dictionary and returns the default content model. Queues.Queue lists
 * instances of this type.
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
    public class Queue : XTypedElement, IXMetaData
    {
        public static explicit operator Queue(XElement xe)
        {
            // Gives a Queue XElement a typed view through the shared type manager.
            return XTypedServices.ToXTypedElement<Queue>(xe, LinqToXsdTypeManager.Instance);
        }

        public Queue()
        {
        }

        public string Name
        {
            get
            {
                XAttribute a = Attribute(XName.Get("Name", ""));
                // Id and ConnectionString below follow the same pattern: look up the attribute by
                // name, then parse it with the string datatype.
                return XTypedServices.ParseValue<string>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                // Stores the value as the Name attribute using the same string datatype the getter
                // reads with.
                SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string Id
        {
            get
            {
                XAttribute a = Attribute(XName.Get("Id", ""));
                return XTypedServices.ParseValue<string>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Id", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string ConnectionString
        {
            get
            {
                XAttribute a = Attribute(XName.Get("ConnectionString", ""));
                // Returned as a string only, with no parsing beyond the string datatype and no
                // check of its contents in this class.
                return XTypedServices.ParseValue<string>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("ConnectionString", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Queue", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                // GlobalElement, like the other child wrappers, so only Configuration offers Load
                // and Save.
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
            return XTypedServices.CloneXTypedElement<Queue>(this);
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Default content model, in keeping with a type that declares no child elements.
            return ContentModelEntity.Default;
        }
    }
}
