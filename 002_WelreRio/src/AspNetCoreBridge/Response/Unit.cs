/*
 * Wraps a Unit element described only by attributes, with no child elements. Each property maps to
 * one attribute, parsed and written with a built-in XML Schema datatype. Three integer attributes
 * behave differently. MinNumberOfRunners and MaxMemory are nullable and return null when absent.
 * SqlVersion is parsed with no missing-attribute branch. KeepAliveInterval falls back to a stored
 * default. Casting from XElement and cloning both go through the shared LinqToXsd type manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Xml.Schema.Linq;

namespace WelreRio.AspNetCoreBridge.Response
{
    public class Unit : XTypedElement, IXMetaData
    {
        /// <summary>
        /// Parsed once from "30" with XmlConvert when the type initializes, giving 30. The
        /// KeepAliveInterval getter passes it as its fallback.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static int KeepAliveIntervalDefaultValue = XmlConvert.ToInt32("30");

        public static explicit operator Unit(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Unit>(xe, LinqToXsdTypeManager.Instance);
        }

        public Unit() 
        {
        }

        public string Name
        {
            get
            {
                // Name goes through ParseValue as an xs:string, with no null check before the
                // call.
                XAttribute c = Attribute(XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public int? MinNumberOfRunners
        {
            get
            {
                // Returns null when the attribute is absent. A present attribute is parsed as
                // xs:int, so "4" reads as 4.
                XAttribute c = Attribute(XName.Get("MinNumberOfRunners", ""));
                if (c == null)
                    return null;
                return XTypedServices.ParseValue<int>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("MinNumberOfRunners", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public int? MaxMemory
        {
            get
            {
                // MaxMemory uses the same nullable pattern: no attribute means null, otherwise the
                // text is parsed as a 32-bit xs:int.
                XAttribute c = Attribute(XName.Get("MaxMemory", ""));
                if (c == null)
                    return null;
                return XTypedServices.ParseValue<int>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("MaxMemory", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public string Queue
        {
            get
            {
                // Queue is stored as plain text, and this class does not check it against any list
                // of queues.
                XAttribute c = Attribute(XName.Get("Queue", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Queue", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public int SqlVersion
        {
            get
            {
                // Unlike the nullable integer properties, this getter has no branch for a missing
                // attribute. It passes the attribute straight to ParseValue as an xs:int.
                XAttribute c = Attribute(XName.Get("SqlVersion", ""));
                return XTypedServices.ParseValue<int>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                // The setter takes a plain int, so it cannot be given null.
                SetAttribute(XName.Get("SqlVersion", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public string Tags
        {
            get
            {
                // Tags is read as a single string, and this class does not split it into separate
                // values.
                XAttribute c = Attribute(XName.Get("Tags", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Tags", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string LogConfigFile
        {
            get
            {
                XAttribute c = Attribute(XName.Get("LogConfigFile", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("LogConfigFile", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string StreamingMode
        {
            get
            {
                XAttribute c = Attribute(XName.Get("StreamingMode", ""));
                // StreamingMode is a free string, and nothing here limits it to particular modes.
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("StreamingMode", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public int KeepAliveInterval
        {
            get
            {
                XAttribute c = Attribute(XName.Get("KeepAliveInterval", ""));
                // The overload that takes a default receives KeepAliveIntervalDefaultValue, so an
                // element without this attribute reads as 30.
                return XTypedServices.ParseValue<int>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype, KeepAliveIntervalDefaultValue);
            }
            set
            {
                // Setting 30 still writes an explicit attribute. Only an absent attribute takes
                // the default path in the getter.
                SetAttribute(XName.Get("KeepAliveInterval", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public string ProcessStartInfo
        {
            get
            {
                XAttribute c = Attribute(XName.Get("ProcessStartInfo", ""));
                // ProcessStartInfo is kept as text, and this class does not parse it any further.
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("ProcessStartInfo", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Unit", ""); }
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
            return XTypedServices.CloneXTypedElement<Unit>(this);
        }

        /// <summary>
        /// Unit has no child elements, so the default content model is reported and no local
        /// element map is provided.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return ContentModelEntity.Default;
        }
    }
}
