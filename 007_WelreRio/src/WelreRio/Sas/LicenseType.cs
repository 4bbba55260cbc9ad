namespace WelreRio.Sas
{
    /// <summary>
    /// This enum defines possible license types.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// Licensee is entitled to use Basic version of the product which provides
        /// limited read/export capability.
        /// </summary>
        Basic,
        
        /// <summary>
        /// Licensee is entitled to use Premium version of the product which provides
        /// advanced features.
        /// </summary>
        Premium,
    }
}
