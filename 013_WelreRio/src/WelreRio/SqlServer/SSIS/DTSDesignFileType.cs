namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Creation names of the file connection managers a task accepts for a local file.
    /// </summary>
    internal static class DTSDesignFileType
    {
        public const string LocalFile = "FILE";
        public const string FlatFile = "FLATFILE";
    }
}
