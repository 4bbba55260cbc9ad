// The column-name rule of DatabaseCommands, moved unchanged out of DatabaseCommands.cs (which needs DatabaseDestination) so the ODBC writer can use it.
namespace WelreRio.SqlServer.SSIS
{
    internal static partial class DatabaseCommands
    {
        public static string ReplaceNotAllowedAt(string s)
        {
            if (s.StartsWith(@"@\") || s.StartsWith("@#"))
                return "_" + s.Substring(1);
            else
                return s;
        }
    }
}
