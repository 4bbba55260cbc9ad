/*
 * Field content kinds alphanumeric, numeric, binary and text, numbered from zero.
 */
namespace OftpConnector.data
{
    public enum FieldType
    {
        AlphaNumeric,
        Numeric,
        Binary,
        Text
    }
}
