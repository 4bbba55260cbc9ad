/*
 * Four modes valued 0, 256, 512 and 1024, each a separate bit.
 */
namespace App.Formats
{
    internal enum MetaDataMode
    {
        MetaDataOnly = 0,
        ObsOnly = 256,
        ObsAndMetaData = 512,
        ExtendedMetadata = 1024,
    }
}
