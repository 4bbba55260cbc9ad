// Stand-in for the obfuscator's hidden-string decoder AEeio.Gx7Ro.S: decodes nothing, returns a stable text built from its key.
namespace AEeio
{
    internal static class Gx7Ro
    {
        internal static string S(int key)
        {
            return "S" + key;
        }
    }
}
