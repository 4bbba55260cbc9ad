namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Constants used by EDI.
    /// </summary>
    internal sealed class EDIConsts
    {
        #region Constants

        /// <summary>
        /// Also used as XML attribute names by the EDI connection manager; renaming these changes
        /// the saved format and breaks loading of earlier saves.
        /// </summary>
        public const string Configuration = nameof(Configuration);
        public const string ColumnLength = nameof(ColumnLength);
        public const string EDIConnection = "EDIConnection";

        #endregion

        /// <summary>
        /// XML attribute definitions
        /// </summary>
        public const string ConfigurationHash = nameof(ConfigurationHash);
    }
}
