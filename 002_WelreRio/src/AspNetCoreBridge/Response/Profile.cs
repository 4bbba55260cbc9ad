/*
 * Models a Profile element that holds a list of Unit children plus string and integer attributes.
 * A static constructor builds a name-to-type map for Unit and a sequence content model, and every
 * instance shares them through the IXMetaData members. The Unit list is wrapped lazily and cached
 * in UnitField. Each attribute property reads and writes its own attribute directly, parsing it
 * with a built-in XML Schema type. The integer attributes come back as null when they are missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml.Schema;
using Xml.Schema.Linq;

namespace WelreRio.AspNetCoreBridge.Response
{
    public class Profile : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private XTypedList<Unit> UnitField;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;

        public static explicit operator Profile(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Profile>(xe, LinqToXsdTypeManager.Instance);
        }

        /// <summary>
        /// localElementDictionary has to be assigned before BuildElementDictionary runs, because
        /// that method adds to it. Reversing the two steps would make the type initializer fail.
        /// </summary>
        static Profile()
        {
            localElementDictionary = new Dictionary<XName, Type>();
            BuildElementDictionary();
            contentModel = new SequenceContentModelEntity(new NamedContentModelEntity(XName.Get("Unit", "")));
        }

        public Profile()
        {
        }

        public IList<Unit> Unit
        {
            get
            {
                // The first read creates the wrapper over this element's Unit children. Later
                // reads reuse the same object.
                if (UnitField == null)
                    UnitField = new XTypedList<Unit>(this, LinqToXsdTypeManager.Instance, XName.Get("Unit", ""));
                return UnitField;
            }
            set
            {
                // Assigning null resets only the cached wrapper. Unit children still in the
                // element are wrapped again on the next read.
                if (value == null)
                {
                    UnitField = null;
                    return;
                }

                if (UnitField == null)
                {
                    UnitField = XTypedList<Unit>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Unit", ""));
                    return;
                }

                // If a wrapper exists, SetList moves the items of value into it and keeps the same
                // list instance.
                XTypedServices.SetList<Unit>(UnitField, value);
            }
        }

        public string Name
        {
            get
            {
                // Name is read as an xs:string through ParseValue, with whatever Attribute
                // returns, null included.
                XAttribute c = Attribute(XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string LogConfigFile
        {
            get
            {
                // LogConfigFile is kept as a plain string, and this class does not check it as a
                // path.
                XAttribute c = Attribute(XName.Get("LogConfigFile", ""));
                return XTypedServices.ParseValue<string>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("LogConfigFile", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public int? Timeout
        {
            get
            {
                // A missing attribute gives null instead of a parsed value. A present one is
                // parsed as xs:int, a 32-bit type, so "120" reads as 120, but a value such as
                // 3000000000 cannot be represented.
                XAttribute c = Attribute(XName.Get("Timeout", ""));
                if (c == null)
                    return null;
                return XTypedServices.ParseValue<int>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                // The int? value is written with the same xs:int datatype that the getter uses.
                SetAttribute(XName.Get("Timeout", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public int? BatchSize
        {
            get
            {
                // BatchSize follows the Timeout pattern: null when the attribute is absent,
                // otherwise an xs:int parse of its text.
                XAttribute c = Attribute(XName.Get("BatchSize", ""));
                if (c == null)
                    return null;
                return XTypedServices.ParseValue<int>(c, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                SetAttribute(XName.Get("BatchSize", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get { return localElementDictionary; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Profile", ""); }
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
            return XTypedServices.CloneXTypedElement<Profile>(this);
        }

        private static void BuildElementDictionary()
        {
            // Registers the Unit child name against the Unit class so that typed children can be
            // created.
            localElementDictionary.Add(XName.Get("Unit", ""), typeof(Unit));
        }

        /// <summary>
        /// Returns the sequence model built once in the static constructor, which names Unit as the
        /// child element.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
    }
}
