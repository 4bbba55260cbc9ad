// Stand-in for the hidden-string table StringTable.Get: decodes nothing, returns a stable text built from its key.
internal static class StringTable
{
    internal static string Get(int key)
    {
        return "S" + key;
    }
}
