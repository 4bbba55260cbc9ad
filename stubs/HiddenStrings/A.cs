// Stand-in for the obfuscator's hidden-string decoder af.S.A.bme: decodes nothing, returns a stable text built from its key.
namespace af.S
{
    internal static class A
    {
        internal static string bme(int key)
        {
            return "S" + key;
        }
    }
}
