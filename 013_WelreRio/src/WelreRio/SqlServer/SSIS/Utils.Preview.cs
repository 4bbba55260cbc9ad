namespace WelreRio.SqlServer.SSIS
{
    public static partial class Utils
    {
        // joins a nested element's name to its parent's in the column names the sources' preview shows (record details dialog)
        internal const string NestedElementDelimiter = DataFileConsts.NameSegmentsDelimiter;
    }
}
