/*
 * Holds shared constants for data-file SSIS components. These cover default column sizes and
 * numeric precision, batch and row limits, and path placeholders for flattened arrays. They also
 * cover Parquet and Avro naming markers, schema type names, connection kinds and component
 * property names.
 */
namespace WelreRio.SqlServer.SSIS
{
    internal static class DataFileConsts
    {
        public const int DefaultStringColumnLength = 250;
        public const int DefaultBytesColumnLength = 500;

        /// <summary>
        /// A numeric default of precision 18 and scale 2 leaves 16 digits before the point, so the
        /// largest value is 9999999999999999.99.
        /// </summary>
        public const int DefaultNumericPrecision = 18;
        public const int DefaultNumericScale = 2;

        public const int ParallelReadBatchSize = 1000;

        public const string ArrayPathPropertyName = "ArrayPath";
        public const string ArrayPathPropertyDescription = "The path to the array element within the data file";

        /// <summary>
        /// Array marker in a column path and its rewritten form; replacing one with the other turns
        /// a.{}.b into a_{}_b.
        /// </summary>
        public const string ArrayPlaceholder = ".{}.";
        public const string ArrayPlaceholderReplacement = "_{}_";

        /// <summary>
        /// The forms with dots on both sides match a list or map level inside a path. The ListField
        /// and MapField forms lack the trailing dot, so they also match at the end of a name.
        /// </summary>
        public const string ParquetArrayPlaceholder = ".list.";
        public const string ParquetMapPlaceholder = ".key_value.";

        public const string ParquetListFieldPlaceholder = ".list";
        public const string ParquetMapFieldPlaceholder = ".key_value";
        public const string ParquetFieldNameDelimiter = "/";

        public const string DummyColumn = "DUMMY_COLUMN";

        public const string AvroPrimitiveArrayItem = "item";

        public const string SchemaElementTypeList = "list";
        public const string SchemaElementTypeStruct = "struct";

        public const string SchemaElementTypeTimeStampOrig = "datetimeoffset";
        public const string SchemaElementTypeTimeOrig = "timespan";

        public const string SchemaElementTypeTimeStamp = "timestamp";
        public const string SchemaElementTypeTime = "time";
        public const string SchemaElementTypeDate = "date";
        public const string SchemaElementTypeString = "string";
        public const string SchemaElementTypeUnspecified = "unspecified";
        public const string NameSegmentsDelimiter = ".";

        /// <summary>
        /// Connection manager type names for single-file and multi-file connections.
        /// </summary>
        public const string FileConnection = "FILE";
        public const string MultiFileConnection = "MULTIFILE";

        #region Component properites

        /// <summary>
        /// Custom property names on the component; lookups by these names must match exactly.
        /// </summary>
        public const string SchemaProperty = "Schema";
        public const string SourceTypeProperty = "SourceType";
        public const string SourceVariableProperty = "SourceVariable";
        public const string DestinationTypeProperty = "DestinationType";
        public const string DestinationVariableProperty = "DestinationVariable";
        public const string RowGroupSizeProperty = "RowGroupSize";

        #endregion

        public const int MaxRowsSingleWrite = 5000;

        public const string MaxConcurrentReadersProperty = "MaxConcurrentReaders";
        /// <summary>
        /// Lowest value the MaxConcurrentReaders property may take.
        /// </summary>
        public const int MaxConcurrentReadersMinValue = 1;

        public const string SchemaHelpLink = "https://www.vendor.example/ssis/components-metadata-schema";
        public const string SchemaHelpToolTip = "JSON-based representation of the component's metadata. Click to learn more.";

        /// <summary>
        /// The word name wrapped in double quotes, as a JSON property name appears in text.
        /// </summary>
        public const string GenericFormatName = "\"name\"";
    }
}
