/*
 * HTTP verbs of imported actions, with OTHER alongside the five named ones.
 */
namespace WelreRio.Rest.Importer.Base
{
    internal enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH,
        OTHER
    }
}
