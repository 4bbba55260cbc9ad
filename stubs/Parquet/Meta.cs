// Stand-in for Parquet.Net's file-metadata types (Parquet.Meta): the schema element's field id and converted type.
namespace Parquet.Meta
{
    public sealed class SchemaElement
    {
        public int? FieldId { get; set; }

        public ConvertedType? ConvertedType { get; set; }
    }

    /// <summary>The legacy converted types of the file format.</summary>
    public enum ConvertedType
    {
        UTF8, MAP, MAP_KEY_VALUE, LIST, ENUM, DECIMAL, DATE, TIME_MILLIS, TIME_MICROS, TIMESTAMP_MILLIS, TIMESTAMP_MICROS,
        UINT_8, UINT_16, UINT_32, UINT_64, INT_8, INT_16, INT_32, INT_64, JSON, BSON, INTERVAL
    }
}
