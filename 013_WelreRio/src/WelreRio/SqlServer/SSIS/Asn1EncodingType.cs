namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Declaration order sets the underlying values, with BER as 0 and therefore the default, so
    /// reordering the members changes stored or serialized values.
    /// </summary>
    public enum Asn1EncodingType
    {
        /// <summary>
        /// Default encoding.
        /// </summary>
        BER,
        /// <summary>
        /// Distinguished encoding.
        /// </summary>
        DER,
        /// <summary>
        /// Canonical encoding.
        /// </summary>
        CER
    }
}
