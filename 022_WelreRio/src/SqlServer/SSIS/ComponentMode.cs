namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Purpose of the data file encryption/decryption component
    /// </summary>
    internal enum ComponentMode
    {
        /// <summary>
        /// Source component, which can read and decrypt data file
        /// </summary>
        Source,
        
        /// <summary>
        /// Destination component, which can encrypt and write data files.
        /// </summary>
        Destination
    }
}
