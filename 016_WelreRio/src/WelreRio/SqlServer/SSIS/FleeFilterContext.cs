namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This is the variable context during the execution of the component.
    /// </summary>
    public enum FleeFilterContext
    {
        /// <summary>
        /// Says which values are offered to the filter expression.
        /// </summary>
        LocalFile,
        RemoteFile,
        EMail
    }
}
