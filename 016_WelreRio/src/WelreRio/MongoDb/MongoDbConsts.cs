/*
 * Shared MongoDB constants: a document id length limit of 1024, a default string column length of
 * 250, and a sample size bounded from 1 to 5000 with 500 as the default. It also names the
 * ArrayPath and BsonType properties and repeats the JSON constants' array placeholder pair.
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
