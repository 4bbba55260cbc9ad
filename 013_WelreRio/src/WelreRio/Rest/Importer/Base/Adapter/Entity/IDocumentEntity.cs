namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    interface IDocumentEntity
    {
        /// <summary>
        /// This is the only settable member; the others come from the parsed API specification.
        /// </summary>
        string TemplateResourceName { get; set; }

        /// <summary>
        /// Title of the API
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Base URL of the Endpoint
        /// </summary>
        string BaseUrl { get; }

        /// <summary>
        /// API specification version
        /// </summary>
        string Version { get; }
    }
}
