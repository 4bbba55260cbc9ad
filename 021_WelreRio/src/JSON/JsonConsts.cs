/*
 * Constants for JSON handling: the default string column length, the ArrayPath property name and
 * its description, and an array placeholder with its replacement.
 */
namespace WelreRio.JSON
{
    internal static class JsonConsts
    {
        public const int DefaultStringColumnLength = 256;

        public const string ArrayPathPropertyName = "ArrayPath";
        public const string ArrayPathPropertyDescription = "The path to the array element within the JSON document";

        public const string ArrayPlaceholder = ".{}.";
        public const string ArrayPlaceholderReplacement = "_{}_";
    }
}
