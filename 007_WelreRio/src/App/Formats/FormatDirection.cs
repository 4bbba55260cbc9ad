/*
 * Tells formats from informats, with Format as the zero default value.
 */
namespace App.Formats
{
    internal enum FormatDirection
    {
        Format = 0,
        Informat = 1,
    }
}
