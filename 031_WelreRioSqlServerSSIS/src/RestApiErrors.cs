namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Keys of the Exception.Data entries that carry a REST call's error details to the editors'
    /// error box: the service's error text, and the flag of a call that waited too long.
    /// </summary>
    internal static class RestApiErrors
    {
        public const string RestErrors = "RestErrors";
        public const string ProlongedWait = "ProlongedWait";
    }
}
