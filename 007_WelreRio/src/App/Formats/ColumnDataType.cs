/*
 * Three column data kinds, character, date and date-time, numbered 0 to 2.
 */
namespace App.Formats
{
    internal enum ColumnDataType
    {
        Char = 0,
        Date = 1,
        DateTime = 2,
    }
}
