namespace OftpConnector
{
    /// <summary>
    /// Finish codes in SFID command.
    /// </summary>
    public enum FileFinish
    {
        /// <summary>
        /// File successfully finished.
        /// </summary>
        Confirmed,
        
        /// <summary>
        /// File finished and role switch requested.
        /// </summary>
        ConrimedSwitch,
        
        /// <summary>
        /// File transfer failed.
        /// </summary>
        Failed
    }
}
