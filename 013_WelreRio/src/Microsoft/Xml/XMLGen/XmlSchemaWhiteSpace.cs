/*
 * Whitespace handling modes for schema values, numbered zero to two.
 */
namespace Microsoft.Xml.XMLGen
{
    internal enum XmlSchemaWhiteSpace
    {
        Preserve = 0,
        Replace = 1,
        Collapse = 2
    }
}
