/*
 * Constants for MongoDB handling: document id and string length limits, and a sample size that
 * defaults to 500 within a 1 to 5000 range. It also holds the ArrayPath and BsonType property
 * names and the same array placeholder pair that JsonConsts holds.
 */
namespace WelreRio.MongoDb
{
    internal static class MongoDbConsts
    {
        public const int MaxDocumentIdLength = 1024;
        public const int DefaultStringColumnLength = 250;
        public const int DefaultSampleSize = 500;
        public const int MinSampleSize = 1;
        public const int MaxSampleSize = 5000;

        public const string ArrayPathPropertyName = "ArrayPath";
        public const string ArrayPathPropertyDescription = "The path to the array element within the MongoDB document";

        public const string BsonTypePropertyName = "BsonType";
        public const string BsonTypeObjectId = "ObjectId";

        public const string ArrayPlaceholder = ".{}.";
        public const string ArrayPlaceholderReplacement = "_{}_";
    }
}
