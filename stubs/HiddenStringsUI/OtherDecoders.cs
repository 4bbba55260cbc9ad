// Stand-in for the obfuscator's other hidden-string decoders the editors call (_S.A.ha, IM.S.A.a<I>, strs.get_S): decode nothing, return a stable text built from the key.
namespace _S
{
    internal static class A
    {
        internal static string ha(int key)
        {
            return "S" + key;
        }
    }
}

namespace IM.S
{
    internal static class A
    {
        internal static string a<T>(string key)
        {
            return "S" + key;
        }
    }
}

/// <summary>The type argument the IM.S.A.a decoder is called with.</summary>
internal sealed class I
{
}

namespace i.S
{
    internal static class strs
    {
        internal static string get_S(int key)
        {
            return "S" + key;
        }
    }
}
