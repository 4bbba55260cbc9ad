namespace WelreRio.SqlServer.SSIS
{
    // Texts the flat-file destination writes in place of a value (was missing; FlatFileDestination.CreateName reads it).
    internal static class DTSResources
    {
        // name of the output file for a null split-column value
        internal const string NullValue = "NULL";
    }
}
