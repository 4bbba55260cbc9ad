// Stand-in for the hidden-string decoder ExtendedSettings.Strings.Get: decodes nothing, returns a stable text built from its key.
namespace ExtendedSettings
{
    internal static class Strings
    {
        internal static string Get(int key)
        {
            return "S" + key;
        }
    }
}
