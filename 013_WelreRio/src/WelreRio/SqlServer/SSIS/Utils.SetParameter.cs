namespace WelreRio.SqlServer.SSIS
{
    public static partial class Utils
    {
        /// <summary>
        /// The connection string with the parameter set to the value, in the form GetParameter reads: "name=value;",
        /// replacing the parameter's value where the string holds it, appended otherwise.
        /// </summary>
        public static string SetParameter(string connectionString, string parameter, object value)
        {
            string text = parameter + "=" + value + ";";
            int i = connectionString.IndexOf(parameter + "=", System.StringComparison.OrdinalIgnoreCase);
            if (i == -1)
                return connectionString + text;
            int j = connectionString.IndexOf(";", i);
            return connectionString.Substring(0, i) + text + (j == -1 ? string.Empty : connectionString.Substring(j + 1));
        }
    }
}
