// Stand-in for the LinqToXsd runtime: parsing, wrapping, cloning, loading and saving of typed elements.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Xml.Schema.Linq
{
    public static class XTypedServices
    {
        /// <summary>The shared empty mapping for type managers without root content types.</summary>
        public static readonly Dictionary<Type, Type> EmptyTypeMappingDictionary = new Dictionary<Type, Type>();

        internal static string ToXmlString(object value)
        {
            switch (value)
            {
                case string s: return s;
                case bool b: return b ? "true" : "false";
                case DateTime d: return XmlConvert.ToString(d, XmlDateTimeSerializationMode.RoundtripKind);
                case TimeSpan t: return XmlConvert.ToString(t);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        private static T Convert<T>(string text, XmlSchemaDatatype datatype)
        {
            object parsed = datatype != null ? datatype.ParseValue(text, new NameTable(), null) : text;
            if (parsed is T typed)
                return typed;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)System.Convert.ChangeType(parsed, target, CultureInfo.InvariantCulture);
        }

        public static T ParseValue<T>(XAttribute attribute, XmlSchemaDatatype datatype)
            => attribute == null ? default(T) : Convert<T>(attribute.Value, datatype);

        public static T ParseValue<T>(XAttribute attribute, XmlSchemaDatatype datatype, T defaultValue)
            => attribute == null ? defaultValue : Convert<T>(attribute.Value, datatype);

        public static T ParseValue<T>(XElement element, XmlSchemaDatatype datatype)
            => element == null ? default(T) : Convert<T>(element.Value, datatype);

        public static T ToXTypedElement<T>(XElement xe, ILinqToXsdTypeManager typeManager) where T : XTypedElement, new()
        {
            if (xe == null)
                return null;
            return new T { Untyped = xe };
        }

        /// <summary>Wraps an element as the type its name maps to among the manager's global elements or types.</summary>
        public static XTypedElement ToXTypedElement(XElement xe, ILinqToXsdTypeManager typeManager)
        {
            if (xe == null)
                return null;
            Type type = null;
            if (typeManager?.GlobalElementDictionary?.TryGetValue(xe.Name, out type) != true)
                typeManager?.GlobalTypeDictionary?.TryGetValue(xe.Name, out type);
            if (type == null)
                return null;
            var typed = (XTypedElement)Activator.CreateInstance(type);
            typed.Untyped = xe;
            return typed;
        }

        /// <summary>A wrapper element (W) around its content type (C): the wrapper shares the element with its content.</summary>
        public static W ToXTypedElement<W, C>(XElement xe, ILinqToXsdTypeManager typeManager)
            where W : XTypedElement, new() where C : XTypedElement, new()
        {
            if (xe == null)
                return null;
            return new W { Untyped = xe };
        }

        public static T CloneXTypedElement<T>(T source) where T : XTypedElement
        {
            if (source == null)
                return null;
            var clone = (T)Activator.CreateInstance(source.GetType());
            clone.Untyped = new XElement(source.Untyped);
            return clone;
        }

        public static XTypedElement GetCloneIfRooted(XTypedElement element)
        {
            if (element == null || element.Untyped.Parent == null && element.Untyped.Document == null)
                return element;
            return element.Clone();
        }

        /// <summary>Gives the wrapper the content's element, renamed to the wrapper's schema name.</summary>
        public static void SetName(XTypedElement wrapper, XTypedElement content)
        {
            var name = (wrapper as IXMetaData)?.SchemaName;
            if (name != null)
                content.Untyped.Name = name;
            wrapper.Untyped = content.Untyped;
        }

        public static void SetList<T>(XTypedList<T> list, IEnumerable<T> values) where T : XTypedElement
        {
            var items = new List<T>(values);
            list.Clear();
            foreach (var item in items)
                list.Add(item);
        }

        public static void Save(string xmlFile, XElement element) => element.Save(xmlFile);
        public static void Save(TextWriter textWriter, XElement element) => element.Save(textWriter);
        public static void Save(XmlWriter xmlWriter, XElement element) => element.Save(xmlWriter);

        public static T Load<T>(string xmlFile) where T : XTypedElement, new() => ToXTypedElement<T>(XElement.Load(xmlFile), null);
        public static T Load<T>(TextReader reader) where T : XTypedElement, new() => ToXTypedElement<T>(XElement.Load(reader), null);
        public static T Parse<T>(string xml) where T : XTypedElement, new() => ToXTypedElement<T>(XElement.Parse(xml), null);

        public static W Load<W, C>(string xmlFile, ILinqToXsdTypeManager typeManager)
            where W : XTypedElement, new() where C : XTypedElement, new()
            => ToXTypedElement<W, C>(XElement.Load(xmlFile), typeManager);

        public static W Load<W, C>(TextReader reader, ILinqToXsdTypeManager typeManager)
            where W : XTypedElement, new() where C : XTypedElement, new()
            => ToXTypedElement<W, C>(XElement.Load(reader), typeManager);

        public static W Parse<W, C>(string xml, ILinqToXsdTypeManager typeManager)
            where W : XTypedElement, new() where C : XTypedElement, new()
            => ToXTypedElement<W, C>(XElement.Parse(xml), typeManager);
    }
}
