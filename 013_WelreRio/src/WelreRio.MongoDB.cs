/*
 * Checks a MongoDB collection before an SSIS pipeline uses it, and normalises document ids. The
 * existence check lists the collection names of the collection's database and throws a
 * PipelineComponentHResultException when the name is absent. If the listing itself fails, the
 * answer is unknown and the collection is let through.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline;
using MongoDB.Driver;
using MongoDB.Bson;

internal static class MongoCollectionHelper
{
    private const int CollectionErrorHResult = -1071628250;

    /// <summary>
    /// Verify whether a collection exists
    /// </summary>
    public static void VerifyCollectionMetadataIsAvailable(IMongoCollection<BsonDocument> collection)
    {
        var isCollectionAvailable = IsCollectionMetadataAvailable(collection);

        // isCollectionAvailable is a bool?, so only a definite false throws; null from a failed
        // listing passes.
        if (isCollectionAvailable == false)
        {
            throw new PipelineComponentHResultException(
                string.Format("Collection {0} not found. Please provide an existing collection.",
                    collection.CollectionNamespace.CollectionName),
                CollectionErrorHResult);
        }

        try
        {
            if (collection.EstimatedDocumentCount() == 0)
            {
                throw new PipelineComponentHResultException(
                    string.Format("Collection {0} has no documents. Please provide a collection with at least one document.",
                        collection.CollectionNamespace.CollectionName),
                    CollectionErrorHResult);
            }
        }
        catch
        {
            // Do nothing. Let the data load component take care of errors.
        }
    }

    /// <summary>
    /// Determine whether the collection exists in its database; null when it cannot be determined
    /// </summary>
    private static bool? IsCollectionMetadataAvailable(IMongoCollection<BsonDocument> collection)
    {
        try
        {
            // Lists every collection name in the database, then looks for an exact match with this
            // collection's name.
            var collectionNames = collection.Database.ListCollectionNames().ToList();
            return collectionNames.Contains(collection.CollectionNamespace.CollectionName);
        }
        catch (Exception)
        {
        }
        // Any exception thrown while listing ends up here and gives null rather than false.
        return null;
    }

    /// <summary>
    /// Returns _id as an ObjectId when it already is one or when its string form parses as one,
    /// such as a string of 24 hex digits. Otherwise, for example with an integer id, the value
    /// comes back unchanged.
    /// </summary>
    public static BsonValue GetObjectId(BsonDocument doc)
    {
        var value = doc["_id"];
        if (value.IsObjectId)
        {
            return value;
        }

        ObjectId objectId;
        if (ObjectId.TryParse(value.ToString(), out objectId))
        {
            return objectId;
        }

        return value;
    }
}
