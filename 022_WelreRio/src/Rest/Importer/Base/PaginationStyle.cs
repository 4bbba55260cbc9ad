/*
 * How an API pages its results: not at all, by offset, or by page.
 */
namespace WelreRio.Rest.Importer.Base
{
    internal enum PaginationStyle
    {
        None,
        Offset,
        Page
    }
}
