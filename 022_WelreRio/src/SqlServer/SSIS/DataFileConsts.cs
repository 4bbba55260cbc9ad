namespace WelreRio.SqlServer.SSIS
{
    using System.Collections.Generic;

    /// <summary>
    /// Data File Constants
    /// </summary>
    internal static class DataFileConsts
    {
        /// <summary>
        /// Default length of string output column
        /// </summary>
        public const int DefaultStringColumnLength = 250;

        /// <summary>
        /// Default length of byte array output column
        /// </summary>
        public const int DefaultBytesColumnLength = 500;

        /// <summary>
        /// Numeric column's default precision
        /// </summary>
        public const int DefaultNumericPrecision = 18;

        /// <summary>
        /// Numeric column's default scale
        /// </summary>
        public const int DefaultNumericScale = 2;

        /// <summary>
        /// Parallel reader batch size
        /// </summary>
        public const int ParallelReadBatchSize = 1000;
        
        /// <summary>
        /// Array Path Property Name
        /// </summary>
        public const string ArrayPathPropertyName = "ArrayPath";

        /// <summary>
        /// Array Path Property Description
        /// </summary>
        public const string ArrayPathPropertyDescription = "The path to the array element within the data file";

        /// <summary>
        /// Placeholder for arrays in XML document (path attribute)
        /// </summary>
        public const string ArrayPlaceholder = ".{}.";

        /// <summary>
        /// Array placeholder replacement
        /// </summary>
        public const string ArrayPlaceholderReplacement = "_{}_";

        /// <summary>
        /// Placeholder for arrays in parquet schema files (list leaf group)
        /// </summary>
        public const string ParquetArrayPlaceholder = ".list.";

        /// <summary>
        /// Placeholder for hash map in Parquet schema files (map key_value leaf group)
        /// </summary>
        public const string ParquetMapPlaceholder = ".key_value.";

        /// <summary>
        /// List root field name
        /// </summary>
        public const string ParquetListFieldPlaceholder = ".list";

        /// <summary>
        /// Map root field name
        /// </summary>
        public const string ParquetMapFieldPlaceholder = ".key_value";

        /// <summary>
        /// Field name delimiter
        /// </summary>
        public const string ParquetFieldNameDelimiter = "/";

        /// <summary>
        /// Dummy column made available to read 0-column files
        /// </summary>
        public const string DummyColumn = "DUMMY_COLUMN";

        /// <summary>
        /// Primitive array item name, used in avro schema for arrays of primitive types
        /// </summary>
        public const string AvroPrimitiveArrayItem = "item";

        /// <summary>
        /// List schema element type
        /// </summary>
        public const string SchemaElementTypeList = "list";

        /// <summary>
        /// Struct schema element type
        /// </summary>
        public const string SchemaElementTypeStruct = "struct";

        /// <summary>
        /// Timestamp originally datetimeoffset
        /// </summary>
        public const string SchemaElementTypeTimeStampOrig = "datetimeoffset";

        /// <summary>
        /// Time originally timespan
        /// </summary>
        public const string SchemaElementTypeTimeOrig = "timespan";

        /// <summary>
        /// Timestamp schema element type
        /// </summary>
        public const string SchemaElementTypeTimeStamp = "timestamp";

        /// <summary>
        /// Time schema element type
        /// </summary>
        public const string SchemaElementTypeTime = "time";

        /// <summary>
        /// Date schema element type
        /// </summary>
        public const string SchemaElementTypeDate = "date";

        /// <summary>
        /// String schema element type
        /// </summary>
        public const string SchemaElementTypeString = "string";

        /// <summary>
        /// Highest precision notation
        /// </summary>
        public const string SchemaElementTypeUnspecified = "unspecified";

        /// <summary>
        /// Name segments delimiter
        /// </summary>
        public const string NameSegmentsDelimiter = ".";

        /// <summary>
        /// Single File Connector Prefix
        /// </summary>
        public const string FileConnection = "FILE";

        /// <summary>
        /// MultiFile Connector Prefix
        /// </summary>
        public const string MultiFileConnection = "MULTIFILE";

        /// <summary>
        /// Schema Property
        /// </summary>
        public const string SchemaProperty = "Schema";

        /// <summary>
        /// SourceType Property
        /// </summary>
        public const string SourceTypeProperty = "SourceType";

        /// <summary>
        /// SourceVariable Property
        /// </summary>
        public const string SourceVariableProperty = "SourceVariable";

        /// <summary>
        /// DestinationType Property
        /// </summary>
        public const string DestinationTypeProperty = "DestinationType";

        /// <summary>
        /// DestinationVariable Property
        /// </summary>
        public const string DestinationVariableProperty = "DestinationVariable";

        /// <summary>
        /// Row group size property
        /// </summary>
        public const string RowGroupSizeProperty = "RowGroupSize";

        /// <summary>
        /// Max rows single write
        /// </summary>
        public const int MaxRowsSingleWrite = 5000;

        /// <summary>
        /// Max concurrent readers property name
        /// </summary>
        public const string MaxConcurrentReadersProperty = "MaxConcurrentReaders";

        /// <summary>
        /// Max concurrent readers min value
        /// </summary>
        public const int MaxConcurrentReadersMinValue = 1;

        /// <summary>
        /// Schema property help link
        /// </summary>
        public const string SchemaHelpLink = "https://www.vendor.example/ssis/components-metadata-schema";

        /// <summary>
        /// Schema help tool tip
        /// </summary>
        public const string SchemaHelpToolTip = "JSON-based representation of the component's metadata. Click to learn more.";

        #region Avro Schema Format

        /// <summary>
        /// Generic format name
        /// </summary>
        public const string GenericFormatName = "\"name\"";

        #endregion
    }
}
