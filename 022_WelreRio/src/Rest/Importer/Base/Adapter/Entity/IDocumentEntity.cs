/*
 * Top-level facts of a parsed specification: title, base URL, version and a settable template
 * resource name.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    using System;

    internal interface IDocumentEntity
    {
        string TemplateResourceName { get; set; }

        string Title { get; }
        string BaseUrl { get; }
        string Version { get; }
    }
}
