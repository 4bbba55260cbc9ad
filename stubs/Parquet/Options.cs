// Stand-in for Parquet.Net's options and codec names (Parquet.ParquetOptions, Parquet.CompressionMethod), as the Parquet components use them.
namespace Parquet
{
    public sealed class ParquetOptions
    {
        /// <summary>Byte-array columns without a logical type come through as strings, one character per byte.</summary>
        public bool TreatByteArrayAsString { get; set; }

        public bool UseDictionaryEncoding { get; set; } = true;

        public bool UseDeltaBinaryPackedEncoding { get; set; } = true;
    }

    /// <summary>Codecs numbered as in the file format (ParquetDestination.CompressionMethod stores the same numbers).</summary>
    public enum CompressionMethod
    {
        None = 0,
        Snappy = 1,
        Gzip = 2,
        LZ4 = 5,
        Zstd = 6,
        Lz4Raw = 7
    }
}
