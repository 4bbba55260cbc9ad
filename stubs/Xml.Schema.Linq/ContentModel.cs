// Stand-in for the LinqToXsd runtime: content models and simple-type validators that generated classes declare.
using System;
using System.Xml.Linq;
using System.Xml.Schema;

namespace Xml.Schema.Linq
{
    public class ContentModelEntity
    {
        public static readonly ContentModelEntity Default = new ContentModelEntity();
    }

    public class NamedContentModelEntity : ContentModelEntity
    {
        public NamedContentModelEntity(XName name) { Name = name; }
        public XName Name { get; }
    }

    public class SequenceContentModelEntity : ContentModelEntity
    {
        public SequenceContentModelEntity(params ContentModelEntity[] items) { Items = items; }
        public ContentModelEntity[] Items { get; }
    }

    public class ChoiceContentModelEntity : ContentModelEntity
    {
        public ChoiceContentModelEntity(params ContentModelEntity[] items) { Items = items; }
        public ContentModelEntity[] Items { get; }
    }

    public enum XmlSchemaWhiteSpace { Preserve, Replace, Collapse }

    [Flags]
    public enum RestrictionFlags
    {
        Length = 1, MinLength = 2, MaxLength = 4, Pattern = 8, Enumeration = 16, WhiteSpace = 32,
        MaxInclusive = 64, MaxExclusive = 128, MinInclusive = 256, MinExclusive = 512, TotalDigits = 1024, FractionDigits = 2048
    }

    public class RestrictionFacets
    {
        public RestrictionFacets(RestrictionFlags flags, object[] enumeration, int fractionDigits, int length,
            object maxExclusive, object maxInclusive, int maxLength, object minExclusive, object minInclusive,
            int minLength, object[] patterns, int totalDigits, XmlSchemaWhiteSpace whiteSpace)
        {
            Flags = flags; Enumeration = enumeration; FractionDigits = fractionDigits; Length = length;
            MaxExclusive = maxExclusive; MaxInclusive = maxInclusive; MaxLength = maxLength;
            MinExclusive = minExclusive; MinInclusive = minInclusive; MinLength = minLength;
            Patterns = patterns; TotalDigits = totalDigits; WhiteSpace = whiteSpace;
        }

        public RestrictionFlags Flags { get; }
        public object[] Enumeration { get; }
        public int FractionDigits { get; }
        public int Length { get; }
        public object MaxExclusive { get; }
        public object MaxInclusive { get; }
        public int MaxLength { get; }
        public object MinExclusive { get; }
        public object MinInclusive { get; }
        public int MinLength { get; }
        public object[] Patterns { get; }
        public int TotalDigits { get; }
        public XmlSchemaWhiteSpace WhiteSpace { get; }
    }

    public abstract class SimpleTypeValidator
    {
        protected SimpleTypeValidator(XmlSchemaSimpleType type, RestrictionFacets facets) { SchemaType = type; Facets = facets; }
        public XmlSchemaSimpleType SchemaType { get; }
        public RestrictionFacets Facets { get; }
    }

    public class AtomicSimpleTypeValidator : SimpleTypeValidator
    {
        public AtomicSimpleTypeValidator(XmlSchemaSimpleType type, RestrictionFacets facets) : base(type, facets) { }
    }
}

namespace Xml.Schema.Linq
{
    public class LinqToXsdException : System.Exception
    {
        public LinqToXsdException(string message) : base(message) { }
    }
}
