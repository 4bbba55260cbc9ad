/*
 * Bit flags for XML schema facet restrictions; each member is a distinct power of two, so values
 * combine with bitwise OR.
 */
namespace Microsoft.Xml.XMLGen
{
    internal enum RestrictionFlags
    {
        Length = 1,
        MinLength = 2,
        MaxLength = 4,
        Pattern = 8,
        Enumeration = 16,
        WhiteSpace = 32,
        MaxInclusive = 64,
        MaxExclusive = 128,
        MinInclusive = 256,
        MinExclusive = 512,
        TotalDigits = 1024,
        FractionDigits = 2048
    }
}
