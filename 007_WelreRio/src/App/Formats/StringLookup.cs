namespace App.Formats
{
    // Stand-in for the hidden-string lookup that the tree lacks: it decodes nothing and gives back the
    // key itself, so equal keys stay equal.
    internal static class StringLookup
    {
        internal static string ww(string key)
        {
            return key;
        }
    }
}
