/*
 * Gives a typed view of a Package element whose data sits entirely in attributes. Each property
 * looks up its attribute by name and parses it with a built-in XML Schema datatype. Its setter
 * writes through SetAttribute using the same datatype, so a value that is set and read back goes
 * through one conversion. No child elements exist, which is why the default content model is
 * returned and there is no local element map.
 */
using System;
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml.Schema;
using Xml.Schema.Linq;

namespace WelreRio.AspNetCoreBridge.Response
{
    public class Package : XTypedElement, IXMetaData
    {
        public static explicit operator Package(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Package>(xe, LinqToXsdTypeManager.Instance);
        }

        public Package()
        {
        }

        /// <summary>
        /// The result of Attribute, which is null when the attribute is missing, is passed straight
        /// to ParseValue as an xs:string.
        /// </summary>
        public string Path
        {
            get
            {
                XAttribute c = Attribute(XName.Get("Path", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Path", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public bool? Use32RuntimeOn64
        {
            get
            {
                // The nullable result lets callers tell a missing attribute (null) apart from an
                // explicit false. Only a present attribute is parsed, so under xs:boolean an
                // attribute of "1" reads as true.
                XAttribute c = Attribute(XName.Get("Use32RuntimeOn64", ""));
                if (c == null)
                    return null;
                return XTypedServices.ParseValue<bool>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
            }
            set
            {
                // The bool? value goes through the same xs:boolean datatype that the getter uses
                // to parse.
                SetAttribute(XName.Get("Use32RuntimeOn64", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
            }
        }

        public string ConnectionString
        {
            get
            {
                // The value is read as a plain xs:string, and this class does not check its
                // format.
                XAttribute c = Attribute(XName.Get("ConnectionString", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("ConnectionString", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string ConnectionType
        {
            get
            {
                // ConnectionType is a free string here, and nothing in this class restricts it to
                // a fixed set of values.
                XAttribute c = Attribute(XName.Get("ConnectionType", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("ConnectionType", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string Password
        {
            get
            {
                // Like the other string attributes, the value is parsed as an xs:string without
                // any extra step in this class.
                XAttribute c = Attribute(XName.Get("Password", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Password", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Package", ""); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Fragment; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement<Package>(this);
        }

        /// <summary>
        /// Package declares no child elements, so the default content model stands in for a
        /// sequence.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return ContentModelEntity.Default;
        }
    }
}
