namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The context that a filter expression is evaluated in.
    /// </summary>
    public enum FleeFilterContext
    {
        LocalFile,
        RemoteFile,
        EMail
    }
}
