// Stand-in for the Database Destination's hidden-string decoder _3: decodes nothing, returns a stable text built from its key.
namespace WelreRio.SqlServer.SSIS
{
    public partial class DatabaseDestination
    {
        private static string _3(string key)
        {
            return "S" + key;
        }
    }
}
