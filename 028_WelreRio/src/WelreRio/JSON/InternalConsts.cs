/*
 * Compile-time constants and small types shared by the connector code: default column lengths and
 * array-path settings for the JSON and MongoDB readers, the two REST event delegate signatures,
 * and internal enums plus an adapter contract for the REST importer.
 */
namespace WelreRio.JSON
{
    // --- JsonConsts (internal static) ---
    internal static class JsonConsts
    {
        public const int DefaultStringColumnLength = 256;
        public const string ArrayPathPropertyName = "ArrayPath";
        public const string ArrayPathPropertyDescription = "The path to the array element within the JSON document";
        /// <summary>
        /// The placeholder and its replacement are both four characters long and differ only in
        /// their outer characters, '.' versus '_'.
        /// </summary>
        public const string ArrayPlaceholder = ".{}.";
        public const string ArrayPlaceholderReplacement = "_{}_";
    }
}

namespace WelreRio.MongoDb
{
    // --- MongoDbConsts (internal static) ---
    internal static class MongoDbConsts
    {
        public const int MaxDocumentIdLength = 1024;
        /// <summary>
        /// The MongoDB default string length is 250, while the JSON reader's default is 256.
        /// </summary>
        public const int DefaultStringColumnLength = 250;
        public const int DefaultSampleSize = 500;
        /// <summary>
        /// Sample sizes must fall between 1 and 5000 inclusive; the default of 500 lies inside that
        /// range.
        /// </summary>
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

namespace WelreRio.Rest
{
    // --- ExecutionLogEventHandler delegate ---
    public delegate void ExecutionLogEventHandler(string type, string message);

    // --- RequestEventHandler delegate ---
    public delegate void RequestEventHandler();
}

namespace WelreRio.Rest.Importer.Base
{
    // --- ActionType enum ---
    internal enum ActionType
    {
        /// <summary>
        /// Every non-zero value is a distinct power of two, so values can be combined as bits; for
        /// example, Create | Update gives 2 | 4 = 6.
        /// </summary>
        None = 0,
        Read = 1,
        Create = 2,
        Update = 4,
        Upsert = 8,
        Delete = 16,
    }

    // --- DataLocation enum ---
    internal enum DataLocation
    {
        Query,
        Header,
        Path,
        Cookie,
        Body,
    }

    // --- HttpMethod enum ---
    internal enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH,
        OTHER,
    }

    // --- PaginationStyle enum ---
    internal enum PaginationStyle
    {
        None,
        Offset,
        Page,
    }
}

namespace WelreRio.Rest.Importer.Base.Adapter
{
    // --- IAdapter interface ---
    internal interface IAdapter
    {
        void ParseSpecification(System.IO.Stream p0);
        WelreRio.Rest.Configuration.ConnectionManager BuildRcm();
    }
}
