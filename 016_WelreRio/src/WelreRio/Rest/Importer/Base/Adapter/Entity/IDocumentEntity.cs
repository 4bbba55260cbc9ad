/*
 * Carries a document's title, base URL, version and template resource name, as passed to AddBase.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{ 
    interface IDocumentEntity
    {
        string TemplateResourceName { get; set; }

        string Title { get; }

        string BaseUrl { get; }

        string Version { get; }
    }
}
