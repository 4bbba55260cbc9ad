/*
 * Three table operations, select, create new table and insert, numbered 0 to 2.
 */
namespace App.Formats
{
    internal enum TableOperation
    {
        Select = 0,
        CreateNewTable = 1,
        Insert = 2,
    }
}
