// Stand-in for the NetSuite connection's hidden-string decoder Strings.Get: decodes nothing, returns a stable text built from its key.
namespace WelreRio.NetSuite
{
    internal static class Strings
    {
        internal static string Get(int key)
        {
            return "S" + key;
        }
    }
}
