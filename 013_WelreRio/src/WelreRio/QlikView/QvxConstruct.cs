namespace WelreRio.QlikView
{
    /// <summary>
    /// Constants of the QVX file format that the QVX header types do not carry: the byte widths a QvxFieldHeader
    /// names for its signed integers and counted-field length prefixes, and the separator QlikView puts inside the
    /// text of a dual value (a number with its text).
    /// </summary>
    public static class QvxConstruct
    {
        public const string SIGNED_INTEGER_LENGTH_1 = "1";
        public const string SIGNED_INTEGER_LENGTH_2 = "2";
        public const string SIGNED_INTEGER_LENGTH_4 = "4";
        public const string SIGNED_INTEGER_LENGTH_8 = "8";

        /// <summary>The ASCII unit separator, beside the record (0x1E) and file (0x1C) separators the format uses.</summary>
        public const char QVX_QV_INTERNAL_SEP = '\u001F';
    }
}
