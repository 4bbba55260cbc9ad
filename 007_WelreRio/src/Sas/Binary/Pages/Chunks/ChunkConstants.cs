namespace Sas.Binary.Pages.Chunks
{
    /// <summary>
    /// Signatures of the chunks (subheaders) of the first data page, as hex.
    /// </summary>
    internal static class BaseConstants
    {
        /// <summary>Marker of the chunk table, written byte by byte (0xFFFFFC00 little-endian).</summary>
        internal const string HEADER_METADATA_MARKER = "00FCFFFF";
    }

    /// <summary>
    /// Identifiers of the chunks that the chunk table lists, as hex numbers. None is the variable
    /// count chunk's marker (F6F6F6F6), which the reader finds by searching the page.
    /// </summary>
    internal static class CalculateConstants
    {
        internal const string HEADER_PAGE_DATA_ROW_LENGTH = "FFFFFFFC";
        internal const string HEADER_PAGE_COLUMN_LIST = "FFFFFFFD";
        internal const string HEADER_PAGE_ROW_RECORD_COUNT = "FFFFFFFF";
        internal const string HEADER_PAGE_COLUMN_STRING_LIST = "FFFFFFFE";
        internal const string HEADER_PAGE_COMMENT = "FFFFFBFE";
        internal const string HEADER_PAGE_UNKNOWN = "FFFFFBFD";
        internal const string HEADER_PAGE_LOCK_RECORD = "FFFFFBFC";
    }
}
