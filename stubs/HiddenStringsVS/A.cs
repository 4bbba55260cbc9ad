// Stand-in for the obfuscator's hidden-string decoder i.S.A.ag used by the Visual Studio package: decodes nothing, returns a stable text built from its key.
namespace i.S
{
    internal static class A
    {
        internal static string ag(int key)
        {
            return "S" + key;
        }
    }
}
