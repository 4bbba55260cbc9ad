namespace WelreRio.SqlServer.Dts.Runtime
{
    /// <summary>
    /// Creation names of the product's own connection managers (their DtsConnection ConnectionType).
    /// </summary>
    internal static class DTSCustomConnectionType
    {
        public const string SSH = "SSH";
    }
}
