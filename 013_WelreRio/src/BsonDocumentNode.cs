using MongoDB.Bson;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents BSON document with nesting levels. This class provides methods to get/set value for given path.
/// </summary>
internal sealed class BsonDocumentNode
{
    /// <summary>
    /// Original BSON document holding nested array.
    /// </summary>
    readonly BsonDocument root;

    /// <summary>
    /// Nested array path of who's element this document instance represents.
    /// </summary>
    string nestedArrayPath;

    /// <summary>
    /// Array element corresponding to this document.
    /// </summary>
    DocumentElement arrayElement;

    readonly List<DocumentElement> arrayElements = new List<DocumentElement>();

    readonly List<BsonDocumentNode> documents = new List<BsonDocumentNode>();

    readonly Dictionary<string, DocumentElement> elements = new Dictionary<string, DocumentElement>();

    public BsonDocumentNode(BsonDocument source)
    {
        // A node created here has no array element, so its ParentDocument and Path are null.
        this.root = source;
    }

    /// <summary>
    /// Crates new instance pointing to the same root document BSON reference as its parent.
    /// </summary>
    public BsonDocumentNode CreateArrayElementRepresentative(BsonDocument source, string nestedArrayPath, DocumentElement arrayELement)
    {
        // The child is listed under this node, but its ParentDocument is the owner of
        // arrayELement. A null path is stored as empty.
        var doc = new BsonDocumentNode(source)
        {
            // note: path holding nested array
            nestedArrayPath = nestedArrayPath ?? string.Empty,

            // represented array element
            arrayElement = arrayELement
        };

        this.documents.Add(doc);
        return doc;
    }

    /// <summary>
    /// Registers element that appear on this document along with its path within nested structure.
    /// </summary>
    /// <param name="elementPath">Path to element.</param>
    /// <param name="element">The BSON element.</param>
    public DocumentElement AddElement(string elementPath, BsonElement element)
    {
        // The element is kept in order and also keyed by its Path. Dictionary.Add throws on a
        // second element with the same Path.
        var bsonElement = new DocumentElement(elementPath, element, this);
        this.arrayElements.Add(bsonElement);
        this.elements.Add(bsonElement.Path, bsonElement);
        return bsonElement;
    }

    /// <summary>
    /// Checks if there is value on specific element path or it has null value representation.
    /// </summary>
    /// <param name="path">Path to element.</param>
    /// <returns>Flag indicating whther there is value or not.</returns>
    public bool HasValueFor(string path)
    {
        // A missing path and a stored BSON null both count as no value.
        return !this.GetValue(path).IsBsonNull;
    }

    /// <summary>
    /// Returns value at given path.
    /// </summary>
    /// <param name="path">Path to element.</param>
    /// <returns>The element value or BSON null if there is no such element.</returns>
    public BsonValue GetValue(string path)
    {
        if (this.elements.TryGetValue(path, out var element))
        {
            return element.BsonElement.Value;
        }

        return BsonNull.Value;
    }

    /// <summary>
    /// Returns sub array representative if any.
    /// </summary>
    /// <param name="arrayPath">Path to the child array.</param>
    /// <returns>The child array representative or null.</returns>
    public BsonDocumentNode GetChildArrayRepresentative(string arrayPath)
    {
        // This is a linear scan that returns the first child whose array element path matches, or
        // null if none does.
        return this.documents.FirstOrDefault(b => b.ParentArrayElement.Path == arrayPath);
    }

    /// <summary>
    /// Source BSON document.
    /// </summary>
    public BsonDocument SourceDocument
    {
        get
        {
            return this.root;
        }
    }

    /// <summary>
    /// Parent document representative - one at one level less nested than this document.
    /// </summary>
    public BsonDocumentNode ParentDocument
    {
        get
        {
            if (this.arrayElement == null)
            {
                return null;
            }

            return this.arrayElement.Document;
        }
    }

    /// <summary>
    /// The elemenet holding child complex object array in parent document instance.
    /// </summary>
    public DocumentElement ParentArrayElement
    {
        get
        {
            return this.arrayElement;
        }
    }

    /// <summary>
    /// Full nesting array element path name.
    /// </summary>
    public string Path
    {
        get
        {
            return this.nestedArrayPath;
        }
    }

    /// <summary>
    /// All elements held in this instance.
    /// </summary>
    public IEnumerable<DocumentElement> Elements
    {
        get
        {
            // Elements come back in the order AddElement registered them.
            return this.arrayElements.AsEnumerable();
        }
    }

    /// <summary>
    /// Children array paths list.
    /// </summary>
    public IEnumerable<string> ChildComplexObjectArraysPaths
    {
        get
        {
            return this.documents.Select(a => a.ParentArrayElement.Path);
        }
    }

    /// <summary>
    /// A full summary statistics on this instance.
    /// </summary>
    public string Summary
    {
        get
        {
            // For example "orders.items 3 elements 2 nested objects". A root node leaves out the
            // path.
            string summary = string.Empty;
            if (!string.IsNullOrEmpty(nestedArrayPath))
            {
                summary += nestedArrayPath + " ";
            }

            summary += arrayElements.Count + " elements ";
            if (documents.Count > 0)
            {
                summary += documents.Count + " nested objects";
            }

            return summary;
        }
    }
}
