// Stand-in for the dynamic components' hidden-string decoder TI.bme: decodes nothing, returns a stable text built from its key.
internal static class TI
{
    internal static string bme(int key)
    {
        return "S" + key;
    }
}
