/*
 * Constants shared by the data file components: default column sizes and numeric precision, batch
 * and write limits, and custom property names. Also kept here are placeholder strings used in
 * dotted column paths, schema element type names and connection kind names, so that readers and
 * writers agree on the same strings.
 */
namespace WelreRio.SqlServer.SSIS
{
    static class DataFileConsts
    {
        public const int DefaultStringColumnLength = 250;
        public const int DefaultBytesColumnLength = 500;

        /// <summary>
        /// Precision 18 with scale 2 gives 16 digits before the point and 2 after, for example
        /// 1234567890123456.78.
        /// </summary>
        public const int DefaultNumericPrecision = 18;
        public const int DefaultNumericScale = 2;

        public const int ParallelReadBatchSize = 1000;

        public const string ArrayPathPropertyName = "ArrayPath";
        public const string ArrayPathPropertyDescription = "The path to the array element within the data file";
        /// <summary>
        /// Swapping this for ArrayPlaceholderReplacement turns 'items.{}.id' into 'items_{}_id', so
        /// the placeholder no longer contains the '.' used as NameSegmentsDelimiter.
        /// </summary>
        public const string ArrayPlaceholder = ".{}.";
        public const string ArrayPlaceholderReplacement = "_{}_";

        /// <summary>
        /// '.list.' and '.key_value.' match the middle group names of Parquet's nested list and map
        /// structures; the forms without a trailing dot match them at the end of a path.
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

        public const string FileConnection = "FILE";
        public const string MultiFileConnection = "MULTIFILE";

        public const string SchemaProperty = "Schema";

        public const string SourceTypeProperty = "SourceType";
        public const string SourceVariableProperty = "SourceVariable";

        public const string DestinationTypeProperty = "DestinationType";
        public const string DestinationVariableProperty = "DestinationVariable";

        public const string RowGroupSizeProperty = "RowGroupSize";

        public const int MaxRowsSingleWrite = 5000;

        public const string MaxConcurrentReadersProperty = "MaxConcurrentReaders";
        /// <summary>
        /// Lowest allowed value of the MaxConcurrentReaders property.
        /// </summary>
        public const int MaxConcurrentReadersMinValue = 1;

        public const string SchemaHelpLink = "https://www.welrerio.com/ssis/components-metadata-schema";
        public const string SchemaHelpToolTip = "JSON-based representation of the component's metadata. Click to learn more.";

        public const string GenericFormatName = "\"name\"";
    }
}
