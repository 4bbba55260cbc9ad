/*
 * Where a parameter is placed in an HTTP request: query, header, path, cookie or body.
 */
namespace WelreRio.Rest.Importer.Base
{
    internal enum DataLocation
    {
        Query,
        Header,
        Path,
        Cookie,
        Body
    }
}
