/*
 * Four format categories numbered 0 to 3, Core first and Other last.
 */
namespace App.Formats
{
    internal enum FormatCategory
    {
        Core = 0,
        HostDependent = 1,
        Variable = 2,
        Other = 3
    }
}
