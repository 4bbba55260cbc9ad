// Stand-in for the LinqToXsd runtime: the typed-element base class that generated classes derive from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Xml.Schema.Linq
{
    public enum SchemaOrigin { None, Unknown, Fragment, Element, LocalElement, Local, LocalDeclaration, GlobalElement, LoadedFromSchema, DocRoot, Xsd, CS }

    public interface ILinqToXsdTypeManager
    {
        XmlSchemaSet Schemas { get; set; }
        Dictionary<XName, Type> GlobalTypeDictionary { get; }
        Dictionary<XName, Type> GlobalElementDictionary { get; }
        Dictionary<Type, Type> RootContentTypeMapping { get; }
    }

    public interface IXMetaData
    {
        Dictionary<XName, Type> LocalElementsDictionary => null;
        XTypedElement Content => null;
        XName SchemaName { get; }
        SchemaOrigin TypeOrigin => SchemaOrigin.Unknown;
        ILinqToXsdTypeManager TypeManager => null;
        ContentModelEntity GetContentModel() => ContentModelEntity.Default;
    }

    public class XTypedElement
    {
        private XElement m_element;

        /// <summary>The element this typed view reads and writes; created on first use with the schema name.</summary>
        public virtual XElement Untyped
        {
            get
            {
                if (m_element == null)
                    m_element = new XElement((this as IXMetaData)?.SchemaName ?? XName.Get(GetType().Name));
                return m_element;
            }
            set { m_element = value; }
        }

        public static explicit operator XTypedElement(XElement xe) => xe == null ? null : new XTypedElement { Untyped = xe };

        public virtual XTypedElement Clone() => XTypedServices.CloneXTypedElement(this);

        public XElement GetElement(XName name) => Untyped.Element(name);

        public XAttribute Attribute(XName name) => Untyped.Attribute(name);

        public void SetElement(XName name, XTypedElement value)
        {
            var existing = Untyped.Element(name);
            if (value == null)
            {
                existing?.Remove();
                return;
            }
            var element = value.Untyped;
            if (element.Parent != null && element.Parent != Untyped)
            {
                element = new XElement(element);
                value.Untyped = element;
            }
            element.Name = name;
            if (existing == element)
                return;
            if (existing != null)
                existing.ReplaceWith(element);
            else
                Untyped.Add(element);
        }

        public void SetAttribute(XName name, object value, XmlSchemaDatatype datatype)
        {
            Untyped.SetAttributeValue(name, value == null ? null : XTypedServices.ToXmlString(value));
        }

        public void SetValue(object value, XmlSchemaDatatype datatype)
        {
            Untyped.Value = value == null ? string.Empty : XTypedServices.ToXmlString(value);
        }

        public override string ToString() => Untyped.ToString();
    }
}
