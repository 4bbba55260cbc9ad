using System;
using System.Linq;
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using WelreRio.MongoDb;

/// <summary>
/// Class represents BSON document schema with all its possible nested documents.
/// </summary>
internal sealed class BsonDocumentBuilder
{
	/// <summary>
	/// Template document holding the nested document structure.
	/// </summary>
	readonly BsonDocument doc;

	/// <summary>
	/// Index pointers for document.
	/// </summary>
	readonly List<DestinationColumnInfo> elementIndexes;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="elementIndexes">The destination columns.</param>
	public BsonDocumentBuilder(List<DestinationColumnInfo> elementIndexes)
	{
		this.doc = new BsonDocument();
		this.elementIndexes = elementIndexes;

		Init();
	}

	/// <summary>
	/// Initialize document.
	/// </summary>
	private void Init()
	{
		// With no columns the template stays empty.
		if (this.elementIndexes.Count == 0)
		{
			return;
		}

		string previousDocName = string.Empty;

		// lets fold bit deeper, max nesting level number
		int maxNestingLevel = this.elementIndexes.Max(e => e.NestingLevelsDepth);
		// Levels are built from the outside in, so every parent document exists before a deeper
		// level reads it. Columns a.b.c and a.d give {a: {b: {c: null}, d: null}}.
		for (int nestingLevel = 0; nestingLevel < maxNestingLevel; nestingLevel++)
		{
			foreach (var e in this.elementIndexes)
			{
				if (e.NestingLevelsDepth > nestingLevel)
				{
					var childDoc = GetDocumentForNestingLevel(e, nestingLevel);
					string docPath = string.Join(".", e.DocNames.Take(nestingLevel + 1));

					// root or existing doc need to be maintained
					if (previousDocName != docPath)
					{
						// points to next nested level or null at the very end
						object target = null;
						// A name with deeper levels below it becomes an empty sub-document, and
						// the last name becomes a null leaf.
						if (e.NestingLevelsDepth > nestingLevel + 1)
						{
							target = new Dictionary<string, object>();
						}

						string docName = e.DocNames[nestingLevel];
						// This check stops a name shared by several columns from being added
						// twice. previousDocName only skips paths repeated back to back.
						if (!childDoc.Contains(docName))
						{
							// add document if its not there
							// create new this document
							childDoc.AddRange(new Dictionary<string, object>
							{
								{ docName, target}
							});
						}
					}

					previousDocName = docPath;
				}
			}
		}
	}

	/// <summary>
	/// Create new BSON document with pattern set at construction.
	/// </summary>
	/// <returns>An instance of document.</returns>
	public BsonDocument CreateDocument()
	{
		// clone
		return this.doc.DeepClone().AsBsonDocument;
	}

	/// <summary>
	/// Returns document on specific nested level. Path to it is given by segmented list from DestinationColumnInfo.
	/// </summary>
	/// <param name="ci">Destination column Info</param>
	/// <param name="nestingLevel">The index of embedded document.</param>
	/// <returns>The document at the nesting level.</returns>
	private BsonDocument GetDocumentForNestingLevel(DestinationColumnInfo ci, int nestingLevel)
	{
		// A depth-1 column always resolves to the root.
		if (ci.NestingLevelsDepth == 1) // not embedded
		{
			return this.doc; // root
		}
		else
		{
			BsonDocument currentNestingLevelDocument = this.doc;
			// get the path to ncessary document and navigate
			for (int i = 0; i < nestingLevel; i++)
			{
				// This walks the first nestingLevel names, and each one must already hold a
				// sub-document.
				currentNestingLevelDocument = currentNestingLevelDocument[ci.DocNames[i]].AsBsonDocument;
			}
			return currentNestingLevelDocument;
		}
	}
}
