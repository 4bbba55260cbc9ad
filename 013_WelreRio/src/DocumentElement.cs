using MongoDB.Bson;

/// <summary>
/// An element found in a document, together with its path and owning document.
/// </summary>
internal sealed class DocumentElement
{
    /// <summary>
    /// All three fields are readonly and set only in the constructor. Value reads through to the
    /// wrapped element each time rather than caching it.
    /// </summary>
    readonly BsonElement element;
    readonly string path;
    readonly BsonDocumentNode document;

    public DocumentElement(string path, BsonElement element, BsonDocumentNode document)
    {
        this.path = path;
        this.element = element;
        this.document = document;
    }

    public BsonElement BsonElement
    {
        get { return element; }
    }

    public BsonValue Value
    {
        get { return element.Value; }
    }

    public string Path
    {
        get { return path; }
    }

    public BsonDocumentNode Document
    {
        get { return document; }
    }
}
