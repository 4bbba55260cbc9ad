/*
 * Holds one BSON document, or one representative element of an array of documents, as a node. The
 * node keeps its elements indexed by path and the child nodes that stand for arrays of documents
 * inside it. Children are made through CreateArrayElementRepresentative, which links each one to
 * the ElementNode of its array, and ParentDocument follows that link back.
 */
using System.Collections.Generic;
using System.Linq;

using MongoDB.Bson;

internal sealed class DocumentNode
{
    private readonly BsonDocument sourceDocument;

    private string path;

    private ElementNode parentArrayElement;

    private readonly List<ElementNode> elements = new List<ElementNode>();

    private readonly List<DocumentNode> childArrayRepresentatives = new List<DocumentNode>();

    private readonly Dictionary<string, ElementNode> elementsByPath = new Dictionary<string, ElementNode>();


    /// <summary>
    /// Indexes the new element by its Path; a second element with the same path makes
    /// Dictionary.Add throw.
    /// </summary>
    public ElementNode AddElement(string path, BsonElement bsonElement)
    {
        ElementNode element = new ElementNode(path, bsonElement, this);

        this.elements.Add(element);

        this.elementsByPath.Add(element.Path, element);

        return element;
    }

    /// <summary>
    /// False both for a path never added and for one whose value is BSON null.
    /// </summary>
    public bool HasValueFor(string path)
    {
        return !this.GetValue(path).IsBsonNull;
    }

    public BsonValue GetValue(string path)
    {
        ElementNode element;

        // A missing path reads as BsonNull.Value rather than failing.
        return this.elementsByPath.TryGetValue(path, out element) ? element.BsonElement.Value : BsonNull.Value;
    }

    public DocumentNode ParentDocument
    {
        get
        {
            if (this.parentArrayElement != null)
            {
                return this.parentArrayElement.Document;
            }
            
            return null;
        }
    }

    public ElementNode ParentArrayElement => this.parentArrayElement;

    public string Path => this.path;

    public IEnumerable<ElementNode> Elements => this.elements.AsEnumerable<ElementNode>();

    /// <summary>
    /// One path per child representative, so two children of the same array yield that path twice.
    /// </summary>
    public IEnumerable<string> ChildComplexObjectArraysPaths => this.childArrayRepresentatives.Select((DocumentNode child) => child.ParentArrayElement.Path);

    /// <summary>
    /// Joins the path when there is one, the element count and, only when children exist, the child
    /// count, each followed by fixed text.
    /// </summary>
    public string Summary
    {
        get
        {
            string text = string.Empty;

            if (!string.IsNullOrEmpty(this.path))
            {
                text = text + this.path + af.S.A.bme(1616449035);
            }

            text = string.Concat(new object[]
            {
                text,
                this.elements.Count,
                af.S.A.bme(1616449266)
            });

            if (this.childArrayRepresentatives.Count > 0)
            {
                text = string.Concat(new object[]
                {
                    text,
                    this.childArrayRepresentatives.Count,
                    af.S.A.bme(1616449248)
                });
            }

            return text;
        }
    }

    /// <summary>
    /// A null path is stored as empty; a node made directly through the constructor keeps a null
    /// Path, which Summary tolerates.
    /// </summary>
    public DocumentNode CreateArrayElementRepresentative(BsonDocument sourceDocument, string path, ElementNode parentArrayElement)
    {
        DocumentNode representative = new DocumentNode(sourceDocument)
        {
            path = (path ?? string.Empty),
            parentArrayElement = parentArrayElement
        };

        this.childArrayRepresentatives.Add(representative);
        
        return representative;
    }

    public BsonDocument SourceDocument => this.sourceDocument;

    public DocumentNode(BsonDocument bs)
    {
        this.sourceDocument = bs;
    }

    public DocumentNode GetChildArrayRepresentative(string arrayPath)
    {
        // Returns the first child whose array element path equals arrayPath, or null when none
        // does.
        return this.childArrayRepresentatives.FirstOrDefault((DocumentNode b) => b.ParentArrayElement.Path == arrayPath);
    }
}
