namespace OftpConnector.control
{
    /// <summary>
    /// Abort origin.
    /// </summary>
    public enum AbortOrigin
    {
        /// <summary>
        /// Local (internal).
        /// </summary>
        Local,
        
        /// <summary>
        /// Distant.
        /// </summary>
        Distant
    }
}
