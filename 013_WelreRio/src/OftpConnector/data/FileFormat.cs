/*
 * File record formats encoded as the character codes 'F', 'V', 'U' and 'T'.
 */
namespace OftpConnector.data
{
    public enum FileFormat
    {
        FixedRecords = 'F',
        VariableRecords = 'V',
        Binary = 'U',
        Text = 'T'
    }
}
