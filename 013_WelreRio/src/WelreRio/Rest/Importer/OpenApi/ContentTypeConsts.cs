namespace WelreRio.Rest.Importer.OpenApi
{
    /// <summary>
    /// The request body content types the importer builds requests for.
    /// </summary>
    internal static class ContentTypeConsts
    {
        public const string FormUrlEncodedContentType = "application/x-www-form-urlencoded";
        public const string JsonContentType = "application/json";
        public const string XmlContentType = "application/xml";
    }
}
