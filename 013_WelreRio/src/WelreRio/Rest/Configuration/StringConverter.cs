namespace WelreRio.Rest.Configuration
{
    /// <summary>
    /// Names of the syntaxes that configuration strings are written in (the format a text editor shows them in).
    /// </summary>
    public static class StringConverter
    {
        public const string SYNTAX_XML = "XML";
    }
}
