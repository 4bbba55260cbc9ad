// Stand-in for the OFTP connector's hidden string table (Strings.nmN): decodes nothing, returns a stable text built from its name.
namespace OftpConnector.data
{
    internal static class Strings
    {
        internal static string nm9 { get { return "nm9"; } }
        internal static string nm10 { get { return "nm10"; } }
        internal static string nm11 { get { return "nm11"; } }
        internal static string nm12 { get { return "nm12"; } }
        internal static string nm13 { get { return "nm13"; } }
        internal static string nm14 { get { return "nm14"; } }
        internal static string nm15 { get { return "nm15"; } }
        internal static string nm16 { get { return "nm16"; } }
        internal static string nm17 { get { return "nm17"; } }
    }
}
