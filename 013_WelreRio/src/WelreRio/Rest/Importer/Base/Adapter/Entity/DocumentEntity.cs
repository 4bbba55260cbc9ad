/*
 * Carries the top-level facts of an imported document: title, optional version, base URL and a
 * template resource name. Only the template resource name can change after construction.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal sealed class DocumentEntity : IDocumentEntity
    {
        private string templateResourceName;

        /// <summary>
        /// These are read-only after construction and are set once by whichever constructor runs.
        /// </summary>
        private readonly string title;
        private readonly string baseUrl;
        private readonly string version;

        public DocumentEntity(string title, string version, string baseUrl, string templateResourceName)
        {
            this.title = title;
            this.version = version;
            this.baseUrl = baseUrl;
            TemplateResourceName = templateResourceName;
        }

        /// <summary>
        /// Used for documents without a version, in which case Version is null.
        /// </summary>
        public DocumentEntity(string title, string baseUrl, string templateResourceName) : this(title, null, baseUrl, templateResourceName)
        {
        }

        public string TemplateResourceName
        {
            get { return templateResourceName; }
            set { templateResourceName = value; }
        }

        public string Title
        {
            get { return title; }
        }

        public string BaseUrl
        {
            get { return baseUrl; }
        }

        public string Version
        {
            get { return version; }
        }
    }
}
