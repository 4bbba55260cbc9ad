namespace WelreRio.Sas
{
    /// <summary>
    /// This enum defines possible endian types for numerical data. This is useful
    /// when performing export to SAS file in non-native format.
    /// </summary>
    public enum EndianType
    {
        /// <summary>
        /// The least significant byte is stored first in the byte sequence.
        /// </summary>
        LittleEndian = 1074,
        
        /// <summary>
        /// The most significant byte is stored first in the byte sequence.
        /// </summary>
        BigEndian = 1075,
    }
}
