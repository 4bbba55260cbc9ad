/*
 * Shared JSON constants: a default string column length of 256, the name and description of the
 * ArrayPath property, and an array placeholder whose replacement swaps the dots for underscores.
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
