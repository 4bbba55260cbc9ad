namespace WelreRio.SqlServer.SSIS
{
    // Names the mail connections use when they save attachments.
    internal static class ApplicationInfo
    {
        // extension of an attached (embedded) mail message saved as a file
        public const string ATTACHMENT_EML_EXTENTION = ".eml";
        // media types of text content (text/plain, text/html, ...), saved with their own charset
        public const string TEXT_MEDIA_TYPE = "text/";
        // Content-Disposition date parameters (RFC 2183) that set the saved file's times
        public const string CREATION_DATE_PARAMETER = "creation-date";
        public const string MODIFICATION_PARAMETER = "modification-date";
        public const string READ_DATE_PARAMETER = "read-date";
    }
}
