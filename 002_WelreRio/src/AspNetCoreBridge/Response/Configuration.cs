/*
 * Typed wrapper over the root Configuration XML element, built on the LinqToXsd runtime. The
 * Queues, Profiles and Services properties read and replace single child elements through the base
 * element's GetElement and SetElement. Each child is turned into its typed form by that child
 * type's explicit XElement operator, and XSDVersion is kept as a decimal attribute. The static
 * dictionary, filled once by the static constructor, tells the runtime which CLR type belongs to
 * each child name. This type reports itself as a document root, so it is the one that carries
 * Load, Parse and Save for the whole tree.
 */
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml;
using System.Collections.Generic;
using Xml.Schema.Linq;
using System.IO;
using System;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
namespace WelreRio.AspNetCoreBridge.Response
{
    public class Configuration : XTypedElement, IXMetaData
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();

        /// <summary>
        /// Gives an existing XElement a typed Configuration view through the shared type manager;
        /// each child type offers the same kind of operator.
        /// </summary>
        public static explicit operator Configuration(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Configuration>(xe, LinqToXsdTypeManager.Instance);
        }

        static Configuration()
        {
            BuildElementDictionary();
        }

        public Configuration()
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

        public Queues Queues
        {
            get
            {
                XElement e = GetElement(XName.Get("Queues", ""));
                // GetElement looks up the child by name, and the cast goes through the explicit
                // XElement operator of Queues to produce the typed wrapper.
                return (Queues)e;
            }
            set
            {
                // Puts the given wrapper's element under this one as its Queues child.
                SetElement(XName.Get("Queues", ""), value);
            }
        }

        public Profiles Profiles
        {
            get
            {
                XElement e = GetElement(XName.Get("Profiles", ""));
                return (Profiles)e;
            }
            set
            {
                SetElement(XName.Get("Profiles", ""), value);
            }
        }

        public Services Services
        {
            get
            {
                XElement e = GetElement(XName.Get("Services", ""));
                return (Services)e;
            }
            set
            {
                SetElement(XName.Get("Services", ""), value);
            }
        }

        public decimal XSDVersion
        {
            get
            {
                XAttribute a = Attribute(XName.Get("XSDVersion", ""));
                // The attribute text is parsed with the XSD decimal datatype, so an attribute
                // written as "1.5" comes back as 1.5m.
                return XTypedServices.ParseValue<decimal>(a, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal).Datatype);
            }
            set
            {
                // Writes through the same decimal datatype the getter parses with, so a value that
                // is set reads back as the same number.
                SetAttribute(XName.Get("XSDVersion", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Decimal).Datatype);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get
            {
                return XName.Get("Configuration", "");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get
            {
                // DocRoot marks this as a document root, unlike Profiles, Queues, Services, Queue
                // and Service, which report GlobalElement.
                return SchemaOrigin.DocRoot;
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

        public void Save(string xmlFile)
        {
            // Writes the untyped element that the typed properties edit, so every change made
            // through them appears in the output.
            XTypedServices.Save(xmlFile, Untyped);
        }

        public void Save(TextWriter tw)
        {
            XTypedServices.Save(tw, Untyped);
        }

        public void Save(XmlWriter xmlWriter)
        {
            XTypedServices.Save(xmlWriter, Untyped);
        }

        public static Configuration Load(string xmlFile)
        {
            // Load and Parse read a whole document from a file path, a reader or a string and
            // return it typed as this root class.
            return XTypedServices.Load<Configuration>(xmlFile);
        }

        public static Configuration Load(TextReader xmlFile)
        {
            return XTypedServices.Load<Configuration>(xmlFile);
        }

        public static Configuration Parse(string xml)
        {
            return XTypedServices.Parse<Configuration>(xml);
        }

        public override XTypedElement Clone()
        {
            // Produces a separate typed Configuration through the runtime's clone helper rather
            // than returning this instance.
            return XTypedServices.CloneXTypedElement<Configuration>(this);
        }

        private static void BuildElementDictionary()
        {
            // Registers the three child names. Dictionary.Add would throw on a repeated name, but
            // the static constructor runs once per type, so each name is added only once.
            localElementDictionary.Add(XName.Get("Queues", ""), typeof(Queues));
            localElementDictionary.Add(XName.Get("Profiles", ""), typeof(Profiles));
            localElementDictionary.Add(XName.Get("Services", ""), typeof(Services));
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Returns the default content model, because no sequence is built for this type,
            // unlike Profiles, Queues and Services.
            return ContentModelEntity.Default;
        }
    }
}
