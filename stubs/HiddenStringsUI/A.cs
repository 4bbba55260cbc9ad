// Stand-in for the obfuscator's hidden-string decoder i.S.A.ha used by the editors: decodes nothing, returns a stable text built from its key.
namespace i.S
{
    internal static class A
    {
        internal static string ha(int key)
        {
            return "S" + key;
        }
    }
}
