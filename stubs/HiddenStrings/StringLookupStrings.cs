// Stand-in for the hidden-string decoder StringLookup.Strings.StringDecoder.bme: decodes nothing, returns a stable text built from its key.
namespace StringLookup.Strings
{
    internal static class StringDecoder
    {
        internal static string bme(int key)
        {
            return "S" + key;
        }
    }
}
