using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Microsoft.Xml.XMLGen
{
	/// <summary>
	/// Writes a sample instance document of a schema: every element and attribute, each element
	/// repeated up to MaxThreshold times, with a sample value of its simple type.
	/// </summary>
	public class XmlSampleGenerator
	{
		private readonly XmlSchemaSet m_schemaSet = new XmlSchemaSet();
		private readonly XmlQualifiedName m_rootElement;
		private readonly string m_dateTimeFormat;
		private readonly Stack<XmlSchemaType> m_typesInProgress = new Stack<XmlSchemaType>();

		public XmlSampleGenerator(XmlSchema schema, XmlQualifiedName rootElement, string dateTimeFormat)
		{
			m_schemaSet.Add(schema);
			m_schemaSet.Compile();
			m_rootElement = rootElement;
			m_dateTimeFormat = dateTimeFormat;
			MaxThreshold = 5;
		}

		/// <summary>Most occurrences written for a repeatable element.</summary>
		public int MaxThreshold { get; set; }

		public void WriteXml(XmlWriter writer)
		{
			XmlSchemaElement root = null;
			if (m_rootElement != null && !m_rootElement.IsEmpty)
				root = m_schemaSet.GlobalElements[m_rootElement] as XmlSchemaElement;
			if (root == null)
				root = m_schemaSet.GlobalElements.Values.OfType<XmlSchemaElement>().FirstOrDefault(e => !e.IsAbstract);
			if (root == null)
				throw new XmlSchemaException("The schema has no global element to generate.");
			writer.WriteStartDocument();
			WriteElement(writer, root);
			writer.WriteEndDocument();
			writer.Flush();
		}

		private void WriteElement(XmlWriter writer, XmlSchemaElement element)
		{
			var type = element.ElementSchemaType;
			// A type already being written further up is recursive: it stops here.
			if (type is XmlSchemaComplexType && m_typesInProgress.Contains(type))
				return;
			var name = element.QualifiedName;
			writer.WriteStartElement(name.Name, name.Namespace);
			if (type is XmlSchemaComplexType complexType)
			{
				m_typesInProgress.Push(type);
				foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values)
				{
					if (attribute.Use == XmlSchemaUse.Prohibited)
						continue;
					writer.WriteAttributeString(attribute.QualifiedName.Name, attribute.QualifiedName.Namespace,
						attribute.FixedValue ?? attribute.DefaultValue ?? SampleValue(attribute.AttributeSchemaType));
				}
				if (complexType.ContentType == XmlSchemaContentType.TextOnly)
					writer.WriteString(SampleValue(complexType.BaseXmlSchemaType as XmlSchemaSimpleType ?? (object)complexType.Datatype));
				else
					WriteParticle(writer, complexType.ContentTypeParticle);
				m_typesInProgress.Pop();
			}
			else
			{
				writer.WriteString(element.FixedValue ?? element.DefaultValue ?? SampleValue(type as XmlSchemaSimpleType ?? (object)element.ElementSchemaType?.Datatype));
			}
			writer.WriteEndElement();
		}

		private void WriteParticle(XmlWriter writer, XmlSchemaParticle particle)
		{
			if (particle == null || particle.MaxOccurs == 0)
				return;
			int count = (int)Math.Max(1, Math.Min(particle.MaxOccurs, MaxThreshold));
			for (int i = 0; i < count; i++)
			{
				switch (particle)
				{
					case XmlSchemaElement element:
						WriteElement(writer, element);
						break;
					case XmlSchemaChoice choice:
						// One branch makes a valid instance: the first one.
						WriteParticle(writer, choice.Items.OfType<XmlSchemaParticle>().FirstOrDefault());
						break;
					case XmlSchemaGroupBase group:
						foreach (XmlSchemaParticle item in group.Items)
							WriteParticle(writer, item);
						break;
				}
			}
		}

		private string SampleValue(object type)
		{
			if (type is XmlSchemaSimpleType simpleType)
			{
				if (simpleType.Content is XmlSchemaSimpleTypeRestriction restriction)
				{
					var enumeration = restriction.Facets.OfType<XmlSchemaEnumerationFacet>().FirstOrDefault();
					if (enumeration != null)
						return enumeration.Value;
				}
				type = simpleType.Datatype;
			}
			var datatype = type as XmlSchemaDatatype;
			switch (datatype?.TypeCode ?? XmlTypeCode.String)
			{
				case XmlTypeCode.Boolean:
					return "true";
				case XmlTypeCode.Decimal:
				case XmlTypeCode.Float:
				case XmlTypeCode.Double:
				case XmlTypeCode.Integer:
				case XmlTypeCode.NonNegativeInteger:
				case XmlTypeCode.PositiveInteger:
				case XmlTypeCode.Long:
				case XmlTypeCode.Int:
				case XmlTypeCode.Short:
				case XmlTypeCode.Byte:
				case XmlTypeCode.UnsignedLong:
				case XmlTypeCode.UnsignedInt:
				case XmlTypeCode.UnsignedShort:
				case XmlTypeCode.UnsignedByte:
					return "1";
				case XmlTypeCode.NegativeInteger:
				case XmlTypeCode.NonPositiveInteger:
					return "-1";
				case XmlTypeCode.Date:
					return new DateTime(2000, 1, 1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case XmlTypeCode.Time:
					return "00:00:00";
				case XmlTypeCode.DateTime:
					return new DateTime(2000, 1, 1).ToString(string.IsNullOrEmpty(m_dateTimeFormat) ? "yyyy-MM-ddTHH:mm:ss" : m_dateTimeFormat, CultureInfo.InvariantCulture);
				case XmlTypeCode.Duration:
					return "P1D";
				case XmlTypeCode.Base64Binary:
					return "AA==";
				case XmlTypeCode.HexBinary:
					return "00";
				case XmlTypeCode.AnyUri:
					return "http://localhost/";
				default:
					return "text";
			}
		}
	}
}
